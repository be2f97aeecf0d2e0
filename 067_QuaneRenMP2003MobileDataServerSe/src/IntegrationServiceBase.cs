/*
 * Base for integration services that run a periodic job on a background thread. Start launches
 * ThreadProc, which wakes every serviceProcTimeOut milliseconds, makes sure the database accessor
 * is open, reloads the table of synchronized directories and calls the derived class's
 * ServiceProc. Stop signals the shared AutoResetEvent and waits for the thread to end. Derived
 * code reads the reloaded table through getDataSync and getCurrentVersion, and an exception in one
 * cycle is logged without stopping the loop.
 */
using System;
using System.Threading;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Integration
{
    public abstract class IntegrationServiceBase : IIntegrationService
    {
        protected string serviceId = "";
        protected string serviceFrendlyName = CultureStrings.CanNotSetName;
        protected string serviceDescription = CultureStrings.CanNotSetDescription;
        protected IntegrationBaseAccessor iBaseAccessor = new IntegrationBaseAccessor();
        /// <summary>
        /// Signalled by Stop to end the loop; Start replaces it with a fresh, unsignalled event for
        /// each run.
        /// </summary>
        private AutoResetEvent monitor = new AutoResetEvent(false);
        /// <summary>
        /// Pause between cycles in milliseconds: 1000 gives roughly one ServiceProc call per
        /// second, plus the time the call itself takes.
        /// </summary>
        protected int serviceProcTimeOut = 1000;
        protected IntegrationSettingsBase settingsProvider;
        protected int sareaId;
        protected int systemId;
        protected int profileId;

        #region IIntegrationService Members

        protected abstract void ServiceProc();

        public virtual string ServiceID
        {
            get{ return serviceId;}
        }

        public virtual string ServiceFriendlyName
        {
            get { return serviceFrendlyName; }
        }

        public virtual string ServiceDescription
        {
            get { return serviceDescription; }
        }

        public virtual bool IsRunning
        {
            // True only while the worker thread exists and has not finished; the thread is null
            // before the first Start.
            get { return (serviseThread != null && serviseThread.IsAlive); }
        }

        public virtual IntegrationSettingsBase SettingsProvider
        {
            get { return settingsProvider; }
        }


        public virtual void Start()
        {
            if (IsRunning)
            {
                throw new Exception("already running");
            }
            monitor = new AutoResetEvent(false);
            serviseThread = new Thread(new ThreadStart(ThreadProc));
            // A background thread, so it does not keep the process alive on exit.
            serviseThread.IsBackground = true;
            serviseThread.Start();
        }

        public virtual void Stop()
        {
            if (!IsRunning)
            {
                return;
            }
            monitor.Set();
            // Polls every 100 ms until the thread ends, so Stop blocks until the running
            // ServiceProc returns and the accessor is closed.
            while (IsRunning)
            {
                Thread.Sleep(100);
            }
        }
        #endregion
        #region Сетевой обмен

        private DataTable tbDatasyncDirs;
        private void readDatasyncDirs()
        {
            // Only directories flagged syncdir=1 are loaded, with their priority and update
            // number; getCurrentVersion reads the UPDATENUM column.
            string q = "select dirname,syncpriority,updatenum from datasyncdirs where syncdir=1";
            tbDatasyncDirs = iBaseAccessor.RandomSelect(q);
        }
        #endregion
        #region Сервисная процедура
        private Thread serviseThread;
        private void ThreadProc()
        {
            // WaitOne returns false on timeout, so each timeout runs one cycle; a Set from Stop
            // makes it return true and ends the loop.
            while( !monitor.WaitOne(serviceProcTimeOut, false) )
            {
                try
                {
                    if (!iBaseAccessor.IsOpened())
                    {
                        iBaseAccessor.Open();
                    }
                    // Reloaded before every ServiceProc call, so derived code sees the table as it
                    // stands in this cycle.
                    readDatasyncDirs();
                    ServiceProc();
                }
                catch (ThreadAbortException tae)
                {
                    Log.Write(tae, Log.MessageType.FatalError, null);
                    // An abort leaves the loop and falls through to closing the accessor; any
                    // other exception is logged and the next cycle runs.
                    break;
                }
                catch (Exception exc)
                {
                    Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServiceProc));
                }
            }
            // Closes the accessor the loop opened, after a Stop or an abort.
            if (iBaseAccessor.IsOpened())
            {
                iBaseAccessor.Close();
            }
        }

        #endregion
        /// <summary>
        /// Копия таблицы синхронизируемых директорий
        /// </summary>
        /// <returns></returns>
        protected DataTable getDataSync()
        {
            // Returns a copy so that changes made by the caller don't touch the cached table; the
            // table exists only after the first cycle has loaded it.
            return tbDatasyncDirs.Copy();
        }
        protected int getCurrentVersion(string dirName)
        {
            // Single quotes are doubled for the DataTable filter, e.g. a'b becomes dirname='a''b'.
            DataRow[] drs = tbDatasyncDirs.Select("dirname='" + (dirName == null ? null : dirName.Replace("'", "''")) + "'");
            try
            {
                // If no row matches, drs[0] throws, and the catch rethrows with the resource
                // message and the directory name, keeping the original as the inner exception.
                return Convert.ToInt32(drs[0]["UPDATENUM"]);
            }
            catch (Exception exc)
            {
                throw new Exception(CultureStrings.CanNotGetCurrentVersion + " " + dirName, exc);
            }
        }
        /// <summary>
        /// Пишем в лог
        /// </summary>
        /// <param name="message"></param>
        /// <param name="messageType"></param>
        protected void dbLogWrite(string message, Log.MessageType messageType)
        {
            Log.Write(message, messageType, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServiceProc));
        }

    }
}
