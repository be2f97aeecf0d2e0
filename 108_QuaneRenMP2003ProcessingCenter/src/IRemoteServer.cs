/*
 * Declares the remote-call contract of the processing center and the SystemEventType categories.
 * Callers use it to start and stop the server, read its state, load and save settings and database
 * parameters, query system events and the log, clean the database, start a new log file and fetch
 * problem records. The interface holds no code, so the order of calls and the results come from
 * whichever class implements it.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;
using QuaneRen.MP2003.ProcessingCenter.Settings;
using DBParam = QuaneRen.MP2003.Globals.DBParam;


namespace QuaneRen.MP2003.ProcessingCenter
{
	/// <summary>
	/// Categories that separate plain messages, warnings, errors, handled events and alarms.
	/// </summary>
	public enum SystemEventType { Message, Warning, Error, EventHandled, Alarm }
	
	/// <summary>
	/// Interface for remote calls.
	/// </summary>
	public interface IRemoteServer: RemoteServiceBase.IRemoteServiceBase
	{
		#region Interface methods
		void Start();
		
		void Stop();
		
		ServerState GetState();
		
		SettingsContainer LoadSettings();
		
		void SaveSettings(SettingsContainer settingsContainer);
		
		DBParam GetDbParameter();
		
		/// <summary>
		/// The settings are returned through the out parameter, so callers receive them from the
		/// same call that applies the parameters.
		/// </summary>
		void SetDbParameters(DBParam dbParameter, out SettingsContainer container);
		
		ICollection<SystemEvent> GetSystemEvents(SystemEventFilter filter);
		
		ICollection<SystemEvent> GetSystemLog(SystemEventFilter filter);
		
		IEnumerable<ProcessingSyncInfo> GetProcessingSyncClients();
		
		void ClearErrorMessage();
		
		void CleanDb();
		
		void StopDbCleaning();

		void StartNewLogFile();
		
		IEnumerable<ProblemBackAccountTransDoc> LoadProblemBackAccountTransDocs(out int loadedRecordsCount, out int totalRecords);
		
		IEnumerable<ProblemRequest> GetProblemRequests();
		#endregion
	}
}
