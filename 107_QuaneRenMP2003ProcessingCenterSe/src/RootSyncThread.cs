/*
 * Serves as the base for the sync workers, running a subclass's RunAction on a background thread.
 * Callers can request a stop, and Finished is raised when the thread ends, however it ended.
 * Subclasses poll IsTerminated between rows. That property combines the manager-supplied handler
 * with this instance's own stop flag.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using System.Threading;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    internal abstract class RootSyncThread
    {
        private IMPDataBase dataBaseLocal;
        private IMPDataBase dataBaseRoot;
        private CheckTerminatedHandler checkTerminatedHandler;
        private Thread thread;
        private bool isTerminated;
        private EventHandler<EventArgs> finishedHandler;

        private object eventGuard = new object();

        protected abstract void RunAction();

        public RootSyncThread(IMPDataBase dataBaseLocal, IMPDataBase dataBaseRoot, CheckTerminatedHandler checkTerminatedHandler)
        {
            this.dataBaseLocal = dataBaseLocal;
            this.dataBaseRoot = dataBaseRoot;
            this.checkTerminatedHandler = checkTerminatedHandler;
        }

        public void Start()
        {
            thread = new Thread(new ThreadStart(ThreadProc));
            // A background thread does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Blocks, polling every 100 ms, until the thread has ended. The stop itself takes effect
        /// only when RunAction next checks IsTerminated.
        /// </summary>
        public void Stop()
        {
            AsyncStop();
            while (IsRunning)
            {
                Thread.Sleep(100);
            }
        }

        public void AsyncStop()
        {
            isTerminated = true;
        }

        public bool IsRunning
        {
            get
            {
                return thread != null && thread.IsAlive;
            }
        }

        protected IMPDataBase DataBaseLocal
        {
            get { return dataBaseLocal; }
        }

        protected IMPDataBase DataBaseRoot
        {
            get { return dataBaseRoot; }
        }

        protected bool IsTerminated
        {
            get { return checkTerminatedHandler() || isTerminated; }
        }

        /// <summary>
        /// Every exception is caught and logged here: abort requests as warnings, others as errors.
        /// The finally block raises Finished in every case, so the manager's count of running
        /// workers still goes down when a worker fails.
        /// </summary>
        private void ThreadProc()
        {
            try
            {
                RunAction();
            }
            catch (ThreadAbortException  x)
            {
                Log.Write(x, Log.MessageType.Warning, null);
            }
            catch (Globals.AbortException x)
            {
                Log.Write(x, Log.MessageType.Warning, null);
            }
            catch (Exception x)
            {
                Log.Write(x, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.PROSRVR_EVENT_MPSERVER_CANNOT_CONNECT_DATABASE));
            }
            finally
            {
                SendFinished();
            }
        }

        public event EventHandler<EventArgs> Finished
        {
            add
            {
                lock (eventGuard)
                {
                    finishedHandler += value;
                }
            }
            remove
            {
                lock (eventGuard)
                {
                    finishedHandler -= value;
                }
            }
        }


        /// <summary>
        /// The handler is copied under the lock and called outside it. This lets a subscriber such
        /// as the manager's OnFinished unsubscribe during the call without changing the delegate
        /// being invoked.
        /// </summary>
        private void SendFinished()
        {
            EventHandler<EventArgs> handler;
            lock (eventGuard)
            {
                handler = finishedHandler;
            }
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }
}
