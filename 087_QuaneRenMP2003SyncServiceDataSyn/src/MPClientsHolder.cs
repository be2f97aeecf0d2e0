/*
 * Keeps the sync server's registry of connected clients and decides, client by client, whether a
 * data sync session may start now or must wait. RunSync opens a run by setting the session id,
 * parameters, blocked-client list and suspension state. RegClient checks the client's requested
 * licence connections and then stores an MPClientsInfo entry under its ClientKey. StartSession
 * answers Confirm or Wait from the free database slots and the queue of earlier requests, and
 * ConfirmStatus records the client's acknowledgement; Ping and the other setters refresh activity
 * and status, and StopSync empties the registry. Every access to clientsList and clientsListLic
 * happens under a lock on the clientsList table. Licence limits are cached in licInfo and reread
 * by UpdateLicInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.License;
using QuaneRen.Globals;
using QuaneRen.Globals.License;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	internal sealed class MPClientsHolder
	{
		/// <summary>
		/// The constructor is public, so code can still build holders apart from Instance, and each
		/// such holder has its own registry.
		/// </summary>
		public MPClientsHolder () {}
		/// <summary>
		/// Single shared holder, created lazily by Instance under instanceGuard.
		/// </summary>
		private static MPClientsHolder clientsHolder		= null;
		private static object instanceGuard					= new object();
		/// <summary>
		/// Set by RunSync and Resume; in this class it is only read by RunSync, to decide whether
		/// the run starts suspended.
		/// </summary>
		private SyncStartType syncStartType					= SyncStartType.CompleteType;
		/// <summary>
		/// Set true by RunSync and false by StopSync; Ping refuses every client while it is false,
		/// and RunSync refuses to start while it is true.
		/// </summary>
		private bool isSyncRun								= false;
		/// <summary>
		/// Maps ClientKey to MPClientsInfo. It also serves as the lock object for clientsListLic,
		/// so registry and licence records change under one lock.
		/// </summary>
		private Hashtable clientsList						= new Hashtable();
		private Guid srvSessionID							= Guid.Empty;
		private SyncParam syncParam							= new SyncParam();
		/// <summary>
		/// Starts true and stays true until RunSync clears it; StartSession reads it to keep a
		/// client in Stopping status.
		/// </summary>
		private bool forbidNewConn							= true;
		private bool isSuspended							= false;
		/// <summary>
		/// Holds ClientBlockType copies set by SetBlockedClients and read by GetClientBlockType,
		/// guarded by its own lock rather than the clientsList lock.
		/// </summary>
		private ArrayList blockedClients					= new ArrayList();
		/// <summary>
		/// Holds the last exception per client that was also posted to NotifyService, so
		/// SetErrorNotify can withdraw it when it is replaced.
		/// </summary>
		private Hashtable clientsError						= new Hashtable();

		#region License info
		/// <summary>
		/// Connection limits read from the licence, one field per licence parameter key; only
		/// UpdateLicInfo fills it, and only in full-edition mode.
		/// </summary>
		private LicInfo licInfo = new LicInfo();
		/// <summary>
		/// A null value makes the next UpdateLicInfo build a new MPLicenseEx and restart the
		/// 20-minute refresh interval.
		/// </summary>
		private MPLicenseEx licManager = null;
		private DateTime lastLicUpdated = DateTime.MinValue;
		/// <summary>
		/// Starts at Int32.MaxValue, so until UpdateProcessingClientsCount loads the real count,
		/// IsProcessingLicensed fails in small edition and passes in full edition only when the
		/// licence limit is unlimited or itself Int32.MaxValue.
		/// </summary>
		private int processingClientsCount = Int32.MaxValue;
		/// <summary>
		/// When set through IsProcessingLicensed, this replaces the count comparison in full
		/// edition, and UpdateLicInfo stops reloading the client count.
		/// </summary>
		private bool? processingLicensed = null;
		private bool isSmallEditionMode = false;
		/// <summary>
		/// Connections each registered client claimed at registration, keyed by client;
		/// CreateUsedConnections sums them per system type to find what is already in use.
		/// </summary>
		private Dictionary<ClientKey, ClientLicInfo> clientsListLic = new Dictionary<ClientKey, ClientLicInfo>();
		/// <summary>
		/// Licence claim of one client: requested connection counts by licence parameter key, plus
		/// the system type that groups it with its peers.
		/// </summary>
		private struct ClientLicInfo
		{
			public Dictionary<int, int> connections;
			public SystemType systemType;

			public ClientLicInfo(Dictionary<int, int> connections, SystemType systemType)
			{
				this.connections = connections;
				this.systemType = systemType;
			}
		}

		/// <summary>
		/// Licensed connection limits; a parameter absent from the licence is stored as 0.
		/// </summary>
		private struct LicInfo
		{
			public int scalesConn;
			public int cashDeskConn;
			public int pdtServerConn;
			public int docManagerConn;
			public int processingClientsCount;
			public int tsServerConn;
			public int mobileWaiterConn;
			public int mailerReportsCount;
			public int webReportsCount;
			public int mobileAdviserCount;
			public int dataServerSmallEditionCount;
		}
		#endregion

		#region MPClientsHolder Members

		public static MPClientsHolder Instance
		{
			get
			{
				// Creation happens inside the lock, so threads that race on first access still get
				// the same holder.
				lock(instanceGuard)
				{
					if (clientsHolder == null)
						clientsHolder = new MPClientsHolder(); 
					
					return clientsHolder; 
				}
			}
		}

		/// <summary>
		/// Registers the client under its key after its licensed connections pass the check. A key
		/// registered from another host is refused; from the same host the new registration
		/// replaces the old one.
		/// </summary>
		public void RegClient(ClientKey clientKey, Hashtable clientInfo, Guid syncObjID)
		{
			string msg;
			// The host name must be a string or null, or the cast throws; it decides below whether
			// an existing key may be replaced.
			string host = (string)clientInfo[SyncConst.ClientInfo.HostName];
			lock(clientsList)
			{
				// A key that is already present is accepted only when its stored host equals this
				// one, compared with string equality.
				if (clientsList.ContainsKey(clientKey) && !IsClientRegistered(clientKey, host))
				{
					msg = CultureStrings.ClientAlreadyRegistered;
					Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
					throw new MPSyncException(msg);
				}

				// Connections of clients that are gone no longer count against the licence.
				List<ClientKey> goneKeys = new List<ClientKey>();
				foreach (ClientKey key in clientsListLic.Keys)
				{
					// The key being registered is kept even when it has no registry entry, so
					// CreateUsedConnections leaves its old claim out of the sum and the check then
					// replaces that claim.
					if (!clientsList.ContainsKey(key) && key != clientKey)
						goneKeys.Add(key);
				}
				foreach (ClientKey key in goneKeys)
					clientsListLic.Remove(key);
			}

			// The system type name is parsed ignoring case; an unknown or missing name throws
			// here, before any licence record changes.
			SystemType systemType = (SystemType)Enum.Parse(typeof(SystemType), (string)clientInfo[SyncConst.ClientInfo.SystemType], true);
			Dictionary<int, int> requestedConnections = GetLicConnections(clientInfo[SyncConst.ClientInfo.LicNumConnections]);
			// The small-edition flag is optional; when the key is absent the client counts as full
			// edition.
			bool isClientSmallEdition = clientInfo.ContainsKey(SyncConst.ClientInfo.IsSmallEditionMode) &&
				Convert.ToBoolean(clientInfo[SyncConst.ClientInfo.IsSmallEditionMode]);

			// The server's own mode picks the rule set. A failed check throws MPLicenseException,
			// and the client gets no registry entry.
			if (isSmallEditionMode)
				CheckLicenseSmallEdition(clientKey, systemType, requestedConnections);
			else
				CheckLicenseFullEdition(clientKey, systemType, requestedConnections, isClientSmallEdition);

			// A new entry starts in Start with the status confirmed, so GetNumSyncClients does not
			// count it as holding a slot until StartSession changes its status.
			MPClientsInfo clientInfoEntry			= new MPClientsInfo();
			clientInfoEntry.clientInfo				= new Hashtable();
			// String values are flattened to one line by FormatString; other values are stored as
			// the same objects the caller passed.
			foreach (DictionaryEntry de in clientInfo)
			{
				if (de.Value is string)
					clientInfoEntry.clientInfo[de.Key]	= FormatString((string)de.Value);
				else
					clientInfoEntry.clientInfo[de.Key]	= de.Value;
			}
			clientInfoEntry.syncStatus				= MPSyncStatus.Start;
			clientInfoEntry.syncStatusConfirmed		= true;
			clientInfoEntry.lastActivityTime		= DateTime.Now;
			clientInfoEntry.timeSyncRequested		= DateTime.Now;
			// The block type is taken from the list at registration time; StartSession reads it
			// again on every request.
			clientInfoEntry.blockType				= GetClientBlockType(clientKey);
			clientInfoEntry.syncObjID				= syncObjID;

			lock(clientsList)
			{
				// Stores the new entry or replaces an entry from the same host.
				clientsList[clientKey]				= clientInfoEntry;
			}
		}

		/// <summary>
		/// Licensed connections the client asks for, by licence parameter key: a Dictionary from
		/// .NET clients, a Hashtable from Mono clients.
		/// </summary>
		private static Dictionary<int, int> GetLicConnections(object licNumConnections)
		{
			// Each key and value goes through Convert.ToInt32. A null or non-dictionary argument
			// gives an empty map, so the client asks for no connections and every licence total
			// stays at what other clients use.
			Dictionary<int, int> retVal = new Dictionary<int, int>();
			IDictionary connections = licNumConnections as IDictionary;
			if (connections == null)
				return retVal;

			foreach (DictionaryEntry de in connections)
				retVal[Convert.ToInt32(de.Key)] = Convert.ToInt32(de.Value);

			return retVal;
		}

		public void UnRegClient(ClientKey clientKey)
		{
			// Removes the entry without checking syncObjID; the client's licence claim stays in
			// clientsListLic until a later RegClient prunes it.
			lock(clientsList)
			{
				clientsList.Remove(clientKey); 
			}
		}

		/// <summary>
		/// Removes the entry only when it still carries the given syncObjID. An unregister from an
		/// earlier registration of the same key therefore leaves the newer entry in place.
		/// </summary>
		public void UnRegClient(ClientKey clientKey, Guid syncObjID)
		{
			lock(clientsList)
			{
				if (!IsClientRegistered(clientKey))
					return;

				if (((MPClientsInfo)clientsList[clientKey]).syncObjID == syncObjID)
					clientsList.Remove(clientKey); 
			}
		}

		public MPSyncStatus StartSession(ClientKey clientKey)
		{  
			// The whole decision runs under one lock, so the slot and queue counts and the stored
			// result all come from the same registry state.
			lock(clientsList)
			{
				if (!IsClientRegistered(clientKey))
				{
					string msg = String.Format(CultureStrings.ClientNotRegistered, clientKey.ClientID, clientKey.SAreaID);
					Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
					throw new MPSyncException(msg);
				}

				MPClientsInfo clientInfoEntry = (MPClientsInfo)clientsList[clientKey];

				// A client already in Process keeps that status unchanged, including its activity
				// time and confirmation flag.
				if (clientInfoEntry.syncStatus == MPSyncStatus.Process)
					return clientInfoEntry.syncStatus;

				// While the server stops, a client keeps the Stopping status that Stop waits for it to
				// confirm: no new session starts.
				if (forbidNewConn && clientInfoEntry.syncStatus == MPSyncStatus.Stopping)
					return clientInfoEntry.syncStatus;

				// The block type is reread on each request, so a list changed by SetBlockedClients
				// or RunSync takes effect at the client's next start.
				clientInfoEntry.blockType = GetClientBlockType(clientKey);

				// A client flagged ToRedirected is always told to wait, and GetNumClientsInQueue
				// never counts it as ahead of anyone.
				if (((int)clientInfoEntry.blockType & (int)BlockType.ToRedirected) == (int)BlockType.ToRedirected)
				{
					clientInfoEntry.syncStatus				= MPSyncStatus.Wait;
					clientInfoEntry.lastActivityTime		= DateTime.Now;
					clientInfoEntry.syncStatusConfirmed		= false;
					clientsList[clientKey]					= clientInfoEntry;
								   
					return clientInfoEntry.syncStatus;
				}

				// A client that already confirmed a Confirm status and asks again gets a fresh
				// request time, so every waiting client that asked before now counts as ahead of
				// it.
				if (clientInfoEntry.syncStatus == MPSyncStatus.Confirm && clientInfoEntry.syncStatusConfirmed)
					clientInfoEntry.timeSyncRequested = DateTime.Now;
                
				bool clientInList;
				// Counts the other clients that confirmed Wait, are not redirected and requested
				// earlier than this client.
				int defNumClientsInQueue						= GetNumClientsInQueue(clientKey, clientInfoEntry.timeSyncRequested);
				// Counts every client that holds a slot or has just been offered one, which can
				// include this client.
				int numPotentialSyncClients						= GetNumSyncClients(clientKey, out clientInList);
				// A client counted among the slot holders with nobody ahead of it does not block
				// itself. For example, with maxDBConn 2, this client in unconfirmed Confirm and
				// one other client in Confirm, the count drops from 2 to 1 and the answer is
				// Confirm; with one earlier waiter the count stays 2 and the answer is Wait.
				if (clientInList && defNumClientsInQueue == 0)
					numPotentialSyncClients--;

				// The client waits when slots are full, the run is suspended, or at least
				// maxDBConn clients are queued ahead. For example, with maxDBConn 3 and 3 earlier
				// waiters, it waits even if no slot is taken.
				if (numPotentialSyncClients >= syncParam.maxDBConn || isSuspended || defNumClientsInQueue >= syncParam.maxDBConn)
					clientInfoEntry.syncStatus					= MPSyncStatus.Wait;
				else
				{
					// The grant time is stamped so that later requesters count as behind this
					// client.
					clientInfoEntry.syncStatus					= MPSyncStatus.Confirm;
					clientInfoEntry.timeSyncRequested			= DateTime.Now;
				}
				clientInfoEntry.lastActivityTime		= DateTime.Now;
				// Every answer from here is unconfirmed until the client calls ConfirmStatus with
				// the same status.
				clientInfoEntry.syncStatusConfirmed		= false;
				clientsList[clientKey]					= clientInfoEntry;

				return clientInfoEntry.syncStatus;
			}
		}

		public Guid ClientSyncObjID(ClientKey clientKey)
		{
			// Returns Guid.Empty when the key is not registered.
			lock(clientsList)
			{
				if (clientsList.ContainsKey(clientKey))
				{
					MPClientsInfo clientInfoEntry = (MPClientsInfo)clientsList[clientKey];

					return clientInfoEntry.syncObjID;
				}
			} 

			return Guid.Empty;
		}

		public bool IsNewConnectionForbidden()
		{
			// Reads the flag without a lock; ForbidNewConnections and RunSync write it.
			return forbidNewConn;
		}

		public bool IsClientRegistered(ClientKey clientKey)
		{
			bool val;
				 
			lock(clientsList)
			{
				val = clientsList.ContainsKey(clientKey);
			}

			return val;
		}

		public bool IsClientRegistered(ClientKey clientKey, string clientHost)
		{
			// The stored host must equal the given one, so an entry registered from another host
			// counts as not registered here.
			lock(clientsList)
			{
				if (!clientsList.ContainsKey(clientKey))
					return false; 
				
				MPClientsInfo tmpClientInfoEntry = (MPClientsInfo)clientsList[clientKey];
				string tmpHost = (string)tmpClientInfoEntry.clientInfo[SyncConst.ClientInfo.HostName];

				if (tmpHost == clientHost)
					return true; 
			}

			return false; 
		}

		public void Ping(ClientKey clientKey, Hashtable clientInfo)
		{ 
			string host, msg;
			// Ping is refused whenever no run is active, including right after StopSync.
			if (!IsSyncRun())
			{
				msg = CultureStrings.WrnSyncNotRunning;

				Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
				throw new MPSyncException(msg);
			}
			
			// A missing host name or sales area is posted to NotifyService as well as thrown, so
			// it shows up in server notifications.
			if (!clientInfo.ContainsKey(SyncConst.ClientInfo.HostName))
			{
				msg = String.Format(CultureStrings.ErrPing, clientKey.ClientID, clientKey.SAreaID, SyncConst.ClientInfo.HostName);

				Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ParamNotFound));
				MPSyncException exc = new MPSyncException(msg);
				NotifyService.AddMessage(exc);
				throw exc;
			}

			if (!clientInfo.ContainsKey(SyncConst.ClientInfo.SalesArea))
			{
				msg = CultureStrings.ParamNotFound + SyncConst.ClientInfo.SalesArea;

				Log.Write(msg, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ParamNotFound));
				MPSyncException exc = new MPSyncException(msg);
				NotifyService.AddMessage(exc);
				throw exc;
			}

			// The variable holds the sales area value here, not a host. A blank value is replaced
			// by "0" in the caller's own table before the merge.
			host = (string)clientInfo[SyncConst.ClientInfo.SalesArea];
			if (host.Trim().Length == 0)
				clientInfo[SyncConst.ClientInfo.SalesArea] = "0";
				

			// The ping must come from the host the key was registered from.
			if (!IsClientRegistered(clientKey, (string)clientInfo[SyncConst.ClientInfo.HostName]))
			{
				msg = String.Format(CultureStrings.ClientNotRegistered2, clientKey.ClientID, clientKey.SAreaID, clientInfo[SyncConst.ClientInfo.HostName]);
				Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
				throw new MPSyncException(msg);
			}
			lock(clientsList)
			{
				MPClientsInfo clientInfoEntry = (MPClientsInfo)clientsList[clientKey];

				// The values sent are merged into the stored info: keys sent overwrite, and keys
				// not sent keep their old values.
				foreach (DictionaryEntry de in clientInfo)
				{
					if (de.Value is string)
						clientInfoEntry.clientInfo[de.Key]      = FormatString((string)de.Value);
					else
						clientInfoEntry.clientInfo[de.Key]      = de.Value;
				}

				clientInfoEntry.lastActivityTime                = DateTime.Now;
				clientsList[clientKey]                          = clientInfoEntry;
			}
		}

		private string FormatString(string val)
		{
			// Environment.NewLine is replaced first, so where it is "\r\n" a line break becomes
			// one space, not two. For example, "a\r\nb\tc" becomes "a b   c".
			val = val.Replace(Environment.NewLine,	" ");
			val = val.Replace('\r',					' ');
			val = val.Replace('\n',					' ');
			val = val.Replace("\t",					"   ");

			return val;
		}

		public MPSyncStatus GetSyncStatus(ClientKey clientKey)
		{
			if (!IsClientRegistered(clientKey))
			{
				string msg = String.Format(CultureStrings.ClientNotRegistered, clientKey.ClientID, clientKey.SAreaID);
				Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
				throw new MPSyncException(msg);
			}

			MPClientsInfo clientInfoEntry;

			// The registration check and the read take separate locks, so the status comes from
			// the registry as it is when the read happens.
			lock(clientsList)
			{
				clientInfoEntry = (MPClientsInfo)clientsList[clientKey];
			}
		
			return clientInfoEntry.syncStatus;
		}

		public void ConfirmStatus(ClientKey clientKey, MPSyncStatus statusToConfirm)
		{
			if (!IsClientRegistered(clientKey))
			{
				string msg = String.Format(CultureStrings.ClientNotRegistered, clientKey.ClientID, clientKey.SAreaID);
				Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
				throw new MPSyncException(msg);
			}

			lock(clientsList)
			{
				MPClientsInfo clientInfoEntry         = (MPClientsInfo)clientsList[clientKey];

				clientInfoEntry.lastActivityTime      = DateTime.Now;
				// The client must confirm the status it currently holds. If StartSession or
				// SetSyncStatus changed it after the client read it, the confirmation is refused
				// with an error.
				if (statusToConfirm != clientInfoEntry.syncStatus)
				{
					string msg = String.Format(CultureStrings.ErrConfirmStatus, clientKey.ClientID, clientKey.SAreaID, statusToConfirm.ToString(), clientInfoEntry.syncStatus.ToString());
					Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
					throw new MPSyncException(msg);
				}

				clientInfoEntry.syncStatusConfirmed = true;
                clientsList[clientKey] = clientInfoEntry;
			} 
		}

		public bool IsStatusConfirmed(ClientKey clientKey)
		{
			if (!IsClientRegistered(clientKey))
			{
				string msg = String.Format(CultureStrings.ClientNotRegistered, clientKey.ClientID, clientKey.SAreaID);
				Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
				throw new MPSyncException(msg);
			} 
						
			lock(clientsList)
			{
				MPClientsInfo clientInfoEntry   = (MPClientsInfo)clientsList[clientKey];
	
				return clientInfoEntry.syncStatusConfirmed;
			}
		}
		
		public Guid GetServerSessionID()
		{
			// Holds the id passed to the last RunSync, or Guid.Empty before the first run.
			return srvSessionID;
		}

		public bool IsSyncRun()
		{
			return isSyncRun;
		}

		public void StopSync()
		{
			// The flag is cleared before the lock is taken, so Ping refuses at once. Licence
			// claims, the blocked list and recorded errors are left as they are.
			isSyncRun = false;
			
			lock(clientsList)
			{
				clientsList.Clear();
			}
		}

		/// <summary>
		/// Synchronized locks on the holder instance itself, which keeps two RunSync calls apart
		/// but does not exclude callers that lock clientsList.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public void RunSync(Guid sessionID, SyncParam param, SyncStartType startType, ArrayList clientsToBlock, bool isSmallEditionMode)
		{
			// A second run cannot start until StopSync has cleared the flag.
			if (isSyncRun)
			{
				string msg = CultureStrings.SyncAlreadyRunning;
				Log.Write(msg, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ParamNotFound));
				throw new MPSyncException(msg);
			}

			// Обнулим реестр лицензии, чтобы проверить соответствие
			// оборудования обновленного в БД лицензионному ключу.
			licManager = null;

			clientsError.Clear();

			syncStartType					= startType;
			srvSessionID					= sessionID;
			syncParam						= param;

			// The blocked list is replaced before the run is marked active, so the first
			// StartSession already sees it.
			SetBlockedClients(clientsToBlock);

			isSyncRun						= true;
			forbidNewConn					= false;

			this.isSmallEditionMode			= isSmallEditionMode;

			// In AcceptConnectionsOnly mode clients may register, but StartSession answers Wait
			// until Resume clears the suspension.
			if (syncStartType == SyncStartType.AcceptConnectionsOnly)
			{
				isSuspended = true;
				return;
			}

			isSuspended						= false;
		}

		public void SetErrorNotify(ClientKey clientKey, Exception errorToSet)
		{
			lock(clientsError)
			{
				if (clientsError.Contains(clientKey))
				{
					// Remove exception from client info
					NotifyService.DeleteMessage((Exception)clientsError[clientKey]);

					// Удаляем эксепшн об ошибке данного клиента
					clientsError.Remove(clientKey);
				}

				// A null error only clears the client's previous error; a non-null one replaces
				// it.
				if (errorToSet != null)
				{
					clientsError[clientKey] = errorToSet;
					NotifyService.AddMessage(errorToSet);
				}
			}			
		}

		public Hashtable GetClientsList()
		{
			// Builds a new table of Copy() results under the lock, so registrations and removals
			// made afterwards do not change it.
			Hashtable retVal = new Hashtable();
			
			lock(clientsList)
			{
				foreach (DictionaryEntry entry in clientsList)
				{
					retVal[entry.Key] = ((MPClientsInfo)entry.Value).Copy();
				}
			}
			
			return retVal;
		}

		public int GetNumClients()
		{
			lock(clientsList)
			{
				return clientsList.Count; 
			}
		}

		public void ForbidNewConnections(bool forbid)
		{ 
			// Written without a lock. StartSession reads the flag only to keep a client in
			// Stopping status.
			forbidNewConn = forbid;
		}

		/// <summary>
		/// Forces the status and clears the confirmation flag; activity time is left unchanged.
		/// </summary>
		public void SetSyncStatus(ClientKey clientKey, MPSyncStatus syncStatus)
		{  
			if (!IsClientRegistered(clientKey))
			{
				string msg = String.Format(CultureStrings.ClientNotRegistered, clientKey.ClientID, clientKey.SAreaID);
				Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
				throw new MPSyncException(msg);
			}

			lock(clientsList)
			{
				MPClientsInfo clientInfo				= (MPClientsInfo)clientsList[clientKey];
				clientInfo.syncStatusConfirmed			= false;
				clientInfo.syncStatus			        = syncStatus; 
				clientsList[clientKey]					= clientInfo; 
			}	
		}

		/// <summary>
		/// The text is flattened to one line by FormatString and stored under StatusText, and the
		/// call also counts as client activity.
		/// </summary>
		public void SetClientStatus(ClientKey clientKey, string statusText)
		{  
			if (!IsClientRegistered(clientKey))
			{
				string msg = String.Format(CultureStrings.ClientNotRegistered, clientKey.ClientID, clientKey.SAreaID);
				Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
				throw new MPSyncException(msg);
			}

			lock(clientsList)
			{
				MPClientsInfo clientInfo								= (MPClientsInfo)clientsList[clientKey];
				clientInfo.clientInfo[SyncConst.ClientInfo.StatusText]	= FormatString(statusText);
				clientInfo.lastActivityTime								= DateTime.Now; 
				clientsList[clientKey]									= clientInfo; 
			}	
		}

		public void UpdateLastActivityTime(ClientKey clientKey)
		{ 
			if (!IsClientRegistered(clientKey))
			{
				string msg = String.Format(CultureStrings.ClientNotRegistered, clientKey.ClientID, clientKey.SAreaID);
				Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
				throw new MPSyncException(msg);
			}
			
			lock(clientsList)
			{
				MPClientsInfo clientInfo				= (MPClientsInfo)clientsList[clientKey];
				clientInfo.lastActivityTime				= DateTime.Now; 
				clientsList[clientKey]					= clientInfo; 
			} 
		}

		public DateTime GetLastActivityTime(ClientKey clientKey)
		{ 
			if (!IsClientRegistered(clientKey))
			{
				string msg = String.Format(CultureStrings.ClientNotRegistered, clientKey.ClientID, clientKey.SAreaID);
				Log.Write(MPLogInfoHolder.ClientPref(clientKey.ToString()) + msg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ClientNotRegistered));
				throw new MPSyncException(msg);
			}
			
			lock(clientsList)
			{
				MPClientsInfo clientInfo				= (MPClientsInfo)clientsList[clientKey];
				return clientInfo.lastActivityTime;
			}
		}

		/// <summary>
		/// Keys are copied to an array first because assigning through the indexer while
		/// enumerating Keys changes the table and makes the enumerator throw.
		/// </summary>
		public void SetSyncStatus(MPSyncStatus syncStatus)
		{
			lock(clientsList)
			{
				ClientKey[] keyList = new ClientKey[clientsList.Keys.Count];
				int i = 0;
				foreach (ClientKey key in clientsList.Keys)
				{
					keyList[i] = key;
					i++;
				}

				foreach (ClientKey clientKey in keyList)
				{
					MPClientsInfo clientInfo                = (MPClientsInfo)clientsList[clientKey];
					// Every client, whatever its current status, gets the new status and must
					// confirm it again.
					clientInfo.syncStatusConfirmed          = false;
					clientInfo.syncStatus			        = syncStatus;
					clientsList[clientKey]                  = clientInfo; 
				}
			}
		}

		#endregion

		public bool UseSyncStat
		{
			get { return syncParam.useSyncStat; }
		}
		
		/// <summary>
		/// Only affects later StartSession answers; clients already in Confirm or Process keep
		/// their status.
		/// </summary>
		public void Suspend()
		{
			isSuspended				= true;
		}

		public bool IsSuspended
		{
			get { return isSuspended; }
		}

		public void Resume(SyncStartType startType)
		{
			// Changes the start type along with lifting the suspension.
			syncStartType			= startType;
			isSuspended				= false;
		}

		public void SetBlockedClients(ArrayList clients)
		{
			// The whole list is replaced. Each element must be a ClientBlockType or the cast
			// throws, and each key is stored as a Copy().
			lock(blockedClients)
			{
				blockedClients.Clear();

				foreach (object clientObj in clients)
				{
					ClientBlockType clBlock		= (ClientBlockType)clientObj;
					ClientBlockType toAdd;
					toAdd.clientKey				= clBlock.clientKey.Copy();
					toAdd.blockType				= clBlock.blockType;
					blockedClients.Add(toAdd);
				}
			}
		}

		public BlockType GetClientBlockType(ClientKey clientKey)
		{
			// A client not in the list gets default(BlockType), whose value is 0, so none of its
			// flag bits are set.
			BlockType retVal		= default(BlockType);
			
			lock (blockedClients)
			{
				// The first matching entry wins when a key appears twice.
				foreach (object clientObj in blockedClients)
				{
					ClientBlockType clBlock		= (ClientBlockType)clientObj;

					if (clBlock.clientKey == clientKey)
					{
						retVal					= clBlock.blockType;
						break;
					}
				}
			}

			return retVal;
		}

		#region License functions
		public DateTime? GetLicExpiredDate(SystemType systemType)
		{
			if (isSmallEditionMode)
				// Срок лицензии неограничен
				return null;

			// Only cash desks get an expiry date; every other system type gets null.
			if (systemType != SystemType.CashDesk) return null;

			// A new MPLicenseEx is read here rather than the cached licManager, so the date
			// reflects the licence as it is now.
			MPLicenseEx licManager								= new MPLicenseEx();
			MP2003.Globals.License.DataServerLicProvider dsProv = new DataServerLicProvider();
			LicProviderEntry[] licProviders						= licManager.GetValidLicProviders(dsProv.SystemID);
			// Yesterday's date is the answer when no valid provider licenses cash desks, so
			// callers see an already expired licence.
			DateTime expDate									= DateTime.Now.Date - TimeSpan.FromDays(1);

			if (licProviders.Length == 0)
				return expDate;

			DateTime? minExpDate								= null;
			bool atLeastOneActveProvExist						= false;
			foreach (LicProviderEntry prov in licProviders)
			{
				int paramKey = (int)MP2003.Globals.License.DataServerLicProvider.ParamKey.CashDesk;
				if (prov.Parameters.Exists(paramKey))
				{
					Parameter param = prov.Parameters.GetByKey(paramKey);
					// Only providers with a nonzero cash desk count take part. Among them the
					// earliest dated expiry wins, and null means all of them are unlimited. For
					// example, active providers expiring on day 10 and day 20 plus one unlimited
					// give day 10.
					if (param.IntValue != 0)
					{
						atLeastOneActveProvExist = true;
						if (!prov.IsDateUnlimited)
						{
							if (minExpDate == null || minExpDate > prov.ExpirationDate)
								minExpDate = prov.ExpirationDate;
						}
					}
				}
			}

			if (!atLeastOneActveProvExist)
				// Неактивные провайдеры не учитываем
				return expDate;

			return minExpDate;			
		}

		public bool IsProcessingLicensed
		{
			get
			{
				// Small edition allows processing for up to 1000 alive clients and ignores the
				// licence and any override.
				if (isSmallEditionMode)
				{
					if (processingClientsCount <= 1000)
						return true;
					else
						return false;
				}
				if (processingLicensed != null)
					return (bool)processingLicensed;
				// Full edition uses the override when one is set; otherwise the alive client count
				// must not exceed the licensed count, unless that count is UnlimitedWorkPlaces.
				if (processingClientsCount <= licInfo.processingClientsCount ||
					licInfo.processingClientsCount == MPLicenseEx.UnlimitedWorkPlaces)
					return true;
				return false;
			}
			set 
			{
				// The setter has no effect in small edition, so the 1000-client rule there cannot
				// be overridden.
				if (isSmallEditionMode)
					return;
				processingLicensed = value;
			}
		}

		private int GetNumClientsInQueue(ClientKey clientKeyToExclude, DateTime clientSyncRequestTime)
		{
			lock(clientsList)
			{
				int retVal								= 0;

				foreach (DictionaryEntry clientEntry in clientsList)
				{
					if (clientKeyToExclude == (ClientKey)clientEntry.Key)
						continue;

					MPClientsInfo clientInfo			= (MPClientsInfo)clientEntry.Value;

					// A client counts as ahead only when it asked strictly earlier, confirmed a
					// Wait, and is not redirected.
					if (clientInfo.timeSyncRequested < clientSyncRequestTime && clientInfo.syncStatus    == MPSyncStatus.Wait && clientInfo.syncStatusConfirmed &&
						((int)clientInfo.blockType & (int)BlockType.ToRedirected) != (int)BlockType.ToRedirected)
						retVal++;
				}

				return retVal;
			}
		}

		private int GetNumSyncClients(ClientKey curClientKey, out bool inList)
		{ 
			lock(clientsList)
			{ 
				int retVal				= 0;
				inList					= false;

				foreach (DictionaryEntry clientEntry in clientsList)
				{
					MPClientsInfo clientInfo			= (MPClientsInfo)clientEntry.Value;

					// Counts Confirm entries whether confirmed or not, plus Wait and Start entries
					// that are still unconfirmed; confirmed Wait, Start, Process and other
					// statuses are not counted.
					if (
						clientInfo.syncStatus == MPSyncStatus.Confirm || 
						(clientInfo.syncStatus == MPSyncStatus.Wait && !clientInfo.syncStatusConfirmed) || 
						(clientInfo.syncStatus == MPSyncStatus.Start && !clientInfo.syncStatusConfirmed))
					{
						retVal++;
						// Reports whether the asking client was among those counted, so
						// StartSession can take it back out.
						if (curClientKey == (ClientKey)clientEntry.Key)
							inList = true;
					}
				}
			   
				return retVal;
			}
		}

		private void UpdateLicInfo()
		{
			// The licence is reread on the first call, after RunSync resets licManager, or once 20
			// minutes have passed. The alive-client count is reloaded at the same time unless an
			// override is set.
			if (licManager == null || DateTime.Now - lastLicUpdated > TimeSpan.FromMinutes(20))
			{
				licManager = new MPLicenseEx();
				if (processingLicensed == null)
					UpdateProcessingClientsCount();
				lastLicUpdated = DateTime.Now;
			}

			// Small edition stops after the refresh, so licInfo keeps whatever values it held
			// before.
			if (isSmallEditionMode)
				return;

			MP2003.Globals.License.DataServerLicProvider dataServerLicProvider = new DataServerLicProvider();

			// Each limit is read from the cached licManager on every call, even when no refresh
			// happened; a parameter missing from the licence becomes 0.
			object licCnt = licManager.ParamValue(dataServerLicProvider.SystemID, (int)DataServerLicProvider.ParamKey.CashDesk);
			if (licCnt != null)
				licInfo.cashDeskConn = Convert.ToInt32(licCnt);
			else
				licInfo.cashDeskConn = 0;

			licCnt = licManager.ParamValue(dataServerLicProvider.SystemID, (int)DataServerLicProvider.ParamKey.Scales);
			if (licCnt != null)
				licInfo.scalesConn = Convert.ToInt32(licCnt);
			else
				licInfo.scalesConn = 0;			                                            

			licCnt = licManager.ParamValue(dataServerLicProvider.SystemID, (int)DataServerLicProvider.ParamKey.PDTServer);
			if (licCnt != null)
				licInfo.pdtServerConn = Convert.ToInt32(licCnt);
			else
				licInfo.pdtServerConn = 0;

			licCnt = licManager.ParamValue(dataServerLicProvider.SystemID, (int)DataServerLicProvider.ParamKey.TSServer);
			if (licCnt != null)
				licInfo.tsServerConn = Convert.ToInt32(licCnt);
			else
				licInfo.tsServerConn = 0;

			licCnt = licManager.ParamValue(dataServerLicProvider.SystemID, (int)DataServerLicProvider.ParamKey.DocManager);
			if (licCnt != null)
				licInfo.docManagerConn = Convert.ToInt32(licCnt);
			else
				licInfo.docManagerConn = 0;

			licCnt = licManager.ParamValue(dataServerLicProvider.SystemID, (int)DataServerLicProvider.ParamKey.ProcessingClientsCount);
			if (licCnt != null)
				licInfo.processingClientsCount = Convert.ToInt32(licCnt);
			else
				licInfo.processingClientsCount = 0;

			licCnt = licManager.ParamValue(dataServerLicProvider.SystemID, (int)DataServerLicProvider.ParamKey.MobileWaiterConn);
			if (licCnt != null)
				licInfo.mobileWaiterConn = Convert.ToInt32(licCnt);
			else
				licInfo.mobileWaiterConn = 0;

			licCnt = licManager.ParamValue(dataServerLicProvider.SystemID, (int)DataServerLicProvider.ParamKey.MailerReportsCount);
			if (licCnt != null)
				licInfo.mailerReportsCount = Convert.ToInt32(licCnt);
			else
				licInfo.mailerReportsCount = 0;

			licCnt = licManager.ParamValue(dataServerLicProvider.SystemID, (int)DataServerLicProvider.ParamKey.WebReportsCount);
			if (licCnt != null)
				licInfo.webReportsCount = Convert.ToInt32(licCnt);
			else
				licInfo.webReportsCount = 0;			            

			licCnt = licManager.ParamValue(dataServerLicProvider.SystemID, (int)DataServerLicProvider.ParamKey.MobileAdviserCount);
			if (licCnt != null)
				licInfo.mobileAdviserCount = Convert.ToInt32(licCnt);
			else
				licInfo.mobileAdviserCount = 0;

			licCnt = licManager.ParamValue(dataServerLicProvider.SystemID, (int)DataServerLicProvider.ParamKey.DataServerSmallEditionCount);
			if (licCnt != null)
				licInfo.dataServerSmallEditionCount = Convert.ToInt32(licCnt);
			else
				licInfo.dataServerSmallEditionCount = 0;
		}

		private Dictionary<int, int> CreateUsedConnections(ClientKey regClientKey, SystemType systemType, out bool foundKey)
		{
			// Sums, per licence key, the claims of other clients with the same system type; the
			// registering key is skipped and only reported through foundKey. For example, two
			// registered cash desks each claiming {CashDesk: 1} give {CashDesk: 2}. This runs
			// inside the caller's lock on clientsList, and that lock is reentrant.
			Dictionary<int, int> conn = new Dictionary<int,int>();
			lock (clientsList)
			{
				foundKey = false;
				foreach (KeyValuePair<ClientKey, ClientLicInfo> pair in clientsListLic)
				{
					if (pair.Key == regClientKey)
						foundKey = true;
					else if (pair.Value.systemType == systemType)
					{
						foreach (int connKey in pair.Value.connections.Keys)
						{
							if (conn.ContainsKey(connKey))
								conn[connKey] += pair.Value.connections[connKey];
							else
								conn[connKey] = pair.Value.connections[connKey];
						}
					}
				}
			}

			return conn;
		}

		private void CheckLicenseSmallEdition(ClientKey regClientKey, SystemType systemType, Dictionary<int, int> requestedConnections)
		{
			UpdateLicInfo();

			// Проверим на корректность заполнения параметров лицензии.
			foreach (int key in requestedConnections.Keys)
			{
				// Any negative requested count rejects the registration before limits are checked.
				int connCount = requestedConnections[key];
				if (connCount < 0)
				{
					string msg = String.Format(CultureStrings.LicConnectionsInvalid, connCount, key);
					Log.Write(MPLogInfoHolder.ClientPref(regClientKey.ToString()) + msg, 
						Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ParamNotFound));
					throw new MPLicenseException(msg);
				}
			}

			// Data servers cannot connect to a small-edition server at all.
			if (systemType == SystemType.DataServer)
			{
				string msg = String.Format(CultureStrings.SmallEditionDataServerDenied);
				throw new MPLicenseException(msg);
			}

			if (systemType == SystemType.MobileWaiter)
			{
				// Не даём подключать планшетников официантов по лицливым причинам.
				if (!IsProcessingLicensed)
					ThrowConnectionsExceed(CultureStrings.SmallEditionProcessingLicConnectionsExceed);

				return;
			}

			lock (clientsList)
			{
				bool foundKey;
				// Totals are built from other clients of the same type plus this request. For
				// example, one registered cash desk claiming 1 and a second asking for 1 give 2,
				// which is over the limit of 1 below.
				Dictionary<int, int> usedConnections = CreateUsedConnections(regClientKey, systemType, out foundKey); 

				int newCashDeskConnections		= GetTotalConnections(DataServerLicProvider.ParamKey.CashDesk, usedConnections, requestedConnections);
				int newScalesConnections		= GetTotalConnections(DataServerLicProvider.ParamKey.Scales, usedConnections, requestedConnections);

				// Validate server/client license restriction
				if (systemType == SystemType.CashDesk && newCashDeskConnections > 1)
					ThrowConnectionsExceed(systemType);

				if (systemType == SystemType.Scales && newScalesConnections > 2)
					ThrowConnectionsExceed(systemType);

				// Types other than cash desks and scales are refused even when their counts are
				// within range.
				if (systemType != SystemType.CashDesk && systemType != SystemType.Scales)
				{
					string msg = String.Format(CultureStrings.SmallEditionLicDenied, AppInfo.GetAppName(systemType));
					Log.Write(msg, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ParamNotFound));
					throw new MPLicenseException(msg);
				}

				// The claim is recorded only after every check passes, so a refused client leaves
				// no record behind.
				if (!foundKey)
					clientsListLic.Add(regClientKey, new ClientLicInfo(requestedConnections, systemType));
				else
					clientsListLic[regClientKey] = new ClientLicInfo(requestedConnections, systemType);
			}
		}

		private void CheckLicenseFullEdition(ClientKey regClientKey, SystemType systemType, Dictionary<int, int> requestedConnections, bool isClientSmallEdition)
		{
			UpdateLicInfo();

			// Проверим на корректность заполнения параметров лицензии.
			foreach (int key in requestedConnections.Keys)
			{
				int connCount = requestedConnections[key];
				if (connCount < 0)
				{
					string msg = String.Format(CultureStrings.LicConnectionsInvalid, connCount, key);
					Log.Write(MPLogInfoHolder.ClientPref(regClientKey.ToString()) + msg, 
						Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ParamNotFound));
					throw new MPLicenseException(msg);
				}
			}

			// A full-edition data server bypasses every check and leaves no licence claim.
			if (systemType == SystemType.DataServer && !isClientSmallEdition)
				return;

			if (systemType == SystemType.MobileWaiter)
			{
				// Не даём подключать планшетников официантов по лицливым причинам.
				if (!IsProcessingLicensed)
					ThrowConnectionsExceed(CultureStrings.ProcessingLicConnectionsExceed);

				return; // Обработку планшетников не проверяем на лицензию по подключениям. У нас в лицензии нет различия виндовых и вайнсе подключений 
			}

			lock (clientsList)
			{
				bool foundKey;
				Dictionary<int, int> usedConnections = CreateUsedConnections(regClientKey, systemType, out foundKey);
				
				// Every total is computed, but each system type is compared only against its own
				// keys below. For example, a cash desk licence of 5 with 4 in use and 2 requested
				// gives 6, which is refused.
				int newCashDeskConnections      = GetTotalConnections(DataServerLicProvider.ParamKey.CashDesk, usedConnections, requestedConnections);
				int newScalesConnections        = GetTotalConnections(DataServerLicProvider.ParamKey.Scales, usedConnections, requestedConnections);
				int newPDTConnections			= GetTotalConnections(DataServerLicProvider.ParamKey.PDTServer, usedConnections, requestedConnections);
				int newTSConnections			= GetTotalConnections(DataServerLicProvider.ParamKey.TSServer, usedConnections, requestedConnections);
				int newDocManagerConnections	= GetTotalConnections(DataServerLicProvider.ParamKey.DocManager, usedConnections, requestedConnections);
				int newMobileWaiterConnections	= GetTotalConnections(DataServerLicProvider.ParamKey.MobileWaiterConn, usedConnections, requestedConnections);
				int newMailerReportsConnections	= GetTotalConnections(DataServerLicProvider.ParamKey.MailerReportsCount, usedConnections, requestedConnections);
				int newWebReportsConnections	= GetTotalConnections(DataServerLicProvider.ParamKey.WebReportsCount, usedConnections, requestedConnections);
				int newMobileAdviserConnections	= GetTotalConnections(DataServerLicProvider.ParamKey.MobileAdviserCount, usedConnections, requestedConnections);
				int newDataServerSmallEditConnections	= GetTotalConnections(DataServerLicProvider.ParamKey.DataServerSmallEditionCount, usedConnections, requestedConnections);

				// Validate server/client license restriction
				if (systemType == SystemType.CashDesk && 
					licInfo.cashDeskConn < newCashDeskConnections && 
					licInfo.cashDeskConn != MPLicenseEx.UnlimitedWorkPlaces)
					ThrowConnectionsExceed(systemType);

				if (systemType == SystemType.Scales && 
					licInfo.scalesConn < newScalesConnections && 
					licInfo.scalesConn != MPLicenseEx.UnlimitedWorkPlaces)
					ThrowConnectionsExceed(systemType);

				if (systemType == SystemType.XMLRequestService &&
					licInfo.tsServerConn < newTSConnections && 
					licInfo.tsServerConn != MPLicenseEx.UnlimitedWorkPlaces)
					ThrowConnectionsExceed(systemType);

				// A PDT server is checked against six licence keys in turn, and the first one that
				// overflows decides the message.
				if (systemType == SystemType.PDTServer &&
					licInfo.pdtServerConn < newPDTConnections && 
					licInfo.pdtServerConn != MPLicenseEx.UnlimitedWorkPlaces)
					ThrowConnectionsExceed(systemType, CultureStrings.PDTSystemTypeName);

				if (systemType == SystemType.PDTServer &&
					licInfo.docManagerConn < newDocManagerConnections &&
					licInfo.docManagerConn != MPLicenseEx.UnlimitedWorkPlaces)
					ThrowConnectionsExceed("Программная касса");

				if (systemType == SystemType.PDTServer &&
					licInfo.mobileWaiterConn < newMobileWaiterConnections &&
					licInfo.mobileWaiterConn != MPLicenseEx.UnlimitedWorkPlaces)
					ThrowConnectionsExceed(systemType, CultureStrings.MobileWaiterTypeName);

				if (systemType == SystemType.PDTServer &&
					licInfo.mailerReportsCount < newMailerReportsConnections &&
					licInfo.mailerReportsCount != MPLicenseEx.UnlimitedWorkPlaces)
					ThrowConnectionsExceed(systemType, CultureStrings.ReportMailerTypeName);

				if (systemType == SystemType.PDTServer &&
					licInfo.webReportsCount < newWebReportsConnections &&
					licInfo.webReportsCount != MPLicenseEx.UnlimitedWorkPlaces)
					ThrowConnectionsExceed(systemType, CultureStrings.WebReportsTypeName);

				if (systemType == SystemType.PDTServer &&
					licInfo.mobileAdviserCount < newMobileAdviserConnections &&
					licInfo.mobileAdviserCount != MPLicenseEx.UnlimitedWorkPlaces)
					ThrowConnectionsExceed(systemType, CultureStrings.MobileAdviserTypeName);

				if (systemType == SystemType.DataServer &&
					licInfo.dataServerSmallEditionCount < newDataServerSmallEditConnections &&
					licInfo.dataServerSmallEditionCount != MPLicenseEx.UnlimitedWorkPlaces)
					ThrowConnectionsExceed(CultureStrings.DataServerSmallEditionConnectionExcedeed);

				// Reached only when no limit was exceeded; the claim then counts against later
				// registrations of the same type.
				if (!foundKey)
					clientsListLic.Add(regClientKey, new ClientLicInfo(requestedConnections, systemType));
				else
					clientsListLic[regClientKey] = new ClientLicInfo(requestedConnections, systemType);
			}
		}

		private void ThrowConnectionsExceed(SystemType systemType, string specifiedSystemTypeName)
		{
			// Every overload logs a warning and then throws MPLicenseException, so callers never
			// continue past a failed check.
			string msg = string.Format(CultureStrings.LicConnectionsExceedSpecified, AppInfo.GetAppName(systemType), specifiedSystemTypeName);
			Log.Write(msg, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ParamNotFound));
			throw new MPLicenseException(msg);
		}

		private void ThrowConnectionsExceed(SystemType systemType, SystemType specifiedSystemType)
		{
			ThrowConnectionsExceed(systemType, AppInfo.GetAppName(specifiedSystemType));
		}

		private void ThrowConnectionsExceed(SystemType systemType)
		{
			string msg = string.Format(CultureStrings.LicConnectionsExceed, AppInfo.GetAppName(systemType));
			Log.Write(msg, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ParamNotFound));
			throw new MPLicenseException(msg);
		}

		private void ThrowConnectionsExceed(string msg)
		{
			Log.Write(msg, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ParamNotFound));
			throw new MPLicenseException(msg);
		}

		private int GetTotalConnections(DataServerLicProvider.ParamKey connType, Dictionary<int, int> usedConnections, Dictionary<int, int> requestedConnections)
		{
			// A key missing from either map counts as 0. For example, used {CashDesk: 3} and an
			// empty request give 3.
			int retVal = 0;
			if (usedConnections.ContainsKey((int)connType))
				retVal += usedConnections[(int)connType];
			if (requestedConnections.ContainsKey((int)connType))
				retVal += requestedConnections[(int)connType];

			return retVal;			    
		}

		private void UpdateProcessingClientsCount()
		{
			// The count comes from ClientLoader and is compared by IsProcessingLicensed;
			// UpdateLicInfo calls this only when no override is set.
			processingClientsCount = ClientLoader.LoadAliveClientCount();
		}
		#endregion
	}
}
