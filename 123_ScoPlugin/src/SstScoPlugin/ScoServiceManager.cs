/*
 * Keeps one shared manager that starts and stops the checkout TCP server together with the
 * database connection. Start opens the database, loads settings and checks that a cash profile, a
 * printer and a bank terminal are set. It then starts the TCP server manager with those settings,
 * marks the service running and logs it. If any step fails, Start logs the error, closes the
 * database, raises EndService with true and the exception, and rethrows. Stop reverses this and
 * raises EndService with false and no exception. One static lock serializes instance creation,
 * Start and Stop.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.Globals.Threads;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Service;
using ScoPlugin.Settings;
using ScoPlugin.TcpServer;
using LogEventCodes = QuaneRen.MP2003.Globals.LogEventCodes;

namespace SstScoPlugin
{
    /// <summary>
    /// Only one instance exists per process, so every caller that asks for it shares the same
    /// database mediator, settings and TCP server.
    /// </summary>
    internal class ScoServiceManager : IRunableService
    {
        /// <summary>
        /// The unique manager.
        /// </summary>
        private static ScoServiceManager _posBcServiceMgr ;

        /// <summary>
        /// The synq.
        /// </summary>
        private static readonly object Synq = new object();

        /// <summary>
        /// The _data base.
        /// </summary>
        private readonly MPBaseMediator _dataBase = new MPBaseMediator();

        /// <summary>
        /// The _settings main.
        /// </summary>
        private SettingsMain _settingsMain;

        /// <summary>
        /// The _service end event.
        /// </summary>
        private EventHandler<SafeThread.EndEventArgs> _serviceEndEvent;
        
        /// <summary>
        /// Created anew on each Start and set to null by Stop, so it is null before the first Start
        /// and after every Stop.
        /// </summary>
        private ScoPlugin.TcpServer.TcpServerManager _cashDeskManager;

        /// <summary>
        /// Private so the only way to get an instance is GetUniqueInstance.
        /// </summary>
        private ScoServiceManager() {}
        
        internal static ScoServiceManager GetUniqueInstance()

        {

            // Same lock as Start and Stop, so the instance cannot be created while either of them
            // is running.
            lock (Synq)        
            {
                // The first call creates the instance and every later call returns that same
                // object.
                return _posBcServiceMgr ?? (_posBcServiceMgr = new ScoServiceManager());
            }

        }

        /// <summary>
        /// The end service.
        /// </summary>
        public event EventHandler<SafeThread.EndEventArgs> EndService
        {
            add { this._serviceEndEvent += value; }
            remove
            {
                // Removing a handler when none are subscribed does nothing.
                if (this._serviceEndEvent != null)
                {
                    this._serviceEndEvent -= value;
                }
            }
        }

        /// <summary>
        /// Загружает настройки и запускает TCP-сервер кассы.
        /// </summary>
        public void Start()
        {
            // Holding the static lock for the whole start sequence keeps Stop, or a second Start,
            // from running halfway through it.
            lock (Synq)
            {
                try
                {
                    _cashDeskManager = new TcpServerManager();
                    _dataBase.Open(null, false, false);
                    _settingsMain = new SettingsMain(_dataBase);
                    _settingsMain.Load();
                    // The checks run in a fixed order: cash profile, then printer, then bank
                    // terminal. Only the first missing item is reported.
                    if (!_settingsMain.CashProfileId.HasValue)
                    {
                        throw new MPException(CultureStrings.CashProfileNotSelected);
                    }

                    // A missing printer object and a blank device name both fail this check.
                    if (string.IsNullOrEmpty(_settingsMain.Printer?.DeviceName))
                    {
                        throw new MPException(CultureStrings.PrinterNotSelected);
                    }

                    if (string.IsNullOrEmpty(_settingsMain.BankTerminal?.DeviceName))
                    {
                        throw new MPException(CultureStrings.BankTerminalNotSelected);
                    }
                    // The server starts only after every check has passed, so it never runs with
                    // incomplete settings.
                    _cashDeskManager.Start(_settingsMain);

                    // Set only after the server has started, so a failed Start leaves this false.
                    this.IsRunning = true;

                    Log.Write(CultureStrings.ServiceFriendlyName + " запущен",
                        Log.MessageType.Service,
                        MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServiceState));
                }
                catch (Exception exc)
                {
                    Log.Write(exc, this);
                    this._dataBase?.Close();
                    // Subscribers learn about the failure before the exception reaches the caller.
                    this._serviceEndEvent?.Invoke(this, new SafeThread.EndEventArgs(true, exc));
                    // A bare throw keeps the original stack trace for whoever called Start.
                    throw;
                }
            }
        }

        /// <summary>
        /// Останавливает TCP-сервер кассы и закрывает соединение с БД.
        /// </summary>
        public void Stop()
        {
            lock (Synq)
            {
                // The null check lets Stop run even if Start was never called or failed before
                // creating the manager.
                _cashDeskManager?.Stop();
                this._dataBase?.Close();
                // Passes false and no exception, unlike the failure path in Start.
                this._serviceEndEvent?.Invoke(this, new SafeThread.EndEventArgs(false, null));
                _cashDeskManager = null;
                this.IsRunning = false;
                Log.Write(CultureStrings.ServiceFriendlyName + " остановлен",
                    Log.MessageType.Service,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServiceState));

            }
        }

        /// <summary>
        /// The is running.
        /// </summary>
        public bool IsRunning { get; private set; }
    }
}
