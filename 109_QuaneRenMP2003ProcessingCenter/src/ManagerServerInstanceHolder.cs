/*
 * Provides one process-wide object through which every remote management call reaches a single
 * ManagerServer, with both held in static fields. Initialize must run first; it creates the holder
 * and the server and starts the server's own setup. Each forwarding member checks that the server
 * still exists, and if it does not, logs a system error and throws InvalidOperationException.
 * Dispose releases the server and clears both fields, so Instance throws until Initialize is
 * called again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Remoting.Lifetime;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.ProcessingCenter.SystemEventLoading;
using QuaneRen.MP2003.ProcessingCenter.Settings;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter {
	/// <summary>
	/// Derives from MarshalByRefObject, so remote callers hold a proxy and every call runs here.
	/// The class adds only the existence check; all work is done by the wrapped ManagerServer.
	/// </summary>
	internal class ManagerServerInstanceHolder : MarshalByRefObject, IRemoteServer {
		/// <summary>
		/// Shared by every member. It is null before Initialize and after Dispose, and each
		/// forwarding member checks it.
		/// </summary>
		private static ManagerServer managerServer;

		/// <summary>
		/// Returned by Instance. It is set in Initialize and cleared in Dispose together with
		/// managerServer.
		/// </summary>
		private static ManagerServerInstanceHolder instance;

		/// <summary>
		/// Private, so Initialize is the only way to create the holder.
		/// </summary>
		private ManagerServerInstanceHolder() {
		}

		/// <summary>
		/// Throws if either field is already set, so a second call without a Dispose in between
		/// fails. No lock is taken, so two threads calling Initialize at the same time can both
		/// pass the check.
		/// </summary>
		public static void Initialize() {
			if (instance != null || managerServer != null) {
				throw new InvalidOperationException(CultureString.ServerWasAlreadyinitialized);
			}

			// Создать экземпляр времени жизни синглетона  
			instance = new ManagerServerInstanceHolder();
			// Both fields are assigned before managerServer.Initialize runs. If that call throws,
			// the fields stay set and a later Initialize fails with the already-initialized error
			// until Dispose clears them.
			managerServer = new ManagerServer();
			managerServer.Initialize();
		}

		/// <summary>
		/// Only checks the holder field. A caller can get the instance and still have every member
		/// throw if managerServer is null.
		/// </summary>
		public static ManagerServerInstanceHolder Instance {
			get {
				if (instance == null) {
					throw new InvalidOperationException(CultureString.ServerWasNotInitialized);
				}
				return instance;
			}
		}

		/// <summary>
		/// The same check as in every member below: log a SystemError and then throw, so a missing
		/// server is both recorded and reported to the caller.
		/// </summary>
		public Boolean IsRunning {
			get {
				if (managerServer == null) {
					Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
					throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
				}
				return managerServer.IsRunning;
			}
		}

		public void Start() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.Start();
		}

		public void Stop() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.Stop();
		}

		public ServerState GetState() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			return managerServer.GetState();
		}

		public SettingsContainer LoadSettings() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			return managerServer.LoadSettings();
		}

		public void SaveSettings(SettingsContainer settingsContainer) {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.SaveSettings(settingsContainer);
		}

		public DBParam GetDbParameter() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			return managerServer.GetDbParameter();
		}

		/// <summary>
		/// The container is an out value produced by ManagerServer.SetDbParameters and passed back
		/// to the caller unchanged.
		/// </summary>
		public void SetDbParameters(DBParam dbParameter, out SettingsContainer container) {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.SetDbParameters(dbParameter, out container);
		}

		public ICollection<SystemEvent> GetSystemEvents(SystemEventFilter filter) {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			return managerServer.GetSystemEvents(filter);
		}

		public ICollection<SystemEvent> GetSystemLog(SystemEventFilter filter) {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}

			return managerServer.GetSystemLog(filter);
		}

		public IEnumerable<ProcessingSyncInfo> GetProcessingSyncClients() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			return managerServer.GetProcessingSyncClients();
		}

		public void ClearErrorMessage() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.ClearErrorMessage();
		}

		public void CleanDb() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.CleanDb();
		}

		public void StopDbCleaning() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.StopDbCleaning();
		}

		public void StartNewLogFile() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.StartNewLogFile();
		}

		/// <summary>
		/// Both counts come straight from the server call and are not checked here.
		/// </summary>
		public IEnumerable<ProblemBackAccountTransDoc> LoadProblemBackAccountTransDocs(out Int32 loadedRecordsCount, out Int32 totalRecords) {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}

			return managerServer.LoadProblemBackAccountTransDocs(out loadedRecordsCount, out totalRecords);
		}


		public IEnumerable<ProblemRequest> GetProblemRequests() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}

			return managerServer.GetProblemRequests();
		}

		public SystemType SystemType {
			get {
				if (managerServer == null) {
					Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
					throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
				}
				return managerServer.SystemType;
			}
		}

		/// <summary>
		/// Disposes the server first and then clears both static fields. After that, Instance and
		/// every member of this object throw, and Initialize can create a new pair. A second
		/// Dispose throws, because managerServer is already null.
		/// </summary>
		public void Dispose() {
			if (managerServer == null) {
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.SystemError, this);
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.Dispose();
			managerServer = null;
			instance = null;

		}
	}
}
