/*
 * Runs account operations on a fixed pool of worker threads and offers them to callers as blocking
 * calls. Start registers the remoting endpoint, builds a primary and a common queue and starts one
 * AccountThread per pool slot on both queues. Each public operation checks that the service is
 * running and not stopping and wraps its request in an action object. ProcessAction then queues
 * the action and blocks until a worker signals it or the wait times out, and rethrows any error
 * the worker recorded. Stop marks the service as stopping, waits for every worker to exit and
 * fails whatever is still queued.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Threading;

using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    internal class AccountService : IAccountService
    {
        /// <summary>
        /// Single process-wide instance, created lazily by Instance under instanceGuard.
        /// </summary>
        private static AccountService accountService;
        private static readonly object instanceGuard = new object();
        /// <summary>
        /// Serializes Start, Stop, IsRunning and the enqueue step in ProcessAction. A request is
        /// therefore either queued before Stop drains the queues or refused after isStopping is
        /// set.
        /// </summary>
        private readonly object startStopGuard = new object();
        /// <summary>
        /// Workers of the current run. IsRunning is true while at least one of them is alive, and
        /// Stop empties the list.
        /// </summary>
        private List<AccountThread> poolList = new List<AccountThread>();
        /// <summary>
        /// Both queues are built with 0 and replaced by Start. Until then they let Stop and
        /// ClearActionQueue run even if Start never did.
        /// </summary>
        private ActionQueue<AccountAction> commonActionQueue = new ActionQueue<AccountAction>(0);
        private ActionQueue<AccountAction> primaryActionQueue = new ActionQueue<AccountAction>(0);

        private AccountService()
        {
        }

        public static AccountService Instance
        {
            get
            {
                // The lock makes concurrent first calls share one instance instead of each
                // creating its own.
                lock (instanceGuard)
                    if (accountService == null)
                        accountService = new AccountService();
                return accountService;
            }
        }

        #region IAccountService Members

        public void Start(bool isRoot, int poolSize)
        {
            lock (this.startStopGuard)
            {
                // This check sits outside the try, so a second Start throws without calling Stop
                // on the pool that is already running.
                if (this.IsRunning)
                    throw new ProcessingException(CultureStrings.AccountServiceAlreadyRunning);

                try
                {
                    Log.Write(CultureStrings.AccountServiceStarting, Log.MessageType.Information, QuaneRen.MP2003.Globals.MPLogInfoHolder.GetLogInfo(QuaneRen.MP2003.Globals.LogEventCodes.ProcessingServer.AccountService_Start));
                    // Every action built later reads isRoot. Clearing isStopping lets the Check
                    // methods accept requests again after an earlier Stop.
                    this.isRoot = isRoot;
                    this.isStopping = false;

                    this.RegisterRemoteService();
                    // The common queue gets fifteen times the pool size as its argument. With
                    // poolSize 4 the two queues are built with 4 and 60.
                    this.primaryActionQueue = new ActionQueue<AccountAction>(poolSize);
                    this.commonActionQueue = new ActionQueue<AccountAction>(poolSize * 15);

                    // With poolSize 0 no worker starts, so IsRunning stays false and every request
                    // is refused as not running.
                    for (int i = 0; i < poolSize; i++)
                    {
                        AccountThread thread = new AccountThread();
                        this.poolList.Add(thread);
                        // All workers share the same two queue instances.
                        thread.Start(this.primaryActionQueue, this.commonActionQueue);
                    }

                    Log.Write(CultureStrings.AccountServiceStarted, Log.MessageType.Information, QuaneRen.MP2003.Globals.MPLogInfoHolder.GetLogInfo(QuaneRen.MP2003.Globals.LogEventCodes.ProcessingServer.AccountService_Start));
                }
                catch (Exception)
                {
                    // A failure part-way through stops the workers already started and fails
                    // queued items, and then the exception is rethrown. The lock is reentrant, so
                    // Stop can take startStopGuard again here.
                    this.Stop();
                    throw;
                }
            }
        }

        public void Stop()
        {
            lock (this.startStopGuard)
            {
                Log.Write(CultureStrings.AccountServiceStopping, Log.MessageType.Information, QuaneRen.MP2003.Globals.MPLogInfoHolder.GetLogInfo(QuaneRen.MP2003.Globals.LogEventCodes.ProcessingServer.AccountService_Start));
                // Set first so that requests arriving while the workers shut down are refused by
                // CheckIsStopping. It stays true until the next Start.
                this.isStopping = true;

                // AccountThread.Stop blocks until its thread exits, so this loop finishes only
                // after each worker has completed its current action.
                foreach (AccountThread thread in this.poolList)
                    thread.Stop();

                this.poolList.Clear();
                // Items that no worker took are failed here, so their callers stop waiting.
                this.ClearActionQueue();
                Log.Write(CultureStrings.AccountServiceStopped, Log.MessageType.Information, QuaneRen.MP2003.Globals.MPLogInfoHolder.GetLogInfo(QuaneRen.MP2003.Globals.LogEventCodes.ProcessingServer.AccountService_Start));
            }
        }

        public bool IsRunning
        {
            get
            {
                // An empty pool, before Start or after Stop, gives false.
                lock (this.startStopGuard)
                    foreach (AccountThread thread in this.poolList)
                        if (thread.IsRunning)
                            return true;
                return false;
            }
        }

        public bool GetIsRootProcessing()
        {
            return isRoot;
        }

        /// <summary>
        /// The only operation that can use the common queue. With isPrimary false the document goes
        /// there, and workers take it only when the primary queue is empty.
        /// </summary>
        public void ProcessDocument(AccountDocument document, bool isPrimary)
        {
            // These checks run here and again inside ProcessAction's lock. The early check fails
            // before the action object is built.
            this.CheckIsRunning();
            this.CheckIsStopping();
            AccountAction action = AccountServiceHelper.CreateAccountAction(document, this.isRoot);
            this.ProcessAction(action, isPrimary);
        }

        /// <summary>
        /// Like the other operations below, this uses the primary queue and blocks the caller until
        /// a worker has run the action. The result is read from the action after ProcessAction
        /// returns.
        /// </summary>
        public Guid OpenAccount(int accountTypeID, int currencyID, int clientID, string comment, bool isBlocked)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            OpenAccountAction action = new OpenAccountAction(accountTypeID, currencyID, clientID, comment, isBlocked, this.isRoot);
            this.ProcessAction(action, true);
            return action.Result.Value;
        }

        public Guid OpenCreditAccount(int accountTypeID, int currencyID, int clientID, decimal maxCredit, string comment, bool isBlocked)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            OpenAccountAction action = new OpenAccountAction(accountTypeID, currencyID, clientID, maxCredit, comment, isBlocked, this.isRoot);
            this.ProcessAction(action, true);
            return action.Result.Value;
        }

        public void CloseAccount(Guid accountID, bool checkIsZeroSum)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            CloseAccountAction action = new CloseAccountAction(accountID, checkIsZeroSum, this.isRoot);
            this.ProcessAction(action, true);
        }

        public void SetMaxCredit(Guid accountID, decimal sum)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            SetMaxCreditAction action = new SetMaxCreditAction(accountID, sum, this.isRoot);
            this.ProcessAction(action, true);
        }

        public void LockAccount(Guid accountID)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            // LockAccount and UnlockAccount share LockAccountAction: true locks and false unlocks.
            LockAccountAction action = new LockAccountAction(accountID, true, this.isRoot);
            this.ProcessAction(action, true);
        }

        public void UnlockAccount(Guid accountID)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            LockAccountAction action = new LockAccountAction(accountID, false, this.isRoot);
            this.ProcessAction(action, true);
        }

        public Account GetAccountData(Guid accountID)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            AccountDataAction action = new AccountDataAction(accountID, this.isRoot);
            this.ProcessAction(action, true);
            if (action.Result == null)
                return null;
            return action.Result;
        }

        public Account[] LoadAccounts(int clientID, bool onlyUnlocked)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            LoadAccountsAction action = new LoadAccountsAction(clientID, onlyUnlocked, this.isRoot);
            this.ProcessAction(action, true);
            return action.Result;
        }

        public Account[] LoadAccounts(string dcardCode, int paymentSchemeID, bool onlyUnlocked)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            LoadAccountsByPaymentSchemeAction action = new LoadAccountsByPaymentSchemeAction(dcardCode, paymentSchemeID, onlyUnlocked, this.isRoot);
            this.ProcessAction(action, true);
            return action.Result;
        }

        public Guid[] GetAccountDocID(int clientID, int accountTypeID, int currencyID)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            AccountDocIDAction action = new AccountDocIDAction(clientID, accountTypeID, currencyID, this.isRoot);
            this.ProcessAction(action, true);
            return action.Result;
        }

        public Guid[] GetAccountDocID(int clientID, int accountTypeID, int currencyID, DateTime dateFrom, DateTime dateTo)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            AccountDocIDAction action = new AccountDocIDAction(clientID, accountTypeID, currencyID, dateFrom, dateTo, this.isRoot);
            this.ProcessAction(action, true);
            return action.Result;
        }

        /// <summary>
        /// Debit and credit both come from the one turnover result. The overloads below add a date
        /// range, a document type, or both.
        /// </summary>
        public void GetAccountSum(int clientID, int accountTypeID, int currencyID, out Money debit, out Money credit)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            AccountTurnoverAction action = new AccountTurnoverAction(clientID, accountTypeID, currencyID, this.isRoot);
            this.ProcessAction(action, true);
            debit = action.Result.Value.Debet;
            credit = action.Result.Value.Credit;
        }

        public void GetAccountSum(int clientID, int accountTypeID, int currencyID, DateTime dateFrom, DateTime dateTo, out Money debit, out Money credit)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            AccountTurnoverAction action = new AccountTurnoverAction(clientID, accountTypeID, currencyID, dateFrom, dateTo, this.isRoot);
            this.ProcessAction(action, true);
            debit = action.Result.Value.Debet;
            credit = action.Result.Value.Credit;
        }

        public void GetAccountSum(int clientID, int accountTypeID, int currencyID, int docType, out Money debit, out Money credit)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            AccountDocTurnoverAction action = new AccountDocTurnoverAction(clientID, accountTypeID, currencyID, docType, this.isRoot);
            this.ProcessAction(action, true);
            debit = action.Result.Value.Debet;
            credit = action.Result.Value.Credit;
        }

        public void GetAccountSum(int clientID, int accountTypeID, int currencyID, int docType, DateTime dateFrom, DateTime dateTo, out Money debit, out Money credit)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            AccountDocTurnoverAction action = new AccountDocTurnoverAction(clientID, accountTypeID, currencyID, docType, dateFrom, dateTo, this.isRoot);
            this.ProcessAction(action, true);
            debit = action.Result.Value.Debet;
            credit = action.Result.Value.Credit;
        }

        public int[] FindClient(string accountComment, bool isLocal)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            FindClientByCommentAction action = new FindClientByCommentAction(accountComment, isLocal, this.isRoot);
            this.ProcessAction(action, true);
            return action.Result;
        }

        public Currency LoadCurrency(int currencyID)
        {
            this.CheckIsRunning();
            this.CheckIsStopping();
            LoadCurrencyAction action = new LoadCurrencyAction(currencyID, this.isRoot);
            this.ProcessAction(action, true);
            return action.Result;
        }

        #endregion

        /// <summary>
        /// Hands an action to the worker pool and blocks the calling thread until it is done. A
        /// fresh AutoResetEvent per call lets the worker wake exactly this caller through the item.
        /// </summary>
        internal void ProcessAction(AccountAction action, bool isPrimaryAction)
        {
            AutoResetEvent waitHandle = new AutoResetEvent(false);
            ActionQueue<AccountAction>.ActionItem item =
                new ActionQueue<AccountAction>.ActionItem(action, waitHandle);

            // Enqueueing under the same lock as Stop means Stop's drain cannot run between these
            // checks and the enqueue.
            lock (this.startStopGuard)
            {
                this.CheckIsRunning();
                this.CheckIsStopping();
                if (isPrimaryAction)
                    this.primaryActionQueue.Enqueue(item);
                else this.commonActionQueue.Enqueue(item);
            }

            try
            {
                // WaitOne returns false only when Timeout.ActionWaitTimeout elapses before a
                // worker or ClearActionQueue signals the item.
                if (!waitHandle.WaitOne(Timeout.ActionWaitTimeout, true))
                {
                    Log.Write(CultureStrings.AccountActionTimeout, Log.MessageType.Warning, null);
                    throw new TimeoutException(CultureStrings.AccountActionTimeout);
                }

                // A worker sets this when the action threw, and ClearActionQueue sets it when the
                // service stopped first. Rethrowing moves the failure to the caller's thread.
                if (item.RuntimeException != null)
                    throw item.RuntimeException;
            }
            finally
            {
                // Runs on success, timeout and error alike, so the item's notifier is closed on
                // every path.
                item.CloseNotifier();
            }
        }

        private void CheckIsRunning()
        {
            if (!this.IsRunning)
                throw new ProcessingException(CultureStrings.AccountServiceNotRunning);
        }

        private void CheckIsStopping()
        {
            if (this.isStopping)
                throw new ProcessingException(CultureStrings.AccountServiceIsStopping);
        }

        /// <summary>
        /// Drains the common queue and then the primary one. A null from Dequeue marks an empty
        /// queue. Each drained item gets an AccountServiceIsStopping exception and is signalled, so
        /// its ProcessAction call throws that exception instead of waiting for the timeout.
        /// </summary>
        private void ClearActionQueue()
        {
            ActionQueue<AccountAction>.ActionItem actionItem;

            while ((actionItem = this.commonActionQueue.Dequeue()) != null)
            {
                ProcessingException exception = new ProcessingException(CultureStrings.AccountServiceIsStopping);
                actionItem.RuntimeException = exception;
                actionItem.NotifyActionFinished();
            }

            while ((actionItem = this.primaryActionQueue.Dequeue()) != null)
            {
                ProcessingException exception = new ProcessingException(CultureStrings.AccountServiceIsStopping);
                actionItem.RuntimeException = exception;
                actionItem.NotifyActionFinished();
            }
        }

        private void RegisterRemoteService()
        {
            // The singleton is never replaced, so this flag makes only the first Start register
            // the remoting type. A Start after a Stop skips it.
            if (this.isServiceRegistered)
                return;

            // Clients reach RemoteAccountService under ServiceConst.RemoteAccountServiceName, and
            // Singleton mode shares one server object across calls.
            RemotingConfiguration.RegisterWellKnownServiceType(
                typeof(RemoteAccountService), ServiceConst.RemoteAccountServiceName, WellKnownObjectMode.Singleton);

            this.isServiceRegistered = true;
        }

        #region Fields

        private bool isServiceRegistered;
        private bool isStopping;
        /// <summary>
        /// Set by Start and passed into every action the service builds.
        /// </summary>
        private bool isRoot;

        #endregion
    }
}
