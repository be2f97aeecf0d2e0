/*
 * Deletes RequestRegistry rows that were sent before a given time, as one prepared statement
 * framed by a single progress step.
 */
using System.Collections;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	/// <summary>
	/// Clears RequestRegistry table
	/// </summary>
	internal class RequestRegistryCleaner : CleanerBase
	{
		public RequestRegistryCleaner(RoleType role, IMPDataBase dataBase, ArrayList forceDelDirs, 
										IsTerminatedHandler isTerminatedHandler)
			: base( role, dataBase, forceDelDirs, isTerminatedHandler)
		{
			
		}

		public override void ClearRecords( string actualTime)
		{
			// When the database has no such table, the method returns before any progress is sent.
			if( !DataBase.HasDir( SyncConst.RequestRegistry.TableName))
				return;
			QueryParamCollection prms = new QueryParamCollection();
			IMPDbCommandExecuter executer = (IMPDbCommandExecuter)DataBase;
			// Unsent requests (IsSent equal to 0) are kept whatever their age, and so are rows
			// whose send time equals actualTime, since the comparison is strict.
			string query = string.Format("delete from {1} where {2}<{0}{2} and {3}!=0", 
											QueryParam.ParamsPref,
											SyncConst.RequestRegistry.TableName,
											SyncConst.RequestRegistry.RequestSendTime,
											SyncConst.RequestRegistry.IsSent);
			prms.Add( new QueryParam( SyncConst.RequestRegistry.TableName, 
				SyncConst.RequestRegistry.RequestSendTime, SyncConst.RequestRegistry.RequestSendTime, actualTime));

			// Progress is initialised for one step and advanced once after the delete.
			SendInitProgress( 1, 1);
			// execute

			ClearDir( new PrepQuery( query, prms), true);

			SendStepProgress();

		}
	}
}
