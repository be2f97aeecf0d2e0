/*
 * Starts and stops the remoting host for the ASP.NET server service. A single lazily created
 * launcher reads its listening port from an XML settings file next to the application. Start opens
 * a TCP server channel on that port, publishes ServerManagerInstanceHolder as a well-known
 * singleton, then initializes the holder's static manager. Stop reverses this: it removes the
 * channel, disposes the holder and writes the port back to the settings file. Start must come
 * before Stop, because Stop reaches the holder through its Instance property, which throws if
 * Initialize never ran.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.IO;
using QuaneRen.Globals;
using QuaneRen.MP2003.MPASPHostingServer;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;

namespace QuaneRen.MP2003.MPASPServer
{
    /// <summary>
	/// Класс загрузчика сервера .NET-сервиса
	/// </summary>
    public sealed class ServerLauncher
    {
        #region Поля

        /// <summary>
        /// Экземпляр класса <see cref="ServerLauncher"/>
        /// </summary>
        private static ServerLauncher instance = null;

        /// <summary>
        /// Объект, обеспечивающий потоко-безопасность
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// Порт сервера
        /// </summary>
        private int port;
        /// <summary>
        /// Канал удаленного доступа
        /// </summary>
        private IChannel tcpChannel;
        /// <summary>
        /// Название параметра в файле настроек, содержащее порт сервера
        /// </summary>
        private readonly string serverPortParamName = "MPASPServerPort";
        /// <summary>
        /// Порт по умолчанию, который будет использован, если ни один другой порт не задан.
        /// </summary>
        private readonly int defaultServerPort = 8888;
        /// <summary>
        /// Имя файла настроек
        /// </summary>
        private readonly string settingFileName = "MPASPService.xml";

        #endregion Поля

        #region Конструкторы/деструкторы

        /// <summary>
        /// Создает локшер
        /// </summary>
        private ServerLauncher()
		{
            //Вычисляем полное имя файла с настройками
			string currentDir = AppDomain.CurrentDomain.BaseDirectory;
			// The base directory may or may not end with a separator, so one is added only when
			// missing; e.g. a base of C:\app becomes C:\app\ and the settings path becomes
			// C:\app\MPASPService.xml.
			string separator = Path.DirectorySeparatorChar.ToString();
			if (!currentDir.EndsWith(separator))
			{
				currentDir += separator;
			}
			string filePath = currentDir + settingFileName;
            //Инициализация файла с настройками
            FileSettings.Init(filePath);
            //Определение порта. Указанный порт в файле настроек имеет приоритет над портом по умолчанию
            port = FileSettings.GetInt(serverPortParamName, defaultServerPort);
		}

        #endregion Конструкторы/деструкторы

        #region Свойства

        /// <summary>
        /// Получение экземпляра класса <see cref="ServerLauncher"/>
        /// </summary>
        public static ServerLauncher Instance
        {
            get
            {
                // The lock makes the null check and the construction one step, so concurrent first
                // calls build only one launcher and read the settings file only once.
                lock (locker)
                {
                    if (instance == null)
                        instance = new ServerLauncher();
                    return instance;
                }
            }
        }

        #endregion Свойства

        #region Методы разработчика

        /// <summary>
        /// Запуск сервера локшера
        /// </summary>
        public void Start()
        {
            // The channel name is a fresh GUID so it never clashes with another registered
            // channel's name; a failure here is logged and rethrown wrapped, so the caller learns
            // the port could not be opened.
            try
            {
                //Регистрация TCP - порта для слушания
                tcpChannel = new TcpServerChannel(Guid.NewGuid().ToString(), port);
                ChannelServices.RegisterChannel(tcpChannel, false);
                //Регистрация сервера ASP
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(ServerManagerInstanceHolder),
                    RemoteServiceBaseConstants.ServiceRemoteObjectName, WellKnownObjectMode.Singleton);
            }
            catch (Exception e)
            {
                Exception newE = new Exception(CultureStrings.UnableToRegisterChannel, e);
                Log.Write(newE, this);
                throw newE;
            }
            // A failure while initializing the manager is only logged, not rethrown, so the
            // channel stays registered and Start returns normally.
            try
            {
                //Инициализация(включая автозапуск, если он разрешен в настройках)
                ServerManagerInstanceHolder.Initialize();
            }
            catch (Exception e)
            {
                Exception newE = new Exception(CultureStrings.UnableToInitializeService, e);
                Log.Write(newE, this);
            }
        }

        /// <summary>
        ///Остановление сервера локшера
        /// </summary>
        public void Stop()
        {
            if (tcpChannel != null) ChannelServices.UnregisterChannel(tcpChannel);
            // Disposing the holder stops a running server and clears its static references, so
            // Initialize can run again later.
            ServerManagerInstanceHolder.Instance.Dispose();
            //Сохранение параметров в файле настроек
            if (FileSettings.IsInitialized)
            {
                // The port is written back even when it came from the default, so after the first
                // Stop the file holds an explicit value.
                FileSettings.SetParameter(serverPortParamName, port);
            }
        }

        #endregion Методы
    }
}
