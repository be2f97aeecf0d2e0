/*
 * Serves one remote sync client per object over .NET Remoting. RegClient checks the client's
 * registration hashtable, loads the sync profile and starts a background liveness thread; after
 * that, StartSession, Ping and the status calls pass through to the shared MPClientsHolder
 * singleton. Directory data goes out through OpenReadStream, ReadRecords or GetLastRecords, and
 * FinishReading, and comes in through OpenWriteStream, WriteRecords and FinishWriting, all
 * delegating to the one MPBaseMediator held in dataBase. Nearly every method locks syncGuard, so
 * client calls and the liveness thread never use the connection, the cached batch or the counters
 * at the same time. A transfer must follow the order register, start session, open, read or write,
 * finish, and CheckBaseAccess rejects stream calls made outside that order.
 */
using System;
using System.Data;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Runtime.Remoting.Lifetime;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.SyncService.DataSync
{
public partial class MPSyncMediator : MarshalByRefObject, IMPSyncMediator, ICAOInfo, 
	IMPDataBaseReadStreamEx, IMPDataBaseWriteStream
{
	/// <summary>
	/// Per-client settings filled by LoadSyncParam. SyncProfileID selects the server config rows
	/// that Ping returns. PingTime sets the liveness limit in CheckClientAlive, where three times
	/// its value is compared with elapsed milliseconds.
	/// </summary>
	internal struct SyncParam
	{
		public int PingTime;
		public int SyncProfileID;
	}
	
	/// <summary>
	/// Empty class used only as a lock object. Each mediator has its own private instance, so no
	/// outside code can take the same lock.
	/// </summary>
	private class SyncGuard
	{}

	/// <summary>
	/// Both flags are passed to every dataBase.Open call in this class, so every connection opened
	/// here uses the same settings.
	/// </summary>
	private readonly static bool usePool = true;
	private readonly static bool useSysLog = false;

	/// <summary>
	/// One database mediator per client object. baseRS and baseWS are this same instance seen
	/// through its read and write interfaces, so opening or closing dataBase affects both streams.
	/// </summary>
	IMPDataBase dataBase = new MPBaseMediator();
	IMPDataBaseReadStream baseRS;
	IMPDataBaseWriteStream baseWS;

	/// <summary>
	/// Prepared once per object. OpenReadStream overwrites its directory-name parameter before each
	/// use, always while syncGuard is held.
	/// </summary>
	PrepQuery backDirSelQuery = GetBackDirSelQuery();
	/// <summary>
	/// The last batch sent to the client and its end flag, kept so GetLastRecords can return the
	/// same batch again. Starting or finishing a transfer, re-registering and some confirmed
	/// statuses reset it to null.
	/// </summary>
	bool lastEof = true;
	DataTable lastRecords = null;

	/// <summary>
	/// Identity of the registered client. CurClientKey is rebuilt from curClientID and
	/// curClientSAreaID on every access, so the key reads -1/"-1" until RegClient sets real values.
	/// </summary>
	int curClientID = -1;
	string curClientSAreaID = "-1";
	string curClientSAreaRequest = "-1";
	string curClientHOST = "";
	SystemType curClientSystemType = SystemType.STUndefined;

	/// <summary>
	/// Directory being transferred and the time it started. FinishReading and FinishWriting use
	/// both for the elapsed time in their log line, then reset the name to empty.
	/// </summary>
	string curDirName = "";
	DateTime transfTimeStarted = DateTime.Now;
	
	
	SyncGuard syncGuard = new SyncGuard();
	/// <summary>
	/// Thread running CheckClientAlive. StartCheck creates it and StopCheck aborts it.
	/// </summary>
	Thread checkThread = null;
	SyncParam syncParam;
	/// <summary>
	/// Identifies this mediator object to MPClientsHolder. RegClient registers with it, and the
	/// liveness thread keeps running only while the holder returns this same ID for the client key.
	/// </summary>
	readonly Guid curSyncObjID = Guid.NewGuid();

	string serverLocation = "";
	
	/// <summary>
	/// Running row count of the current transfer, summed over ReadRecords or WriteRecords batches.
	/// It is reset when a stream opens and in the finally of both finish methods.
	/// </summary>
	int numRecords = 0;

	/// <summary>
	/// The licence expiry date is refreshed on registration and on session start, then returned by
	/// Ping. isMonoClient decides the remoting format of every DataTable sent to the client.
	/// </summary>
	DateTime? licExpiredDate;
	bool isMonoClient;
		
	/// <summary>
	/// Chains to the main constructor with an empty server location.
	/// </summary>
	public MPSyncMediator() 
		:
		this("")
	{}
    
	/// <summary>
	/// Builds the prepared statistics queries first, so UpdateClientInfo can use them, and points
	/// both stream interfaces at the single dataBase object. The profile ID stays -1 and the ping
	/// time 0 until RegClient loads real values.
	/// </summary>
	public MPSyncMediator(string serverLocation)
	{
		this.CreateQueries();
		
		baseRS = dataBase;
		baseWS = dataBase;      
		this.serverLocation = serverLocation;
		syncParam.PingTime = 0;
		syncParam.SyncProfileID = -1;
	}

	/// <summary>
	/// Gives the remoted object a five-minute lease that each call extends to at least five
	/// minutes, so the object is released after five idle minutes. Lease times can only be set
	/// while the lease is in its Initial state, hence the check.
	/// </summary>
	public override object InitializeLifetimeService()
	{
		try
		{
			ILease lease = (ILease)base.InitializeLifetimeService();
			if (lease.CurrentState == LeaseState.Initial)
			{
				lease.InitialLeaseTime = TimeSpan.FromMinutes(5);
				lease.RenewOnCallTime = TimeSpan.FromMinutes(5);
			}
			return lease;
		}
		catch (Exception ex)
		{
			Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
				MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
			NotifyService.AddMessage(ex);
			throw;
		}
	}
	
#region IMPSyncMediator Members

	/// <summary>
	/// Resets this object for a new registration, then requires the keys SalesArea,
	/// SalesAreaRequest, SystemType, LicNumConnections, SystemName and HostName in clientInfo
	/// before it opens the database. A missing key is logged, sent to NotifyService and thrown as
	/// MPSyncException. With all keys present, it checks the requested sales areas, loads the sync
	/// profile, records the client in MPClientsHolder and starts the liveness thread. The finally
	/// closes the database, so a registration never leaves a connection open.
	/// </summary>
	public void RegClient(string clientID, Hashtable clientInfo) 
	{	
		lock (syncGuard)
		{
			string systemName = "";
			lastRecords = null;
			numRecords = 0;
			sessionStarted = false;
			// Closes any connection left from an earlier transfer on this object before
			// registering again.
			dataBase.Close();

			// Refuses registration while sync is not running. The MPSyncException raised there is
			// already logged.
			this.CheckSyncRun();
			// Holder-wide switch: once it is set, new registrations fail with the SyncStopping
			// text.
			if (MPClientsHolder.Instance.IsNewConnectionForbidden())
			{
				string errMsg = CultureStrings.SyncStopping;
				throw new MPSyncException(errMsg);
			}

			// Convert.ToInt32 throws FormatException for non-numeric text.
			this.curClientID = Convert.ToInt32(clientID);
			this.curClientSAreaID  = "-1";			
			// The sales-area request starts with the same "-1" placeholder until it is read from
			// clientInfo below.
			curClientSAreaRequest = curClientSAreaID;			
			curClientSystemType = SystemType.STUndefined;

			// Mono (the client's or this server's) writes a DataTable only in the XML format.
			isMonoClient = (clientInfo[SyncConst.ClientInfo.LicNumConnections] is Hashtable) || Type.GetType("Mono.Runtime") != null;

			try
			{
				if (!clientInfo.ContainsKey(SyncConst.ClientInfo.SalesArea))
				{
					string errMsg = 
						CultureStrings.RegParamNotFound + SyncConst.ClientInfo.SalesArea;
					Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPSyncException ex = new MPSyncException(errMsg);
					NotifyService.AddMessage(ex);
					throw ex;
				}
				// Only one sales area may be registered. If splitting on DBConst.SAreaDelimiter
				// gives more than one item, the value is rejected; for example, two IDs joined by
				// the delimiter give two items and throw RegClientSAreaError.
				string[] clientSArea = ((string)clientInfo[SyncConst.ClientInfo.SalesArea])
					.Split(DBConst.SAreaDelimiter);
				if (clientSArea.Length > 1)
				{
					string errMsg = CultureStrings.RegClientSAreaError;
					Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPSyncException ex = new MPSyncException(errMsg);
					NotifyService.AddMessage(ex);
					throw ex;
				}
				curClientSAreaID = (string)clientInfo[SyncConst.ClientInfo.SalesArea];
				// A blank area is stored as "0". Ping applies the same rule, so a blank value sent
				// later still compares equal.
				if (curClientSAreaID.Trim().Length == 0)
				{
					curClientSAreaID = "0";
				}
				if (clientInfo.ContainsKey(SyncConst.ClientInfo.SalesAreaRequest))
				{
					curClientSAreaRequest = (string)clientInfo[SyncConst.ClientInfo.SalesAreaRequest];
				}
				else 
				{
					string errMsg = 
						CultureStrings.RegParamNotFound + SyncConst.ClientInfo.SalesAreaRequest;
					Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPSyncException ex = new MPSyncException(errMsg);
					NotifyService.AddMessage(ex);
					throw ex;						
				}
				if (clientInfo.ContainsKey(SyncConst.ClientInfo.SystemType))
				{
					// The name is parsed case-insensitively. An unknown name throws
					// ArgumentException, which the catch below logs and reports through
					// SetErrorNotify.
					curClientSystemType = 
						(SystemType)Enum.Parse(typeof(SystemType), (string)clientInfo[SyncConst.ClientInfo.SystemType], true);
				}
				else 
				{
					string errMsg = 
						CultureStrings.RegParamNotFound + SyncConst.ClientInfo.SystemType;
					Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPSyncException ex = new MPSyncException(errMsg);
					NotifyService.AddMessage(ex);
					throw ex;						
				}
				// Only the key's presence is checked here. Its value's type already decided
				// isMonoClient above.
				if (!clientInfo.ContainsKey(SyncConst.ClientInfo.LicNumConnections))
				{
					string errMsg = 
						CultureStrings.RegParamNotFound + SyncConst.ClientInfo.LicNumConnections;
					Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPSyncException ex = new MPSyncException(errMsg);
					NotifyService.AddMessage(ex);
					throw ex;						
				}
				if (clientInfo.ContainsKey(SyncConst.ClientInfo.SystemName))
				{
					systemName = (string)clientInfo[SyncConst.ClientInfo.SystemName];
				}
				else 
				{
					string errMsg = 
						CultureStrings.RegParamNotFound + SyncConst.ClientInfo.SystemName;
					Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPSyncException ex = new MPSyncException(errMsg);
					NotifyService.AddMessage(ex);
					throw ex;						
				}
				Log.Write(ClientPref() + CultureStrings.ClientRegistering, Log.MessageType.Debug, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogTraffic));

				if (!clientInfo.ContainsKey(SyncConst.ClientInfo.HostName))
				{
					string errMsg = 
						CultureStrings.RegParamNotFound + SyncConst.ClientInfo.HostName;
					Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPSyncException ex = new MPSyncException(errMsg);
					NotifyService.AddMessage(ex);
					throw ex;						
				}
				curClientHOST = (string)clientInfo[SyncConst.ClientInfo.HostName];

				// Opened because CheckSalesArea, LoadSyncParam and UpdateClientInfo all query the
				// database before the finally closes it.
				dataBase.Open(null, usePool, useSysLog);

				// Checks the requested sales areas, not the single registered one, against the
				// areas this server serves.
				this.CheckSalesArea(clientInfo);

				licExpiredDate = MPClientsHolder.Instance.GetLicExpiredDate(curClientSystemType);
				syncParam = this.LoadSyncParam();
				// The client is registered together with curSyncObjID, so the liveness thread can
				// later tell whether this object still owns the client key.
				MPClientsHolder.Instance.RegClient(CurClientKey, clientInfo, curSyncObjID);
				// Clears any error left from an earlier failure of this client.
				MPClientsHolder.Instance.SetErrorNotify(CurClientKey, null);
				this.UpdateClientInfo(CurClientKey.ClientID, 
					Convert.ToInt32(CurClientKey.SAreaID), 
					curClientSystemType, systemName);
				// Runs after the holder knows the client; the liveness thread stops at its first
				// check if the client is not registered.
				this.StartCheck();
				UpdateStatClientActivity(LogEventCodes.Stat.DataSync.ClientRegister);

			}
			catch (Exception ex)
			{
				// An MPSyncException was already logged where it was raised, so only other
				// exception types are logged and passed to SetErrorNotify here. Every exception is
				// rethrown to the client. The same pattern repeats in the methods below.
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
			finally
			{
				dataBase.Close();
			}
		}

		Log.Write(ClientPref() + CultureStrings.ClientRegistered, Log.MessageType.Debug, 
			MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogTraffic));
	}

	/// <summary>
	/// If the holder no longer knows this client, the method only resets the local state and stops
	/// the liveness thread. Otherwise it also closes the connection and removes the client from the
	/// holder while holding syncGuard.
	/// </summary>
	public void UnRegClient() 
	{
		bool isRegistered = MPClientsHolder.Instance.IsClientRegistered(CurClientKey);
		if (!isRegistered)
		{
			Log.Write(ClientPref() + CultureStrings.ClientUnRegistering2, 
				Log.MessageType.Debug, null);
			lastRecords = null;
			numRecords = 0;
			sessionStarted = false;
			this.StopCheck();
			return;
		}
		// Must run before lock(syncGuard). The aborted thread's finally block takes syncGuard, so
		// Join would wait forever if this method already held the lock.
		this.StopCheck();
		lock (syncGuard)
		{
			lastRecords = null;
			numRecords = 0;
			sessionStarted = false;

			Log.Write(ClientPref() + CultureStrings.ClientUnRegistering , Log.MessageType.Debug, 
				MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogTraffic));
			try 
			{
				dataBase.Close();
				MPClientsHolder.Instance.UnRegClient(CurClientKey);
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
		}
		Log.Write(ClientPref() + CultureStrings.ClientUnRegistered, Log.MessageType.Debug, 
			MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogTraffic));
	}

	/// <summary>
	/// Set only by StartSession when the holder answers UpdateRequest. CheckSession rejects every
	/// stream operation while it is false, and RegClient and UnRegClient clear it.
	/// </summary>
	bool sessionStarted = false;
	/// <summary>
	/// Asks the holder to start a session for this client and returns the holder's status
	/// unchanged. The flag is cleared first, so a failed call leaves the session closed. The
	/// licence date is refreshed here as well, so the next Ping reports the current value.
	/// </summary>
	public MPSyncStatus StartSession()
	{
		lock (syncGuard)
		{
			try
			{
				sessionStarted = false;
				licExpiredDate = MPClientsHolder.Instance.GetLicExpiredDate(curClientSystemType);
				MPSyncStatus status = MPClientsHolder.Instance.StartSession(CurClientKey);
				sessionStarted = (status == MPSyncStatus.UpdateRequest);
				UpdateStatClientActivity(LogEventCodes.Stat.DataSync.ClientSessionStart);
				return status;
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
		}
	}
	
	/// <summary>
	/// Builds a key from the given ID and area instead of using CurClientKey, so a caller can ask
	/// about any client.
	/// </summary>
	public bool IsClientRegistered(string clientID, string sareaID, string clientHost)
	{
		lock (syncGuard)
		{
			try
			{
				ClientKey clientKey = new ClientKey(Convert.ToInt32(clientID), sareaID);
				bool res = MPClientsHolder.Instance.IsClientRegistered(clientKey);
				return res;
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
		}
	}
	
	/// <summary>
	/// Stores status text for this client in the holder. The transfer methods write their progress
	/// text to the same place.
	/// </summary>
	public void SetClientStatus(string statusText)
	{
		lock (syncGuard)
		{
			try
			{
				MPClientsHolder.Instance.SetClientStatus(CurClientKey, statusText);
				return;
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Refused while a read or write stream is open, because Ping opens and closes the shared
	/// connection itself. It checks that the client still reports its registered sales area, then
	/// builds the answer from the client-info key/value rows, a Locked flag, the server's UTC
	/// ticks, the profile's config rows, the two direction-block flags, the licence date and, for
	/// some system types, whether processing is licensed. After closing the database it forwards
	/// clientInfo to the holder.
	/// </summary>
	public Hashtable Ping(Hashtable clientInfo)
	{
		lock (syncGuard)
		{
			// These calls take syncGuard again on the same thread, which Monitor locks allow.
			if (IsReadStreamOpened() || IsWriteStreamOpened())
			{
				string errMsg = ClientPref() + CultureStrings.PingDBError;
				Log.Write(errMsg, Log.MessageType.Error, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
				MPDbException ex = new MPDbException(errMsg);
				MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				throw ex;
			}
			Hashtable clientAnsw = new Hashtable();
			try
			{
				this.dataBase.Open(null, usePool, useSysLog);

				// A missing key reads as null and fails the comparison below. A blank value
				// becomes "0", as in RegClient.
				string pingSAreaID = (string)clientInfo[SyncConst.ClientInfo.SalesArea];
				if (pingSAreaID != null && pingSAreaID.Trim().Length == 0)
				{
					pingSAreaID = "0";
				}
				// Compared as strings, so "01" and "1" count as different areas.
				if (curClientSAreaID != pingSAreaID)
				{
					string errMsg = string.Format(
						CultureStrings.PingSAreaError,
						curClientSAreaID, clientInfo[SyncConst.ClientInfo.SalesArea]);
					Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPSyncException ex = new MPSyncException(errMsg);
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
					throw ex;						
				}

				DataTable res;
				res = dataBase.GetDir(SyncConst.DataSyncClients.TableName);
				foreach (DataRow row in res.Rows)
				{
					// Each row becomes one entry; a key repeated in a later row overwrites the
					// earlier value.
					clientAnsw[row[SyncConst.ClientInfo.Key]] = row[SyncConst.ClientInfo.Value];
				}				
				
				// Converting curClientSAreaID to int before formatting means a non-numeric area
				// throws FormatException before any query runs. For example, client 12 in area "3"
				// gives "<ClientID column>=12 and <SAreaID column>=3".
				string condFilter = 
					string.Format("{0}={1} and {2}={3}",
					SyncConst.DataSyncBlockedClnt2.ClientID, curClientID,
					SyncConst.DataSyncBlockedClnt2.SAreaID, Convert.ToInt32(curClientSAreaID));				
				res = dataBase.GetDir(SyncConst.DataSyncBlockedClnt2.TableName, 
					condFilter, "", "", false);

				clientAnsw[SyncConst.ClientInfo.Locked] = "0";
				BlockType blockType = BlockType.NotBlocked;
				// Only the first matching block row counts. BlockType is a set of flags: the
				// Client bit sets Locked to "1", and the Server bit is checked further down.
				if (res.Rows.Count > 0)
				{
					string bType = (string)res.Rows[0][SyncConst.DataSyncBlockedClnt2.BlockType];
					blockType = ParamParser.StringToBlockType(bType);
					if ((blockType & BlockType.Client) == BlockType.Client)
					{
						clientAnsw[SyncConst.ClientInfo.Locked] = "1";
					}
				}
				// Ticks of DateTime.UtcNow as a decimal string, counting 100-nanosecond intervals
				// since DateTime.MinValue.
				clientAnsw[SyncConst.ClientInfo.ServerUtcTime] = 
					DateTime.UtcNow.Ticks.ToString();
				
				condFilter = 
					string.Format("{0}={1}",
					SyncConst.DataSyncServerConfig.ProfileID, syncParam.SyncProfileID);
				res = dataBase.GetDir(SyncConst.DataSyncServerConfig.TableName, 
					condFilter, "", "", false);
				// Profile rows are written after the fixed entries, so a profile key equal to one
				// of those keys replaces its value.
				foreach (DataRow row in res.Rows)
				{
					clientAnsw[row[SyncConst.DataSyncServerConfig.Key]] = row[SyncConst.DataSyncServerConfig.Value];
				}				
				
				// A server-side block on this client forces both direction flags to "1". Otherwise
				// both flags come from the server-wide config table.
				if ((blockType & BlockType.Server) == BlockType.Server)
				{
					clientAnsw[SyncConst.ClientInfo.Server2ClientBlocked] = "1";
					clientAnsw[SyncConst.ClientInfo.Client2ServerBlocked] = "1";
				}
				else
				{

					res = dataBase.GetDir(SyncConst.DataSrvConfig.TableName);
					DataRow curRow;                
					object key = SyncConst.DataSrvConfig.Server2ClientBlocked.ToString();
					// Rows.Find looks rows up by the table's primary key, here the enum member's
					// name as a string.
					curRow = res.Rows.Find(key);
					clientAnsw[SyncConst.ClientInfo.Server2ClientBlocked] =
						curRow[SyncConst.DataSrvConfig.Value];
					key = SyncConst.DataSrvConfig.Client2ServerBlocked.ToString();
					curRow = res.Rows.Find(key);
					clientAnsw[SyncConst.ClientInfo.Client2ServerBlocked] =
						curRow[SyncConst.DataSrvConfig.Value];
				}

				// Only these two system types may change the ping interval. A new value
				// immediately changes the timeout that CheckClientAlive uses.
				if (curClientSystemType == SystemType.WTHHelpDesk ||
					curClientSystemType == SystemType.WTHRetailPC)
				{
					if (clientInfo.ContainsKey(SyncConst.ClientInfo.PingTime))
					{
						syncParam.PingTime = Convert.ToInt32(clientInfo[SyncConst.ClientInfo.PingTime]);
					}
				}
				// Stored as the nullable value itself, so the client receives null when the holder
				// has no expiry date.
				clientAnsw[SyncConst.ClientInfo.LicExpiredDate] = licExpiredDate;
				if (curClientSystemType == SystemType.WTHHelpDesk ||
					curClientSystemType == SystemType.WTHRetailPDC)
				{
					clientAnsw[SyncConst.ClientInfo.IsProcessingLicensed] = 
						(MPClientsHolder.Instance.IsProcessingLicensed ? "1" : "0");
				}
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
			finally
			{
				// Closed in the finally, so Ping leaves no connection open on success or failure.
				this.dataBase.Close();
			}
			
			// The holder update runs only after the whole answer was built; a failure in the block
			// above skips it.
			try
			{
				MPClientsHolder.Instance.Ping(CurClientKey, clientInfo);
				UpdateStatClientActivity(LogEventCodes.Stat.DataSync.ClientPing);
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
			return clientAnsw;
		}
	}
	
	/// <summary>
	/// Also counts as client activity, so a client that keeps polling its status does not hit the
	/// liveness timeout.
	/// </summary>
	public MPSyncStatus GetSyncStatus()
	{
		lock (syncGuard)
		{
			try
			{
				this.UpdateActivityTime();
				return MPClientsHolder.Instance.GetSyncStatus(this.CurClientKey);
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Forwards the confirmation to the holder. For ReadyForDataChange, WriteReceived and
	/// ReadCompleted it also drops the cached batch and closes the connection, so neither outlives
	/// those states.
	/// </summary>
	public void ConfirmStatus(MPSyncStatus statusToConfirm)
	{
		lock (syncGuard)
		{
			try
			{
				MPClientsHolder.Instance.ConfirmStatus(this.CurClientKey, statusToConfirm);
				if ( statusToConfirm == MPSyncStatus.ReadyForDataChange || 
					statusToConfirm == MPSyncStatus.WriteReceived || 
					statusToConfirm == MPSyncStatus.ReadCompleted)
				{
					this.lastRecords = null;

					dataBase.Close();
				}
				return;
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Like GetSyncStatus, this refreshes the activity time before asking the holder.
	/// </summary>
	public bool IsStatusConfirmed()
	{
		lock(syncGuard)
		{
			try
			{
				this.UpdateActivityTime();
				return MPClientsHolder.Instance.IsStatusConfirmed(this.CurClientKey);
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Returns the holder's server session ID, with the same logging and rethrow as the other
	/// calls.
	/// </summary>
	public Guid GetServerSessionID() 
	{
		lock (syncGuard)
		{
			try
			{
				return MPClientsHolder.Instance.GetServerSessionID();
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
		}
	}
	
	/// <summary>
	/// Reports whether sync is running, using the same holder check that CheckSyncRun turns into an
	/// exception.
	/// </summary>
	public bool IsSyncRun()
	{
		lock (syncGuard)
		{		
			try
			{
				bool res = MPClientsHolder.Instance.IsSyncRun();
				return res;
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
		}
	}
	
#endregion
	
#region IMPDataBaseReadStreamEx Members

	/// <summary>
	/// The value given to the constructor; empty when the parameterless constructor was used.
	/// </summary>
	public string ServerLocation
	{
		get
		{
			return this.serverLocation;
		}
	}

	/// <summary>
	/// Ends a send to the client. It logs the elapsed time and row count, except for the
	/// directory-list table, then releases the batch, finishes the base stream and closes the
	/// connection. Failures are logged and recorded as DirError but not rethrown, and the finally
	/// resets the counter and directory name either way.
	/// </summary>
	public void FinishReading()
	{
		lock (syncGuard)
		{
			try
			{
				UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirFinish, 
					curDirName, Direction.SrvSend);
				if (string.Compare(curDirName, SyncConst.DataSyncDirs.TableName, true) != 0)
				{
					// Time since OpenReadStream set transfTimeStarted. Only its hours, minutes and
					// seconds go into the message.
					TimeSpan interv = DateTime.Now - transfTimeStarted;
					string msg = string.Format(CultureStrings.DirSent, 
						ClientPref(), curDirName, 
						interv.Hours, interv.Minutes, 
						interv.Seconds, numRecords);
					Log.Write(msg, Log.MessageType.Debug, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogTraffic));
					MPClientsHolder.Instance.SetClientStatus(CurClientKey, 
						string.Format(CultureStrings.DirReceivedStatus, this.curDirName, numRecords));
				}
				lastRecords = null;
				baseRS.FinishReading();
				this.dataBase.Close();
				this.UpdateActivityTime();
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirError, 
					curDirName, Direction.SrvSend);
			}
			finally
			{
				numRecords = 0;
				this.curDirName = "";
			}
		}
	}

	/// <summary>
	/// Starts sending one directory. Suspension and the server-side block are checked before taking
	/// the lock. Under the lock it checks session and access and reopens the connection. For all
	/// system types except WTHRetail and WTHRetailPDC it also checks that each requested area is
	/// served. Back-office rules may then narrow condWhere before the base stream opens. On any
	/// error the connection is closed and the exception rethrown.
	/// </summary>
	public DataTable OpenReadStream(string dirName, 
		string condWhere, string condOrder, 
		string saleAreaID, bool markRecordsAsRead)
	{
		this.CheckSuspended();
		this.CheckClientSyncBlocked();
		UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirOpen, dirName, Direction.SrvSend);			

		lock (syncGuard)
		{
			numRecords = 0;
			this.curDirName = dirName;
			lastRecords = null;
			if (string.Compare(curDirName, SyncConst.DataSyncDirs.TableName, true) != 0)
			{
				Log.Write(ClientPref() + string.Format(CultureStrings.DirSendStarted, this.curDirName), 
					Log.MessageType.Debug, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogTraffic));
				MPClientsHolder.Instance.SetClientStatus(CurClientKey, 
					string.Format(CultureStrings.DirReceiveStarted, this.curDirName));
			}

			try
			{
				this.CheckBaseAccess();

				// A blank area becomes "0", which the split turns into the single item "0".
				if (saleAreaID.Trim().Length == 0)
				{
					saleAreaID = "0";
				}
				string[] clientSArea = saleAreaID.Split(DBConst.SAreaDelimiter);
				// Closes a connection left by an earlier call, so every stream starts on a freshly
				// opened one.
				if (dataBase.IsOpened())
				{
					dataBase.Close();
				}
				dataBase.Open(null, usePool, useSysLog);
				if (curClientSystemType != SystemType.WTHRetail && 
					curClientSystemType != SystemType.WTHRetailPDC) 
				{
					foreach(string sArea in clientSArea) 
					{
						if (! this.IsSalesAreaServed(sArea))
						{
							string errMsg = string.Format(
								CultureStrings.SAreaNotSupported,						
								sArea);
							Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
								MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
							MPSyncException ex = new MPSyncException(errMsg);
							MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
							throw ex;						
						}
					}
				}

				transfTimeStarted = DateTime.Now;
				#region Backoffice Access Levels
				lastEof = false;
				// Filtering by access level applies only when a real area list is given ("0" means
				// none) and the database has the back-office table.
				if ((saleAreaID.Length > 0)  && (saleAreaID != "0") && dataBase.HasDir(SyncConst.BackDirs.TableName))
				{
					// The back-office row for this directory names the column to filter on and
					// whether that column holds price-level IDs or sales-area IDs.
					backDirSelQuery.Parameters.SetValue(SyncConst.BackDirs.DirName, dirName);
					DataTable accessLevelsRecord = dataBase.GetDir(backDirSelQuery, false);
					if (accessLevelsRecord.Rows.Count > 0)
					{
						string tmp = "";
						string sareaList = ToSAreaIDList(saleAreaID);
						DataRow row = accessLevelsRecord.Rows[0];

						string fieldName = Convert.ToString(row[SyncConst.BackDirs.FieldName]);
						BackDirFieldType fieldType = (BackDirFieldType)Convert.ToInt32(row[SyncConst.BackDirs.FieldType]);

						// For a price-level column, the area list is replaced by the price levels
						// of those areas, joined with commas. An empty query result leaves the
						// list empty.
						if (fieldType == BackDirFieldType.fldPrcLevelID) 
						{
							IMPDbCommandExecuter executer = dataBase;
							DataTable prcLevelRecs = executer.GetDir(GetPrcLevelSelQuery(sareaList));
							for (int i = 0; i < prcLevelRecs.Rows.Count; i++)
							{
								tmp += Convert.ToString(prcLevelRecs.Rows[i][SyncConst.SAreaPrc.PrcLevelID]);
								if (i < prcLevelRecs.Rows.Count - 1) tmp += ",";
							}
						}
						else
						{
							tmp = sareaList;
						}
						
						// For example, column F, list "7,3" and condWhere "x>1" give "(x>1) and F
						// in (7,3)". The parentheses keep any or-terms of the caller's condition
						// grouped.
						if (condWhere.Trim().Length == 0) 
						{
							condWhere = string.Format("{0} in ({1})", fieldName, tmp);
						}
						else
						{
							condWhere = string.Format("({0}) and {1} in ({2})", condWhere, fieldName, tmp);
						}
						// The area filter now lives in condWhere, so an empty saleAreaID is passed
						// to the base stream.
						saleAreaID = "";
					}
				}
				#endregion
				
				lastRecords = baseRS.OpenReadStream(dirName, condWhere, condOrder, saleAreaID, markRecordsAsRead);
				// The format is chosen from isMonoClient, which was set at registration.
				lastRecords.RemotingFormat = (isMonoClient ? SerializationFormat.Xml : SerializationFormat.Binary);
				UpdateActivityTime();
				return lastRecords;
			}
			catch (Exception ex)
			{
				if (this.dataBase.IsOpened())
				{
					this.dataBase.Close();
				}
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirError, 
					dirName, Direction.SrvSend);			
				throw;
			}
		}
	}

	/// <summary>
	/// Also refreshes the activity time. Ping relies on this check to refuse calls during a
	/// transfer.
	/// </summary>
	public bool IsReadStreamOpened()
	{
		lock (syncGuard)
		{		
			try
			{
				UpdateActivityTime();
				return baseRS.IsReadStreamOpened();
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
		}
	}
	
	/// <summary>
	/// Reads the next batch from the base stream, keeps it and its end flag for GetLastRecords, and
	/// adds its row count to numRecords. For example, batches of 500, 500 and 120 rows leave
	/// numRecords at 1120 for FinishReading's log line. The blocking check runs before the lock, as
	/// in OpenReadStream.
	/// </summary>
	public DataTable ReadRecords(int maxRecCount, out bool isEof)
	{
		this.CheckClientSyncBlocked();
		UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirTransfer, curDirName, Direction.SrvSend);

		lock (syncGuard)
		{
			try
			{
				CheckBaseAccess();

				lastRecords = baseRS.ReadRecords(maxRecCount, out isEof);
				lastRecords.RemotingFormat = (isMonoClient ? SerializationFormat.Xml : SerializationFormat.Binary);
				lastEof = isEof;
				numRecords += lastRecords.Rows.Count;
					
				MPClientsHolder.Instance.SetClientStatus(CurClientKey, 
					string.Format(CultureStrings.DirReceiving, this.curDirName, numRecords));
					
				return lastRecords;
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirError, 
					curDirName, Direction.SrvSend);
				throw;
			}
		}
	}

	/// <summary>
	/// Returns the batch already sent by the last OpenReadStream or ReadRecords call, with its end
	/// flag, without reading further. It throws MPSyncException when nothing is cached, for example
	/// after FinishReading or ConfirmStatus cleared the cache.
	/// </summary>
	public DataTable GetLastRecords(out bool isEof)
	{
		lock (syncGuard)
		{
			try
			{
				this.UpdateActivityTime();
				if (lastRecords == null)
				{
					string errMsg =  CultureStrings.LastRecordError; 
					Log.Write(ClientPref() + errMsg, Log.MessageType.Warn, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogInconsistency));
					throw new MPSyncException(errMsg);
				}
				isEof = lastEof;
				return lastRecords;
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				// lastRecords is null when the cache miss above threw, so only other failures
				// record a DirError.
				if (lastRecords != null)
				{
					UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirError, 
						lastRecords.TableName, Direction.SrvSend);
				}
				throw;
			}
		}
	}
#endregion

#region IMPDataBaseWriteStream

	/// <summary>
	/// Ends a receive from the client in the same way FinishReading ends a send, but rethrows
	/// failures. The transfer log line is skipped for the statistics tables named in
	/// SkipLogTransferInfo.
	/// </summary>
	public void FinishWriting()
	{
		lock (syncGuard)
		{
			try
			{
				UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirFinish, 
					curDirName, Direction.SrvReceive);
				if (string.Compare(curDirName, SyncConst.DataSyncDirs.TableName, true) != 0)
				{
					TimeSpan interv = DateTime.Now - transfTimeStarted;
					string msg = string.Format(CultureStrings.DirReceived, 
						ClientPref(), curDirName, 
						interv.Hours, interv.Minutes, 
						interv.Seconds, numRecords);
					if (! SkipLogTransferInfo(this.curDirName)) 
					{
						Log.Write(msg, Log.MessageType.Debug, 
							MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogTraffic));
					}
					MPClientsHolder.Instance.SetClientStatus(CurClientKey, 
						string.Format(CultureStrings.DirSentStatus, this.curDirName, numRecords));
				}                
				baseWS.FinishWriting();
				this.dataBase.Close();
				this.UpdateActivityTime();
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirError, 
					curDirName, Direction.SrvReceive);
				throw;
			}
			finally
			{
				numRecords = 0;
				this.curDirName = "";
			}
		}
	}

	/// <summary>
	/// Passes the client's table to the base stream and adds the returned count to numRecords. An
	/// MPDbException is logged only as a warning and not passed to SetErrorNotify. Any other
	/// exception except MPSyncException is logged as critical and reported. Both paths record
	/// DirError and rethrow.
	/// </summary>
	public int WriteRecords(DataTable tableSource)
	{
		this.CheckClientSyncBlocked();
		UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirTransfer, 
			curDirName, Direction.SrvReceive);

		lock (syncGuard)
		{
			try
			{
				CheckBaseAccess();
				this.UpdateActivityTime();
				int res = baseWS.WriteRecords(tableSource);
				numRecords += res;
					
				MPClientsHolder.Instance.SetClientStatus(CurClientKey, 
					string.Format(CultureStrings.DirSending, this.curDirName, numRecords));
					
				return res;
			}
			catch (MPDbException ex)
			{
				Log.Write(ex);
				Log.Write(ClientPref() + ex.Message, Log.MessageType.Warn, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogInconsistency));
				UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirError, 
					curDirName, Direction.SrvReceive);
				throw;
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirError, 
					curDirName, Direction.SrvReceive);
				throw;
			}
		}
	}

	/// <summary>
	/// Starts receiving one directory, named by tableSchema.TableName. It runs the same checks as
	/// OpenReadStream except the sales-area ones, reopens the connection and opens the base stream
	/// with the schema. A null tableSchema throws NullReferenceException before the lock is taken.
	/// </summary>
	public void OpenWriteStream(DataTable tableSchema)
	{
		this.CheckSuspended();
		this.CheckClientSyncBlocked();
		UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirOpen, tableSchema.TableName, Direction.SrvReceive);		

		lock (syncGuard)
		{
			numRecords = 0;
			this.curDirName = tableSchema.TableName;
			if (string.Compare(this.curDirName, SyncConst.DataSyncDirs.TableName, true) != 0)
			{
				if (! SkipLogTransferInfo(this.curDirName)) 
				{
					Log.Write(ClientPref() + string.Format(CultureStrings.DirReceiveStarted, this.curDirName), 
						Log.MessageType.Debug, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogTraffic));
				}
				MPClientsHolder.Instance.SetClientStatus(CurClientKey, 
					string.Format(CultureStrings.DirSendStarted, this.curDirName));
			}
			try
			{
				CheckBaseAccess();
				transfTimeStarted = DateTime.Now;
				if (this.dataBase.IsOpened())
				{
					this.dataBase.Close();
				}
				this.dataBase.Open(null, usePool, useSysLog);

				baseWS.OpenWriteStream(tableSchema);
				this.UpdateActivityTime();
			}
			catch (Exception ex)
			{
				if (this.dataBase.IsOpened())
				{
					this.dataBase.Close();
				}
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				UpdateStatSyncActivity(LogEventCodes.Stat.DataSync.DirError, 
					tableSchema.TableName, Direction.SrvReceive);
				throw;
			}
		}
	}

	/// <summary>
	/// Also refreshes the activity time. Ping uses this check together with IsReadStreamOpened.
	/// </summary>
	public bool IsWriteStreamOpened()
	{
		lock (syncGuard)
		{		
			try
			{
				UpdateActivityTime();
				return baseWS.IsWriteStreamOpened();
			}
			catch (Exception ex)
			{
				if (! (ex is MPSyncException))
				{
					Log.Write(ex);
					Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				}
				throw;
			}
		}
	}

#endregion

	/// <summary>
	/// Checks client access for retirving info from DBMS
	/// </summary>
	private void CheckBaseAccess()
	{
		lock (syncGuard)
		{
			// Checks run in a fixed order: sync not running is reported first, then an inactive
			// session, then an unknown client or host, then a confirmed completed transfer.
			this.CheckSyncRun();
			this.CheckSession();
			// This check also passes curClientHOST, unlike the other registration checks in this
			// class.
			if (! MPClientsHolder.Instance.IsClientRegistered(CurClientKey, curClientHOST))
			{
				string errMsg = string.Format(CultureStrings.ClientNotRegistered2,
					CurClientKey.ClientID, CurClientKey.SAreaID, curClientHOST);
				Log.Write(ClientPref() + errMsg, Log.MessageType.Warn, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogInconsistency));
				throw new MPSyncException(errMsg);
			}
			MPSyncStatus status = MPClientsHolder.Instance.GetSyncStatus(CurClientKey);
			// Access closes only once a completed read or write has been confirmed; an unconfirmed
			// completion still allows calls.
			if ((status == MPSyncStatus.ReadCompleted || status == MPSyncStatus.WriteCompleted) && 
				MPClientsHolder.Instance.IsStatusConfirmed(CurClientKey))
			{
				string errMsg = CultureStrings.DBAccessDenied + status.ToString();
				Log.Write(ClientPref() + errMsg, Log.MessageType.Warn, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogInconsistency));
				throw new MPSyncException(errMsg);
			}
		}
	}

	/// <summary>
	/// Reads the server's list of served areas from the config table and tells whether clientSArea
	/// is in it. No config row, or a value of "0" or blank, means every area is served. Otherwise a
	/// blank or "0" client area is refused, and any other area must equal one trimmed list item;
	/// with items 1 and 4, client "4" passes and "2" fails. dataBase must already be open.
	/// </summary>
	private bool IsSalesAreaServed(string clientSArea)
	{
		lock (syncGuard)
		{
			clientSArea = clientSArea.Trim();
			DataTable sAreaCfg = dataBase.GetDir(SyncConst.SAreaClientConfig.TableName);
			DataRow curSArea = sAreaCfg.Rows.Find(SyncConst.SAreaClientConfig.SAreaID);
			if (curSArea == null) 
			{
				return true;
			}
			string serverSArea = (string) curSArea[SyncConst.SAreaClientConfig.Value];
			serverSArea = serverSArea.Trim();
			if (serverSArea == "0" || serverSArea.Length == 0) 
			{
				return true;
			}
			if (clientSArea == "0" || clientSArea.Length == 0)
			{
				if (serverSArea != "0" && serverSArea.Length != 0)
				{
					return false;
				}
			}
			string[] serverSAreaList = serverSArea.Split(DBConst.SAreaDelimiter);
			foreach (string servedSArea in serverSAreaList) 
			{
				if (clientSArea == servedSArea.Trim()) 
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Checks the sync run.
	/// </summary>
	private void CheckSyncRun()
	{
		lock (syncGuard)
		{
			if (! MPClientsHolder.Instance.IsSyncRun())
			{
				string errMsg = CultureStrings.SyncNotRunning;
				Log.Write(ClientPref() + errMsg, Log.MessageType.Warn, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogInconsistency));
				throw new MPSyncException(errMsg);
			}
		}
	}

	/// <summary>
	/// Checks every area in the sales-area request at registration; WTHRetailPDC clients skip the
	/// check. The error message quotes the whole request rather than the item that failed.
	/// </summary>
	private void CheckSalesArea(Hashtable clientInfo)
	{
		lock (syncGuard)
		{
			if (! clientInfo.ContainsKey(SyncConst.ClientInfo.SalesAreaRequest))
			{
				string errMsg = 
					CultureStrings.ParamNotFound + SyncConst.ClientInfo.SalesAreaRequest;
				Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
				MPSyncException ex = new MPSyncException(errMsg);
				NotifyService.AddMessage(ex);
				throw ex;						
			}
			
			SystemType systemType = 
				(SystemType)Enum.Parse(typeof(SystemType), (string)clientInfo[SyncConst.ClientInfo.SystemType], true);
			if (systemType == SystemType.WTHRetailPDC) 
			{
				return;
			}
			string clientSArea = (string)clientInfo[SyncConst.ClientInfo.SalesAreaRequest];								
			string[] clientSAreaList = clientSArea.Split(DBConst.SAreaDelimiter);
			foreach (string clientSAreaItem in clientSAreaList)
			{
				if (! IsSalesAreaServed(clientSAreaItem))
				{
					string errMsg = string.Format(
						CultureStrings.SAreaNotSupported,						
						clientSArea);
					Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
					MPSyncException ex = new MPSyncException(errMsg);
					MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
					throw ex;						
				}
			}
		}
	}

	/// <summary>
	/// Only the Server bit counts here. A Client-only block reaches the client through Ping's
	/// Locked flag.
	/// </summary>
	private bool IsClientSyncBlocked()
	{
		BlockType bType = MPClientsHolder.Instance.GetClientBlockType(CurClientKey);
		return (bType & BlockType.Server) == BlockType.Server;
	}
	
	/// <summary>
	/// Runs without syncGuard. While the holder is suspended it closes any open connection and
	/// throws MPSyncBlockedException.
	/// </summary>
	private void CheckSuspended()
	{
		if (MPClientsHolder.Instance.IsSuspended)
		{
			if (this.dataBase.IsOpened())
			{
				this.dataBase.Close();
			}
			string errMsg = 
				string.Format(CultureStrings.ClientSyncSuspended, CurClientKey.ClientID);
			MPSyncBlockedException ex = new MPSyncBlockedException(errMsg);
			Log.Write(ClientPref() + ex.Message, Log.MessageType.Warn, 
				MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogInconsistency));
			throw ex;
		}
	}

	/// <summary>
	/// Same pattern as CheckSuspended, triggered by a server-side block on this client.
	/// </summary>
	private void CheckClientSyncBlocked()
	{
		if (this.IsClientSyncBlocked())
		{
			if (this.dataBase.IsOpened())
			{
				this.dataBase.Close();
			}
			string errMsg = 
				string.Format(CultureStrings.ClientSyncBlocked, CurClientKey.ClientID);
			MPSyncBlockedException ex = new MPSyncBlockedException(errMsg);
			Log.Write(ClientPref() + ex.Message, Log.MessageType.Warn, 
				MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogInconsistency));
			throw ex;
		}
	}
	
	/// <summary>
	/// This method for deffered execution from thread
	/// </summary>
	private void CheckClientAlive()
	{
		try
		{
			// Polls once a second under syncGuard. It ends when the client is unregistered, its
			// status reaches ReadCompleted, the holder maps the key to another object, or no
			// activity was seen for 3×PingTime milliseconds. For example, PingTime 30000 gives a
			// 90-second limit, while PingTime 0 ends the loop at the first check.
			while (true)
			{
				Thread.Sleep(1*1000);
				lock (syncGuard)
				{
					if (! MPClientsHolder.Instance.IsClientRegistered(CurClientKey))
					{
						break;
					}
					MPSyncStatus status = MPClientsHolder.Instance.GetSyncStatus(this.CurClientKey);
					if (status == MPSyncStatus.ReadCompleted)
					{
						break;
					}
					TimeSpan interval = DateTime.Now - GetLastActivityTime();				
					if ( 3*syncParam.PingTime > interval.TotalMilliseconds && 
						curSyncObjID == MPClientsHolder.Instance.ClientSyncObjID(CurClientKey))
					{
						continue;
					}
					else 
					{
						break;
					}
				}
			}
			return;
		}
		catch (ThreadAbortException)
		{
			return;
		}
		catch (Exception ex)
		{
			if (! (ex is MPSyncException))
			{
				Log.Write(ClientPref() + ex.Message, Log.MessageType.Error, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
				MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
			}
			return;
		}
		finally
		{
			// Whatever ended the loop, the client is removed from the holder under syncGuard.
			// Passing curSyncObjID ties that removal to this mediator object.
			lock (syncGuard)
			{
				lastRecords = null;
				MPClientsHolder.Instance.UnRegClient(CurClientKey, curSyncObjID);
				dataBase.Close();
			}
		}
	}

	/// <summary>
	/// Lets stream calls through only after StartSession got UpdateRequest; otherwise it logs a
	/// warning and throws MPSyncException.
	/// </summary>
	private void CheckSession()
	{
		lock (syncGuard)
		{
			if (sessionStarted)
			{
				return;
			}
			
			string errMsg = CultureStrings.SessionNotActive;
			Log.Write(ClientPref() + errMsg, Log.MessageType.Warn, 
				MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogInconsistency));
			throw new MPSyncException(errMsg);			
		}
	}

	/// <summary>
	/// Starts the check.
	/// </summary>
	private void StartCheck()
	{
		// A live thread is reused, so repeated registrations start at most one. IsBackground keeps
		// the thread from holding the process open.
		if ((checkThread != null) && checkThread.IsAlive)
		{
			return;
		}
		checkThread = new Thread(new ThreadStart(this.CheckClientAlive));
		checkThread.IsBackground = true;
		checkThread.Start();
	}

	/// <summary>
	/// Stops the check.
	/// </summary>
	private void StopCheck()
	{
		// Abort followed by Join waits until the thread's finally has removed the client and
		// closed the connection. Callers must not hold syncGuard here.
		if (checkThread == null)
		{
			return;
		}
		if (checkThread.IsAlive)
		{
			checkThread.Abort();
			checkThread.Join();
		}
		checkThread = null;
	}

	/// <summary>
	/// Refreshes the holder timestamp that CheckClientAlive compares against.
	/// </summary>
	private void UpdateActivityTime()
	{
		MPClientsHolder.Instance.UpdateLastActivityTime(this.CurClientKey);
	}

	/// <summary>
	/// Does nothing unless sync statistics are on. Otherwise it writes an activity record through
	/// Log with the MPSyncStat type. curClientSAreaID must be numeric text, or Convert.ToInt32
	/// throws.
	/// </summary>
	private void UpdateStatClientActivity(LogEventCodes.Stat code)
	{
		if (! MPClientsHolder.Instance.UseSyncStat)
		{
			return;
		}
		ClientActivityInfo t = new ClientActivityInfo();
		t.EventCode = (int)code;
		t.EventTime = DateTime.Now;
		t.SareaID = Convert.ToInt32(curClientSAreaID);
		t.SystemID = curClientID;

		DBLogData data = new DBLogData(DBLogType.Activity, t);
		Log.Write(Log.MessageType.MPSyncStat, data);
	}

	/// <summary>
	/// Same as UpdateStatClientActivity, plus the directory name and the direction stored as a
	/// short (0 receive, 1 send).
	/// </summary>
	private void UpdateStatSyncActivity(LogEventCodes.Stat code, string dirName,
		Direction direction)
	{
		if (! MPClientsHolder.Instance.UseSyncStat)
		{
			return;
		}
		ClntSyncActivityInfo t = new ClntSyncActivityInfo();
		t.EventCode = (int)code;
		t.EventTime = DateTime.Now;
		t.SareaID = Convert.ToInt32(curClientSAreaID);
		t.SystemID = curClientID;
		t.DirName = dirName;
		t.Direction = (short)direction;

		DBLogData data = new DBLogData(DBLogType.SyncActivity, t);
		Log.Write(Log.MessageType.MPSyncStat, data);
	}

	/// <summary>
	/// Gets the last activity time of client.
	/// </summary>
	/// <returns>DateTime - Time.</returns>
	private DateTime GetLastActivityTime()
	{
		return MPClientsHolder.Instance.GetLastActivityTime(CurClientKey);
	}

	/// <summary>
	/// Two-step lookup. The server config must contain exactly one profile-ID row, whose value
	/// selects the profile. That profile's rows must contain exactly one ping-time row, whose value
	/// is parsed as an int. Zero or duplicate rows in either step throw MPSyncException. The struct
	/// r is assigned field by field before being returned, as C# requires.
	/// </summary>
	private SyncParam LoadSyncParam()
	{
		lock (syncGuard)
		{
			SyncParam r;
			string cond = string.Format("{0}='{1}'", 
				SyncConst.DataSrvConfig.Key,
				SyncConst.DataSrvConfig.DataSyncProfileID);
			DataTable dt = dataBase.GetDir(SyncConst.DataSrvConfig.TableName, 
				cond, "", "", false);
			if (dt.Rows.Count != 1)
			{
				string errMsg = CultureStrings.ConfigParamNotFound + SyncConst.DataSrvConfig.DataSyncProfileID;
				Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
				MPSyncException ex = new MPSyncException(errMsg);
				MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				throw ex;
			}
			r.SyncProfileID = Convert.ToInt32(dt.Rows[0][SyncConst.DataSrvConfig.Value]);

			cond = string.Format("{0}={1}", 
				SyncConst.DataSyncServerConfig.ProfileID, r.SyncProfileID);
			dt = dataBase.GetDir(SyncConst.DataSyncServerConfig.TableName, 
				cond, "", "", false);
			cond = string.Format("{0}='{1}'", 
				SyncConst.DataSyncServerConfig.Key, 
				SyncConst.DataSyncServerConfig.PingTime);
			DataRow[] rows = dt.Select(cond);
			if (rows.Length != 1)
			{
				string errMsg = CultureStrings.ConfigParamNotFound + SyncConst.DataSyncServerConfig.PingTime;
				Log.Write(ClientPref() + errMsg, Log.MessageType.Error, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.LogCritical));
				MPSyncException ex = new MPSyncException(errMsg);
				MPClientsHolder.Instance.SetErrorNotify(CurClientKey, ex);
				throw ex;
			}
			r.PingTime = Convert.ToInt32((string)rows[0][SyncConst.DataSyncServerConfig.Value]);

			return r;
		}
	}

	/// <summary>
	/// Log prefix built from the client key's text. It is also used before registration, when the
	/// key still holds -1.
	/// </summary>
	private string ClientPref()
	{
		return MPLogInfoHolder.ClientPref(this.CurClientKey.ToString());
	}

	/// <summary>
	/// A new ClientKey on every access, so it always reflects the current ID and area fields.
	/// </summary>
	private ClientKey CurClientKey
	{
		get
		{
			return new ClientKey(curClientID, curClientSAreaID);
		}
	}

	/// <summary>
	/// Keeps one client-list row per system ID and area. A missing row is inserted. When the row is
	/// new or the stored system type differs, this client's activity and sync-activity rows are
	/// deleted, so counters from another type are dropped. The row is then updated with the current
	/// type and name, and its update field is set to 0. Does nothing when statistics are off;
	/// dataBase must be open.
	/// </summary>
	private void UpdateClientInfo(int clientID, int sareaID, 
		SystemType systemType, string clientName)
	{
		if (! MPClientsHolder.Instance.UseSyncStat)
		{
			return;
		}
		bool toClearCounters = false;
		IMPDbCommandExecuter executer = dataBase;
		clientInfoGetQuery.Parameters.SetValue(
			SyncConst.ClntListActivity.SystemID, clientID);
		clientInfoGetQuery.Parameters.SetValue(
			SyncConst.ClntListActivity.SAreaID, sareaID);
		object obj = executer.GetScalar(clientInfoGetQuery);
		if (obj == null || (obj is DBNull))
		{
			clientInfoInsQuery.Parameters.SetValue(
				SyncConst.ClntListActivity.SystemID, clientID);
			clientInfoInsQuery.Parameters.SetValue(
				SyncConst.ClntListActivity.SAreaID, sareaID);
			clientInfoInsQuery.Parameters.SetValue(
				SyncConst.ClntListActivity.SystemType, (int)systemType);
			clientInfoInsQuery.Parameters.SetValue(
				SyncConst.ClntListActivity.SystemName, clientName);

			executer.ExecuteNonQuery(clientInfoInsQuery);
			toClearCounters = true;
		}
		else
		{
			// The stored type was inserted as an int, so its text parses as a numeric enum value;
			// for example, a stored 3 becomes "3" and then the member with value 3.
			SystemType stype = (SystemType)Enum.Parse(typeof(SystemType), Convert.ToString(obj), true);
			if (stype != systemType)
			{
				toClearCounters = true;
			}
		}

		if (toClearCounters)
		{
			clientActivityDelQuery.Parameters.SetValue(
				SyncConst.ClientActivity.SystemID, clientID);
			clientActivityDelQuery.Parameters.SetValue(
				SyncConst.ClientActivity.SAreaID, sareaID);
			executer.ExecuteNonQuery(clientActivityDelQuery);

			clientSyncActivityDelQuery.Parameters.SetValue(
				SyncConst.ClntSyncActivity.SystemID, clientID);
			clientSyncActivityDelQuery.Parameters.SetValue(
				SyncConst.ClntSyncActivity.SAreaID, sareaID);
			executer.ExecuteNonQuery(clientSyncActivityDelQuery);
		}

		clientInfoUpdateQuery.Parameters.SetValue(
			SyncConst.ClntListActivity.SystemID, clientID);
		clientInfoUpdateQuery.Parameters.SetValue(
			SyncConst.ClntListActivity.SAreaID, sareaID);
		clientInfoUpdateQuery.Parameters.SetValue(
			SyncConst.ClntListActivity.SystemType, (int)systemType);
		clientInfoUpdateQuery.Parameters.SetValue(
			SyncConst.ClntListActivity.SystemName, clientName);
		
		executer.ExecuteNonQuery(clientInfoUpdateQuery);
	}

	/// <summary>
	/// Built by CreateQueries in the constructor and reused. UpdateClientInfo overwrites their
	/// parameters before each run.
	/// </summary>
	PrepQuery clientInfoGetQuery;
	PrepQuery clientInfoInsQuery;
	PrepQuery clientInfoUpdateQuery;
	PrepQuery clientActivityDelQuery;
	PrepQuery clientSyncActivityDelQuery;
	/// <summary>
	/// Builds five parameterized statements: a lookup of a client's stored system type, an insert
	/// and an update of its client-list row, and deletes of its activity and sync-activity rows.
	/// Each placeholder is QueryParam.ParamsPref followed by the column name, and each QueryParam
	/// is registered under that same column name.
	/// </summary>
	private void CreateQueries()
	{
		QueryParamCollection prms = null;
		string qryText = "";

		qryText = string.Format("select {2} from {1} where {3}={0}{3} and {4}={0}{4}",
			QueryParam.ParamsPref, SyncConst.ClntListActivity.TableName,
			SyncConst.ClntListActivity.SystemType, 
			SyncConst.ClntListActivity.SystemID, SyncConst.ClntListActivity.SAreaID);
		prms = new QueryParamCollection();
		prms.Add(new QueryParam(SyncConst.ClntListActivity.TableName, 
			SyncConst.ClntListActivity.SystemID, SyncConst.ClntListActivity.SystemID));
		prms.Add(new QueryParam(SyncConst.ClntListActivity.TableName, 
			SyncConst.ClntListActivity.SAreaID, SyncConst.ClntListActivity.SAreaID));
		clientInfoGetQuery = new PrepQuery(qryText, prms);

		// The update field is set to the literal 0, so this statement binds four parameters for
		// five columns.
		qryText = string.Format(
			"insert into {1} ({2},{3},{4},{5},{6}) values({0}{2},{0}{3},{0}{4},{0}{5},0)",
			QueryParam.ParamsPref, SyncConst.ClntListActivity.TableName,
			SyncConst.ClntListActivity.SystemID, SyncConst.ClntListActivity.SAreaID,
            SyncConst.ClntListActivity.SystemType, 
			SyncConst.ClntListActivity.SystemName, 
			SyncConst.UpdateNumField);
		prms = new QueryParamCollection();
		prms.Add(new QueryParam(SyncConst.ClntListActivity.TableName, 
			SyncConst.ClntListActivity.SystemID, SyncConst.ClntListActivity.SystemID));
		prms.Add(new QueryParam(SyncConst.ClntListActivity.TableName, 
			SyncConst.ClntListActivity.SAreaID, SyncConst.ClntListActivity.SAreaID));
		prms.Add(new QueryParam(SyncConst.ClntListActivity.TableName, 
			SyncConst.ClntListActivity.SystemType, SyncConst.ClntListActivity.SystemType));
		prms.Add(new QueryParam(SyncConst.ClntListActivity.TableName, 
			SyncConst.ClntListActivity.SystemName, SyncConst.ClntListActivity.SystemName));
		clientInfoInsQuery = new PrepQuery(qryText, prms);

		qryText = string.Format(
			"update {1} set {2}={0}{2},{3}={0}{3},{6}=0 where {4}={0}{4} and {5}={0}{5}",
			QueryParam.ParamsPref, SyncConst.ClntListActivity.TableName,
			SyncConst.ClntListActivity.SystemType, 
			SyncConst.ClntListActivity.SystemName, 
			SyncConst.ClntListActivity.SystemID, SyncConst.ClntListActivity.SAreaID,
			SyncConst.UpdateNumField);
		prms = new QueryParamCollection();
		prms.Add(new QueryParam(SyncConst.ClntListActivity.TableName, 
			SyncConst.ClntListActivity.SystemID, SyncConst.ClntListActivity.SystemID));
		prms.Add(new QueryParam(SyncConst.ClntListActivity.TableName, 
			SyncConst.ClntListActivity.SAreaID, SyncConst.ClntListActivity.SAreaID));
		prms.Add(new QueryParam(SyncConst.ClntListActivity.TableName, 
			SyncConst.ClntListActivity.SystemType, SyncConst.ClntListActivity.SystemType));
		prms.Add(new QueryParam(SyncConst.ClntListActivity.TableName, 
			SyncConst.ClntListActivity.SystemName, SyncConst.ClntListActivity.SystemName));
		clientInfoUpdateQuery = new PrepQuery(qryText, prms);

		qryText = string.Format("delete from {1} where {2}={0}{2} and {3}={0}{3}",
			QueryParam.ParamsPref, SyncConst.ClientActivity.TableName,
			SyncConst.ClientActivity.SystemID, SyncConst.ClientActivity.SAreaID);
		prms = new QueryParamCollection();
		prms.Add(new QueryParam(SyncConst.ClientActivity.TableName, 
			SyncConst.ClientActivity.SystemID, SyncConst.ClientActivity.SystemID));
		prms.Add(new QueryParam(SyncConst.ClientActivity.TableName, 
			SyncConst.ClientActivity.SAreaID, SyncConst.ClientActivity.SAreaID));
		clientActivityDelQuery = new PrepQuery(qryText, prms);

		qryText = string.Format("delete from {1} where {2}={0}{2} and {3}={0}{3}",
			QueryParam.ParamsPref, SyncConst.ClntSyncActivity.TableName,
			SyncConst.ClntSyncActivity.SystemID, SyncConst.ClntSyncActivity.SAreaID);
		prms = new QueryParamCollection();
		prms.Add(new QueryParam(SyncConst.ClntSyncActivity.TableName, 
			SyncConst.ClntSyncActivity.SystemID, SyncConst.ClntSyncActivity.SystemID));
		prms.Add(new QueryParam(SyncConst.ClntSyncActivity.TableName, 
			SyncConst.ClntSyncActivity.SAreaID, SyncConst.ClntSyncActivity.SAreaID));
		clientSyncActivityDelQuery = new PrepQuery(qryText, prms);
	}

	/// <summary>
	/// Selects back-office rows by directory name. It is static because a field initializer calls
	/// it.
	/// </summary>
	private static PrepQuery GetBackDirSelQuery()
	{
		string qryText = string.Format(
			"select * from {1} where {2}={0}{2}",
			QueryParam.ParamsPref,
			SyncConst.BackDirs.TableName,
			SyncConst.BackDirs.DirName);
		QueryParamCollection prms = new QueryParamCollection();
		prms.Add(new QueryParam(
			SyncConst.BackDirs.TableName,
			SyncConst.BackDirs.DirName,
			SyncConst.BackDirs.DirName));
		return new PrepQuery(qryText, prms);
	}

	/// <summary>
	/// Normalizes an area list by parsing each trimmed item as an invariant int and joining the
	/// results with commas; for example, items " 07" and "3" give "7,3". A non-numeric item throws
	/// FormatException, before its text can reach a query.
	/// </summary>
	private static string ToSAreaIDList(string sareaID)
	{
		string[] items = sareaID.Split(DBConst.SAreaDelimiter);
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = int.Parse(items[i].Trim(), CultureInfo.InvariantCulture)
				.ToString(CultureInfo.InvariantCulture);
		}
		return string.Join(",", items);
	}

	/// <summary>
	/// Returns the price-level IDs for the given areas from two sources: the area-to-price-level
	/// table joined to the area table, and the area table's own price-level column. SQL union
	/// removes duplicates. The area list goes into the text directly, so it must already be the
	/// numeric list from ToSAreaIDList.
	/// </summary>
	private static string GetPrcLevelSelQuery(string sareaID)
	{
		string qryText = string.Format(
			"select {2} from {0},{1} where {3} in ({4}) and {0}.{3}={1}.{5} " +
			"union " +
			"select {6} from {1} where {3} in ({4})",
			SyncConst.SArea.TableName,
			SyncConst.SAreaPrc.TableName,
			SyncConst.SAreaPrc.PrcLevelID,
			SyncConst.SArea.SAreaID, sareaID,
			SyncConst.SAreaPrc.SAreaID,
			SyncConst.SArea.PrcLevelID);
		return qryText;
	}
	
	/// <summary>
	/// Case-insensitive match against the three statistics tables, whose transfers are not written
	/// to the traffic log.
	/// </summary>
	private static bool SkipLogTransferInfo(string dirName)
	{
		if (string.Compare(SyncConst.ClientActivity.TableName, dirName, true) == 0 ||
			string.Compare(SyncConst.ClntSyncActivity.TableName, dirName, true) == 0 || 
			string.Compare(SyncConst.ClntListActivity.TableName, dirName, true) == 0)
		{
			return true;
		}
		return false;
	}
		
	/// <summary>
	/// Stored as a short in sync-activity records: 0 when the server receives, 1 when it sends.
	/// </summary>
	private enum Direction
	{
		SrvReceive = 0, 
		SrvSend = 1
	}
}

}
