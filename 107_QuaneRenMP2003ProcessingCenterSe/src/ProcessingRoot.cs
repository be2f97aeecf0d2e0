/*
 * Runs the root processing node. Start registers a server channel on the configured port and
 * starts the account service with the pool size and the root flag. It then starts the loyalty
 * integration service and the server-side and client-side account synchronisation singletons,
 * wiring their events to the base class handlers. Stop shuts all of them down and detaches the
 * handlers. The guard object makes Start, Stop and the IsRunning read run one at a time, and the
 * constructor only stores the settings until Start is called.
 */
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.Service {
	/// <summary>
	/// Представляет центральный процессинг.
	/// </summary>
	internal class ProcessingRoot : ProcessingBase {
		#region Fields

		private int port;
		private int poolSize;
		private bool isRunning;

		private ChildAccountSyncServiceParam childAccountSyncServiceParam;
		private RootAccountSyncServiceParam rootAccountSyncServiceParam;
		private LoyaltyIntegrationParam loyaltyIntegrationParam;

		private object guard = new object();
		#endregion

		#region Constructor

		public ProcessingRoot(int port, int poolSize,
			ChildAccountSyncServiceParam childAccountSyncServiceParam,
			RootAccountSyncServiceParam rootAccountSyncServiceParam,
			LoyaltyIntegrationParam loyaltyIntegrationParam) {

			this.port = port;
			this.poolSize = poolSize;
			this.childAccountSyncServiceParam = childAccountSyncServiceParam;
			this.rootAccountSyncServiceParam = rootAccountSyncServiceParam;
			this.loyaltyIntegrationParam = loyaltyIntegrationParam;
		}

		#endregion

		#region Implementation

		public override void Start() {
			// The lock is held for the whole start-up, so a concurrent Stop or IsRunning read
			// waits until every service has started; the IsRunning check below takes the same lock
			// again, which C# allows on the thread that already owns it.
			lock (guard) {
				if (IsRunning) {
					throw new ProcessingException(CultureStrings.ProcessingServerAlreadyRunning);
				}

				RegisterServerChannel(port);

				AccountService.Instance.Start(IsRoot, poolSize);

				// Handlers are attached before the service starts, so events raised during its own
				// start-up already reach the base class handlers.
				LoyaltyIntegrationService.Instance.ProcessingInfo += OnInfoEvent;
				LoyaltyIntegrationService.Instance.ProcessingStartCycle += OnStartCycleEvent;
				LoyaltyIntegrationService.Instance.ProcessingStopCycle += OnStopCycleEvent;

				LoyaltyIntegrationService.Instance.Start(loyaltyIntegrationParam);

				ServerAccountSyncService.Instance.ProcessingInfo += OnInfoEvent;
				ServerAccountSyncService.Instance.Start(rootAccountSyncServiceParam);

				ClientAccountSyncService.Instance.ProcessingInfo += OnInfoEvent;
				ClientAccountSyncService.Instance.Start(true, childAccountSyncServiceParam);

				// The flag is set only after every Start call has returned; if any of them throws,
				// it stays false and a later Start is not rejected as a second one.
				isRunning = true;
			}
		}

		public override void Stop() {
			lock (guard) {
				// Stop does not check isRunning. Each service is stopped before its handlers are
				// detached, and AccountService, the first to start, is the last to stop.
				ServerAccountSyncService.Instance.Stop();
				ServerAccountSyncService.Instance.ProcessingInfo -= OnInfoEvent;

				ClientAccountSyncService.Instance.Stop();
				ClientAccountSyncService.Instance.ProcessingInfo -= OnInfoEvent;

				LoyaltyIntegrationService.Instance.Stop();
				LoyaltyIntegrationService.Instance.ProcessingInfo -= OnInfoEvent;
				LoyaltyIntegrationService.Instance.ProcessingStartCycle -= OnStartCycleEvent;
				LoyaltyIntegrationService.Instance.ProcessingStopCycle -= OnStopCycleEvent;

				AccountService.Instance.Stop();

				isRunning = false;
			}
		}

		public override bool IsRunning {
			get {
				lock (guard) {
					return isRunning;
				}
			}
		}

		public override bool IsRoot {
			get { return true; }
		}

		public override List<ProcessingSyncInfo> CreateProcessingSyncClientsList() {
			return ServerAccountSyncService.Instance.CreateClientsList();
		}
		#endregion
	}
}
