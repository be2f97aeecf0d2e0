/*
 * Owns the hosted ASP.NET server and its running flag, and reads or writes its settings and
 * aliases through SettingsManager. Every public operation takes the same private lock, so start,
 * stop, state queries and settings access never overlap. Because Monitor locks are reentrant,
 * Initialize may call Start, and Start may call LoadSettings and LoadAliases, while already
 * holding the lock. Start builds a table from alias names to start-file paths, creates a new
 * ServerProvider, starts it with or without SSL, and only then marks the state running; Stop
 * clears the flag and stops the provider. Failures are logged and rethrown wrapped with a
 * localized message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MPASPHostingServer;
using QuaneRen.MP2003.MPASPServer.RemoteAccess;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;

namespace QuaneRen.MP2003.MPASPServer
{
	/// <summary>
	/// Класс управляет сервером ASP.NET
	/// </summary>
	internal sealed class ServerManager : IRemoteServer
	{
		#region Поля

		/// <summary>
		/// Объект, обеспечивающий потоко-безопасность
		/// </summary>
		private object locker = new object();
		/// <summary>
		/// Экземпляр класс <see cref="ServerState"/>
		/// </summary>
        private ServerState currentState;
		/// <summary>
		/// Экземпляр класс <see cref="ServerProvider"/>
		/// </summary>
		private MPASPHostingServer.ServerProvider server;

		#endregion Поля

		#region Конструкторы/деструкторы

		/// <summary>
		/// Создает экземпляр класса <see cref="ServerManager"/>
		/// </summary>
		public ServerManager()
		{
			// The state starts as a fresh ServerState; Start and Stop rely on its IsRunning flag
			// to refuse a second start or a stop while idle.
			this.currentState = new ServerState();
		}

		#endregion Конструкторы

        #region Свойства
        
        /// <summary>
        /// Получение системного типа
        /// </summary>
        public SystemType SystemType
        {
            get { return SystemType.MPASPServer; }
        }

        #endregion Свойства

		#region Методы разработчика

		/// <summary>
		/// Инициализация менеджера сервера
		/// </summary>
		public void Initialize()
		{
			//Выполняем потокобезопасно
			lock(locker)
			{
				try
				{
					Log.Write(CultureStrings.ManagerServerInitializationStart, Log.MessageType.Debug, this);
					// Settings are read here only to decide on autostart; Start loads them again
					// itself, so it uses whatever is stored at that moment.
					Settings settings = LoadSettings();
					//Если устанавливается автозапуск
					if (settings.IsStartupWithService)
					{
						Start();
					}
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					// An exception from Start has already been wrapped there; it is logged a
					// second time here and rethrown unchanged.
					throw;
				}
				Log.Write(CultureStrings.ManagerServerInitializationEnd, Log.MessageType.Debug, this);
			}
        }

        /// <summary>
        /// Запускает сервер
        /// </summary>
		public void Start()
		{
			//Выполняем потокобезопасно
			lock (locker)
			{
                //Если сервер уже запущен
                if (this.currentState.IsRunning)
                {
                    // A second start is rejected rather than ignored, so a provider that is still
                    // running is never replaced.
                    throw new InvalidOperationException(CultureStrings.ServerAlreadyRunning);
                }
                Log.Write(CultureStrings.ManagerServerStartBegin, Log.MessageType.Debug, this);
				try
				{
					#region Загрузка настроек
                    Settings settings = LoadSettings();
                    List<Alias> aliases = LoadAliases();
                    // The capacity is the alias count plus one slot for the root entry.
                    // Hashtable.Add throws ArgumentException on a repeated key, so two enabled
                    // aliases with the same name, or an alias named like the root key, make Start
                    // fail.
                    Hashtable aliasesTable = new Hashtable(aliases.Count + 1);
                    //Обработка базового алиаса
                    if (!String.IsNullOrEmpty(settings.ServerRootDir))
                    {
                        // A separator is added so the root dir and the start page join into one
                        // path; e.g. a root dir of site and a start page of default.aspx give
                        // site, the separator, then default.aspx under the AppConst.Slash key.
                        // With no root dir, the table gets no root entry.
                        if (!settings.ServerRootDir.EndsWith(AppConst.DirSeparator))
                        {
                            settings.ServerRootDir += AppConst.DirSeparator;
                        }
                        aliasesTable.Add(AppConst.Slash, settings.ServerRootDir + settings.ServerStartPage);
                    }
                    //Обработка алиасов
                    foreach (Alias alias in aliases)
                    {
                        // Disabled aliases are left out of the table, so the server does not serve
                        // them, and their Path is not adjusted.
                        if (!alias.Enabled) continue;
                        //Корректируем алиас, если в его конце не указан слэш
                        if (!alias.Path.EndsWith(AppConst.DirSeparator))
                        {
                            // This changes the Alias object that was just loaded; the list is read
                            // fresh on each Start, and nothing here saves the change back.
                            alias.Path += AppConst.DirSeparator;
                        }
                        aliasesTable.Add(alias.Name, alias.Path + alias.StartupFile);
                    }
				    #endregion Загрузка настроек
                    //Создаем сервер
				    server = new ServerProvider();
                    //Запуск сервера с поддержкой SSL
                    if (settings.IsSSLSupported)
                    {
                        // With SSL on, the provider also receives the certificate file, its key
                        // password and the SSL port alongside the plain port; otherwise only the
                        // port, aliases, default index pages and root dir are passed.
                        server.StartWithSSL(settings.Port, aliasesTable, settings.DefaultIndexes.ToArray(),
                            settings.ServerRootDir, settings.CertificateFile, settings.KeyPassword,
                            settings.SSLPort);
                    }
                    //Запуск без поддержки SSL
                    else
                    {
                        server.Start(settings.Port, aliasesTable, settings.DefaultIndexes.ToArray(),
                            settings.ServerRootDir);
                    }

				}
				catch (Exception e)
				{
					Log.Write(e, this);
                    // Any failure while loading settings or starting the provider is logged and
                    // surfaced as one wrapped exception; the running flag stays false, so Start
                    // may be tried again.
                    throw ExceptionHelper.CreateException(CultureStrings.UnableToStartServerInCaseOfTsSErverError, e);
				}
                Log.Write(CultureStrings.ManagerServerStartEnd, Log.MessageType.Debug, this);
                // The flag is set only after the provider started without throwing, so GetState
                // never reports running for a failed start.
                currentState.IsRunning = true;
			}
		}

		/// <summary>
		/// Останавливает сервер
		/// </summary>
		public void Stop()
		{
			//Выполняем потокобезопасно
			lock (locker)
			{
				//Если сервер не запущен
                if (!currentState.IsRunning)
				{
					throw new InvalidOperationException(CultureStrings.ServerAlreadyStopped);
				}
				Log.Write(CultureStrings.ManagerServerStopStart, Log.MessageType.Debug, this);
                currentState.IsRunning = false;
				try
				{
					server.Stop();
				}
				catch (Exception e)
				{
					Log.Write(e, this);
                    throw ExceptionHelper.CreateException(CultureStrings.UnableToStopServerInCaseOfTsServerError, e);
				}
				Log.Write(CultureStrings.ManagerServerStopEnd, Log.MessageType.Debug, this);
			}
		}


        /// <summary>
        /// Получение статуса сервиса
        /// </summary>
        public ServerState GetState()
        {
            //Выполняем потокобезопасно
            lock (locker)
            {
                lock (this.locker)
                {
                    try
                    {
                        // A clone is handed out instead of the field itself, so the caller gets a
                        // copy taken under the lock.
                        ServerState state = (ServerState)currentState.Clone();
                        return state;
                    }
                    catch (Exception e)
                    {
                        Log.Write(e, this);
                        throw ExceptionHelper.CreateException(CultureStrings.GettingStateError, e);
                    }
                }
            }
        }

        /// <summary>
        /// Получение настроек сервиса
        /// </summary>
        [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        public Settings LoadSettings()
        {
            //Выполняем потокобезопасно
            lock (locker)
            {
                try
                {
                    // A new SettingsManager is created for each call, and the lock keeps loads
                    // from overlapping saves made through this manager.
                    SettingsManager manager = new SettingsManager();
                    Settings settings = manager.LoadSettings();
                    return settings;
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    throw ExceptionHelper.CreateException(CultureStrings.SettingsLoadingError, e);
                }
            }
        }
        /// <summary>
        /// Сохраняет настройки в файле
        /// </summary>
        public void SaveSettings(Settings settings)
        {
            //Параметры
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            SettingsManager manager;
            //Выполняем потокобезопасно
            lock (locker)
            {
                try
                {
                    manager = new SettingsManager();
                    manager.SaveSettings(settings);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    throw ExceptionHelper.CreateException(CultureStrings.UnableToSetSetting, e);
                }
            }
        }

        /// <summary>
        /// Загрузка алиасов
        /// </summary>
        public List<Alias> LoadAliases()
        {
            //Выполняем потокобезопасно
            lock (locker)
            {
                // Returns the full alias list, disabled ones included; Start filters them out when
                // it builds its table.
                try
                {
                    SettingsManager manager = new SettingsManager();
                    List<Alias> aliases = manager.LoadAliases();
                    return aliases;
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    throw ExceptionHelper.CreateException(CultureStrings.SettingsLoadingError, e);
                }
            }
        }
        /// <summary>
        /// Добавление или редактирование существующего алиаса
        /// </summary>
        public void SaveAlias(Alias alias)
        {
            //Параметры
            if (alias == null)
            {
                throw new ArgumentNullException("Alias");
            }
            SettingsManager manager;
            //Выполняем потокобезопасно
            lock (locker)
            {
                try
                {
                    manager = new SettingsManager();
                    // SettingsManager decides whether the alias is added or an existing one is
                    // replaced; this method only serializes the call under the lock and wraps any
                    // failure.
                    manager.SaveAlias(alias);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    throw ExceptionHelper.CreateException(CultureStrings.UnableToSetSetting, e);
                }
            }
        }
        /// <summary>
        /// Удаление алиаса
        /// </summary>
        public void DeleteAlias(Alias alias)
        {
            //Параметры
            if (alias == null)
            {
                throw new ArgumentNullException("Alias");
            }
            SettingsManager manager;
            //Выполняем потокобезопасно
            lock (locker)
            {
                try
                {
                    manager = new SettingsManager();
                    // A running server is not touched, because its alias table was built at Start;
                    // the removal is seen on the next Start.
                    manager.DeleteAlias(alias);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    throw ExceptionHelper.CreateException(CultureStrings.UnableToSetSetting, e);
                }
            }
        }
		#endregion Методы разработчика
        #region IDisposable Members

        /// <summary>
        /// Освобождение занятых ресурсов
        /// </summary>
        public void Dispose()
        {
            // Disposing stops a running server through Stop, which takes the lock and can throw if
            // the provider fails to stop; an idle manager needs no work.
            if (currentState.IsRunning)
            {
                this.Stop();
            }
        }

        #endregion
    }
}
