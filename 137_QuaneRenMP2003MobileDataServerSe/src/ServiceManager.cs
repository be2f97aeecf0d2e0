/*
 * Drives the start and stop of the WebGate core and forwards license checks to the plugins it
 * loaded. Start loads the settings through a data provider that is opened and closed inside the
 * call, copies them into the settings object in the shared service container, and then starts a
 * new core manager. Stop halts that manager and raises EndService. Whether the service is running
 * is read from the core manager alone. The plugin list saved by Start is what RequiredLic,
 * AllowAll and DenyAll read, so before Start or after a clean Stop they do nothing and return an
 * empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

using QuaneRen.Globals;
using static QuaneRen.Globals.Threads.SafeThread;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.LicManager;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.WebGate;

namespace QuaneRen.MP2003.MobileDataServer.Service.WebGate
{
    internal class ServiceManager : IRunableService, ILicConsumer
    {
        /// <summary>
        /// Объект для синхронизации Start/Stop
        /// Use for lock () {}
        /// </summary>
        private readonly object startStopGuard = new object();
        /// <summary>
        /// Статический экземпляр класса
        /// </summary>
        private static ServiceManager serviceManager;
        /// <summary>
        /// Backing delegate for the EndService event, changed through its add and remove accessors.
        /// </summary>
        private EventHandler<EndEventArgs> serviceEndEvent;
        /// <summary>
        /// Менеджер ядра УСВ
        /// </summary>
        private WebGateCoreManager webGateCoreManager;
        /// <summary>
        /// Сервис-провайдер
        /// </summary>
        private IServiceContainer serviceContainer;
        /// <summary>
        /// Массив с настройками плагинов
        /// </summary>
        private PluginConfig[] pluginConfigList;

        /// <summary>
        /// The private constructor means that GetUniqueInstance is the only way to get an instance.
        /// </summary>
        private ServiceManager()
        {
        }

        /// <summary>
        /// Возвращает экземпляр класса
        /// </summary>
        /// <returns>Экземпляр класса</returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        internal static ServiceManager GetUniqueInstance()
        {
            // The Synchronized attribute locks this static method on the type, so two threads
            // calling it at the same time still get one shared instance.
            if (serviceManager == null)
            {
                serviceManager = new ServiceManager();
            }
            return serviceManager;
        }
        
        /// <summary>
        /// Register service-provider.
        /// </summary>
        /// <param name="serviceContainer"></param>
        internal void RegisterServiceContainer(IServiceContainer serviceContainer)
        { 
            this.serviceContainer = serviceContainer;
        }

        #region IRunableService Members

        /// <summary>
        /// Код запуска сервиса
        /// </summary>
        public void Start()
        {
            // Start and Stop take the same lock, so the IsRunning check and the creation or stop
            // of the core manager cannot interleave between threads.
            lock (this.startStopGuard)
            {
                MPBaseMediator dataProvider = null;
                SettingsMain sm = null;
                try
                {
                    if (IsRunning)
                        throw new Exception(CultureStrings.ServiceAlreadyRunning);

                    // The data provider is used only to load SettingsMain. The finally block
                    // closes it on success and on failure, before any of sm's values are read
                    // below.
                    dataProvider = new MPBaseMediator();
                    dataProvider.Open(null, false, false);

                    sm = new SettingsMain(dataProvider);
                    sm.Load();
                }
                catch (Exception exception)
                {
                    Log.Write(exception, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.UnexpectedError));
                    throw;
                }
                finally
                {
                    if (dataProvider != null)
                    {
                        dataProvider.Close();
                    }
                }
                try
                {
                    // Kept for the license members below; each entry's IsActive decides whether
                    // that plugin takes part.
                    this.pluginConfigList = sm.PluginConfigList;

                    ServiceSettings settingParams;
                    // Reuses the settings object already registered under IWGSettingParams, or
                    // registers a new one. Either way, the same object the container holds is
                    // filled in below, so other users of the container see these values.
                    if (this.serviceContainer.Contains(typeof(IWGSettingParams)))
                    {
                        settingParams = (ServiceSettings)this.serviceContainer.GetService<IWGSettingParams>();
                    }
                    else
                    {
                        settingParams = new ServiceSettings();
                        this.serviceContainer.RegisterService(typeof(IWGSettingParams), settingParams);
                    }
                    settingParams.ServerPort = sm.Port;
                    settingParams.Mode = sm.Mode;
                    settingParams.QueueSize = sm.QueueSize;
                    settingParams.PoolSize = sm.PoolSize;
                    settingParams.IPFilter = sm.IPFilter;
                    settingParams.PluginIDList = sm.PluginIDList;
                    settingParams.PluginTypeList = sm.PluginTypeList;
                    settingParams.HttpProviderID = sm.HttpProviderID;
                    settingParams.Codepage = sm.Codepage;


                    // A new core manager is made on every Start. IsRunning depends only on this
                    // object.
                    this.webGateCoreManager = new WebGateCoreManager();
                    this.webGateCoreManager.Start(settingParams, this.serviceContainer);

                    Log.Write(CultureStrings.ServerStarted, Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServiceState));
                }
                catch (Exception exc)
                {
                    Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.UnexpectedError));
                    throw;
                }
            }
        }



        /// <summary>
        /// Код остановки сервиса
        /// </summary>
        public void Stop()
        {
            lock (this.startStopGuard)
            {
                // Calling Stop when not running returns without raising EndService.
                if (!IsRunning) 
                    return;
                                 
                try
                {
                    if (this.webGateCoreManager != null)
                    {
                        this.webGateCoreManager.Stop();
                    }
                    
                }
                catch (Exception exc)
                {
                    // On failure, EndService is raised with the exception and the exception is
                    // rethrown, so the plugin list is not cleared and the success event below is
                    // not raised.
                    Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.UnexpectedError));
                    OnEndService(new EndEventArgs(true, exc));
                    throw;
                }
                
                // Clearing the list turns AllowAll and DenyAll into no-ops and makes RequiredLic
                // return an empty dictionary.
                this.pluginConfigList = null;
                OnEndService(new EndEventArgs(false, null));
                Log.Write(CultureStrings.ServerStopped, Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServiceState));
            }
        }

        
        /// <summary>
        /// Is RunableService service running. Must not do long-term tasks.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                // A core manager that exists but reports not running counts as stopped.
                return (this.webGateCoreManager != null && this.webGateCoreManager.IsRunning);
            }
        }
        
        /// <summary>
        /// RunableService service stopped.
        /// </summary>
        public event EventHandler<EndEventArgs> EndService
        {
            add { this.serviceEndEvent += value; }
            remove { this.serviceEndEvent -= value; }
        }

        /// <summary>
        /// Invokes EndService event.
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnEndService(EndEventArgs args)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            EventHandler<EndEventArgs> handler = this.serviceEndEvent;
            if (handler != null)
                handler(this, args);
        }
        #endregion

        #region ILicConsumer
        /// <summary>
        /// Словарь с информацией о том, какие лицензионные ключи требуются сервису
        /// и какой минимальный тип защиты допустим
        /// </summary>
        public Dictionary<int, int> RequiredLic { get { return GetRequiredLic(); } }
        /// <summary>
        /// Публикует событие о том, что текущая лицензия не действительник
        /// </summary>
        public void DenyAll()
        {
            // Only plugins with IsActive above zero and a non-null LicConsumer are told to deny;
            // inactive plugins are skipped.
            if (pluginConfigList == null)
                return;

            foreach (PluginConfig pluginInfo in pluginConfigList)
            {
                if (pluginInfo.LicConsumer != null && pluginInfo.IsPluginSupported)
                {
                    pluginInfo.LicConsumer.DenyAll();
                }
            }
        }
        /// <summary>
        /// Публикует событие о том, что текущая лицензия действительна
        /// </summary>
        public void AllowAll()
        {
            if (pluginConfigList == null)
                return;

            foreach (PluginConfig pluginInfo in pluginConfigList)
            {
                if (pluginInfo.LicConsumer != null && pluginInfo.IsPluginSupported)
                {
                    pluginInfo.LicConsumer.AllowAll();
                }
            }
        }
        #endregion

        #region Utils

        /// <summary>
        /// Merges the RequiredLic dictionaries of every active plugin into one new dictionary,
        /// which is built on each read of RequiredLic.
        /// </summary>
        private Dictionary<int, int> GetRequiredLic()
        {
            Dictionary<int, int> requiredLic = new Dictionary<int, int>();


            if (this.pluginConfigList == null)
            {
                return requiredLic;
            }

            foreach (PluginConfig pluginInfo in this.pluginConfigList)
            {
                // A plugin is skipped when it is inactive, has no LicConsumer, or returns a null
                // RequiredLic.
                if (pluginInfo.IsPluginSupported && pluginInfo.LicConsumer != null && pluginInfo.LicConsumer.RequiredLic != null)
                {
                    foreach (KeyValuePair<int, int> item in pluginInfo.LicConsumer.RequiredLic)
                    {
                        try
                        {
                            // A key may appear only once across all plugins. If plugin A needs
                            // {10: 1} and plugin B needs {10: 2}, Add throws ArgumentException on
                            // B's entry, and the whole call fails with MPException.
                            requiredLic.Add(item.Key, item.Value);
                        }
                        catch (ArgumentException exc)
                        {
                            throw new MPException(CultureStrings.PluginsHaveSameLicCode, exc);
                        }
                    }
                }
            }

            return requiredLic;
        }
        #endregion
    }
}
