/*
 * Runs a background thread that keeps a local database in step with a remote sync server over .NET
 * Remoting. Each pass of Execute waits for permission through the StartCycleRequest event,
 * connects and registers if needed, pings, starts a server session, pushes unsent local directory
 * rows and then pulls directories whose server update number is higher. Every remote call goes
 * through a delegate field started with BeginInvoke and polled by SleepComplete under
 * replyTimeout, and a timeout becomes an AbortException. The public properties read flags that the
 * worker thread writes. Run starts the thread, Stop sets isTerminated and joins it, and
 * PostCommand changes settings while it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.SyncService.DataSync;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using System.Runtime.Remoting;
using System.Net.Sockets;
using System.Collections.Generic;
using QuaneRen.Globals.License;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using QuaneRen.MP2003.SyncService.DataPump;

namespace QuaneRen.MP2003.SyncService.DataSyncClient {
	public partial class DataSyncClientThread {
		/// <summary>
		/// Changes the machine clock through the kernel32 SetLocalTime and SetSystemTime functions;
		/// Ping uses SetUtcTime when the server clock differs from this one by more than timeDelta.
		/// </summary>
		public class LocalTime {
			// Struct for Dll function
			[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential,
				CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
			private struct SystemTime {
				/// <summary>
				/// The fields follow the order of the Win32 SYSTEMTIME structure, and the struct is
				/// passed by reference with sequential layout, so reordering or retyping them would
				/// corrupt the values the OS reads.
				/// </summary>
				public short Year;
				public short Month;
				public short DayOfWeek;
				public short Day;
				public short Hour;
				public short Minute;
				public short Second;
				public short Milliseconds;
			} // SystemTime

			// Use Dll for change system time on PC
			[System.Runtime.InteropServices.DllImport("kernel32.dll")]
			private static extern bool SetLocalTime(ref SystemTime time);
			// Use Dll for change system UTC time on PC
			[System.Runtime.InteropServices.DllImport("kernel32.dll")]
			private static extern bool SetSystemTime(ref SystemTime time);

			/// <summary>
			/// SetLocalTime reads the fields as local wall-clock time, so the DateTime passed here
			/// should already be local.
			/// </summary>
			public void SetTime(DateTime localDateTime) {
				SystemTime st = CreateSystemTime(localDateTime);
				SetLocalTime(ref st);
			} // SetTime

			/// <summary>
			/// Despite the parameter name, the fields go to SetSystemTime, which reads them as UTC;
			/// Ping passes the server's UTC time here.
			/// </summary>
			public void SetUtcTime(DateTime localDateTime) {
				SystemTime st = CreateSystemTime(localDateTime);
				SetSystemTime(ref st);
			} // SetTime

			/// <summary>
			/// Copies each component with a cast to short; DayOfWeek uses the .NET enum value, so
			/// Sunday becomes 0 and Saturday 6, the same numbering SYSTEMTIME uses.
			/// </summary>
			private static SystemTime CreateSystemTime(DateTime dateTime) {
				SystemTime st;
				st.Year = (short)dateTime.Year;
				st.Month = (short)dateTime.Month;
				st.DayOfWeek = (short)dateTime.DayOfWeek;
				st.Day = (short)dateTime.Day;
				st.Hour = (short)dateTime.Hour;
				st.Minute = (short)dateTime.Minute;
				st.Second = (short)dateTime.Second;
				st.Milliseconds = (short)dateTime.Millisecond;
				return st;
			} // CreateST
		} // LocalTime

		// delegates
		private delegate QuaneRen.MP2003.SyncService.DataSync.MPSyncStatus
			GetSyncStatusDelegate();
		/// <summary>
		/// These delegate types each match one remote operation, so that the fields below can be
		/// started with BeginInvoke and polled, letting the thread give up after replyTimeout
		/// instead of blocking on a dead connection.
		/// </summary>
		private delegate void
			RegClientDelegate(string clientID, Hashtable clientInfo);
		private delegate void
			UnRegClientDelegate();
		private delegate QuaneRen.MP2003.SyncService.DataSync.MPSyncStatus
			StartSessionDelegate();
		private delegate bool IsClientRegisteredDelegate(string clientID,
			string sareaID, string clientHost);
		private delegate void SetClientStatusDelegate(string statusText);
		private delegate Hashtable PingDelegate(Hashtable clientInfo);
		private delegate void
			ConfirmStatusDelegate(MPSyncStatus statusToConfirm);
		private delegate bool IsSyncRunDelegate();
		private delegate DataTable OpenReadStreamDelegate(string dirName,
			string condWhere, string condOrder, string saleAreaID,
			bool markRecordsAsRead);
		private delegate void FinishReadingDelegate();
		/// <summary>
		/// The out flag reports that the server has no more rows; SrvReadRecords reads its real
		/// value from EndInvoke.
		/// </summary>
		private delegate DataTable ReadRecordsDelegate(int maxRecCount,
			out bool isEof);
		/// <summary>
		/// Used by ReceiveRecordsFromServer in place of a fresh read once a read in the current
		/// packet has failed or timed out.
		/// </summary>
		private delegate DataTable GetLastRecordsDelegate(out bool isEof);
		private delegate void OpenWriteStreamDelegate(DataTable tableSchema);
		private delegate void FinishWritingDelegate();
		private delegate int WriteRecordsDelegate(DataTable tableSource);

		/// <summary>
		/// Checked only when the thread leaves its loop, to decide whether to send the final
		/// unregistration.
		/// </summary>
		private IMPSyncMediator syncMediator;
		/// <summary>
		/// The server-side read and write stream fields are not used directly here; every call goes
		/// through the srv delegate fields.
		/// </summary>
		private IMPDataBaseReadStreamEx serverReadStream;
		private IMPDataBaseWriteStream serverWriteStream;
		/// <summary>
		/// localReadStream and localWriteStream are the same object as localDataBase cast to the
		/// stream interfaces; RequestLocalConnection sets all three and ReleaseLocalConnection
		/// clears them, so they are null between cycles.
		/// </summary>
		private IMPDataBaseReadStream localReadStream;
		private IMPDataBaseWriteStream localWriteStream;
		private IMPDataBase localDataBase;
		/// <summary>
		/// Optional, taken from the constructor parameters and passed to the TCP client channel in
		/// RegisterChannel.
		/// </summary>
		private IClientChannelSinkProvider sinkProvider;

		/// <summary>
		/// isOnline, isRegister and isLostConnect together make up IsOnline; the error handlers in
		/// Execute reset isOnline and isRegister to force reconnection or re-registration on the
		/// next cycle.
		/// </summary>
		private bool isOnline;
		private bool isRegister;
		private bool inCycle;
		private bool inCycleRequest;
		/// <summary>
		/// Set by Stop and polled by every wait and retry loop, including Sleep and SleepComplete,
		/// which turn it into an AbortException or an early return.
		/// </summary>
		private bool isTerminated;
		/// <summary>
		/// Set on each SocketException inside a retry loop and cleared after the next successful
		/// server call.
		/// </summary>
		private bool isLostConnect;
		/// <summary>
		/// Set to true once rows start moving in either direction, and cleared at the start of
		/// every cycle and in every error handler.
		/// </summary>
		private bool inTransaction;
		private bool lastTransFailed;
		private bool connectError;
		/// <summary>
		/// Local time as yyyyMMddHHmmss, written only after a cycle finishes both transfers; null
		/// until the first successful cycle.
		/// </summary>
		private string lastSucceededTransTime;
		private QuaneRen.MP2003.Globals.RoleType roleType =
			QuaneRen.MP2003.Globals.RoleType.SmallOffice;
		private QuaneRen.MP2003.Globals.SystemType systemType =
			QuaneRen.MP2003.Globals.SystemType.Client;

		/// <summary>
		/// Worker running Execute; Run creates it and Stop joins it and sets it to null.
		/// </summary>
		private Thread thread;

		private string serverLocation;
		/// <summary>
		/// Null when not configured. When true, Ping forces Client2ServerBlocked whatever the
		/// server reports.
		/// </summary>
		private bool? isSyncLockRealisation = null;
		/// <summary>
		/// When true, Ping forces Server2ClientBlocked, and UpdateLicLocalDbInfo writes the license
		/// flag into the local database.
		/// </summary>
		private bool? isSyncLockNewData = null;
		private string systemName;
		/// <summary>
		/// primarySalesArea is sent as the client's own sales area at registration and ping, while
		/// salesArea is sent as the requested area and filters every server read stream.
		/// </summary>
		private string primarySalesArea;
		private string salesArea;
		/// <summary>
		/// Sent as the client ID when registering with the server.
		/// </summary>
		private string systemId;
		/// <summary>
		/// Last status returned by the server; each SrvGetSyncStatus or SrvStartSession call
		/// overwrites it, and the abort log in Execute prints it.
		/// </summary>
		private SyncService.DataSync.MPSyncStatus syncStatus;
		private bool useSAreaMgr = false;

		/// <summary>
		/// Kept so that SetError can remove its notification when a newer error, or a null,
		/// replaces it.
		/// </summary>
		private Exception lastError;
		
		/// <summary>
		/// Each delegate field is called only through the Srv wrapper method of the same name in
		/// the server invocation region.
		/// </summary>
		private DataSyncClientThread.GetSyncStatusDelegate srvGetSyncStatus;
		private DataSyncClientThread.RegClientDelegate srvRegClient;
		private DataSyncClientThread.UnRegClientDelegate srvUnRegClient;
		private DataSyncClientThread.StartSessionDelegate srvStartSession;
		private DataSyncClientThread.IsClientRegisteredDelegate
			srvIsClientRegistered;
		private DataSyncClientThread.SetClientStatusDelegate
			srvSetClientStatus;
		private DataSyncClientThread.PingDelegate srvPing;
		private DataSyncClientThread.ConfirmStatusDelegate srvConfirmStatus;
		private DataSyncClientThread.IsSyncRunDelegate srvIsSyncRun;
		private DataSyncClientThread.OpenReadStreamDelegate srvOpenReadStream;
		private DataSyncClientThread.FinishReadingDelegate srvFinishReading;
		private DataSyncClientThread.ReadRecordsDelegate srvReadRecords;
		private DataSyncClientThread.GetLastRecordsDelegate srvGetLastRecords;
		private DataSyncClientThread.OpenWriteStreamDelegate srvOpenWriteStream;
		private DataSyncClientThread.FinishWritingDelegate srvFinishWriting;
		private DataSyncClientThread.WriteRecordsDelegate srvWriteRecords;

		/// <summary>
		/// Milliseconds to pause after each packet sent to the server; zero or less means no pause.
		/// </summary>
		private int packetsInterval;
		/// <summary>
		/// Maximum packets sent per directory in one cycle; zero means no limit, and rows left over
		/// are sent in later cycles.
		/// </summary>
		private int dirMaxPackets;

		/// <summary>
		/// When true, the SysLog directory is not sent. PostCommand can change it while the thread
		/// runs, and SendDirToServer checks it again before each packet.
		/// </summary>
		private bool sendOnlySales;
		/// <summary>
		/// When true, Execute does not sleep pingTime between cycles, so the wait for
		/// StartCycleRequest permission alone sets the pace.
		/// </summary>
		private bool isScheduled;

		/// <summary>
		/// Both flags are recomputed by every Ping and decide whether Execute sends, receives, or
		/// both, in that cycle.
		/// </summary>
		private bool Server2ClientBlocked;
		private bool Client2ServerBlocked;
		/// <summary>
		/// Never skips SysLog entirely, and NotConvertedOnly switches SendDirToServer to a
		/// dedicated query for it.
		/// </summary>
		private SysLogSendType sysLogSendType = SysLogSendType.OnlySales;
		/// <summary>
		/// When true, each successful cycle ends by unregistering and going offline, so the next
		/// cycle connects and registers again.
		/// </summary>
		private bool cycleSrvDisconnect;
		private bool isSmallEditionMode;

		#region Соответствие количества подключений станции и количества её лицензий
		//  Ключом является обозначение системы, значением - количество активных станций
		//	Система очереди кассовых мест - Тип системы = 10
		private Dictionary<int, int> licNumConnections = new Dictionary<int, int>();
		/// <summary>
		/// Starts true, is cleared by RegisterClient and set again by PostCommand when the license
		/// counts change, which makes Execute register again on the next cycle.
		/// </summary>
		private bool licNumConnectionsChanged = true;
		#endregion

		private ThreadPriority threadPriority = ThreadPriority.Normal;

		#region Настроечные параметры
		/// <summary>
		/// The values are in milliseconds apart from the two packet sizes, which are row counts.
		/// The constructor overwrites all except timeDelta, and for SmallOffice LoadSettings
		/// overwrites them again from the local config table each cycle.
		/// </summary>
		private int pingTime = 20000;
		private int packetSize = 1000;
		private int binaryPacketSize = 1000;
		private int replyTimeout = 30000;
		private int errorSleepTime = 60000;
		/// <summary>
		/// Largest clock difference in milliseconds that Ping tolerates before it sets the system
		/// clock to the server's UTC time.
		/// </summary>
		private int timeDelta = 60000;
		/// <summary>
		/// A retry loop aborts on the failure after lostConnectCount exceeds this value. With 3,
		/// failures at counts 0 to 3 are retried and the fifth failure aborts, so maxNumReconnect +
		/// 2 attempts are made in all.
		/// </summary>
		private int maxNumReconnect = 3;
		#endregion

		/// <summary>
		/// Checks every required key before reading any, so a missing key throws a
		/// DataSyncClientException naming it. Numeric and boolean entries go through Convert and
		/// may be boxed values or strings, while the enum, string and dictionary entries are cast
		/// directly and must already have those types. Optional keys that are absent leave the
		/// field defaults in place.
		/// </summary>
		public DataSyncClientThread(Hashtable conParams) {
			if (!conParams.Contains(DBConst.PumpPingTime))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PumpPingTime);
			if (!conParams.Contains(DBConst.PumpErrorTime))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PumpErrorTime);
			if (!conParams.Contains(DBConst.PacketSize))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PacketSize);
			if (!conParams.Contains(DBConst.PumpServerLocation))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PumpServerLocation);
			if (!conParams.Contains(DBConst.SystemName))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.SystemName);
			if (!conParams.Contains(DBConst.PumpReplyTimeout))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PumpReplyTimeout);
			if (!conParams.Contains(DBConst.SalesArea))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.SalesArea);
			if (!conParams.Contains(DBConst.PumpNumReconnect))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PumpNumReconnect);
			if (!conParams.Contains(DBConst.PumpPacketsInterval))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PumpPacketsInterval);
			if (!conParams.Contains(DBConst.PumpDirMaxPackets))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PumpDirMaxPackets);
			if (!conParams.Contains(DBConst.PumpCycleSrvDisconnect))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PumpCycleSrvDisconnect);
			if (!conParams.Contains(DBConst.SystemType))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.SystemType);
			if (!conParams.Contains(DBConst.RoleType))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.RoleType);
			if (!conParams.Contains(DBConst.PumpSendOnlySales))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PumpSendOnlySales);
			if (!conParams.Contains(DBConst.PumpIsScheduled))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PumpIsScheduled);
			if (!conParams.Contains(DBConst.UseSAreaMgr))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.UseSAreaMgr);
			if (!conParams.Contains(DBConst.PumpLicConnections))
				throw new DataSyncClientException(CultureStrings.ParamAbsent +
					DBConst.PumpLicConnections);
			pingTime =
				Convert.ToInt32(conParams[DBConst.PumpPingTime]);
			errorSleepTime =
				Convert.ToInt32(conParams[DBConst.PumpErrorTime]);
			packetSize =
				Convert.ToInt32(conParams[DBConst.PacketSize]);
			// Falls back to packetSize when no valid binary size is given.
			binaryPacketSize = LoadBinaryPacketSize(conParams, packetSize);
			replyTimeout =
				Convert.ToInt32(conParams[DBConst.PumpReplyTimeout]);
			maxNumReconnect =
				Convert.ToInt32(conParams[DBConst.PumpNumReconnect]);
			packetsInterval =
				Convert.ToInt32(conParams[DBConst.PumpPacketsInterval]);
			dirMaxPackets =
				Convert.ToInt32(conParams[DBConst.PumpDirMaxPackets]);
			sendOnlySales =
				Convert.ToBoolean(conParams[DBConst.PumpSendOnlySales]);
			cycleSrvDisconnect =
				Convert.ToBoolean(conParams[DBConst.PumpCycleSrvDisconnect]);
			systemType =
				(SystemType)conParams[DBConst.SystemType];
			roleType =
				(RoleType)conParams[DBConst.RoleType];
			serverLocation =
				(string)conParams[DBConst.PumpServerLocation];
			// The system ID and primary sales area come from the global log parameters, not from
			// conParams.
			systemId =
				MPLogInfoHolder.LogParam.SystemID.ToString();
			systemName =
				(string)conParams[DBConst.SystemName];
			primarySalesArea =
				MPLogInfoHolder.LogParam.SAreaID.ToString();
			salesArea =
				(string)conParams[DBConst.SalesArea];
			isScheduled =
				Convert.ToBoolean(conParams[DBConst.PumpIsScheduled]);
			useSAreaMgr =
				Convert.ToBoolean(conParams[DBConst.UseSAreaMgr]);
			// The dictionary reference is stored as given; PostCommand later replaces the whole
			// reference rather than editing its contents.
			licNumConnections = (Dictionary<int, int>)conParams[DBConst.PumpLicConnections];
			if (conParams.Contains(DBConst.PumpSysLogSendType)) {
				sysLogSendType =
					(SysLogSendType)conParams[DBConst.PumpSysLogSendType];
			}
			if (conParams.Contains(DBConst.PumpThreadPriority)) {
				threadPriority = (ThreadPriority)conParams[DBConst.PumpThreadPriority];
			}
			if (conParams.Contains(DBConst.PumpSyncProvider)) {
				sinkProvider =
					(IClientChannelSinkProvider)conParams[DBConst.PumpSyncProvider];
			}
			if (conParams.Contains(DBConst.IsSmallEditionMode)) {
				isSmallEditionMode = (bool)conParams[DBConst.IsSmallEditionMode];
			}

			if (conParams.ContainsKey(DBConst.IsSyncLockRealization))
				isSyncLockRealisation = (bool)conParams[DBConst.IsSyncLockRealization];
			if (conParams.ContainsKey(DBConst.IsSyncLockNewData))
				isSyncLockNewData = (bool)conParams[DBConst.IsSyncLockNewData];
		} // DataSyncClientThread

		/// <summary>
		/// Accepts a positive boxed int or a positive numeric string. For example, "500" gives 500,
		/// while "0", "-5", "abc" or a boxed long all fall back to defaultSize.
		/// </summary>
		private int LoadBinaryPacketSize(Hashtable conParams, int defaultSize) {
			if (conParams.Contains(DBConst.BinaryPacketSize)) {
				object value = conParams[DBConst.BinaryPacketSize];
				if (value is int) {
					int size = (int)value;
					if (size > 0) {
						return size;
					}
				}
				string sVal = value as string;
				if (sVal != null) {
					int numVal;
					if (Int32.TryParse(sVal, out numVal) && (numVal > 0)) {
						return numVal;
					}
				}
			}
			return defaultSize;
		}

		#region Events declaration
		public event QuaneRen.MP2003.SyncService.DataPump
			.NewDataCheckedEventHandler NewData;
		public event QuaneRen.MP2003.SyncService.DataPump
			.EndRecieveDataEventHandler EndRecieveData;
		public event QuaneRen.MP2003.SyncService.DataPump
			.StartCycleRequestEventHandler StartCycleRequest;
		public event QuaneRen.MP2003.SyncService.DataPump
			.EndCycleEventHandler EndCycle;
		public event InfoChangedEventHandler InfoChanged;
		public event QuaneRen.MP2003.SyncService.DataPump.DirUpdatedEventHandler
			DirUpdated;
		public event QuaneRen.MP2003.SyncService.DataPump.LicUpdatedEventHandler
			LicUpdated;
		private void OnNewData(QuaneRen.MP2003.SyncService.DataPump
			.NewDataEventArgs args) {
			if (NewData != null)
				NewData(this, args);
		}
		private void OnEndRecieveData(bool isSuccessful) {
			if (EndRecieveData != null) {
				EndReceiveDataEventArgs args = new EndReceiveDataEventArgs(isSuccessful);
				EndRecieveData(this, args);
			}
		}
		/// <summary>
		/// With no subscriber, cancel stays false and Execute starts the cycle at once; a
		/// subscriber sets Cancel to make the thread keep waiting.
		/// </summary>
		private void OnStartCycleRequest(out bool cancel) {
			cancel = false;

			if (StartCycleRequest != null) {
				SyncService.DataPump.StartCycleRequestEventArgs args = new
					StartCycleRequestEventArgs();
				StartCycleRequest(this, args);
				cancel = args.Cancel;
			}
		}
		private void OnEndCycle(bool isSuccessful) {
			if (EndCycle != null) {
				SyncService.DataPump.EndCycleEventArgs args = new
					EndCycleEventArgs(isSuccessful);
				EndCycle(this, args);
			}
		}
		/// <summary>
		/// Every info message is raised with RoleType.BigOffice, whatever roleType this instance
		/// has.
		/// </summary>
		private void OnInfoChanged(string info) {
			if (InfoChanged != null)
				InfoChanged(this, new InfoEventArgs(info,
					RoleType.BigOffice));
		}
		private void OnDirUpdated(string dirName, int numRecords) {
			if (DirUpdated != null)
				DirUpdated(this, new SyncService.DataPump.DirUpdatedEventArgs(dirName,
					numRecords));
		}
		/// <summary>
		/// The two overloads differ only in whether the caller builds the event args or supplies a
		/// license list to wrap.
		/// </summary>
		private void OnLicUpdated(QuaneRen.MP2003.SyncService.DataPump.LicUpdatedEventArgs args) {
			if (LicUpdated != null)
				LicUpdated(this, args);
		}
		private void OnLicUpdated(List<KeyValuePair<int, bool>> licInfoList) {
			if (LicUpdated != null)
				LicUpdated(this,
					new SyncService.DataPump.LicUpdatedEventArgs(licInfoList));
		}
		#endregion

		/// <summary>
		/// With an error, logs it, posts a notification and marks the last transaction failed; with
		/// null, clears that mark. In both cases the previous error's notification is removed
		/// first, so this instance keeps at most one notification posted.
		/// </summary>
		private void SetError(Exception err) {
			if (err != null) {
				lastTransFailed = true;
				Log.Write(err, MPLogInfoHolder.GetLogInfo(ErrCommon));
				NotifyService.AddMessage(err);
			} else {
				lastTransFailed = false;
			}
			if (lastError != null) {
				NotifyService.DeleteMessage(lastError);
			}
			lastError = err;
		}

		/// <summary>
		/// Only "1" and the exact text of bool.TrueString, "True", count as true; "true", "yes" and
		/// null give false.
		/// </summary>
		private bool StringToBool(string value) {
			return (value == "1" || value == bool.TrueString);
		}

		/// <summary>
		/// Copies one key from the local client info table into clientInfo when the table exists
		/// and its row has a non-null value. The value must be a string, and Hashtable.Add would
		/// throw if the same key were added twice.
		/// </summary>
		private void SetPingInfo(DataTable settingsTable,
			Hashtable clientInfo, string key) {
			if (settingsTable != null) {
				DataRow row = settingsTable.Rows.Find(key);
				if (row != null && !(row[SyncConst.ClientInfo.Value] is DBNull))
					clientInfo.Add(key,
						(string)row[SyncConst.ClientInfo.Value]);
			}
		}

		public string LastSucceededTransTime {
			get {
				return lastSucceededTransTime;
			}
		} // LastSucceededTransTime

		public bool IsRunning {
			get {
				return thread != null && thread.IsAlive;
			}
		} // IsRunning

		/// <summary>
		/// True only when connected, registered and not in the middle of a connection loss.
		/// </summary>
		public bool IsOnline {
			get {
				return isOnline && isRegister && !isLostConnect;
			}
		} // IsOnline

		public bool InCycleRequest {
			get {
				return inCycleRequest;
			}
		} // InCycleRequest

		public bool InCycle {
			get {
				return inCycle;
			}
			// Execute overwrites this value at several points of each cycle, so an outside write
			// lasts only until the next one.
			set {
				inCycle = value;
			}
		} // InCycle

		public bool InTransaction {
			get {
				return inTransaction;
			}
		} // InTransaction

		/// <summary>
		/// True for every status except Ready and Abort, including Error, SessionClosing and
		/// ServerStopping.
		/// </summary>
		public bool IsWaiting {
			get {
				return syncStatus != MPSyncStatus.Ready
					&& syncStatus != MPSyncStatus.Abort;
			}
		} // IsWaitinig

		public bool LastTransFailed {
			get {
				return lastTransFailed;
			}
		} // LastTransFailed

		/// <summary>
		/// Sends every local directory whose SyncDir is 0, in SyncPriority order. Before each
		/// directory the server status is checked: Abort or ServerStopping is confirmed and ends
		/// the whole cycle, while Error is confirmed and the same directory is retried after
		/// errorSleepTime. Socket errors are retried up to the reconnect limit, and any other
		/// exception goes up to Execute.
		/// </summary>
		private void SendUpdateToServer() {
			// data transfer from client to server
			DataTable localDirs = localDataBase.GetDir(
				SyncConst.DataSyncDirs.TableName,
				SyncConst.DataSyncDirs.SyncDir + "=0",
				SyncConst.DataSyncDirs.SyncPriority, "", false);
			foreach (DataRow dirRow in localDirs.Rows) {
				int lostConnectCount = 0;
				while (true) {
					try {
						if (isTerminated) {
							Log.Write(CultureStrings.ClientStopping,
								Log.MessageType.Debug, this);
							throw new AbortException();
						}
						if (!SrvGetSyncStatus(out syncStatus)) {
							ThrowReplyTimeout();
						}
						// A successful status call proves the link is back, so the lost-connection
						// flag is cleared before the status is examined.
						isLostConnect = false;
						if (syncStatus == MPSyncStatus.Abort
							|| syncStatus == MPSyncStatus.ServerStopping) {
							Log.Write(string.Format(
								"MPSyncStatus is {0}", syncStatus),
								Log.MessageType.Debug, this);
							if (!SrvConfirmStatus(syncStatus)) {
								ThrowReplyTimeout();
							}
							throw new AbortException();
						} else if (syncStatus == MPSyncStatus.Error) {
							if (!SrvConfirmStatus(syncStatus)) {
								ThrowReplyTimeout();
							}
							// The Error status does not count toward lostConnectCount, so the loop
							// repeats until the status changes or Stop is called; Sleep returns
							// early on Stop and the next pass then aborts.
							Sleep(errorSleepTime);
							continue;
						}
						SendDirToServer(
							(string)dirRow[SyncConst.DataSyncDirs.DirName]);
						break;
					} catch (SocketException) {
						Log.Write(CultureStrings.ConnectionBroken,
							Log.MessageType.Debug,
							MPLogInfoHolder.GetLogInfo(WrnCommon));
						isLostConnect = true;
						Sleep(errorSleepTime);
						if (lostConnectCount > maxNumReconnect) {
							throw new AbortException();
						}
						++lostConnectCount;
					}
				} // while
			} // foreach
		} // SendUpdateToServer

		/// <summary>
		/// These three directories use binaryPacketSize instead of packetSize for their packet row
		/// count.
		/// </summary>
		private bool IsBinaryDir(string dirName) {
			return dirName == SyncConst.BinaryData.TableName
				|| dirName == SyncConst.Grp.TableName
				|| dirName == SyncConst.ExtGrp.TableName;
		}

		/// <summary>
		/// Sends one directory in packets. The server write stream is opened only when the first
		/// non-empty packet appears, so an empty directory makes no write calls. Each packet is
		/// sent, then marked as sent locally. The loop stops on a short packet, on dirMaxPackets,
		/// or when SysLog sending is switched off mid-run.
		/// </summary>
		private void SendDirToServer(string dirName) {
			if (dirName == SyncConst.SysLog.TableName && sendOnlySales) {
				string logString = string.Format(CultureStrings.DirMissed,
					dirName);
				Log.Write(logString, Log.MessageType.Message,
					MPLogInfoHolder.GetLogInfo(MsgCommon));
				return;
			}
			if (dirName == SyncConst.SysLog.TableName
				&& sysLogSendType == SysLogSendType.Never) {
				return;
			}

			int dataPacketSize;
			if (IsBinaryDir(dirName)) {
				dataPacketSize = binaryPacketSize;
			} else {
				dataPacketSize = packetSize;
			}

			bool started = false;
			int recordsSent = 0;
			int packetsCount = 0;

			// variables for logging dir sending
			DateTime startDirSend;
			bool isEof = false;
			int numRecords = 0;

			startDirSend = DateTime.Now;
			try {
				// Ends any leftover local read stream and rolls back any open local transaction,
				// so marking starts outside an earlier, half-finished transaction.
				localReadStream.FinishReading();
				if (localDataBase.InTransaction())
					localDataBase.EndTransaction(false);
				PrepQuery prepQuery;
				if (dirName == SyncConst.SysLog.TableName && sysLogSendType == SysLogSendType.NotConvertedOnly) {
					prepQuery = StreamQueryHelper.GetSysLogToSendQuery();
				}
				else {
					prepQuery = StreamQueryHelper.GetDirToSendQuery(dirName);
				}
				
				while (!isEof) {

					// SYSLOG: если отсылаем только продажи, то рассылку прерываем
					if (dirName == SyncConst.SysLog.TableName
						&& sendOnlySales) {
						string logString = string.Format(CultureStrings.DirSendingAborted,
							dirName);
						Log.Write(logString, Log.MessageType.Message,
							MPLogInfoHolder.GetLogInfo(MsgCommon));
						break;
					}

					// The same prepared query runs again for every packet, limited to
					// dataPacketSize rows; MarkLocalAsRead flags the rows just sent before the
					// next run.
					DataTable dirToSend =
						localDataBase.GetDir(prepQuery, dataPacketSize);
					dirToSend.TableName = dirName;
					// Clone copies only the columns and keys, and that schema is what opens the
					// server write stream.
					DataTable dirToSendSchema = dirToSend.Clone();
					// logging dir sending
					numRecords += dirToSend.Rows.Count;
					// With a packet size of 1000 and 2350 waiting rows, the packets hold 1000,
					// 1000 and 350 rows, and the 350-row packet sets isEof. With exactly 2000
					// rows, a third query returns 0 rows and ends the loop without sending
					// anything more.
					if (dirToSend.Rows.Count < dataPacketSize) {
						isEof = true;
					}
					if (dirName == SyncConst.SysLog.TableName
						&& numRecords < 3) {
						// это старый код в запросе выборка для лога
						// записей начиная с третьей, т.е. это как доп.
						// проверка.
						break;
					}
					// The check on started means only the first non-empty packet opens the stream
					// and writes the start message.
					if (dirToSend.Rows.Count > 0 && !started) {
						// SYSLOG: пропускаем информацию для журнала обмена данных
						if (!SkipLogTransferInfo(dirName)) {
							Log.Write(string.Format(CultureStrings.DirSendStarted,
							    dirName),
							    Log.MessageType.Message,
							    MPLogInfoHolder.GetLogInfo(MsgCommon));
						}
						if (!SrvOpenWriteStream(dirToSendSchema)) {
							ThrowReplyTimeout();
						}
						started = true;
					}
					if (started) {
						recordsSent += dirToSend.Rows.Count;
						OnInfoChanged(string.Format(
							CultureStrings.DirSending, dirName, numRecords));
						// Returns only once the server has accepted the packet; abort and give-up
						// cases leave by exception.
						SendRecordsToServer(dirToSend);
						if (packetsInterval > 0) {
							Thread.Sleep(packetsInterval);
						}
					}
					// Marking follows a successful send, so rows in a failed send stay unmarked
					// and are picked up again in a later cycle; an empty packet returns at once.
					MarkLocalAsRead(localDataBase, dirToSend);
					++packetsCount;
					// For example, with dirMaxPackets 5 and packetSize 1000, at most 5000 rows of
					// this directory are processed in one cycle, and the rest wait for the next.
					if (dirMaxPackets != 0 && packetsCount >= dirMaxPackets) {
						// сообщаем о приостановке рассылки
						string logString = string.Format(CultureStrings.DirSendingSuspended,
							dirName, dirMaxPackets.ToString());
						Log.Write(logString,
							Log.MessageType.Message,
							MPLogInfoHolder.GetLogInfo(MsgCommon));
						break;
					}
				}
				// The server stream is closed only if this method opened it.
				if (started) {
					// SYSLOG: пропускаем информацию для журнала обмена данных
					if (recordsSent > 0 && !SkipLogTransferInfo(dirName)) {
						TimeSpan deltaTime = DateTime.Now - startDirSend;
						Log.Write(string.Format(CultureStrings.DirSent,
							dirName, deltaTime.Hours, deltaTime.Minutes,
							deltaTime.Seconds, recordsSent),
							Log.MessageType.Message,
							MPLogInfoHolder.GetLogInfo(MsgCommon));
					}
					if (!SrvFinishWriting()) {
						ThrowReplyTimeout();
					}
				}
			} catch (Exception err) {
				// Cleans up the local stream, the transaction and the server stream, then
				// rethrows. AbortException is not logged here because Execute logs it at debug
				// level. The result of the cleanup SrvFinishWriting is not checked.
				if (!(err is AbortException)) {
					Log.Write(err, MPLogInfoHolder.GetLogInfo(ErrCommon));
				}
				localReadStream.FinishReading();
				if (localDataBase.InTransaction()) {
					localDataBase.EndTransaction(false);
				}
				if (started) {
					SrvFinishWriting();
				}
				throw;
			}
		} // SendDirToServer

		/// <summary>
		/// Pushes one packet to the open server write stream, retrying the same table. Unlike the
		/// directory loop, this one also treats SessionClosing as a reason to abort. Timeouts of
		/// the write and socket errors share one lostConnectCount, so a mix of them counts toward
		/// the same limit.
		/// </summary>
		private void SendRecordsToServer(DataTable tableSource) {
			inTransaction = true;
			int lostConnectCount = 0;
			while (true) {
				try {
					if (isTerminated) {
						Log.Write("Client stopping", Log.MessageType.Debug, this);
						throw new AbortException();
					}
					if (!SrvGetSyncStatus(out syncStatus)) {
						ThrowReplyTimeout();
					}
					if (syncStatus == MPSyncStatus.Abort) {
						Log.Write("MPSyncStatus: Abort", Log.MessageType.Debug, this);
						if (!SrvConfirmStatus(syncStatus)) {
							ThrowReplyTimeout();
						}
						throw new AbortException();
					} else if (syncStatus == MPSyncStatus.SessionClosing) {
						if (!SrvConfirmStatus(syncStatus)) {
							ThrowReplyTimeout();
						}
						throw new AbortException();
					} else if (syncStatus == MPSyncStatus.Error) {
						if (!SrvConfirmStatus(syncStatus)) {
							ThrowReplyTimeout();
						}
						Sleep(errorSleepTime);
						continue;
					}
					// A timed-out write is retried with the same rows; once the counter passes
					// maxNumReconnect, the next timeout throws the reply-timeout AbortException.
					if (!SrvWriteRecords(tableSource)) {
						Sleep(errorSleepTime);
						if (lostConnectCount > maxNumReconnect) {
							ThrowReplyTimeout();
						}
						++lostConnectCount;
						continue;
					}
					isLostConnect = false;
					break;
				} catch (SocketException) {
					Log.Write(CultureStrings.ConnectionBroken,
						Log.MessageType.Debug,
						MPLogInfoHolder.GetLogInfo(WrnCommon));
					isLostConnect = true;
					Sleep(errorSleepTime);
					if (lostConnectCount > maxNumReconnect) {
						throw new AbortException();
					}
					++lostConnectCount;
				}
			} // while
		} // SendRecordsToServer

		/// <summary>
		/// Builds one parameterized update from the table's primary key and runs it for each row,
		/// filling in that row's key values. The updates join an open transaction if there is one;
		/// otherwise they run in their own transaction, which is committed at the end or rolled
		/// back and rethrown on failure.
		/// </summary>
		private static void MarkLocalAsRead(IMPDataBase dataBase, DataTable dir) {
			if (dir.Rows.Count == 0) return;
			bool needTransaction = false;
			IMPDbCommandExecuter mdb = (IMPDbCommandExecuter)dataBase;
			try {
				if (!dataBase.InTransaction()) {
					dataBase.BeginTransaction();
					needTransaction = true;
				}
				PrepQuery q = GetMarkAsReadQuery(dir);
				foreach (DataRow row in dir.Rows) {
					for (int i = 0; i < dir.PrimaryKey.Length; i++) {
						DataColumn column = dir.PrimaryKey[i];
						q.Parameters.SetValue(column.ColumnName, row[column]);
					}
					mdb.ExecuteNonQuery(q);
				}
				if (needTransaction) {
					dataBase.EndTransaction(true);
				}
			} catch (Exception err) {
				Log.Write(err, null);
				if (needTransaction) {
					dataBase.EndTransaction(false);
				}
				throw;
			}
		} // MarkLocalAsRead

		/// <summary>
		/// For a table T keyed on A and B, this builds "update T set &lt;update field&gt;=1 where
		/// A=&lt;prefix&gt;A and B=&lt;prefix&gt;B", with one parameter per key column. A table
		/// with no primary key throws an MPException instead.
		/// </summary>
		public static PrepQuery GetMarkAsReadQuery(DataTable dirSchema) {
			if (dirSchema.PrimaryKey.Length == 0)
				throw new MPException(string.Format(CultureStrings.PrimaryKeysListIsEmpty, dirSchema.TableName));

			QueryParamCollection parameters = new QueryParamCollection();
			string q = string.Format("update {0} set {1}=1 where ",
				dirSchema.TableName, SyncConst.UpdateNumField);
			for (int i = 0; i < dirSchema.PrimaryKey.Length; i++) {
				DataColumn column = dirSchema.PrimaryKey[i];
				q += string.Format("{1}={0}{1}",
					QueryParam.ParamsPref, column.ColumnName);
				parameters.Add(new QueryParam(dirSchema.TableName,
					column.ColumnName, column.ColumnName));
				if (i < dirSchema.PrimaryKey.Length - 1) {
					q += " and ";
				}
			}

			return new PrepQuery(q, parameters);
		} // GetMarkAsReadQuery

		/// <summary>
		/// Finds which directories the server has newer data for, asks NewData subscribers for
		/// permission, logs the planned ranges, then receives each directory in local priority
		/// order and records its new update number. Reaching the end raises EndRecieveData(true); a
		/// cancellation or an empty list returns without raising it.
		/// </summary>
		private void ReceiveUpdateFromServer() {
			DataTable localDirs;
			// GetDirsForUpdate also writes the server's update number into the matching rows of
			// localDirs, so dirRow's UpdateNum below holds the remote value while dirsForUpdate
			// holds the local one.
			Hashtable dirsForUpdate = GetDirsForUpdate(out localDirs);
			if (dirsForUpdate.Keys.Count > 0) {
				OnInfoChanged(CultureStrings.WaitReceivePermission);
				SyncService.DataPump.NewDataEventArgs args =
					new SyncService.DataPump.NewDataEventArgs(true);
				OnNewData(args);
				// A cancelled receive returns normally, so Execute still records the cycle as
				// successful.
				if (args.Cancel) return;
			} else {
				SyncService.DataPump.NewDataEventArgs args =
					new SyncService.DataPump.NewDataEventArgs(false);
				OnNewData(args);
				return;
			}

			List<string> syncList = new List<string>();
			foreach (DataRow dirRow in localDirs.Rows) {
				if (dirsForUpdate.Contains(dirRow[SyncConst.DataSyncDirs.DirName])) {
					string dirName = Convert.ToString(dirRow[SyncConst.DataSyncDirs.DirName]);
					int localUpdateNum = Convert.ToInt32(dirsForUpdate[dirName]);
					int remoteUpdateNum = Convert.ToInt32(dirRow[SyncConst.DataSyncDirs.UpdateNum]);
					// For example, local 10 and remote 15 add "Dir(10-15)" to the logged list.
					if (remoteUpdateNum > localUpdateNum) {
						syncList.Add(string.Format("{0}({1}-{2})", dirName, localUpdateNum, remoteUpdateNum));
					}
				}
			}
			string strSaveUpdateSyncList = "Начало загрузки данных! " + string.Join(",", syncList.ToArray());
			// The message is cut to its first 1999 characters once it is longer than 2000.
			if (strSaveUpdateSyncList.Length > 2000) {
				strSaveUpdateSyncList = strSaveUpdateSyncList.Substring(0, 1999);
			}
			Log.Write(strSaveUpdateSyncList,  Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(701));

			foreach (DataRow dirRow in localDirs.Rows) {
				if (dirsForUpdate.Contains(dirRow[SyncConst.DataSyncDirs.DirName])) {
				    int lostConnectCount = 0;
				    string dirName = Convert.ToString(dirRow[SyncConst.DataSyncDirs.DirName]);
				    while (true) {
				        try {
				            if (isTerminated) {
				                Log.Write("Client stopping", Log.MessageType.Debug, this);
				                throw new AbortException();
				            }
							if (!SrvGetSyncStatus(out syncStatus)) {
								ThrowReplyTimeout();
							}
							// Same status handling as SendUpdateToServer: Abort or ServerStopping
							// ends the cycle, and Error waits and retries without counting toward
							// the reconnect limit.
							isLostConnect = false;
							if (syncStatus == MPSyncStatus.Abort
							    || syncStatus == MPSyncStatus.ServerStopping) {
							    Log.Write(string.Format("MPSyncStatus is {0}", syncStatus),
							        Log.MessageType.Debug, this);
							    if (!SrvConfirmStatus(syncStatus)) {
							        ThrowReplyTimeout();
							    }
							    throw new AbortException();
							}
							if (syncStatus == MPSyncStatus.Error) {
							    if (!SrvConfirmStatus(syncStatus)) {
							        ThrowReplyTimeout();
							    }
							    Sleep(errorSleepTime);
							    continue;
							}
							DateTime startDirReceive = DateTime.Now;

							// SYSLOG: пропускаем информацию для журнала
							// обмена данных
							if (string.Compare(dirName,
								SyncConst.DataSyncDirs.TableName, true) != 0) {
								string logString = string.Format(
									CultureStrings.DirReceiveStarted, dirName);
								Log.Write(logString, Log.MessageType.Message,
									MPLogInfoHolder.GetLogInfo(MsgCommon));
							}
							int localUpdateNum
								= Convert.ToInt32(dirsForUpdate[dirName]);
							int remoteUpdateNum
								= Convert.ToInt32(
									dirRow[SyncConst.DataSyncDirs.UpdateNum]);
							int numRecords = ReceiveDirFromServer(dirName,
								localUpdateNum, remoteUpdateNum);
							// The new number is stored only after the whole directory has arrived,
							// so after an interruption the next cycle requests the full range
							// again, including packets already committed.
							SetSyncUpdateNum(dirName, remoteUpdateNum);
							TimeSpan delta = DateTime.Now - startDirReceive;
							Log.Write(string.Format(
								CultureStrings.DirReceived,
								dirName, delta.Hours, delta.Minutes,
								delta.Seconds, numRecords),
								Log.MessageType.Message,
								MPLogInfoHolder.GetLogInfo(MsgCommon));
							if (numRecords > 0) {
								OnDirUpdated(dirName, numRecords);
							}
							break;
						} catch (SocketException) {
							Log.Write(CultureStrings.ConnectionBroken,
								Log.MessageType.Debug,
								MPLogInfoHolder.GetLogInfo(WrnCommon));
							isLostConnect = true;
							Sleep(errorSleepTime);
							if (lostConnectCount > maxNumReconnect) {
								throw new AbortException();
							}
							++lostConnectCount;
						}
					} // while
				}
			} // foreach
			OnEndRecieveData(true);
			Log.Write("Завершение загрузки данных!", Log.MessageType.Message,
				MPLogInfoHolder.GetLogInfo(702));
		} // ReceiveUpdateFromServer

		/// <summary>
		/// Receives the rows whose update number lies in (localUpdateNum, remoteUpdateNum]; for 10
		/// and 15 the condition reads "&lt;update field&gt;&gt;10 and &lt;update field&gt;&lt;=15".
		/// Only BackAccountTrans passes a non-empty third argument to SrvOpenReadStream. Every
		/// packet is written and committed in its own local transaction, and the total written is
		/// returned.
		/// </summary>
		private int ReceiveDirFromServer(string dirName, int localUpdateNum,
			int remoteUpdateNum) {
			try {
				if (!SrvSetClientStatus(string.Format(CultureStrings.DirReceiveStarted,
					dirName))) {
					ThrowReplyTimeout();
				}
				// Closes any local write stream and rolls back any transaction left open by an
				// earlier failure before new data is written.
				localWriteStream.FinishWriting();
				if (localDataBase.InTransaction()) {
					localDataBase.EndTransaction(false);
				}
				DataTable tableSchema = null;
				string condition = String.Format("{0}>{1} and {0}<={2}",
					SyncConst.UpdateNumField, localUpdateNum,
					remoteUpdateNum);
				// Если меняем условие выборки, то нужно поменять его в
				// SyncGateway.ServerStatus для корректного отображения
				// состояния синхронизации

				// выбираем только возвратные документы, т.к. в этой таблице
				// есть данные также для обычной отмены, скидки и тп.
				string transType = "";
				if (string.Compare(dirName,
					SyncConst.BackAccountTrans.TableName, true) == 0) {
					transType = SyncConst.BackAccountTrans.TransType;
				}
				if (!SrvOpenReadStream(dirName, condition, transType,
					salesArea, false, out tableSchema)) {
					ThrowReplyTimeout();
				}
				bool isEof = false;
				int numRecords = 0;
				int receivedCount = 0;
				int dataPacketSize;
				if (IsBinaryDir(dirName)) {
					dataPacketSize = binaryPacketSize;
				} else {
					dataPacketSize = packetSize;
				}
				// Columns listed here are passed to WriteRecords with each packet.
				System.Collections.Hashtable ignoredFields = GetIgnoredFields(dirName);
				while (!isEof) {
					DataTable data =
						ReceiveRecordsFromServer(dataPacketSize, out isEof);
					receivedCount += data.Rows.Count;
					OnInfoChanged(string.Format(
						CultureStrings.DirReceiving, dirName, receivedCount));
					// Each packet is committed on its own, so packets already written stay in the
					// database if a later one fails.
					localDataBase.BeginTransaction();
					localWriteStream.OpenWriteStream(tableSchema);
					numRecords += localWriteStream.WriteRecords(data, ignoredFields);
					localWriteStream.FinishWriting();
					localDataBase.EndTransaction(true);
				}
				return numRecords;
			} catch (Exception) {
				localWriteStream.FinishWriting();
				if (localDataBase.InTransaction()) {
					localDataBase.EndTransaction(false);
				}
				throw;
			}
		} // ReceiveDirFromServer

		/// <summary>
		/// Fetches one packet from the open server read stream. Once a read fails, by timeout or
		/// socket error, retries call SrvGetLastRecords instead of reading again. Reaching the end
		/// closes the server stream. The Abort and Error statuses and the shared retry limit work
		/// as in SendRecordsToServer.
		/// </summary>
		private DataTable ReceiveRecordsFromServer(int dataPacketSize, out bool eof) {
			DataTable records = null;
			bool isGetLast = false;
			int lostConnectCount = 0;
			inTransaction = true;
			while (true) {
				try {
					if (isTerminated) {
						Log.Write("Client stopping",
							Log.MessageType.Debug, this);
						throw new AbortException();
					}
					if (!SrvGetSyncStatus(out syncStatus)) {
						ThrowReplyTimeout();
					}
					if (syncStatus == MPSyncStatus.Abort) {
						Log.Write("MPSyncStatus is Abort",
							Log.MessageType.Debug, this);
						if (!SrvConfirmStatus(syncStatus)) {
							ThrowReplyTimeout();
						}
						throw new AbortException();
					} else if (syncStatus == MPSyncStatus.Error) {
						if (!SrvConfirmStatus(syncStatus)) {
							ThrowReplyTimeout();
						}
						Sleep(errorSleepTime);
						continue;
					}
					if (isGetLast) {
						if (!SrvGetLastRecords(out eof, out records)) {
							Sleep(errorSleepTime);
							if (lostConnectCount > maxNumReconnect) {
								ThrowReplyTimeout();
							}
							++lostConnectCount;
							continue;
						}
						if (eof) {
							if (!SrvFinishReading()) {
								ThrowReplyTimeout();
							}
						}
						isLostConnect = false;
						break;
					}
					if (!SrvReadRecords(dataPacketSize, out eof,
						out records)) {
						isGetLast = true;
						Sleep(errorSleepTime);
						if (lostConnectCount > maxNumReconnect) {
							ThrowReplyTimeout();
						}
						++lostConnectCount;
						continue;
					}
					if (eof) {
						if (!SrvFinishReading()) {
							ThrowReplyTimeout();
						}
					}
					isLostConnect = false;
					break;
				} catch (SocketException) {
					Log.Write(CultureStrings.ConnectionBroken,
						Log.MessageType.Debug,
						MPLogInfoHolder.GetLogInfo(WrnCommon));
					isLostConnect = true;
					isGetLast = true;
					Sleep(errorSleepTime);
					if (lostConnectCount > maxNumReconnect) {
						throw new AbortException();
					}
					++lostConnectCount;
					continue;
				}
			} // while
			// Only a successful read or get-last breaks the loop, so records holds the table
			// returned by EndInvoke.
			return records;
		} // ReceiveRecordsFromServer

		/// <summary>
		/// Runs a parameterized update that sets the UpdateNum of the named DataSyncDirs row,
		/// outside any explicit transaction.
		/// </summary>
		private void SetSyncUpdateNum(string dirName, int updateNum) {
			IMPDbCommandExecuter mdb = (IMPDbCommandExecuter)localDataBase;
			string query = string.Format("update {1} set {2}={0}{2} where {3}={0}{3}",
				QueryParam.ParamsPref, SyncConst.DataSyncDirs.TableName,
				SyncConst.DataSyncDirs.UpdateNum,
				SyncConst.DataSyncDirs.DirName);
			QueryParamCollection parameters = new QueryParamCollection();
			parameters.Add(new QueryParam(SyncConst.DataSyncDirs.TableName,
				SyncConst.DataSyncDirs.UpdateNum,
				SyncConst.DataSyncDirs.UpdateNum, updateNum));
			parameters.Add(new QueryParam(SyncConst.DataSyncDirs.TableName,
				SyncConst.DataSyncDirs.DirName,
				SyncConst.DataSyncDirs.DirName, dirName));
			mdb.ExecuteNonQuery(new PrepQuery(query, parameters));
		} // SetSyncUpdateNum

		/// <summary>
		/// Reads the local directories with SyncDir 1 and the server's copy of the same list, which
		/// is fetched with one read of at most 1000 rows. It returns a map from directory name to
		/// local update number for every directory that is behind, and writes the remote number
		/// into the local row. Rows.Find on the remote table uses its primary key. A directory
		/// missing on the server, or a local number ahead of the remote one, throws
		/// DataSyncClientException.
		/// </summary>
		private Hashtable GetDirsForUpdate(out DataTable localDirs) {
			Hashtable hashDirs = new Hashtable();
			localDirs = localDataBase.GetDir(
				SyncConst.DataSyncDirs.TableName,
				SyncConst.DataSyncDirs.SyncDir + "=1",
				SyncConst.DataSyncDirs.SyncPriority, "", false);
			bool isEof;
			DataTable remoteDirs = null;
			if (!SrvOpenReadStream(SyncConst.DataSyncDirs.TableName,
				SyncConst.DataSyncDirs.SyncDir + "=1",
				SyncConst.DataSyncDirs.SyncPriority, salesArea, false,
				out remoteDirs)) {
				ThrowReplyTimeout();
			}
			if (!SrvReadRecords(1000, out isEof, out remoteDirs)) {
				ThrowReplyTimeout();
			}
			if (!SrvFinishReading()) {
				ThrowReplyTimeout();
			}

			foreach (DataRow localRow in localDirs.Rows) {
				string dirName = (string)localRow[SyncConst.DataSyncDirs.DirName];
				System.Collections.Hashtable ignoredFields = GetIgnoredFields(dirName);
				// Ignored directories never enter the result, so they are neither received nor
				// have their update number changed.
				if (IsDirToIgnore(dirName, ignoredFields)) continue;

				DataRow remoteRow = remoteDirs.Rows.Find(dirName);

				if (remoteRow == null)
					throw new DataSyncClientException(CultureStrings.DataSyncDirsAbsent + localRow[SyncConst.DataSyncDirs.DirName]);
				int remoteUpdateNum =
					Convert.ToInt32(remoteRow[SyncConst.DataSyncDirs.UpdateNum]);
				int localUpdateNum =
					Convert.ToInt32(localRow[SyncConst.DataSyncDirs.UpdateNum]);
				if (localUpdateNum > remoteUpdateNum) {
					throw new DataSyncClientException(
						string.Format(CultureStrings.ErrUpdateNum,
					localRow[SyncConst.DataSyncDirs.DirName]));
				}
				if (remoteUpdateNum > localUpdateNum) {
					hashDirs.Add(localRow[SyncConst.DataSyncDirs.DirName],
						localUpdateNum);
					localRow[SyncConst.DataSyncDirs.UpdateNum]
						= remoteUpdateNum;
				}
			} // foreach
			return hashDirs;
		} // GetDirsForUpdate

		// журналы активности клиентов не отмечаются в журнале обмена данных
		private static bool SkipLogTransferInfo(string dirName) {
			return string.Compare(SyncConst.ClientActivity.TableName, dirName, true) == 0
				|| string.Compare(SyncConst.ClntSyncActivity.TableName, dirName, true) == 0
				|| string.Compare(SyncConst.ClntListActivity.TableName, dirName, true) == 0;
		} // SkipLogTransferInfo

		/// <summary>
		/// Beyond the BackAccountTrans rule, a directory is ignored when sales area management is
		/// on and any primary key column of its local schema appears in ignoredFields, matched
		/// case-insensitively. For example, if ignoredFields holds "X" and the key includes a
		/// column "x", the directory is ignored.
		/// </summary>
		private bool IsDirToIgnore(string dirName, Hashtable ignoredFields) {
			// Если объектом выступает данный компонент (Система сопровождения
			// магазинов (ССМ) или Система управления кассовой очередью
			// (Каскад-Твис), то игнорируем записи из таблицы backaccount_trans
			// (скидки)
			if (systemType != SystemType.TwistService
				&& string.Compare(dirName,
				SyncConst.BackAccountTrans.TableName,
				true) == 0) {
				return true;
			}

			if (ignoredFields == null || ignoredFields.Count == 0 || !useSAreaMgr) {
				return false;
			}

			DataTable schema = localDataBase.GetDirSchema(dirName);
			foreach (DataColumn pkColumn in schema.PrimaryKey) {
				foreach (DictionaryEntry en in ignoredFields) {
					if (String.Compare(pkColumn.ColumnName, (string)en.Key, true) == 0) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Sends the client description and registers only if the server reports sync as running;
		/// otherwise isRegister stays false and Execute ends the cycle as failed.
		/// licNumConnectionsChanged is cleared before the call, so a PostCommand that arrives
		/// during registration triggers another one.
		/// </summary>
		private void RegisterClient() {
			try {
				OnInfoChanged(CultureStrings.Registration);
				isRegister = false;
				licNumConnectionsChanged = false;
				Hashtable clientInfo = new Hashtable();
				clientInfo.Add(SyncConst.ClientInfo.SystemName, systemName);
				clientInfo.Add(SyncConst.ClientInfo.HostName,
					System.Environment.MachineName);
				clientInfo.Add(SyncConst.ClientInfo.SalesArea,
					primarySalesArea);
				clientInfo.Add(SyncConst.ClientInfo.SalesAreaRequest,
					salesArea);
				clientInfo.Add(SyncConst.ClientInfo.SystemType,
					systemType.ToString());
				clientInfo.Add(SyncConst.ClientInfo.LicNumConnections,
					licNumConnections);
				clientInfo.Add(SyncConst.ClientInfo.IsSmallEditionMode,
					isSmallEditionMode.ToString());
				bool isSyncRun = false;
				if (!SrvIsSyncRun(out isSyncRun)) {
					ThrowReplyTimeout();
				}
				if (isSyncRun) {
					if (!SrvRegClient(systemId, clientInfo)) {
						ThrowReplyTimeout();
					}
					isRegister = true;
					if (systemType == SystemType.PrivateArea) {
						OnLicUpdated(
							new QuaneRen.MP2003.SyncService.DataPump.LicUpdatedEventArgs(QuaneRen.MP2003.SyncService.DataPump.LicUpdatedEventArgs.UpdateType.LicNumConnIsBeingChanged));
					}
				}
			} catch (MPSyncException err) {
				Log.Write(err, this);
				isRegister = false;
				throw;
			}
		}

		/// <summary>
		/// Registers a TCP client channel under a fixed name the first time; later calls find the
		/// channel already registered and do nothing, so the sink provider of the first call stays
		/// in effect.
		/// </summary>
		private void RegisterChannel() {
			string channelName = "4486C82E-B97D-45d5-AF71-96EA32AF6119";
			IChannel channel = ChannelServices.GetChannel(channelName);
			if (channel == null) {
				TcpClientChannel tcpChannel = new TcpClientChannel(channelName,
					sinkProvider);
				ChannelServices.RegisterChannel(tcpChannel, false);
			}
		}

		/// <summary>
		/// Sets isTerminated and waits without a timeout for Execute to end; the polling loops
		/// notice within tens of milliseconds, but a blocking local database call delays it. The
		/// finally block runs even when the thread was not running: it opens and then releases a
		/// local connection, which makes UpdateLicLocalDbInfo write the stopped state, and it
		/// swallows any exception.
		/// </summary>
		public void Stop() {
			try {
				if (thread == null || !thread.IsAlive) return;
				OnInfoChanged(CultureStrings.SyncStopping);
				if (thread != null && thread.IsAlive) {
					isTerminated = true;
					thread.Join();
					thread = null;
				}
				OnInfoChanged(CultureStrings.SyncStopped);
			} finally {
				try {
					// clear local con
					RequestLocalConnection();
					ReleaseLocalConnection();
				} catch {
				}
			}
		} // Stop

		/// <summary>
		/// Throws if the thread is still alive. It creates a new Thread when there is none or the
		/// old one has stopped, and otherwise reuses an unstarted one. The thread is a background
		/// thread, so process exit does not wait for it.
		/// </summary>
		public void Run() {
			OnInfoChanged(CultureStrings.SyncStarting);
			if (thread != null && thread.IsAlive) {
				string logString = CultureStrings.ClientAlreadyRunning;
				Log.Write(logString, Log.MessageType.Debug,
					MPLogInfoHolder.GetLogInfo(WrnCommon));
				throw new DataSyncClientException(logString);
			}
			if (thread == null
				|| (thread.ThreadState & ThreadState.Stopped) != 0) {
				thread = new Thread(Execute);
			}
			if (thread != null && !thread.IsAlive) {
				thread.IsBackground = true;
				isTerminated = false;
				thread.Priority = threadPriority;
				thread.Start();
			}
			OnInfoChanged(CultureStrings.SyncStarted);
		}

		/// <summary>
		/// Applies only to SmallOffice. Values come from the local DataSyncConfig table, which Ping
		/// has just refreshed from the server, so Execute calls this after Ping. Each value must be
		/// a string holding an integer; otherwise int.Parse throws and the cycle ends in the
		/// general error handler.
		/// </summary>
		private void LoadSettings() {
			if (roleType != RoleType.SmallOffice) return;
			localReadStream.FinishReading();
			localWriteStream.FinishWriting();
			DataTable settingsTable =
				localDataBase.GetDir(SyncConst.DataSyncConfig.TableName);
			if (settingsTable != null) {
				DataRow row =
				settingsTable.Rows.Find(SyncConst.DataSyncConfig.TimeDelta);
				if (row != null
					&& !(row[SyncConst.DataSyncConfig.Value] is DBNull))
					timeDelta =
						int.Parse((string)row[SyncConst.DataSyncConfig.Value]);

				row = settingsTable.Rows.Find(SyncConst.DataSyncConfig.PingTime);
				if (row != null
					&& !(row[SyncConst.DataSyncConfig.Value] is DBNull))
					pingTime =
						int.Parse((string)row[SyncConst.DataSyncConfig.Value]);

				row = settingsTable.Rows.Find(SyncConst.DataSyncConfig.DataQuant);
				if (row != null
					&& !(row[SyncConst.DataSyncConfig.Value] is DBNull))
					packetSize =
						int.Parse((string)row[SyncConst.DataSyncConfig.Value]);

				// The fallback is packetSize, which may just have been updated above.
				row = settingsTable.Rows.Find(SyncConst.DataSyncConfig.DataQuantBinary);
				binaryPacketSize = LoadBinaryPacketSize(row, packetSize);

				row = settingsTable.Rows.Find(SyncConst.DataSyncConfig.
					ReplyTimeout);
				if (row != null
					&& !(row[SyncConst.DataSyncConfig.Value] is DBNull))
					replyTimeout =
						int.Parse((string)row[SyncConst.DataSyncConfig.Value]);

				row = settingsTable.Rows.Find(SyncConst.DataSyncConfig.
					ErrorBlockingTime);
				if (row != null
					&& !(row[SyncConst.DataSyncConfig.Value] is DBNull))
					errorSleepTime =
						int.Parse((string)row[SyncConst.DataSyncConfig.Value]);
			}
		} // LoadSetting

		/// <summary>
		/// Unlike the Hashtable overload, this one accepts only string values; a boxed int here
		/// falls back to defaultSize.
		/// </summary>
		private int LoadBinaryPacketSize(DataRow row, int defaultSize) {
			if (row != null) {
				object value = row[SyncConst.DataSyncConfig.Value];
				if (!(value is DBNull)) {
					string sVal = value as string;
					int size;
					if (sVal != null && Int32.TryParse(sVal, out size) && size > 0) {
						return size;
					}
				}
			}
			return defaultSize;
		}
		
		// transfer info about client state to server
		private void Ping() {
			OnInfoChanged(CultureStrings.PingStarted);
			Hashtable clientInfo = new Hashtable();
			DataTable clientInfoTable =
				localDataBase.GetDir(SyncConst.ClientInfo.TableName);
			clientInfo.Add(SyncConst.ClientInfo.HostName,
				System.Environment.MachineName);
			clientInfo.Add(SyncConst.ClientInfo.SalesArea,
				primarySalesArea);
			clientInfo.Add(SyncConst.ClientInfo.SystemName, systemName);
			clientInfo.Add(SyncConst.ClientInfo.PingTime, pingTime.ToString());
			SetPingInfo(clientInfoTable, clientInfo,
				SyncConst.ClientInfo.CashierId);
			SetPingInfo(clientInfoTable, clientInfo,
				SyncConst.ClientInfo.CashierName);
			SetPingInfo(clientInfoTable, clientInfo,
				SyncConst.ClientInfo.FreeDiskSpace);
			SetPingInfo(clientInfoTable, clientInfo,
				SyncConst.ClientInfo.Locked);
			SetPingInfo(clientInfoTable, clientInfo,
				SyncConst.ClientInfo.StatusText);
			SetPingInfo(clientInfoTable, clientInfo,
				SyncConst.ClientInfo.WaitUpdates);

			Hashtable serverInfo = null;
			if (!SrvPing(clientInfo, out serverInfo)) {
				ThrowReplyTimeout();
			}
			// The server time arrives as a tick count in a string. With timeDelta 60000, a
			// difference of 90000 ms sets the system clock, while 30000 ms leaves it unchanged.
			DateTime serverUtcTime =
				new DateTime(Int64.Parse(
				(string)serverInfo[SyncConst.ClientInfo.ServerUtcTime]));
			double msec = (serverUtcTime - DateTime.UtcNow).TotalMilliseconds;
			if (Math.Abs(msec) > timeDelta) {
				LocalTime localTime = new LocalTime();
				localTime.SetUtcTime(serverUtcTime);
			}
			// The table is rebuilt with only these keys before UpdateDir, so its contents reflect
			// this reply alone.
			clientInfoTable.Rows.Clear();
			clientInfoTable.Rows.Add(new object[]{SyncConst.ClientInfo.Locked,
		    serverInfo[SyncConst.ClientInfo.Locked]});
			clientInfoTable.Rows.Add(new object[]{SyncConst.ClientInfo.WaitUpdates,
		    serverInfo[SyncConst.ClientInfo.WaitUpdates]});
			// The server value must be null or a DateTime for this cast; a missing expiry date is
			// stored as DBNull.
			DateTime? licExpiredDate =
				(DateTime?)serverInfo[SyncConst.ClientInfo.LicExpiredDate];
			if (!licExpiredDate.HasValue) {
				clientInfoTable.Rows.Add(new object[]{
					SyncConst.ClientInfo.LicExpiredDate, DBNull.Value});
			} else {
				clientInfoTable.Rows.Add(new object[]{
					SyncConst.ClientInfo.LicExpiredDate,
					DateTimeHelper.ToLogDate(licExpiredDate.Value)});
			}

			localDataBase.UpdateDir(clientInfoTable);
			if (roleType == RoleType.SmallOffice) {
				clientInfoTable = localDataBase.GetDir(SyncConst.DataSyncConfig.TableName);
				clientInfoTable.Rows.Clear();
				clientInfoTable.Rows.Add(new object[]{
					SyncConst.DataSyncConfig.PingTime,
					serverInfo[SyncConst.DataSyncConfig.PingTime]});
				clientInfoTable.Rows.Add(new object[]{
					SyncConst.DataSyncConfig.DataQuant,
					serverInfo[SyncConst.DataSyncConfig.DataQuant]});
				clientInfoTable.Rows.Add(new object[]{
					SyncConst.DataSyncConfig.ReplyTimeout,
					serverInfo[SyncConst.DataSyncConfig.ReplyTimeout]});
				clientInfoTable.Rows.Add(new object[]{
					SyncConst.DataSyncConfig.ErrorBlockingTime,
					serverInfo[SyncConst.DataSyncConfig.ErrorBlockingTime]});
				localDataBase.UpdateDir(clientInfoTable);
			}
			// A local lock setting of true blocks the direction whatever the server says;
			// otherwise the server's "1" or "True" blocks it.
			Server2ClientBlocked = (isSyncLockNewData.HasValue && isSyncLockNewData.Value)
				|| StringToBool((string)serverInfo[
				SyncConst.ClientInfo.Server2ClientBlocked]);
			Client2ServerBlocked = (isSyncLockRealisation.HasValue && isSyncLockRealisation.Value) ||
			    StringToBool((string) serverInfo[SyncConst.ClientInfo.Client2ServerBlocked]);
			// The key is optional; when present, only the TwistService entry is reported, carrying
			// the station's license state.
			if (serverInfo.ContainsKey(SyncConst.ClientInfo.IsProcessingLicensed)) {
				bool isStationLicensed = StringToBool((string)
											serverInfo[SyncConst.ClientInfo.IsProcessingLicensed]);
				List<KeyValuePair<int, bool>> licInfoList = new List<KeyValuePair<int, bool>>();
				licInfoList.Add(new KeyValuePair<int, bool>((int)SystemType.TwistService, isStationLicensed));
				OnLicUpdated(licInfoList);
			}
		} // Ping

		// оповещаем локальную либу об актуальности лицензии
		private void UpdateLicLocalDbInfo() {
			if (systemType == SystemType.Client ||
				systemType == SystemType.PrivateArea) {
				// только для локальной и внутренней пары даналогов
				if (isSyncLockNewData.HasValue && isSyncLockNewData.Value) {
					try {
						bool isValidCdLic = false;
						if ((IsRunning && IsOnline)) {
							isValidCdLic = true;
						}

						string filter = string.Format("{0}='{1}'",
							SyncConst.ClientInfo.Key,
							SyncConst.ClientInfo.IsValidCdLic);
						Hashtable newValue = new Hashtable();
						newValue[SyncConst.ClientInfo.Value] = isValidCdLic
							? "1" : "0";
						localDataBase.ModifyDir(
							SyncConst.ClientInfo.TableName,
							newValue, filter);
					} catch (Exception err) {
						Log.Write(err, this);
					}
				}
			}				
		}

		/// <summary>
		/// Synchronized takes a lock on this instance for each call. Commands are dropped with a
		/// warning when the thread is not running. A new sendOnlySales value is seen at the next
		/// packet check, and a changed license dictionary sets the flag that makes Execute register
		/// again next cycle.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void PostCommand(Hashtable cmdParam) {
			if (!IsRunning) {
				string logString = CultureStrings.ErrPostCommand;
				Log.Write(logString,
					Log.MessageType.Debug,
					MPLogInfoHolder.GetLogInfo(WrnCommon));
				return;
			}
			if (cmdParam.ContainsKey(SyncCommands.SendOnlySales)) {
				sendOnlySales =
					Convert.ToBoolean(cmdParam[SyncCommands.SendOnlySales]);
			}
			if (cmdParam.ContainsKey(SyncCommands.LicNumConnections)) {
				Dictionary<int, int> incomingStations =
					(Dictionary<int, int>)cmdParam[SyncCommands.LicNumConnections];
				if (HasChangedLicEntry(licNumConnections, incomingStations)) {
					licNumConnections = incomingStations;
					licNumConnectionsChanged = true;
				}
			}
		}

		public QuaneRen.MP2003.Globals.RoleType GetRoleType() {
			return roleType;
		}

		/// <summary>
		/// Equal sizes plus every old key present with the same count means no change. For example,
		/// {10:2} against {10:3} returns true, and {10:2} against {11:2} returns true.
		/// </summary>
		private static bool HasChangedLicEntry(
			Dictionary<int, int> prevStations,
			Dictionary<int, int> stations) {
			if (prevStations.Count != stations.Count) {
				return true;
			}
			foreach (int sysType in prevStations.Keys) {
				if (!stations.ContainsKey(sysType)) {
					return true;
				}
				int oldNum = prevStations[sysType];
				int newNum = stations[sysType];
				if (oldNum != newNum) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Every role other than SmallOffice is reported as BigOffice.
		/// </summary>
		private RoleType GetConnectionRoleType() {
			if (roleType == RoleType.SmallOffice) return roleType;
			return RoleType.BigOffice;
		} // GetConnectionRoleType

		/// <summary>
		/// Releases any current connection first, so only one local connection is ever held; the
		/// two stream fields are casts of the same new object.
		/// </summary>
		private void RequestLocalConnection() {
			ReleaseLocalConnection();
			localDataBase = new MPBaseMediator();
			localDataBase.Open(null, false, false);
			localReadStream = (IMPDataBaseReadStream)localDataBase;
			localWriteStream = (IMPDataBaseWriteStream)localDataBase;
		} // RequestLocalConnection

		/// <summary>
		/// Can be called repeatedly; after it, all three local fields are null and the stream calls
		/// in the transfer methods would fail until RequestLocalConnection runs again.
		/// </summary>
		private void ReleaseLocalConnection() {
			if (localDataBase != null) {
				if (localDataBase.IsOpened()) {
					UpdateLicLocalDbInfo();
				}
				localDataBase.Close();
			}
			localDataBase = null;
			localReadStream = null;
			localWriteStream = null;
		} // ReleaseLocalConnection

		/// <summary>
		/// Main loop of the worker thread. Each pass resets the cycle flags, waits, requests
		/// permission, connects, registers, pings, starts a session, sends, receives and releases
		/// the local connection. The per-pass handlers decide which state survives an error.
		/// Leaving the loop through break sends a final unregistration without waiting, and the
		/// outer finally always releases the local connection.
		/// </summary>
		private void Execute() {
			try {
				bool firstCycle = true;
				isRegister = false;
				isOnline = false;
				while (true) {
					try {
						inCycle = false;
						inCycleRequest = false;
						inTransaction = false;
						if (isTerminated) break;
						if (isRegister && isOnline
							&& !SrvSetClientStatus(CultureStrings.WaitCycle)) {
							ThrowReplyTimeout();
						}
						OnInfoChanged(CultureStrings.WaitCycle);
						// No sleep before the first cycle, and none at all when scheduled.
						if (!firstCycle && !isScheduled) Sleep(pingTime);
						firstCycle = false;
						SetError(null);

						if (isTerminated) break;

						bool needWait = true;
						inCycleRequest = true;
						OnInfoChanged(CultureStrings.WaitCyclePermission);
						DateTime? lastPingTime = null;
						RequestLocalConnection();
						// A subscriber sets Cancel to keep the thread waiting. While waiting and
						// registered, it pings at most once per pingTime so the server keeps
						// receiving client state, and it checks again every second.
						while (needWait) {
							// Returning here skips the unregistration after the loop, but the
							// outer finally still releases the local connection.
							if (isTerminated) return;
							OnStartCycleRequest(out needWait);
							if (needWait) {
								if (isRegister
									&& (!lastPingTime.HasValue
									|| (DateTime.Now - lastPingTime.Value)
									.TotalMilliseconds >= pingTime)) {
									Ping(); // for waitUpdates work
									lastPingTime = DateTime.Now;
								}
								Sleep(1000);
							}
						}

						inCycle = true;
						inCycleRequest = false;
						OnInfoChanged(CultureStrings.CyclePermitted);

						if (!isOnline) {
							ConnectToServer();
						}
						// If the connection attempt leaves isOnline false, the cycle ends as
						// failed and the loop waits for the next one.
						if (!isOnline) {
							OnEndCycle(false);
							continue;
						}

						bool isSyncRun = false;
						// A timeout or a server that is not running ends the cycle without an
						// exception, so no error handler resets state.
						if (!SrvIsSyncRun(out isSyncRun) || !isSyncRun) {
							OnEndCycle(false);
							continue;
						}

						if (isTerminated) break;
						if (!isRegister || licNumConnectionsChanged) {
							RegisterClient();
						}
						if (!isRegister) {
							OnEndCycle(false);
							continue;
						}
						Ping();
						LoadSettings(); // after ping (TimeDelta)
						if (isTerminated) break;
						// The session status is confirmed back to the server before it is
						// examined; anything other than Ready ends the cycle, and Abort also
						// forces re-registration.
						if (!SrvStartSession(out syncStatus)) {
							ThrowReplyTimeout();
						}
						if (!SrvConfirmStatus(syncStatus)) {
							ThrowReplyTimeout();
						}
						// server in session and waits commands
						if (syncStatus != MPSyncStatus.Ready) {
							if (syncStatus == MPSyncStatus.Abort) {
								isRegister = false;
							}
							ReleaseLocalConnection();
							OnEndCycle(false);
							continue;
						}
						if (isTerminated) break;
						// Sending always comes before receiving, and each direction is skipped
						// when the last Ping reported it blocked.
						if (!Client2ServerBlocked) {
							SendUpdateToServer();
						}
						if (isTerminated) break;
						if (!Server2ClientBlocked) {
							ReceiveUpdateFromServer();
						}

						lastSucceededTransTime =
							DateTime.Now.ToString("yyyyMMddHHmmss");
						SetError(null);
						ReleaseLocalConnection();
						if (cycleSrvDisconnect) {
							isRegister = false;
							SrvUnRegClient();
							isOnline = false;
						}
						OnEndCycle(true);
					} catch (System.Net.Sockets.SocketException err) {
						if (isRegister) {
							Log.Write(err, MPLogInfoHolder.GetLogInfo(WrnCommon));
						}
						OnInfoChanged(CultureStrings.Error);
						isOnline = false;
						isRegister = false;
						lastTransFailed = true;
						inTransaction = false;
						ReleaseLocalConnection();
						OnEndRecieveData(false);
						OnEndCycle(false);
						inCycle = false;
					} catch (System.Runtime.Remoting.RemotingException err) {
						Log.Write(err, MPLogInfoHolder.GetLogInfo(WrnCommon));
						OnInfoChanged(CultureStrings.Error);
						isOnline = false;
						isRegister = false;
						lastTransFailed = true;
						inTransaction = false;
						ReleaseLocalConnection();
						OnEndRecieveData(false);
						OnEndCycle(false);
						inCycle = false;
					} catch (AbortException err) {
						Log.Write(err, Log.MessageType.Debug, null);
						Log.Write(string.Format(CultureStrings.SyncAborted,
							syncStatus), Log.MessageType.Debug,
							MPLogInfoHolder.GetLogInfo(WrnCommon));
						OnInfoChanged(CultureStrings.Error);
						isRegister = false;
						lastTransFailed = true;
						inTransaction = false;
						ReleaseLocalConnection();
						OnEndRecieveData(false);
						OnEndCycle(false);
						inCycle = false;
						SendErrorStatus("");
					} catch (MPSyncBlockedException err) {
						Log.Write(err, MPLogInfoHolder.GetLogInfo(WrnCommon));
						OnInfoChanged(CultureStrings.SyncBlocked);
						lastTransFailed = true;
						inTransaction = false;
						ReleaseLocalConnection();
						OnEndRecieveData(false);
						OnEndCycle(false);
						inCycle = false;
					} catch (MPSyncException err) {
						Log.Write(err, MPLogInfoHolder.GetLogInfo(WrnCommon));
						OnInfoChanged(CultureStrings.Error);
						isRegister = false;
						lastTransFailed = true;
						inTransaction = false;
						ReleaseLocalConnection();
						OnEndRecieveData(false);
						OnEndCycle(false);
						inCycle = false;
						SendErrorStatus(err);
						Sleep(errorSleepTime);
					} catch (MPDbException err) {
						Log.Write(err, null);
						SetError(err);
						OnInfoChanged(CultureStrings.Error);
						isRegister = false;
						inTransaction = false;
						ReleaseLocalConnection();
						OnEndRecieveData(false);
						OnEndCycle(false);
						inCycle = false;
						SendErrorStatus(err);
						Sleep(errorSleepTime);
					} catch (Exception err) {
						Log.Write(err, null);
						SetError(err);
						OnInfoChanged(CultureStrings.Error);
						isOnline = false;
						isRegister = false;
						inTransaction = false;
						ReleaseLocalConnection();
						// если обращался, но не получил ответ из-за лицензии - лицензия не верна
						if (err is MPLicenseException && (systemType == SystemType.PrivateArea)) {
							OnLicUpdated(
								new QuaneRen.MP2003.SyncService.DataPump.LicUpdatedEventArgs(QuaneRen.MP2003.SyncService.DataPump.LicUpdatedEventArgs.UpdateType.ExceptionReceived));
						}
						OnEndRecieveData(false);
						OnEndCycle(false);
						inCycle = false;
						SendErrorStatus(err);
						Sleep(errorSleepTime);
					}
				} // while
				// mediator was connected to server and we exits from thread
				if (syncMediator != null && isOnline) {
					SrvUnRegClientNoWait();
				}
			} catch (Exception err) {
				SetError(err);
				isOnline = false;
				inTransaction = false;
				inCycle = false;
			} finally {
				inTransaction = false;
				inCycle = false;
				ReleaseLocalConnection();
			}
		} // Execute

		/// <summary>
		/// Polls every 50 ms so that Stop cuts a long wait short; it returns early on termination
		/// without throwing.
		/// </summary>
		private void Sleep(int time) {
			DateTime timeOut =
				DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, time);
			while (!isTerminated && DateTime.UtcNow < timeOut) {
				Thread.Sleep(50);
			}
		} // Sleep

		/// <summary>
		/// Best effort: a timeout result is not checked and any exception is swallowed, so the
		/// error handlers in Execute always run to completion.
		/// </summary>
		private void SendErrorStatus(Exception err) {
			try {
				SrvSetClientStatus(CultureStrings.Error2
					+ err.Message);
			} catch (Exception) {
				// do nothing
			}
		} // SendErrorStatus

		private void SendErrorStatus(string msg) {
			try {
				SrvSetClientStatus(msg);
			} catch (Exception) {
				// do nothing
			}
		}

		/// <summary>
		/// These three properties turn roleType into the log event codes used for errors, warnings
		/// and messages.
		/// </summary>
		private int ErrCommon {
			get {
				return LogEventCodes.ErrCommon(roleType);
			}
		}

		private int WrnCommon {
			get {
				return LogEventCodes.WrnCommon(roleType);
			}
		}

		private int MsgCommon {
			get {
				return LogEventCodes.MsgCommon(roleType);
			}
		}
		
		/// <summary>
		/// Returns an empty set unless this is a BigOffice with sales area management on. Otherwise
		/// it collects the distinct field names listed for this directory by active, non-deleted
		/// actions. The directory name's quotes are doubled for the SQL literal. The update number
		/// field is always left out, so it is never ignored. Only the keys of the returned table
		/// matter; every value is null.
		/// </summary>
		private System.Collections.Hashtable GetIgnoredFields(string dirName) {
			System.Collections.Hashtable ignoredFields = new System.Collections.Hashtable();
			if (roleType != RoleType.BigOffice || !useSAreaMgr) {
				return ignoredFields;
			}
			IMPDbCommandExecuter mdb = (IMPDbCommandExecuter)localDataBase;
			string query = String.Format(
				"select distinct {0} from {1} where {2}='{3}' and " +
				" {4} in (select {5} from {6} where {7}=1 and {8}=0) and " +
				"{8}=0",
				SyncConst.SAMgrActionFields.FieldName, 
				SyncConst.SAMgrActionFields.TableName,
				SyncConst.SAMgrActionFields.DirName, 
				dirName == null ? null : dirName.Replace("'", "''"),
				SyncConst.SAMgrActionFields.ActionID,
				SyncConst.SAMgrAction.ActionID,
				SyncConst.SAMgrAction.TableName, 
				SyncConst.SAMgrAction.IsActive,
				SyncConst.DelFlagField
			);
			DataTable t = mdb.GetDir(query);
			foreach (DataRow row in t.Rows) {
				string fieldName = Convert.ToString(row[SyncConst.SAMgrActionFields.FieldName]);
				if (String.Compare(fieldName, SyncConst.UpdateNumField, true) != 0) {
					ignoredFields[row[SyncConst.SAMgrActionFields.FieldName]] = null;
				}
			}
			return ignoredFields;
		}

		#region Functions related to server invocation
		/// <summary>
		/// Every Srv wrapper follows the same pattern: start the call, wait in SleepComplete, then
		/// call EndInvoke. On a timeout it returns false with the out values at their defaults and
		/// never calls EndInvoke for that call. A remote exception, including SocketException, is
		/// rethrown by EndInvoke and reaches the caller's retry loop.
		/// </summary>
		private bool SrvGetSyncStatus(out MPSyncStatus status) {
			IAsyncResult res = null;
			status = MPSyncStatus.Abort;
			res = srvGetSyncStatus.BeginInvoke(null, null);
			if (!SleepComplete(res)) return false;
			status = srvGetSyncStatus.EndInvoke(res);
			return true;
		}
		private bool SrvRegClient(string clientID,
			Hashtable clientInfo) {
			IAsyncResult res = null;
			res = srvRegClient.BeginInvoke(clientID, clientInfo,
				null, null);
			if (!SleepComplete(res)) return false;
			srvRegClient.EndInvoke(res);
			return true;
		}
		private bool SrvUnRegClient() {
			IAsyncResult res = null;
			res = srvUnRegClient.BeginInvoke(null, null);
			if (!SleepComplete(res)) return false;
			srvUnRegClient.EndInvoke(res);
			return true;
		}
		/// <summary>
		/// Starts the unregistration and returns at once; the result and any exception are never
		/// collected.
		/// </summary>
		private void SrvUnRegClientNoWait() {
			srvUnRegClient.BeginInvoke(null, null);
		}
		private bool SrvStartSession(out MPSyncStatus syncStatus) {
			IAsyncResult res = null;
			syncStatus = MPSyncStatus.Abort;
			res = srvStartSession.BeginInvoke(null, null);
			if (!SleepComplete(res)) return false;
			syncStatus = srvStartSession.EndInvoke(res);
			return true;
		}
		private bool SrvIsClientRegistered(string clientID,
			string sareaID, string clientHost, out bool isRegistered) {
			IAsyncResult res = null;
			isRegistered = false;
			res = srvIsClientRegistered.BeginInvoke(clientID, sareaID,
				clientHost, null, null);
			if (!SleepComplete(res)) return false;
			isRegistered = srvIsClientRegistered.EndInvoke(res);
			return true;
		}
		private bool SrvSetClientStatus(string statusText) {
			IAsyncResult res = null;
			res = srvSetClientStatus.BeginInvoke(statusText,
				null, null);
			if (!SleepComplete(res)) return false;
			srvSetClientStatus.EndInvoke(res);
			return true;
		}
		private bool SrvPing(Hashtable clientInfo,
			out Hashtable serverInfo) {
			IAsyncResult res = null;
			serverInfo = null;
			res = srvPing.BeginInvoke(clientInfo, null, null);
			if (!SleepComplete(res)) return false;
			serverInfo = srvPing.EndInvoke(res);
			return true;
		}
		private bool SrvConfirmStatus(MPSyncStatus statusToConfirm) {
			IAsyncResult res = null;
			res = srvConfirmStatus.BeginInvoke(statusToConfirm,
				null, null);
			if (!SleepComplete(res)) return false;
			srvConfirmStatus.EndInvoke(res);
			return true;
		}
		private bool SrvIsSyncRun(out bool isSyncRun) {
			IAsyncResult res = null;
			isSyncRun = false;
			res = srvIsSyncRun.BeginInvoke(null, null);
			if (!SleepComplete(res)) return false;
			isSyncRun = srvIsSyncRun.EndInvoke(res);
			return true;
		}
		private bool SrvOpenReadStream(string dirName, string condWhere,
			string condOrder, string saleAreaID, bool markRecordsAsRead,
			out DataTable tableSchema) {
			IAsyncResult res = null;
			tableSchema = null;
			res = srvOpenReadStream.BeginInvoke(dirName, condWhere,
				condOrder, saleAreaID,
				markRecordsAsRead, null, null);
			if (!SleepComplete(res)) return false;
			tableSchema = srvOpenReadStream.EndInvoke(res);
			return true;
		}
		private bool SrvFinishReading() {
			IAsyncResult res = null;
			res = srvFinishReading.BeginInvoke(null, null);
			if (!SleepComplete(res)) return false;
			srvFinishReading.EndInvoke(res);
			return true;
		}
		private bool SrvReadRecords(int maxRecCount, out bool isEof,
			out DataTable resTable) {
			IAsyncResult res = null;
			resTable = null;
			isEof = false;
			// The out value passed to BeginInvoke is not used; the real flag comes from EndInvoke.
			res = srvReadRecords.BeginInvoke(maxRecCount, out isEof, null, null);
			if (!SleepComplete(res)) return false;
			resTable = srvReadRecords.EndInvoke(out isEof, res);
			return true;
		}
		private bool SrvGetLastRecords(out bool isEof, out DataTable resTable) {
			IAsyncResult res = null;
			resTable = null;
			isEof = false;
			res = srvGetLastRecords.BeginInvoke(out isEof, null, null);
			if (!SleepComplete(res)) return false;
			resTable = srvGetLastRecords.EndInvoke(out isEof, res);
			return true;
		}
		private bool SrvOpenWriteStream(DataTable tableSchema) {
			IAsyncResult res = null;
			// Binary remoting format makes the serialized DataTable much smaller than the default
			// XML format; the writes below do the same.
			tableSchema.RemotingFormat = SerializationFormat.Binary;
			res = srvOpenWriteStream.BeginInvoke(tableSchema, null, null);
			if (!SleepComplete(res)) return false;
			srvOpenWriteStream.EndInvoke(res);
			return true;
		}
		private bool SrvFinishWriting() {
			IAsyncResult res = null;
			res = srvFinishWriting.BeginInvoke(null, null);
			if (!SleepComplete(res)) return false;
			srvFinishWriting.EndInvoke(res);
			return true;
		}
		private bool SrvWriteRecords(DataTable tableSource) {
			IAsyncResult res = null;
			tableSource.RemotingFormat = SerializationFormat.Binary;
			res = srvWriteRecords.BeginInvoke(tableSource, null, null);
			if (!SleepComplete(res)) return false;
			srvWriteRecords.EndInvoke(res);
			return true;
		}
		#endregion
		/// <summary>
		/// Polls every 10 ms until the call completes or replyTimeout passes; with 30000, a call
		/// still running after 30 seconds returns false. A Stop request during the wait throws
		/// AbortException instead.
		/// </summary>
		private bool SleepComplete(IAsyncResult asyncResult) {
			DateTime timeOut =
				DateTime.Now + new TimeSpan(0, 0, 0, 0, replyTimeout);
			while (!asyncResult.IsCompleted && DateTime.Now < timeOut) {
				if (isTerminated) {
					Log.Write(CultureStrings.SyncStopping,
						Log.MessageType.Debug, this);
					throw new AbortException();
				}
				Thread.Sleep(10);
			}
			return asyncResult.IsCompleted;
		} // SleepComplete

		/// <summary>
		/// Always throws, so callers can use it as the last statement of a failed check; Execute
		/// handles it like any other abort, keeping isOnline and clearing isRegister.
		/// </summary>
		private void ThrowReplyTimeout() {
			throw new AbortException(CultureStrings.ReplyTimeout);
		}
	} // DataSyncClientThread
} // namespace QuaneRen.MP2003.SyncService.DataSyncClient
