/*
 * Runs one worker of the account pool on its own background thread with its own database
 * connection. Each pass reopens the connection if it is closed and takes an item from the primary
 * queue, or from the common queue when the primary one is empty. It runs the action on the
 * connection and then signals the waiting caller. Failures are stored on the item before it is
 * signalled, and database errors also close the connection so the next pass reopens it. Stop sets
 * a flag that the loop checks between items and then waits for the thread to exit.
 */
using System;
using System.Threading;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    internal sealed class AccountThread
    {
        public void Start(ActionQueue<AccountAction> primaryActionQueue, ActionQueue<AccountAction> commonActionQueue)
        {
            if (this.IsRunning)
                throw new ProcessingException(CultureStrings.AccountThreadAlreadyRunning);

            this.primaryActionQueue = primaryActionQueue;
            this.commonActionQueue = commonActionQueue;
            this.isTerminated = false;
            this.thread = new Thread(new ThreadStart(this.ThreadProc));
            // Background, so a running worker does not keep the process alive on exit.
            this.thread.IsBackground = true;
            this.thread.Start();
        }

        public void Stop()
        {
            if (!this.IsRunning)
                return;

            // The loop sees the flag only between items, so Stop polls every 100 ms until the
            // current action has finished.
            this.isTerminated = true;
            while (this.IsRunning)
                Thread.Sleep(100);
        }

        public bool IsRunning
        {
            get { return this.thread != null && this.thread.IsAlive; }
        }

        private void ThreadProc()
        {
            try
            {
                while (!this.isTerminated)
                {
                    ActionQueue<AccountAction>.ActionItem item = null;

                    try
                    {
                        if (!this.RefreshDBConnection())
                        {
                            // Waits 3 s before retrying the connection, and wakes early if Stop is
                            // called.
                            this.Sleep(3000);
                            continue;
                        }

                        // Common items run only when the primary queue is empty. With both queues
                        // empty the thread polls every 10 ms.
                        item = this.primaryActionQueue.Dequeue();
                        if (item == null)
                            item = this.commonActionQueue.Dequeue();
                        if (item == null)
                        {
                            Thread.Sleep(10);
                            continue;
                        }

                        item.Action.ProcessAccount(this.dataBase);
                        item.NotifyActionFinished();
                    }
                    catch (ThreadAbortException e)
                    {
                        Log.Write(e, Log.MessageType.Warning, null);
                        return;
                    }
                    catch (AbortException e)
                    {
                        Log.Write(e, Log.MessageType.Warning, null);
                        return;
                    }
                    catch (MPDbException e)
                    {
                        Log.Write(e, null);
                        // Closing makes RefreshDBConnection reopen on the next pass. The item is
                        // null when the error came before an item was taken, and then there is no
                        // caller to wake.
                        this.dataBase.Close();

                        if (item != null)
                        {
                            item.RuntimeException = e;
                            item.NotifyActionFinished();
                        }
                    }
                    catch (Exception ex)
                    {
                        // ProcessingException is logged as a warning and other errors with the
                        // thread's event code. The connection stays open on this path.
                        if (ex is ProcessingException)
                            Log.Write(ex, Log.MessageType.Warning, null);
                        else Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.AccountThread_ThreadProc));

                        if (item != null)
                        {
                            item.RuntimeException = ex;
                            item.NotifyActionFinished();
                        }
                    }
                }
            }
            finally
            {
                this.dataBase.Close();
            }
        }
 
        private bool RefreshDBConnection()
        {
            try
            {
                if (!this.dataBase.IsOpened())
                    this.dataBase.Open(null, false, false);

                return true;
            }
            catch (Exception ex)
            {
                Log.Write(ex, null);
                return false;
            }
        }

        private void Sleep(int time)
        {
            // Sleeps in 50 ms slices so that Stop is noticed within one slice, and returns quietly
            // when it is.
            DateTime endDate = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, time);
            while (!this.isTerminated && DateTime.UtcNow < endDate)
                Thread.Sleep(50);
        }

        #region Fields

        /// <summary>
        /// Per-worker connection, created with the worker and used by its thread.
        /// </summary>
        private IMPDataBase dataBase = new MPBaseMediator();

        private ActionQueue<AccountAction> primaryActionQueue;
        private ActionQueue<AccountAction> commonActionQueue;
        private bool isTerminated;
        private Thread thread;

        #endregion
    }
}
