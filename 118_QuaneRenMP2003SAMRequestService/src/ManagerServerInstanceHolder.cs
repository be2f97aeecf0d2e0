/*
 * Holds one process-wide ManagerServer behind a static singleton and forwards each remote-facing
 * call to it. Initialize must run once before anything else: it creates both the holder and the
 * ManagerServer and initializes the server, and a second call throws. Every forwarding member
 * first checks that the static server still exists. If it does not, the member logs an error and
 * throws InvalidOperationException; otherwise it delegates unchanged. Dispose releases the server
 * and clears both static fields, after which Instance throws until Initialize runs again.
 */
using System;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using System.Collections.Generic;

namespace QuaneRen.MP2003.SAMRequestService
{
	/// <summary>
	/// Deriving from MarshalByRefObject lets remoting clients call this object through a proxy
	/// instead of receiving a copy.
	/// </summary>
	internal class ManagerServerInstanceHolder : MarshalByRefObject, IRemoteServer, IRemoteServiceBase, IDisposable
	{		
		/// <summary>
		/// Shared by all members and null before Initialize and after Dispose; each forwarding
		/// member checks this field rather than the instance field.
		/// </summary>
		private static ManagerServer managerServer;
		/// <summary>
		/// The single holder handed out by Instance, set and cleared together with managerServer.
		/// </summary>
		private static ManagerServerInstanceHolder instance; 
		
		/// <summary>
		/// Private, so Initialize is the only way to create the holder.
		/// </summary>
		private ManagerServerInstanceHolder() 
		{
		}

		public static void Initialize()
		{
			// Either field being set means Initialize already ran and Dispose has not, so a second
			// call fails instead of replacing a live server.
			if(instance != null || managerServer != null)
			{
				throw new InvalidOperationException(CultureString.ServerWasAlreadyinitialized);
			}

			// Both fields are assigned before managerServer.Initialize runs, so if that call
			// throws they stay set and any later Initialize call throws as already initialized.
			instance = new ManagerServerInstanceHolder();
			managerServer = new ManagerServer();
			managerServer.Initialize();
		}

		public static ManagerServerInstanceHolder Instance
		{
			get
			{
				// Checks only the holder, not the server; Initialize and Dispose set and clear
				// both together.
				if(instance == null)
				{
					throw new InvalidOperationException(CultureString.ServerWasNotInitialized);
				}
				return instance;
			}
		}

		public bool IsRunning
		{
			get
			{
				// This guard is repeated in every forwarding member below. It writes the error to
				// the log with the common-error event code before throwing, so a failed remote
				// call also leaves a server-side record.
				if(managerServer == null)
				{
					Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
					throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
				}
				return managerServer.IsRunning;
			}
		}

		public void Start()
		{
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.Start();
		}

		public void Stop()
		{
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.Stop();
		}


		public ServerState GetState()
		{
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			return managerServer.GetState();
		}

		public SettingsContainer LoadSettings()
		{			
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			return managerServer.LoadSettings();
		}

		public void SaveSettings(SettingsContainer settingsContainer)
		{
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.SaveSettings(settingsContainer);
		}

		public DBParam GetDbParameter()
		{			
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			return managerServer.GetDbParameter();
		}

		public void SetDbParameters(DBParam dbParameter, out SettingsContainer container)
		{
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			// ManagerServer fills the out container; the holder passes it through without reading
			// it.
			managerServer.SetDbParameters(dbParameter, out container);
		}
		
		public ICollection<SystemEvent> GetSystemLog(SystemEventFilter filter)
		{
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			return managerServer.GetSystemLog(filter);
		}
		
		public void ClearErrorMessage()
		{
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.ClearErrorMessage();
		}
		
		public SystemType SystemType
		{
			get
			{
				if(managerServer == null)
				{
					Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
					throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
				}				
				return managerServer.SystemType;
			}
		}

		public IEnumerable<SAMProblemRequest> GetProblemRequests()
		{
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			return managerServer.GetProblemRequests();
		}

		public IEnumerable<SAMClientFormProblemRequest> GetClientFormProblemRequests()
		{
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			return managerServer.GetClientFormProblemRequests();
		}
		
        public void CleanDb()
        {
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.CleanDb();
        }

        public void StopDbCleaning()
        {
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.StopDbCleaning();
        }

		public void Dispose()
		{
			// A second Dispose call reaches this branch and throws, because the first call set
			// managerServer to null.
			if(managerServer == null)
			{
				Log.Write(CultureString.ManagerServerInstanceDoesntExist, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.CommonError));
				throw new InvalidOperationException(CultureString.ManagerServerInstanceDoesntExist);
			}
			managerServer.Dispose();
			// Both statics are cleared only after managerServer.Dispose returns, so if that call
			// throws they stay set; once cleared, Initialize can run again.
			managerServer = null;
			instance = null;
		}
	}
}
