/*
 * Deletes old client activity records on a data server: after a role check, each of the two
 * activity tables goes through the inherited single-table routine, with EventTime as the column
 * compared against the given time.
 */
using System.Collections;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	/// <summary>
	/// Clears Server side tables (ClientActivity and ClntSyncActivity)
	/// </summary>
	internal class DataServerClientsActivityCleaner : TableCleaner
	{

		public DataServerClientsActivityCleaner(RoleType role, IMPDataBase dataBase, ArrayList forceDelDirs,
												IsTerminatedHandler isTerminatedHandler)
			: base( role, dataBase, forceDelDirs, isTerminatedHandler)
		{
			
		}

		public override void ClearRecords(string actualTime)
		{
			// Any other role returns at once and leaves both tables untouched.
			if( RoleType != RoleType.DataServer)
				return;

			// ClientActivity
			ClearRecords( actualTime, SyncConst.ClientActivity.TableName, 
				SyncConst.ClientActivity.EventTime);
			// ClientSyncActivity
			ClearRecords( actualTime, SyncConst.ClntSyncActivity.TableName, 
				SyncConst.ClntSyncActivity.EventTime);
			
		}

	}
}
