/*
 * Hosts the print server as a .NET Remoting service over TCP. The single lazily created instance
 * reads the settings file once, attaches an in-memory log writer with a record limit and resolves
 * the listening port. Both values fall back to defaults when absent. Start opens the channel,
 * publishes two singleton remote objects and initializes their holders, handing the server manager
 * the memory log. Stop undoes this and relies on the channel that Start created.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.PrintService.Globals;

namespace QuaneRen.MP2003.PrintServer
{
    /// <summary>
    /// Запуск удаленного сервиса (singleton).
    /// </summary>
    public sealed class ServerLauncher
    {
        /// <summary>
        /// Файл с параметрами сервера.
        /// </summary>
        static readonly string settingsFileName = "PrintServer.xml";

        /// <summary>
        /// Порт по умолчанию.
        /// </summary>
        static readonly int defaultTcpPort = 7777;

        /// <summary>
        /// Лимит записей журнала в памяти по умолчанию.
        /// </summary>
        static readonly int defaultLogRecordsLimit = 100;
        
        /// <summary>
        /// Имя параметра порта в файле настроек.
        /// </summary>
        string tcpPortParameterName = "PrintServerRemotingPort";
        
        /// <summary>
        /// Имя параметра лимита записей журнала в файле настроек.
        /// </summary>
        string maxLogRecordsParameterName = "MaxLogRecords";

        /// <summary>
        /// Экземпляр (singleton).
        /// </summary>
        static ServerLauncher instance;

        /// <summary>
        /// Cервер.
        /// </summary>
        IChannel tcpChannel;

        /// <summary>
        /// Память для журнала.
        /// </summary>
        MemoryLog memoryLog;
 
        /// <summary>
        /// Порт сервера.
        /// </summary>
        int tcpPort;

        /// <summary>
        /// Конструктор.
        /// </summary>
        ServerLauncher()
        {
            // Settings must be initialized before the GetInt reads below, which fall back to 100
            // records and port 7777 when a parameter is missing.
            FileSettings.Init(settingsFileName);
            int maxLogRecords = FileSettings.GetInt(maxLogRecordsParameterName, defaultLogRecordsLimit);
            memoryLog = new MemoryLog(maxLogRecords);
            // Once the memory log is registered with Log, later writes, including Start's
            // failures, go into the buffer that the server manager receives.
            Log.AddWriterToList(memoryLog);          
            tcpPort = FileSettings.GetInt(tcpPortParameterName, defaultTcpPort);
        }

        /// <summary>
        /// Экземпляр (singleton).
        /// </summary>
        public static ServerLauncher Instance
        {
            get
            {
                // Creation is lazy and takes no lock, so the constructor runs on the first access
                // of Instance.
                if (instance == null)
                {
                    instance = new ServerLauncher();
                }
                return instance;
            }
        }

        /// <summary>
        /// Запуск сервера.
        /// </summary>
        public void Start()
        {
            // канал
            try
            {
                // The channel gets a fresh GUID as its name, so the name never repeats between
                // registrations, and it listens on the configured port.
                tcpChannel = new TcpServerChannel(Guid.NewGuid().ToString(), tcpPort);
                ChannelServices.RegisterChannel(tcpChannel, false);

                // Both types are published as Singleton, so all clients of a URI share one server
                // object.
                RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(ServerManagerInstanceHolder),
                    RemoteServiceBaseConstants.ServiceRemoteObjectName,
                    WellKnownObjectMode.Singleton);

                RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(PrintServiceInstanceHolder),
                    Consts.ServiceName,
                    WellKnownObjectMode.Singleton);

              }
            catch (Exception ex)
            {
                // A registration failure is logged and rethrown wrapped, so the caller sees it and
                // the instances are never initialized.
                Exception exLocal = new Exception(CultureStrings.UnableToRegisterChannel, ex);
                Log.Write(exLocal, this);
                throw (exLocal);
            }

            // экземпляры
            try
            {
                PrintServiceInstanceHolder.Initialize();
                ServerManagerInstanceHolder.Initialize(memoryLog);                
            }
            catch (Exception ex)
            {
                // An initialization failure is only logged, not rethrown, so the channel stays
                // registered and Start returns normally.
                Exception exLocal = new Exception(CultureStrings.UnableToInitializeService, ex);
                Log.Write(exLocal, this);                
            }            
        }

        /// <summary>
        /// Остановка сервера.
        /// </summary>
        public void Stop()
        {
            // The channel is unregistered first so that no new remote calls arrive while the
            // holders' instances are disposed.
            ChannelServices.UnregisterChannel(tcpChannel);
            ServerManagerInstanceHolder.Instance.Dispose();
            PrintServiceInstanceHolder.Instance.Dispose();
        }
    }
}
