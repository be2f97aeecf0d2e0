/*
 * Deletes DataSyncLog rows older than a given time in one prepared statement and reports a single
 * step of progress around it.
 */
using System.Collections;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	/// <summary>
	/// Clears DataSyncLog table
	/// </summary>
	internal class DataSyncLogCleaner : CleanerBase
	{

		public DataSyncLogCleaner(RoleType role, IMPDataBase dataBase, ArrayList forceDelDirs,
									IsTerminatedHandler isTerminatedHandler)
			: base( role, dataBase, forceDelDirs, isTerminatedHandler)
		{
		}
		
		public override void ClearRecords( string actualTime)
		{
			// When the database has no such table, the method returns before any progress is sent.
			if( !DataBase.HasDir( SyncConst.DataSyncLog.TableName))
				return;

			// The comparison is strict, so a row whose EventTime equals actualTime is kept; the
			// parameter is named after the column and carries actualTime as its value.
			string query = string.Format("delete from {1} where {2}<{0}{2}", 
				QueryParam.ParamsPref, 
				SyncConst.DataSyncLog.TableName,
				SyncConst.DataSyncLog.EventTime);
			QueryParamCollection prms = new QueryParamCollection();
            
			prms.Add( new QueryParam( SyncConst.DataSyncLog.TableName, 
				SyncConst.DataSyncLog.EventTime, SyncConst.DataSyncLog.EventTime, actualTime));
			SendInitProgress( 1, 1);
			// execute
			ClearDir( new PrepQuery( query, prms), true);
			SendStepProgress();

		}
	}
}
