/*
 * Runs the plugin's service as a single process-wide instance, with one static lock guarding its
 * lazy creation and also serializing Start and Stop. Start opens the database, loads settings from
 * it, requires a cash profile and only then starts the cash desk manager. On any failure it logs,
 * closes the database, tells EndService subscribers about the error and rethrows. Stop shuts down
 * the cash desk manager and database and reports a normal end.
 */
using System;
using System.Collections;
using QuaneRen.Globals;
using QuaneRen.Globals.Threads;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using static QuaneRen.MP2003.Globals.LogEventCodes;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;
using ServerMsePlugin.Settings;

namespace ServerMsePlugin
{
    public class MseServiceManager : IRunableService
    {
        private static MseServiceManager _mseServiceMgr;
        private readonly MPBaseMediator _dataBase = new MPBaseMediator();
        /// <summary>
        /// One lock shared by GetUniqueInstance, Start and Stop, so creating, starting and stopping
        /// never overlap across threads.
        /// </summary>
        private static readonly Object Synq;

        private MseServiceManager()
        { }

        static MseServiceManager()
        {
            Synq = new object();
        }

        internal static MseServiceManager GetUniqueInstance()
        {
            lock (Synq)
            {
                return _mseServiceMgr ?? (_mseServiceMgr = new MseServiceManager());
            }
        }

        SettingsMain _settingsMain;
        private EventHandler<QuaneRen.Globals.Threads.SafeThread.EndEventArgs> _serviceEndEvent;

        public event EventHandler<QuaneRen.Globals.Threads.SafeThread.EndEventArgs> EndService
        {
            add { _serviceEndEvent += value; }
            remove
            {
                if (_serviceEndEvent != null)
                    _serviceEndEvent -= value;
            }
        }

        CashDeskManager _cashDeskManager;

        public void Start()
        {
            lock (Synq)
            {
                try
                {
                    _cashDeskManager = new CashDeskManager();
                    _dataBase.Open((Hashtable)null, false, false);
                    _settingsMain = new SettingsMain(_dataBase);
                    _settingsMain.Load();
                    // A missing cash profile goes through the catch block below, so the cash desk
                    // manager is never started without one.
                    if (_settingsMain.CashProfileId == null) throw new MPException(CultureStrings.CashProfileNotSelected);

                    _cashDeskManager.Start(_settingsMain);

                    // Set only after every start step succeeds, so a failed Start does not set it.
                    IsRunning = true;

                    Log.Write(CultureStrings.ServiceFriendlyName + " запущен", Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(PDTService.StageOfStartingServiceReady));
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    _dataBase?.Close();
                    // The true flag with the exception marks an abnormal end, while Stop sends
                    // false and null.
                    _serviceEndEvent?.Invoke(this, new SafeThread.EndEventArgs(true, e));
                    throw;
                }
            }
        }

        public void Stop()
        {
            lock (Synq)
            {
                // The cash desk manager stops before the database closes, and the null checks let
                // Stop run even if Start was never called.
                _cashDeskManager?.Stop();
                _dataBase?.Close();

                _serviceEndEvent?.Invoke(this, new SafeThread.EndEventArgs(false, null));

                _cashDeskManager = null;
                IsRunning = false;

                Log.Write(CultureStrings.ServiceFriendlyName + " остановлен", Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(PDTService.StageOfStartingServiceReady));
            }
        }

        public bool IsRunning { get; private set; }
    }
}
