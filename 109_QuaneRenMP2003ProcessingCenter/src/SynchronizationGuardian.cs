/*
 * Keeps a data-server synchronization cycle and a processing synchronization cycle from running at
 * the same time. The constructor subscribes to the start and end events of both sources. A start
 * handler cancels its cycle through the event args while the other side's flag is set; otherwise
 * it sets its own flag, and the matching end handler clears it.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.SyncService.DataPump;
using QuaneRen.MP2003.SyncService.DataSyncClient;

namespace QuaneRen.MP2003.ProcessingCenter {

	internal class SynchronizationGuardian {
		private MPDataServerClient dataServerClient;
		private ProcessingServer processingServer;
		private bool processingSynchronizationLaunched;
		private bool dataServerSynchronizationLaunched;
		/// <summary>
		/// Guards both flags, so checking one flag and setting the other happens as a single step.
		/// </summary>
		private object locker = new object();

		public SynchronizationGuardian(MPDataServerClient dataServerClient, ProcessingServer processingServer) {
			if (dataServerClient == null) {
				throw new ArgumentNullException("dataServerClient");
			}
			if (processingServer == null) {
				throw new ArgumentNullException("processingServer");
			}

			this.dataServerClient = dataServerClient;
			this.processingServer = processingServer;
			dataServerClient.StartCycleRequest += new StartCycleRequestEventHandler(dataServerClient_StartCycleRequest);
			dataServerClient.EndCycle += new EndCycleEventHandler(dataServerClient_EndCycle);
			processingServer.ProcessingStartCycle += new EventHandler<ProcessingStartCycleEventArgs>(processingServer_ProcessingStartCycle);
			processingServer.ProcessingStopCycle += new EventHandler<ProcessingStopCycleEventArgs>(processingServer_ProcessingStopCycle);
		}

		/// <summary>
		/// If a start arrives while this side's flag is still set, only a warning is logged and the
		/// start is not cancelled for that reason.
		/// </summary>
		private void dataServerClient_StartCycleRequest(Object sender, StartCycleRequestEventArgs args) {
			lock (locker) {
				if (dataServerSynchronizationLaunched) {
					Log.Write(CultureString.SynchronizationLaunchEventFiresBeforeStopEventProceed, Log.MessageType.Warning, this);
				}
				// Setting Cancel is the only way a start is blocked. It works only if the
				// data-server client checks args.Cancel after the event is raised.
				if (processingSynchronizationLaunched) {
					args.Cancel = true;
				} else {
					dataServerSynchronizationLaunched = true;
				}
			}
		}

		/// <summary>
		/// Clears the flag without checking the other side, so a cancelled start leaves nothing to
		/// undo.
		/// </summary>
		private void dataServerClient_EndCycle(Object sender, EndCycleEventArgs args) {
			lock (locker) {
				dataServerSynchronizationLaunched = false;
			}
		}

		private void processingServer_ProcessingStartCycle(Object sender, ProcessingStartCycleEventArgs e) {
			lock (locker) {
				if (processingSynchronizationLaunched) {
					Log.Write(CultureString.SynchronizationLaunchEventFiresBeforeStopEventProceed, Log.MessageType.Warning, this);
				}
				if (dataServerSynchronizationLaunched) {
					e.Cancel = true;
				} else {
					processingSynchronizationLaunched = true;
				}
			}
		}

		private void processingServer_ProcessingStopCycle(object sender, ProcessingStopCycleEventArgs e) {
			lock (locker) {
				processingSynchronizationLaunched = false;
			}
		}
	}
}
