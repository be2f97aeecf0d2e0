/*
 * Runs the self-service register service as a single per-process instance created by
 * GetUniqueInstance. Start opens the database, loads SettingsMain, checks that a register profile
 * is set and starts the TCP server with those settings. Stop stops the server and closes the
 * database. Both run under the same static lock that guards instance creation, and both raise
 * EndService: on a start failure with the exception, and on a normal stop without one.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.Globals.Threads;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Service;
using SstScoPlugin.Settings;
using SstScoPlugin.TcpServer;
using LogEventCodes = QuaneRen.MP2003.Globals.LogEventCodes;

namespace SstScoPlugin
{
    /// <summary>
    /// Служба кассы самообслуживания: одна на процесс; Start и Stop под одной блокировкой.
    /// </summary>
    internal class SstScoServiceManager : IRunableService
    {
        private static SstScoServiceManager _instance;

        /// <summary>
        /// Guards instance creation and serializes Start and Stop against each other.
        /// </summary>
        private static readonly object Synq = new object();

        private readonly MPBaseMediator _dataBase = new MPBaseMediator();

        private SettingsMain _settingsMain;

        /// <summary>
        /// Subscribers are called from Start when it fails and from Stop on every call.
        /// </summary>
        private EventHandler<SafeThread.EndEventArgs> _serviceEndEvent;

        private TcpServerManager _tcpServerManager;

        private SstScoServiceManager() {}

        internal static SstScoServiceManager GetUniqueInstance()
        {
            lock (Synq)
            {
                return _instance ?? (_instance = new SstScoServiceManager());
            }
        }

        public event EventHandler<SafeThread.EndEventArgs> EndService
        {
            add { this._serviceEndEvent += value; }
            remove { this._serviceEndEvent -= value; }
        }

        /// <summary>
        /// Загружает настройки из БД сервера и запускает TCP-сервер кассы. Без кассового профиля сервер не
        /// запускается.
        /// </summary>
        public void Start()
        {
            lock (Synq)
            {
                try
                {
                    _tcpServerManager = new TcpServerManager();
                    _dataBase.Open(null, false, false);
                    _settingsMain = new SettingsMain(_dataBase);
                    _settingsMain.Load();
                    // Throwing here goes through the catch below, so a missing profile also closes
                    // the database, raises EndService and reaches the caller.
                    if (!_settingsMain.CashProfileId.HasValue)
                    {
                        throw new MPException("Не выбран кассовый профиль кассы самообслуживания.");
                    }
                    _tcpServerManager.Start(_settingsMain);
                    // IsRunning becomes true only after the TCP server has started without
                    // throwing.
                    this.IsRunning = true;
                    Log.Write(SstScoServiceProvider.FriendlyName + " запущен", Log.MessageType.Service,
                        MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServiceState));
                }
                catch (Exception exc)
                {
                    Log.Write(exc, this);
                    this._dataBase?.Close();
                    // Raised with true and the exception, after the database is closed. The
                    // exception is then rethrown to the caller.
                    this._serviceEndEvent?.Invoke(this, new SafeThread.EndEventArgs(true, exc));
                    throw;
                }
            }
        }

        /// <summary>Останавливает TCP-сервер кассы и закрывает БД.</summary>
        public void Stop()
        {
            lock (Synq)
            {
                _tcpServerManager?.Stop();
                this._dataBase?.Close();
                // Raised with false and no exception, whether or not the service had been started.
                this._serviceEndEvent?.Invoke(this, new SafeThread.EndEventArgs(false, null));
                _tcpServerManager = null;
                this.IsRunning = false;
                Log.Write(SstScoServiceProvider.FriendlyName + " остановлен", Log.MessageType.Service,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServiceState));
            }
        }

        public bool IsRunning { get; private set; }
    }
}
