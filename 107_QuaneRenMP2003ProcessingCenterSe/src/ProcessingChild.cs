/*
 * Runs the processing service on a non-root server. Start, under a lock, registers the remoting
 * channel, starts the account service with the root flag false, forwards the client sync service's
 * info events to this object's ProcessingInfo, and starts that sync service in non-root mode. Stop
 * undoes these steps in reverse order and clears the running flag.
 */
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    /// <summary>
    /// Processing actions (top-down syncronization)
    /// </summary>
    internal class ProcessingChild : ProcessingBase
    {
        /// <summary>
        /// Only stores the settings. Nothing starts until Start is called.
        /// </summary>
        public ProcessingChild(int port, int clinetsPoolSize, ChildAccountSyncServiceParam childAccountSyncServiceParam)
        {
            this.port = port;
            this.clientsPoolSize = clinetsPoolSize;
            this.childAccountSyncServiceParam = childAccountSyncServiceParam;
        }

        /// <summary>
        /// Calling Start again while running throws instead of registering the channel and starting
        /// the services twice.
        /// </summary>
        public override void Start()
        {
            lock (guard)
            {
                // IsRunning takes the same guard again, which works because a Monitor lock is
                // re-entrant on the same thread.
                if (IsRunning)
                    throw new ProcessingException(CultureStrings.ProcessingServerAlreadyRunning);

                // Register remoting crannel
                RegisterServerChannel(port);

                // Start account service thread
                AccountService.Instance.Start(IsRoot, clientsPoolSize);

                // Start sync service thread
                ClientAccountSyncService.Instance.ProcessingInfo += OnInfoEvent;
                // The event subscription is made before the sync service starts, so its first info
                // messages are already forwarded.
                ClientAccountSyncService.Instance.Start(false, childAccountSyncServiceParam);

                isRunning = true;
            }
        }

        /// <summary>
        /// Stopping runs in reverse order of Start: the sync service first, then the event
        /// unsubscription, then the account service.
        /// </summary>
        public override void Stop()
        {
            lock (guard)
            {

                // stop sync service
                ClientAccountSyncService.Instance.Stop();
                ClientAccountSyncService.Instance.ProcessingInfo -= OnInfoEvent;

                // stop account service
                AccountService.Instance.Stop();

                isRunning = false;
            }
        }

        /// <summary>
        /// Read under the same guard that Start and Stop hold, so callers never see the flag
        /// mid-change.
        /// </summary>
        public override bool IsRunning
        {
            get
            {
                lock (guard)
                {
                    return isRunning;
                }
            }
        }

        public override bool IsRoot
        {
            // Always false, which is what Start passes on to AccountService.
            get { return false; }
        }

        private int port;
        private int clientsPoolSize;
        private ChildAccountSyncServiceParam childAccountSyncServiceParam;
        private bool isRunning = false;

        private object guard = new object();
    }

}
