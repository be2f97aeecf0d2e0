/*
 * Exposes the single ServerManager over .NET Remoting. The launcher registers this
 * MarshalByRefObject as a well-known singleton, and each interface method checks that the static
 * manager exists and forwards the call to it. Both the holder and the manager live in static
 * fields, so any holder instance the remoting layer serves reaches the same manager. Initialize
 * must run once before use, Instance throws until it has, and Dispose stops the manager and clears
 * both fields so Initialize may run again.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MPASPServer.RemoteAccess;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;

namespace QuaneRen.MP2003.MPASPServer
{
	/// <summary>
	/// Данный класс представляет методы для доступа к экземпляру класса <see cref="ServerManager"/>
	/// </summary>
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
	internal sealed class ServerManagerInstanceHolder : MarshalByRefObject, IRemoteServer
    {
        #region Поля
        /// <summary>
        /// Ссылка на менеджер сервера
        /// </summary>
        private static ServerManager serverManager;
        /// <summary>
        /// Экземпляр класса
        /// </summary>
        private static ServerManagerInstanceHolder instance;
        #endregion Поля

        #region Конструкторы/деструкторы

        /// <summary>
        /// Предотвращение создание экземпляра класса <see cref="ServerManagerInstanceHolder"/>
        /// </summary>
        private ServerManagerInstanceHolder()
        {

        }
        
        #endregion Конструкторы/деструкторы

        #region Методы разработчика
        
        /// <summary>
        /// Инициализирует менеджер.
        /// </summary>
        public static void Initialize()
        {
            // A second Initialize is rejected while either field is set. If the manager's own
            // Initialize throws below, both fields stay set, so a retry is also rejected until
            // Dispose clears them.
            if (instance != null || serverManager != null)
            {
                throw new InvalidOperationException(CultureStrings.ServerWasAlreadyinitialized);
            }
            // The holder and the manager are assigned before the manager initializes, so a server
            // started by autostart during that call is already reachable through Instance.
            instance = new ServerManagerInstanceHolder();
            serverManager = new ServerManager();
            serverManager.Initialize();
        }

        /// <summary>
        /// Получение экземпляра класса <see cref="ServerManagerInstanceHolder"/>
        /// </summary>
        public static ServerManagerInstanceHolder Instance
        {
            get
            {
                // Unlike the forwarding methods, this accessor throws without logging.
                if (instance == null)
                {
                    throw new InvalidOperationException(CultureStrings.ServerWasNotInitialized);
                }
                return instance;
            }
        }

        /// <summary>
        /// Запуск сервера
        /// </summary>
        public void Start()
		{
			// Each forwarding method logs and throws InvalidOperationException when the manager is
			// missing, e.g. after Dispose, instead of failing with a NullReferenceException;
			// otherwise the manager's own exceptions pass through unchanged.
			if (serverManager == null)
            {
			    Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Error, this);
			    throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.Start();
		}

		/// <summary>
		/// Остановка сервера
		/// </summary>
		public void Stop()
		{
			if (serverManager == null)
			{
			    Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Error, this);
			    throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
			}
            serverManager.Stop();
		}

        /// <summary>
        /// Получение статуса сервера
        /// </summary>
        public ServerState GetState()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Error, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            // The manager returns a clone of its state, and that clone is what the caller
            // receives.
            return serverManager.GetState();
        }

        /// <summary>
        /// Получение настроек сервиса
        /// </summary>
        public Settings LoadSettings()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Error, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.LoadSettings();
        }

        /// <summary>
        /// Сохраняет настройки в файле
        /// </summary>
        public void SaveSettings(Settings settings)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Error, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            // Null checks on settings and aliases are left to the manager, which throws
            // ArgumentNullException.
            serverManager.SaveSettings(settings);
        }

        /// <summary>
        /// Загрузка алиасов
        /// </summary>
        public List<Alias> LoadAliases()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Error, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.LoadAliases();
        }
        /// <summary>
        /// Добавление или редактирование существующего алиаса
        /// </summary>
        public void SaveAlias(Alias alias)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Error, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.SaveAlias(alias);
        }
        /// <summary>
        /// Удаление алиаса
        /// </summary>
        public void DeleteAlias(Alias alias)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.Error, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.DeleteAlias(alias);
        }
        #endregion Методы разработчика
        #region IDisposable Members

        /// <summary>
        /// Освобождение занятых ресурсов
        /// </summary>
        public void Dispose()
        {
            // The manager is disposed first, so a running server is stopped before the references
            // are dropped; if stopping throws, the fields below stay set.
            if (serverManager != null) serverManager.Dispose();
            serverManager = null;
            instance = null;
        }

        #endregion


        #region IRemoteServiceBase Members


        public SystemType SystemType
        {
            // Reports the same system type as ServerManager, so callers identify the service the
            // same way through the holder.
            get { return SystemType.MPASPServer; }
        }

        #endregion
    }
}
