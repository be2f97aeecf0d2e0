/*
 * Coordinates a root synchronization run. It keeps a pool of connection pairs, splits a sync table
 * into contiguous row ranges, and runs one worker thread per range until all have finished.
 * RefreshConnections must run first, since Process takes the i-th pair for the i-th worker. The
 * first call creates one local connection shared by every pair and one root connection per
 * configured thread; later calls reopen those connections. Each worker removes itself from
 * threadList when it finishes, and the last one signals finishedNotifier, which Process waits on.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    internal class RootSyncManager
    {
        /// <summary>
        /// Holds the local and root connections handed to a single worker. The local member is the
        /// same object in every pair.
        /// </summary>
        internal class ConnectionPair {
            public IMPDataBase DataBaseLocal;
            public IMPDataBase DataBaseRoot;
        }

        private List<RootSyncThread> threadList = new List<RootSyncThread>();
        private List<ConnectionPair> connectionList = new List<ConnectionPair>();
        private int initialThreadsCount;
        private CheckTerminatedHandler checkTerminatedHandler;
        private Hashtable remoteDBParam;
        private AutoResetEvent finishedNotifier;

        public RootSyncManager(int threadsCount, Hashtable remoteDBParam, CheckTerminatedHandler checkTerminatedHandler)
        {
            this.initialThreadsCount = threadsCount;
            this.remoteDBParam = remoteDBParam;
            this.checkTerminatedHandler = checkTerminatedHandler;
        }

        /// <summary>
        /// Returns false instead of throwing. On an empty pool it builds the pool. Otherwise it
        /// refreshes each pair and stops at the first one that fails, leaving the pool in place.
        /// </summary>
        public bool RefreshConnections()
        {
            try
            {
                if (connectionList.Count == 0)
                {
                    IMPDataBase localDB = CreateLocalConnection();
                    try
                    {
                        for (int i = 0; i < initialThreadsCount; i++)
                        {
                            ConnectionPair pair = new ConnectionPair();
                            pair.DataBaseLocal = localDB;
                            pair.DataBaseRoot = CreateRootConnection();
                            connectionList.Add(pair);
                        }
                    }
                    catch (Exception)
                    {
                        // Once any pair holds the local connection, the release in the outer
                        // handler closes it through that pair; before that, it is closed here. The
                        // error is then rethrown to the outer handler.
                        if (connectionList.Count == 0)
                        {
                            localDB.Close();
                        }
                        throw;
                    }
                    return true;
                }

                foreach (ConnectionPair pair in connectionList)
                {
                    if (!RefreshConnections(pair))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // освобождение и последующее создание в тех же параметрах
                ReleaseDBConnections();
                // A failed build leaves the pool empty after the release, so the next call starts
                // the build again from scratch.
                return false;
            }
        }

        /// <summary>
        /// Opens the local database with no parameters. Failures are logged with the cannot-connect
        /// event code and rethrown.
        /// </summary>
        private IMPDataBase CreateLocalConnection()
        {
            ConnectionPair pair = new ConnectionPair();
            try
            {
                MPBaseMediator dataBaseLocal = new MPBaseMediator();
                dataBaseLocal.Open(null, false, false);
                return dataBaseLocal;
            }
            catch (Exception x)
            {
                Log.Write(x, MPLogInfoHolder.GetLogInfo(
                    LogEventCodes.ProcessingServer.PROSRVR_EVENT_MPSERVER_CANNOT_CONNECT_DATABASE));
                throw;
            }
        }

        /// <summary>
        /// Opens a new root connection object with the remote parameters given to the constructor.
        /// Failures are logged and rethrown.
        /// </summary>
        private IMPDataBase CreateRootConnection()
        {
            try
            {
                MPBaseMediator dataBaseRoot = new MPBaseMediator();
                dataBaseRoot.Open(remoteDBParam, false, false);
                return dataBaseRoot;
            }
            catch (Exception x)
            {
                Log.Write(x, MPLogInfoHolder.GetLogInfo(
                    LogEventCodes.ProcessingServer.PROSRVR_EVENT_MPSERVER_CANNOT_CONNECT_DATABASE));
                throw;
            }
        }

        /// <summary>
        /// Checks the local connection first and skips the root one if that fails. The local
        /// connection is closed when the root one reports open and the local engine is embedded,
        /// then reopened if it is not open. Because every pair holds the same local object, this
        /// runs on it once per pair. The root connection is closed when it is open on an embedded
        /// engine, then reopened with the remote parameters. Errors are logged and turned into
        /// false.
        /// </summary>
        private bool RefreshConnections(ConnectionPair pair)
        {
            // закрываем локальное соединение, если оно в состоянии ожидания,
            // сработал контролер соединения и оно снова открыто
            try
            {
                if (pair.DataBaseRoot.IsOpened() && pair.DataBaseLocal.GetEngineType() == DBType.dbEmbedded)
                {
                    pair.DataBaseLocal.Close();
                }

                if (!pair.DataBaseLocal.IsOpened())
                {
                    pair.DataBaseLocal.Open(null, false, false);
                }
            }
            catch (Exception x)
            {
                Log.Write(x, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.PROSRVR_EVENT_MPSERVER_CANNOT_CONNECT_DATABASE));
                return false;
            }

            // закрываем удаленное соединение, если оно в состоянии ожидания,
            // сработал контролер соединения и оно снова открыто
            try
            {
                if (pair.DataBaseRoot.IsOpened() && pair.DataBaseRoot.GetEngineType() == DBType.dbEmbedded)
                {
                    pair.DataBaseRoot.Close();
                }
                if (!pair.DataBaseRoot.IsOpened())
                {
                    pair.DataBaseRoot.Open(remoteDBParam, false, false);
                }
            }
            catch (Exception x)
            {
                Log.Write(x, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.PROSRVR_EVENT_MPSERVER_CANNOT_CONNECT_DATABASE));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes both connections of every pair and empties the pool, so the next
        /// RefreshConnections builds a fresh one.
        /// </summary>
        public void ReleaseDBConnections()
        {
            foreach (ConnectionPair pair in connectionList)
            {
                pair.DataBaseLocal.Close();
                pair.DataBaseRoot.Close();
            }
            connectionList.Clear();
        }

        /// <summary>
        /// Перенос счетов на удаленный сервер
        /// </summary>
        public bool ProcessRootAccounts(DataTable syncDir)
        {
            return Process(syncDir, true);
        }

        public bool ProcessRootDocuments(DataTable syncDir)
        {
            return Process(syncDir, false);
        }

        /// <summary>
        /// Returns true when the table is empty, or when all workers finished with no termination
        /// request. Returns false when starting or waiting fails. Rethrows AbortException after
        /// logging it as a warning. Errors inside a worker are logged by the worker itself and do
        /// not change the result.
        /// </summary>
        private bool Process(DataTable syncDir, bool isAccountDir)
        {
            if (syncDir.Rows.Count == 0)
            {
                return true;
            }
            int threadCount = initialThreadsCount;
            // Tables of up to 500 rows are handled by a single worker.
            if (syncDir.Rows.Count <= 500)
            {
                threadCount = 1;
            }

            int indexFrom = 0;
            // The range is the per-worker row count minus one. With 1000 rows and 3 threads it is
            // 1000/3 - 1 = 332, giving 0..332, 333..665 and 666..999, with the last worker taking
            // the remainder. It goes negative only when there are more threads than rows, and then
            // one worker takes them all.
            int range = syncDir.Rows.Count / threadCount - 1;
            if (range < 0)
            {
                range = 0;
                threadCount = 1;
            }

            threadList = new List<RootSyncThread>();
            finishedNotifier = new AutoResetEvent(false);
            try
            {

                for (int i = 0; i < threadCount; i++)
                {
                    int indexTo = indexFrom + range;
                    if (i == threadCount - 1)
                    {
                        indexTo = syncDir.Rows.Count - 1;
                    }

                    // Needs at least threadCount pairs in the pool, which RefreshConnections
                    // provides.
                    ConnectionPair pair = connectionList[i];
                    RootSyncThread rootSyncThread;
                    if (isAccountDir)
                    {
                        rootSyncThread = new RootAccountSyncThread(pair.DataBaseLocal, pair.DataBaseRoot, syncDir,
                            indexFrom, indexTo, checkTerminatedHandler);
                    }
                    else
                    {
                        rootSyncThread = new RootDocumentSyncThread(pair.DataBaseLocal, pair.DataBaseRoot, syncDir,
                            indexFrom, indexTo, checkTerminatedHandler);
                    }
                    rootSyncThread.Finished += new EventHandler<EventArgs>(OnFinished);
                    threadList.Add(rootSyncThread);
                    indexFrom = indexTo + 1;
                }
                // OnFinished removes workers from this list under the same lock. Holding it while
                // starting keeps an early finisher from changing the list during the loop, and
                // from signalling before all workers are started.
                lock (threadList)
                {
                    // запускаем потоки
                    foreach (RootSyncThread rootSyncThread in threadList)
                    {
                        rootSyncThread.Start();
                    }
                }

                // ожидаем, пока все потоки выполнят свое задание
                WaitComplete();

                // A termination request seen after the wait becomes AbortException, even though
                // the workers have already ended.
                if (checkTerminatedHandler())
                {
                    // отменяем процесс
                    throw new Globals.AbortException(CultureStrings.OperationAborted);
                }

                return true;
            }
            catch (Globals.AbortException x)
            {
                Log.Write(x, Log.MessageType.Warning, 
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.PROSRVR_EVENT_MPSERVER_PROCESSINGSERVER_OPERATION_ABORT));
                throw;
            }
            catch (Exception x)
            {
                // Any other failure asks the workers still running to stop and waits for them
                // before reporting false.
                Log.Write(x, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.PROSRVR_EVENT_MPSERVER_CANNOT_CONNECT_DATABASE));
                StopThreads();
                return false;
            }

            finally
            {
                // A fresh event is created for every run, so it is closed here once the run ends.
                finishedNotifier.Close();
            }
        }

        private void WaitComplete()
        {
            // ожидание окончания работы всех потоков
            finishedNotifier.WaitOne();
        }

        /// <summary>
        /// An empty list means every worker has already finished. Otherwise each worker is asked to
        /// stop at its next row, and the method blocks until the last one signals.
        /// </summary>
        private void StopThreads()
        {
            lock (threadList)
            {
                if (threadList.Count == 0)
                {
                    // все завершилось нормально, потоки отработали нормально
                    return;
                }
                foreach (RootSyncThread thread in threadList)
                {
                    thread.AsyncStop();
                }
            }

            WaitComplete();
        }

        /// <summary>
        /// Runs on the finishing worker's thread. It unsubscribes and removes the worker, and the
        /// last removal sets the event that WaitComplete blocks on.
        /// </summary>
        private void OnFinished(object sender, EventArgs args)
        {
            lock (threadList)
            {
                RootSyncThread thread = (RootSyncThread)sender;
                thread.Finished -= new EventHandler<EventArgs>(OnFinished);
                threadList.Remove(thread);
                if (threadList.Count == 0)
                {
                    finishedNotifier.Set();
                }
            }
        }
    }
}
