/*
 * Runs a periodic loyalty synchronization on one background thread owned by a process-wide
 * singleton. Each cycle first waits the configured period, except on the first cycle, and makes
 * sure the database connection is open. It then asks ProcessingStartCycle subscribers for
 * permission once a second until none cancels, and runs the request, back-document and client-sum
 * processors in that order on the shared connection. ProcessingStopCycle is raised after every
 * cycle, and ProcessingInfo carries status messages. Stop sets a flag that Sleep turns into an
 * AbortException and that processors receive through a delegate, then waits for the thread to
 * exit.
 */
using System;
using System.Threading;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    internal class LoyaltyIntegrationService
    {
        private static LoyaltyIntegrationService service;
        /// <summary>
        /// Instance, Start and Stop all lock this, so Instance calls wait while Stop is polling for
        /// the thread to exit.
        /// </summary>
        private static object guard = new object();
        /// <summary>
        /// Guards only the event subscriptions. Invocation works from a copied delegate without
        /// taking it.
        /// </summary>
        private readonly object eventGuard = new object();
        private LoyaltyIntegrationParam syncParam;
        private IMPDataBase dataBase = new MPBaseMediator();
        private Thread thread;
        private bool isTerminated;

        private LoyaltyIntegrationService()
        {
            // One delegate over GetIsTerminated, handed to every processor so they can check for
            // Stop.
            this.checkTerminatedHandler = new CheckTerminatedHandler(this.GetIsTerminated);
        }

        public event EventHandler<ProcessingInfoEventArgs> ProcessingInfo
        {
            // Delegates are immutable, so += and -= under the lock replace the field with a new
            // list. Readers that copied the old list are unaffected.
            add { lock (this.eventGuard) this.sendInfoEventHandler += value; }
            remove { lock (this.eventGuard) this.sendInfoEventHandler -= value; }
        }

        public event EventHandler<ProcessingStartCycleEventArgs> ProcessingStartCycle
        {
            add { lock (this.eventGuard) this.startCycleEventHandler += value; }
            remove { lock (this.eventGuard) this.startCycleEventHandler -= value; }
        }

        public event EventHandler<ProcessingStopCycleEventArgs> ProcessingStopCycle
        {
            add { lock (this.eventGuard) this.stopCycleEventHandler += value; }
            remove { lock (this.eventGuard) this.stopCycleEventHandler -= value; }
        }

        public static LoyaltyIntegrationService Instance
        {
            get
            {
                lock (guard)
                    if (service == null)
                        service = new LoyaltyIntegrationService();

                return service;
            }
        }

        public void Start(LoyaltyIntegrationParam syncParam)
        {
            lock (guard)
            {
                // Refuses a second start with MPSyncException while the previous thread is alive.
                if (this.IsRunning)
                    throw new MPSyncException(CultureStrings.DocumentServiceAlreadyRunning);

                Log.Write(CultureStrings.LoyaltyIntegrationServiceStarting, Log.MessageType.Information, QuaneRen.MP2003.Globals.MPLogInfoHolder.GetLogInfo(QuaneRen.MP2003.Globals.LogEventCodes.ProcessingServer.AccountService_Start));
                this.syncParam = syncParam;
                this.isTerminated = false;
                this.thread = new Thread(new ThreadStart(this.ThreadProc));
                this.thread.IsBackground = true;
                this.thread.Start();
                Log.Write(CultureStrings.LoyaltyIntegrationServiceStarted, Log.MessageType.Information, QuaneRen.MP2003.Globals.MPLogInfoHolder.GetLogInfo(QuaneRen.MP2003.Globals.LogEventCodes.ProcessingServer.AccountService_Start));
            }
        }

        public void Stop()
        {
            lock (guard)
            {
                // Stopping a service that is not running does nothing.
                if (!this.IsRunning)
                    return;

                Log.Write(CultureStrings.LoyaltyIntegrationServiceStopping, Log.MessageType.Information, QuaneRen.MP2003.Globals.MPLogInfoHolder.GetLogInfo(QuaneRen.MP2003.Globals.LogEventCodes.ProcessingServer.AccountService_Start));
                this.isTerminated = true;
                // Waits in 100 ms steps for the thread to leave its loop, which happens after
                // SendEndCycle and the outer finally have run.
                while (this.IsRunning)
                    Thread.Sleep(100);
                Log.Write(CultureStrings.LoyaltyIntegrationServiceStopped, Log.MessageType.Information, QuaneRen.MP2003.Globals.MPLogInfoHolder.GetLogInfo(QuaneRen.MP2003.Globals.LogEventCodes.ProcessingServer.AccountService_Start));
            }
        }

        public bool IsRunning
        {
            get { return this.thread != null && this.thread.IsAlive; }
        }

        private void ThreadProc()
        {
            // The first cycle starts at once, and later cycles wait ProcessingPeriod milliseconds
            // first. For example, 60000 gives a one-minute pause between the end of one cycle and
            // the start of the next.
            bool firstCycleIteration = true;

            try
            {
                while (true)
                {
                    try
                    {
                        this.SendInfo(CultureStrings.InfoSyncCycleWait);
                        if (!firstCycleIteration)
                            this.Sleep(this.syncParam.ProcessingPeriod);
                        firstCycleIteration = false;

                        // If the connection cannot be opened the cycle is skipped. The continue
                        // still runs SendEndCycle, and the next pass waits a full period before
                        // retrying.
                        if (!this.RefreshDBConnection())
                            continue;

                        // Retries every second until the start-cycle handlers leave Cancel false.
                        // Once Stop is called, Sleep throws and ends this wait.
                        while (true)
                        {
                            this.SendInfo(CultureStrings.InfoSyncCycleAskPermission);
                            if (this.SendStartCycle())
                                break;
                            this.Sleep(1000);
                        }
                        this.SendInfo(CultureStrings.InfoSyncCycleConfirmed);

                        // Fixed order on the one connection: requests, then back documents, then
                        // client sums.
                        this.ProcessRequest();
                        this.ProcessDocument();
                        this.ProcessClientSum();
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
                    catch (Exception ex)
                    {
                        Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.LoyaltyIntegrationService_ThreadProc));
                        // Other errors end only this cycle. Closing the connection forces a reopen
                        // at the next RefreshDBConnection.
                        this.dataBase.Close();
                    }
                    finally
                    {
                        // Raised for every cycle, including cycles skipped before permission was
                        // granted or aborted during the wait.
                        this.SendEndCycle();
                    }
                }
            }
            finally
            {
                // Runs once when an abort ends the loop: it closes the connection and reports that
                // the service stopped.
                this.dataBase.Close();
                this.SendInfo(CultureStrings.InfoServiceStopped);
            }
        }

        private void ProcessRequest()
        {
            // Each processor receives the info handler as it is at this moment, so ProcessingInfo
            // subscriptions made later in the cycle do not reach it.
            RequestProcessor processor = new RequestProcessor(this.dataBase, this.syncParam.PacketSize, this.checkTerminatedHandler, this.sendInfoEventHandler);
            processor.Process();
        }

        private void ProcessDocument()
        {
            BackDocumentProcessor processor = new BackDocumentProcessor(this.dataBase, this.syncParam.PacketSize, this.syncParam.MaxPacketsCount, this.checkTerminatedHandler, this.sendInfoEventHandler);
            processor.Process();
        }

        private void ProcessClientSum()
        {
            ClientSumProcessor processor = new ClientSumProcessor(this.dataBase, this.syncParam.PacketSize, this.syncParam.MaxPacketsCount, this.checkTerminatedHandler, this.sendInfoEventHandler);
            processor.Process();
        }

        private bool RefreshDBConnection()
        {
            try
            {
                if (!this.dataBase.IsOpened())
                {
                    this.SendInfo(CultureStrings.RefreshDBConnection);
                    // ProcessingInfo is told only when a reopen is needed. Failures are logged and
                    // return false.
                    this.dataBase.Open(null, false, true);
                }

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
            DateTime endDate = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, time);
            while (!this.isTerminated && DateTime.UtcNow < endDate)
                Thread.Sleep(50);
            // Throws even when the flag was set before the call. For example, Sleep(1000) after
            // Stop returns at once and throws, and this is how Stop ends the thread.
            if (this.isTerminated)
                throw new AbortException(CultureStrings.OperationAborted);
        }

        #region CheckTerminatedHandler Realization

        private CheckTerminatedHandler checkTerminatedHandler;

        private bool GetIsTerminated()
        {
            return this.isTerminated;
        }

        #endregion

        #region Process Event

        private EventHandler<ProcessingInfoEventArgs> sendInfoEventHandler;

        protected void SendInfo(string msg)
        {
            // Copied to a local so that an unsubscribe between the null check and the call cannot
            // leave a null delegate.
            EventHandler<ProcessingInfoEventArgs> handler = this.sendInfoEventHandler;
            if (handler != null)
                handler(this, new ProcessingInfoEventArgs(ProcessingServiceTypes.Integration, msg));
        }

        private EventHandler<ProcessingStartCycleEventArgs> startCycleEventHandler;

        /// <summary>
        /// With no subscribers, permission is granted. All subscribers share one args object, so
        /// the Cancel value left by the last handler decides.
        /// </summary>
        private bool SendStartCycle()
        {
            EventHandler<ProcessingStartCycleEventArgs> handler = this.startCycleEventHandler;
            if (handler != null)
            {
                ProcessingStartCycleEventArgs args = new ProcessingStartCycleEventArgs(ProcessingServiceTypes.Integration);
                handler(this, args);
                return !args.Cancel;
            }
            return true;
        }

        private EventHandler<ProcessingStopCycleEventArgs> stopCycleEventHandler;

        private void SendEndCycle()
        {
            EventHandler<ProcessingStopCycleEventArgs> handler = this.stopCycleEventHandler;
            if (handler != null)
            {
                ProcessingStopCycleEventArgs args = new ProcessingStopCycleEventArgs(ProcessingServiceTypes.Integration);
                handler(this, args);
            }
        }

        #endregion
    }
}
