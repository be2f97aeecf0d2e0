/*
 * Declares the remote contract of the request service together with the serializable state object
 * it reports. ServerState adds one flag to the base service state and folds it into equality,
 * hashing and cloning, so two states with different flags never compare equal.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.SAMRequestService.ClientFormEntities;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.Settings;

namespace QuaneRen.MP2003.SAMRequestService
{
	/// <summary>
	/// Удаленный интерфейс службы заявок (объект "MonitorServer").
	/// </summary>
	public interface IRemoteServer : IRemoteServiceBase
	{
		void Start();

		void Stop();

		ServerState GetState();

		SettingsContainer LoadSettings();

		void SaveSettings(SettingsContainer settingsContainer);

		DBParam GetDbParameter();

		/// <summary>
		/// Settings are handed back through the out parameter rather than as a return value.
		/// </summary>
		void SetDbParameters(DBParam dbParameter, out SettingsContainer container);

		/// <summary>
		/// Which log records come back is set by the filter; see SystemEventFilter.
		/// </summary>
		ICollection<SystemEvent> GetSystemLog(SystemEventFilter filter);

		IEnumerable<SAMProblemRequest> GetProblemRequests();

		IEnumerable<SAMClientFormProblemRequest> GetClientFormProblemRequests();

		void CleanDb();

		void StopDbCleaning();
	}

	/// <summary>
	/// Состояние службы заявок.
	/// </summary>
	[Serializable]
	public class ServerState : BaseServiceState, ICloneable
	{
		private bool isIterationRunning;

		public ServerState()
		{
		}

		/// <summary>
		/// Идет цикл обработки заявок.
		/// </summary>
		public bool IsIterationRunning
		{
			get { return isIterationRunning; }
			set { isIterationRunning = value; }
		}

		public override bool Equals(object obj)
		{
			ServerState state = obj as ServerState;
			// The flag is checked only after the base comparison passes, and a null or
			// non-ServerState object gives false.
			return state != null && base.Equals(obj) && state.isIterationRunning == isIterationRunning;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ isIterationRunning.GetHashCode();
		}

		/// <summary>
		/// Creates a fresh state, lets the inherited CloneTo fill the base part, and then copies
		/// the flag declared here.
		/// </summary>
		public override object Clone()
		{
			ServerState result = new ServerState();
			CloneTo(result);
			result.isIterationRunning = isIterationRunning;
			return result;
		}
	}
}
