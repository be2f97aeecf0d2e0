/*
 * Adapts the sync client thread to the data-pump interfaces. Run builds a thread from the
 * connection parameters, subscribes to all its events and starts it, and every status property and
 * command is delegated to that thread. With no thread, properties report false or null, and Stop
 * and PostCommand do nothing. Events are re-raised with this object as sender, so subscribers
 * never see the thread itself.
 */
using System;
using System.Collections;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SyncService.DataPump;

namespace QuaneRen.MP2003.SyncService.DataSyncClient {
	/// <summary>
	/// Клиент сервера данных как служба обмена (IMPDataPump): Run запускает поток клиента
	/// синхронизации (DataSyncClientThread) с параметрами подключения (ключи DBConst) и передает
	/// его события дальше от своего имени.
	/// </summary>
	public class MPDataServerClient : IMPDataPump, IMPDataPumpInfo {
		private DataSyncClientThread clientThread;
		/// <summary>
		/// Returned by GetRoleType until a thread exists; Run replaces it with the thread's own
		/// role.
		/// </summary>
		private RoleType roleType = RoleType.SmallOffice;
		/// <summary>
		/// Updated by OnInfoChanged whether or not anyone subscribes to InfoChanged.
		/// </summary>
		private string lastTransInfo = "";

		public MPDataServerClient() {
		}

		#region IMPDataPump
		public event NewDataCheckedEventHandler NewData;
		public event EndRecieveDataEventHandler EndRecieveData;
		public event StartCycleRequestEventHandler StartCycleRequest;
		public event EndCycleEventHandler EndCycle;
		public event InfoChangedEventHandler InfoChanged;
		/// <summary>Клиент сервера данных не выполняет команд выгрузки: событие не возникает</summary>
		public event QueryCommandEventHandler QueryCommand {
			add { }
			remove { }
		}
		public event DirUpdatedEventHandler DirUpdated;
		public event LicUpdatedEventHandler LicUpdated;

		public bool IsRunning {
			get { return clientThread != null && clientThread.IsRunning; }
		}

		/// <summary>
		/// Запуск обмена с сервером данных DBConst.PumpServerLocation. Повторный запуск работающего
		/// клиента отклоняется потоком клиента (DataSyncClientException).
		/// </summary>
		public void Run(Hashtable conParams) {
			if (conParams == null)
				throw new ArgumentNullException("conParams");
			// A running thread is reused and asked to run again; a stopped or missing one is
			// replaced by a new thread built from conParams.
			if (IsRunning) {
				clientThread.Run();
				return;
			}
			DataSyncClientThread thread = new DataSyncClientThread(conParams);
			roleType = thread.GetRoleType();
			// Handlers are attached before thread.Run so no event raised at start is lost.
			thread.NewData += new NewDataCheckedEventHandler(OnNewData);
			thread.EndRecieveData += new EndRecieveDataEventHandler(OnEndRecieveData);
			thread.StartCycleRequest += new StartCycleRequestEventHandler(OnStartCycleRequest);
			thread.EndCycle += new EndCycleEventHandler(OnEndCycle);
			thread.InfoChanged += new InfoChangedEventHandler(OnInfoChanged);
			thread.DirUpdated += new DirUpdatedEventHandler(OnDirUpdated);
			thread.LicUpdated += new LicUpdatedEventHandler(OnLicUpdated);
			// Assigned before starting, so IsRunning and the other properties already see the new
			// thread.
			clientThread = thread;
			thread.Run();
		}

		public void Stop() {
			if (clientThread != null)
				clientThread.Stop();
		}

		public void PostCommand(Hashtable cmdParam) {
			if (clientThread != null)
				clientThread.PostCommand(cmdParam);
		}

		public RoleType GetRoleType() {
			// Without a thread, returns roleType, which stays SmallOffice until Run.
			return clientThread != null ? clientThread.GetRoleType() : roleType;
		}
		#endregion

		#region IMPDataPumpInfo
		public bool IsOnline {
			get { return clientThread != null && clientThread.IsOnline; }
		}

		public bool InCycle {
			get { return clientThread != null && clientThread.InCycle; }
			set {
				if (clientThread != null)
					clientThread.InCycle = value;
			}
		}

		public bool InTransaction {
			get { return clientThread != null && clientThread.InTransaction; }
		}

		public string LastSucceededTransTime {
			get { return clientThread != null ? clientThread.LastSucceededTransTime : null; }
		}

		public bool LastTransFailed {
			get { return clientThread != null && clientThread.LastTransFailed; }
		}

		/// <summary>Последнее сообщение клиента о ходе обмена</summary>
		public string LastTransInfo {
			get { return lastTransInfo; }
		}

		public bool IsWaiting {
			get { return clientThread != null && clientThread.IsWaiting; }
		}
		#endregion

		#region Передача событий потока
		private void OnNewData(object sender, NewDataEventArgs args) {
			// Each forwarder checks for null because raising an event with no subscribers would
			// throw NullReferenceException; the sender is replaced with this.
			if (NewData != null)
				NewData(this, args);
		}

		private void OnEndRecieveData(object sender, EndReceiveDataEventArgs args) {
			if (EndRecieveData != null)
				EndRecieveData(this, args);
		}

		private void OnStartCycleRequest(object sender, StartCycleRequestEventArgs args) {
			if (StartCycleRequest != null)
				StartCycleRequest(this, args);
		}

		private void OnEndCycle(object sender, EndCycleEventArgs args) {
			if (EndCycle != null)
				EndCycle(this, args);
		}

		private void OnInfoChanged(object sender, InfoEventArgs args) {
			// Stored before forwarding, so LastTransInfo reflects the latest message even with no
			// subscriber.
			lastTransInfo = args.Info;
			if (InfoChanged != null)
				InfoChanged(this, args);
		}

		private void OnDirUpdated(object sender, DirUpdatedEventArgs args) {
			if (DirUpdated != null)
				DirUpdated(this, args);
		}

		private void OnLicUpdated(object sender, LicUpdatedEventArgs args) {
			if (LicUpdated != null)
				LicUpdated(this, args);
		}
		#endregion
	}
}
