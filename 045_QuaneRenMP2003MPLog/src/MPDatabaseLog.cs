/*
 * Stores log entries that carry a DBLogData payload in database tables through one IMPDataBase
 * connection opened at construction. Write filters by level, reopens the connection if needed, and
 * sends the payload to a SaveInfo overload chosen by its LogType. System entries go to a data-sync
 * log, a system log or both, depending on event-code ranges. Activity entries are added as single
 * rows to directory tables.
 */
using System;
using System.Data;
using System.Reflection;

namespace QuaneRen.MP2003.MPLog
{
	using static QuaneRen.Globals.Log;
	using QuaneRen.MP2003.DataProviders;
	using QuaneRen.MP2003.Globals;
    using System.Runtime.CompilerServices;
	using QuaneRen.MP2003.SyncService.DataSync;

	public class MPDatabaseLog : QuaneRen.Globals.ILogWriter
	{
        static private readonly bool usePool = true;
		private IMPDataBase dataBase;

 		public MPDatabaseLog()
		{
			dataBase = new MPBaseMediator();
            // The connection is opened at once, so Write normally finds it open; Write reopens it
            // with the same arguments after Close.
            dataBase.Open(null, usePool, true);
		}


		[MethodImpl(MethodImplOptions.Synchronized)]
        public void Write(MessageType inputLogLevel,
			string methodName,
			string fileName,
			int lineNumber,
			string message,
			Assembly asmCalledFrom,
			object extInfo)
		{
			try
			{
				DBLogData logData = extInfo as DBLogData;
				// Because && binds tighter than ||, this returns when the payload is missing, when
				// the level is Info, or when the level is at or above Err and is not 100. For
				// example, a level below Err other than Info, with a DBLogData payload, is stored.
				if ( logData == null || 
					//debug messages for MPDebugger
					(inputLogLevel != (MessageType)100 && (int)inputLogLevel >= (int)MessageType.Err || inputLogLevel == MessageType.Info))
					return;

				lock(dataBase)
				{
                    if (!dataBase.IsOpened())
                    {
                        dataBase.Open(null, usePool, true);
                    }
					// LogType values not listed here save nothing. Each case casts LogData with
					// as, so a payload of the wrong type becomes null and the overload returns
					// early.
					switch (logData.LogType)
					{
						case DBLogType.System:
						{
							SaveInfo(logData.LogData as MPLogInfo, message);
							break;
						}
						case DBLogType.ClientActivity:
						{
							SaveInfo(logData.LogData as ClientActivityInfo);
							break;
						}
						case DBLogType.ClntSyncActivity:
						{
							SaveInfo(logData.LogData as ClntSyncActivityInfo);
							break;
						} 
					}	
				}
			}
			catch(Exception)
			{
				//Error in logger - nothing to do
			}
		}

		public void Close()
		{
			lock(dataBase)
			{
				if (dataBase != null)
					dataBase.Close();
			}
		}

		public void SplitLog()
		{

		}

		private bool IsSyncErr(int eventCode)
		{
			// Both bounds are inclusive and compare the raw int code with MPLogEvents values;
			// IsSyncWarning and IsSyncMsg check their own two bands the same way.
			if (eventCode >= (int)MPLogEvents.Err_0500_Receive_File_Absent && eventCode <= (int)MPLogEvents.Err_0599_Unknown_DataSync_Error)
				return true;
			if (eventCode >= (int)MPLogEvents.Err_0900_File_Send_Fatal_Error && eventCode <= (int)MPLogEvents.Err_1099_File_Receive_Fatal_Error)
				return true;
			return false;
		}

		private bool IsSyncWarning(int eventCode)
		{
			if (eventCode >= (int)MPLogEvents.Warn_0600_DataBase_File_Creation && eventCode <= (int)MPLogEvents.Warn_0699_DataBase_File_Empty)
				return true;
			if (eventCode >= (int)MPLogEvents.Warn_1100_File_Receive_Critical_Error && eventCode <= (int)MPLogEvents.Warn_1299_Incomplete_Data_Exchange)
				return true;
			return false;
		}

		private bool IsSyncMsg(int eventCode)
		{
			if (eventCode >= (int)MPLogEvents.Log_0300_DataBase_File_Creation && eventCode <= (int)MPLogEvents.Log_0499_Unknown_Received_File)
				return true;
			if (eventCode >= (int)MPLogEvents.Log_0700_File_Send_Error && eventCode <= (int)MPLogEvents.Log_0899_Client_Update_Time)
				return true;
			return false;
		}

		/// <summary>
		/// Save info to log storage
		/// </summary>
		/// <param name="logInfo">Log information</param>
		private void SaveInfo(MPLogInfo logInfo, string message)
		{
			if (logInfo == null)
				return;
			// Write already holds this lock on the same thread; Monitor locks are reentrant, so
			// this nested lock does not block.
			lock(dataBase)
			{
				if ((int)logInfo.SysType == (int)SystemType.Terminal)
				{
					// Example: a Terminal entry with a code between Warn_0600 and Warn_0699 goes
					// to the data-sync log and then to the system log, while a code between
					// Log_0300 and Log_0499 goes to the data-sync log only.
					if (IsSyncMsg(logInfo.EventCode) || IsSyncErr(logInfo.EventCode) || IsSyncWarning(logInfo.EventCode))
					{
						dataBase.SaveToDataSyncLog(logInfo.SystemID, logInfo.EventCode, message);
						if (IsSyncErr(logInfo.EventCode) || IsSyncWarning(logInfo.EventCode))
							//syslog messages
							dataBase.SaveToSysLog(logInfo.SystemID, logInfo.SAreaID, logInfo.CashierID, logInfo.EventCode, message);
					}
					else
						//syslog messages
						dataBase.SaveToSysLog(logInfo.SystemID, logInfo.SAreaID, logInfo.CashierID, logInfo.EventCode, message);
				}
				else 
					//syslog messages
					dataBase.SaveToSysLog(logInfo.SystemID, logInfo.SAreaID, logInfo.CashierID, logInfo.EventCode, message);
			}
		}

		private void SaveInfo(ClientActivityInfo logInfo)
		{
			if (logInfo == null)
				return;
			lock(dataBase)
			{
				// The schema table serves as an empty container: one row is filled, added and sent
				// back through UpdateDir, with the update-number field set to 0.
				DataTable table = dataBase.GetDirSchema(SyncConst.ClientActivity.TableName);
				DataRow row = table.NewRow();
				row[SyncConst.ClientActivity.EventCode] = logInfo.EventCode;
				row[SyncConst.ClientActivity.EventTime] = QuaneRen.Globals.DateTimeHelper.ToLogDate(logInfo.EventTime);
				row[SyncConst.ClientActivity.SAreaID] = logInfo.SareaID;
				row[SyncConst.ClientActivity.SystemID] = logInfo.SystemID;
				row[SyncConst.UpdateNumField] = 0;
				table.Rows.Add(row);
				dataBase.UpdateDir(table);
			}
		}

		private void SaveInfo(ClntSyncActivityInfo logInfo)
		{
			if (logInfo == null)
				return;
			lock(dataBase)
			{
				// Same steps as the ClientActivity overload, plus the Direction and DirName
				// columns.
				DataTable table = dataBase.GetDirSchema(SyncConst.ClntSyncActivity.TableName);
				DataRow row = table.NewRow();
				row[SyncConst.ClntSyncActivity.EventCode] = logInfo.EventCode;
				row[SyncConst.ClntSyncActivity.EventTime] = QuaneRen.Globals.DateTimeHelper.ToLogDate(logInfo.EventTime);
				row[SyncConst.ClntSyncActivity.SAreaID] = logInfo.SareaID;
				row[SyncConst.ClntSyncActivity.SystemID] = logInfo.SystemID;

				row[SyncConst.ClntSyncActivity.Direction] = logInfo.Direction;
				row[SyncConst.ClntSyncActivity.DirName] = logInfo.DirName;
				row[SyncConst.UpdateNumField] = 0;
				table.Rows.Add(row);
				dataBase.UpdateDir(table);
			}
		}
	}
}
