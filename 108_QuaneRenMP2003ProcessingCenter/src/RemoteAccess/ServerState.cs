/*
 * Holds the processing center server's status that the management console receives, extending
 * BaseServiceState with a data-delivery flag, four status texts and the last error. Equals and
 * CloneTo each defer to the base class first and then handle the six fields declared here, so a
 * new field has to be added to both. Clone creates an empty instance and fills it through CloneTo.
 */
using System;

using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;

namespace QuaneRen.MP2003.ProcessingCenter
{
	/// <summary>
	/// Состояние сервера Центра обработки, передаваемое консоли управления.
	/// </summary>
	[Serializable]
	public class ServerState : BaseServiceState, ICloneable
	{
		private bool isSynchronizationLaunched;
		/// <summary>
		/// The texts start empty rather than null, so two fresh states compare equal and their
		/// texts can be shown without null checks; a setter can still store null.
		/// </summary>
		private string syncStatusString = String.Empty;
		private string lastErrorString = String.Empty;
		private string clientAccountSyncServiceStatus = String.Empty;
		private string processAccountServiceStatus = String.Empty;
		private string loyaltyIntegrationServiceState = String.Empty;

		public ServerState()
		{
		}

		/// <summary>
		/// Запущена ли доставка данных
		/// </summary>
		public bool IsSynchronizationLaunched
		{
			get { return isSynchronizationLaunched; }
			set { isSynchronizationLaunched = value; }
		}

		/// <summary>
		/// Состояние доставки данных
		/// </summary>
		public string SyncStatusString
		{
			get { return syncStatusString; }
			set { syncStatusString = value; }
		}

		/// <summary>
		/// Последнее сообщение об ошибке
		/// </summary>
		public string LastErrorString
		{
			get { return lastErrorString; }
			set { lastErrorString = value; }
		}

		/// <summary>
		/// Состояние службы синхронизации счетов клиентского ЦО
		/// </summary>
		public string ClientAccountSyncServiceStatus
		{
			get { return clientAccountSyncServiceStatus; }
			set { clientAccountSyncServiceStatus = value; }
		}

		/// <summary>
		/// Состояние службы обработки документов счетов
		/// </summary>
		public string ProcessAccountServiceStatus
		{
			get { return processAccountServiceStatus; }
			set { processAccountServiceStatus = value; }
		}

		/// <summary>
		/// Состояние службы интеграции с системой лояльности
		/// </summary>
		public string LoyaltyIntegrationServiceState
		{
			get { return loyaltyIntegrationServiceState; }
			set { loyaltyIntegrationServiceState = value; }
		}

		/// <summary>
		/// Equal only to another ServerState whose base part is equal and whose six own fields
		/// match; strings are compared by value with ==, so two separately built identical states
		/// are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			ServerState state = obj as ServerState;
			if (state == null)
				return false;

			return base.Equals(obj) &&
				state.isSynchronizationLaunched == isSynchronizationLaunched &&
				state.syncStatusString == syncStatusString &&
				state.lastErrorString == lastErrorString &&
				state.clientAccountSyncServiceStatus == clientAccountSyncServiceStatus &&
				state.processAccountServiceStatus == processAccountServiceStatus &&
				state.loyaltyIntegrationServiceState == loyaltyIntegrationServiceState;
		}

		/// <summary>
		/// Only the base hash and the flag are mixed in; leaving the strings out still gives states
		/// that Equals treats as equal the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode() ^ isSynchronizationLaunched.GetHashCode();
		}

		/// <summary>
		/// Copies the base part through the base CloneTo, then the fields declared here; the
		/// strings are shared rather than duplicated, which is harmless because .NET strings are
		/// immutable.
		/// </summary>
		public void CloneTo(ServerState target)
		{
			if (target == null)
				throw new ArgumentNullException("target");

			base.CloneTo((BaseServiceState)target);
			target.isSynchronizationLaunched = isSynchronizationLaunched;
			target.syncStatusString = syncStatusString;
			target.lastErrorString = lastErrorString;
			target.clientAccountSyncServiceStatus = clientAccountSyncServiceStatus;
			target.processAccountServiceStatus = processAccountServiceStatus;
			target.loyaltyIntegrationServiceState = loyaltyIntegrationServiceState;
		}

		public override object Clone()
		{
			ServerState target = new ServerState();
			CloneTo(target);
			return target;
		}
	}
}
