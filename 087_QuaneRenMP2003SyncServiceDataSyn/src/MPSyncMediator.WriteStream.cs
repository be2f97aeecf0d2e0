/*
 * Accepts one batch of client records on the server. The batch is written through the base write
 * stream under the mediator's sync lock, and the running record count becomes the client's status.
 * Any failure is logged, counted as a direction error in activity statistics and rethrown to the
 * client.
 */
using System;
using System.Data;
using System.Collections;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.SyncService.DataSync
{
public partial class MPSyncMediator
{
#region IMPDataBaseWriteStream

	public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore)
	{
		return WriteRecords(tableSource, fieldsToIgnore, false);
	}

	public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore, bool proceedDelflag)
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
				int res = baseWS.WriteRecords(tableSource, fieldsToIgnore, proceedDelflag);
				// numRecords is not reset here, so after batches of 10 and 5 records the status
				// shows 15.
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
				// An MPSyncException passes without logging or error notification; other
				// exceptions are logged as critical and reported to the clients holder.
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

#endregion
}
}
