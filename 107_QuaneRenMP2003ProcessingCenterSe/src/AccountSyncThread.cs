/*
 * Runs SyncAction items from an ActionQueue one at a time on a background thread, against a single
 * database object. Every item is signalled as finished, whether it succeeded, failed or was
 * rejected. Callers control the thread through flags that the worker loop reads: isTerminated ends
 * it, and isSuspended asks it to pause. Suspension is a handshake: the caller sets isSuspended,
 * and the worker confirms by setting suspendConfirmed. While suspended, any queued item is failed
 * at once and not run.
 */
using System;
using System.Threading;
using QuaneRen.MP2003.Globals;
using static QuaneRen.MP2003.Globals.LogEventCodes;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter;
using Log = QuaneRen.Globals.Log;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    sealed internal class AccountSyncThread
    {
        #region Properties

        /// <summary>
        /// Calling Start on a running instance throws. All flags are reset, so a stopped instance
        /// can be started again with a new queue. The thread is a background thread and does not
        /// keep the process alive.
        /// </summary>
        public void Start(ActionQueue<SyncAction> actionQueue)
        {
            if (IsRunning)
                throw new ProcessingException(CultureStrings.SyncThreadAlreadyRunning);

            this.actionQueue = actionQueue;
            isTerminated = false;
            isSuspended = false;
            suspendConfirmed = false;

            thread = new Thread(new ThreadStart(ThreadProc));
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            // Blocks until the worker exits. That can take as long as the action in progress,
            // because the loop only checks isTerminated between actions.
            AsyncStop();
            while (IsRunning)
            {
                Thread.Sleep(100);
            }
        }

        public void AsyncStop()
        {
            if (!IsRunning) return;
            isTerminated = true;
        }

        public bool IsRunning
        {
            get { return thread != null && thread.IsAlive; }
        }

        public void Suspend()
        {
            // Blocks until the worker confirms the pause, or until the thread is no longer
            // running.
            AsyncSuspend();
            while (!IsSuspended)
            {
                Thread.Sleep(100);
            }
        }

        public void AsyncSuspend()
        {
            if (!IsRunning || IsSuspended)
                return;

            // The confirmation is cleared before the request is set. This way an old confirmation
            // cannot make IsSuspended true before the worker has seen the new request.
            suspendConfirmed = false;
            isSuspended = true;
        }

        public void Resume()
        {
            // Takes effect at the worker's next pass, which can be up to 500 ms later, because the
            // suspended wait only ends early on termination.
            isSuspended = false;
            suspendConfirmed = false;
        }

        public bool IsSuspended
        {
            // True only when the worker has acknowledged the pause. A thread that is not running
            // also counts as suspended, so Suspend cannot wait forever on a dead thread.
            get { return !IsRunning || (isSuspended && suspendConfirmed); }
        }

        #endregion

        #region Implementation

        #region MainThread

        private void ThreadProc()
        {
            try
            {
                while (!isTerminated)
                {
                    ActionQueue<SyncAction>.ActionItem actionItem = null;

                    if (isSuspended)
                    {
                        // Confirmation is set before the queue is drained. Every item dequeued
                        // while paused gets a SyncSuspended exception and is signalled finished,
                        // so no waiter is left blocked.
                        suspendConfirmed = true;
                        while (true)
                        {
                            actionItem = actionQueue.Dequeue();
                            if (actionItem == null)
                                break;
                            actionItem.RuntimeException = new ProcessingException(
                                CultureStrings.SyncSuspended);
                            actionItem.NotifyActionFinished();
                        }
                        Sleep(500);
                    }
                    else
                    {
                        try
                        {
                            // While the database cannot be opened, the loop retries every 3
                            // seconds and leaves queued items untouched.
                            if (!RefreshDBConnection())
                            {
                                Sleep(3000);
                                continue;
                            }

                            actionItem = actionQueue.Dequeue();
                            if (actionItem == null)
                            {
                                // With an empty queue the loop polls every 10 ms.
                                Thread.Sleep(10);
                                continue;
                            }

                            // The item is signalled finished only after ProcessAction returns. On
                            // failure it is signalled from the catch block, with the exception
                            // attached.
                            actionItem.Action.ProcessAction(dataBase);
                            actionItem.NotifyActionFinished();
                        }
                        catch (Exception e)
                        {
                            // Expected ProcessingExceptions are logged as plain errors. Anything
                            // else is logged with the sync-thread event code. The loop keeps
                            // running in both cases.
                            if (e is ProcessingException)
                                Log.Write(e, Log.MessageType.Error, null);
                            else
                                Log.Write(e, MPLogInfoHolder.GetLogInfo(
                                    LogEventCodes.ProcessingServer.AccountSyncThrdIterationFailed));

                            if (actionItem != null)
                            {
                                actionItem.RuntimeException = e;
                                actionItem.NotifyActionFinished();
                            }
                        }
                    }
                }
            }
            finally
            {
                // The database is closed however the loop ends. RefreshDBConnection reopens it
                // after a restart.
                dataBase.Close();
            }
        }

        private bool RefreshDBConnection()
        {
            try
            {
                if (!dataBase.IsOpened())
                    dataBase.Open(null, false, false);
                return true;
            }
            catch (Exception e)
            {
                Log.Write(e);
                return false;
            }
        }

        private void Sleep(int time)
        {
            // Waits in 50 ms steps and returns early only when termination is requested. UTC is
            // used, so local clock changes do not stretch the wait.
            DateTime finishTime = DateTime.UtcNow +
                new TimeSpan(0, 0, 0, 0, time);

            while (!isTerminated && DateTime.UtcNow < finishTime)
            {
                Thread.Sleep(50);
            }
        }

        #endregion

        #endregion

        #region Members

        /// <summary>
        /// Created once per instance and reused across Start and Stop cycles.
        /// </summary>
        IMPDataBase dataBase = new MPBaseMediator();

        ActionQueue<SyncAction> actionQueue;
        bool isTerminated;
        bool isSuspended;
        bool suspendConfirmed;

        Thread thread;

        #endregion
    }
}
