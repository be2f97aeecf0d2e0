/*
 * Removes ScaleActivity rows whose last-ping time is older than the given moment through the
 * single time-based delete inherited from TableCleaner, and does so only when running in the
 * Server or Master role.
 */
using System.Collections;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;


namespace QuaneRen.MP2003.DBManager.Cleaner
{
	// Чистит таблицу ScaleActivity

	internal class ScaleActivityCleaner : TableCleaner
	{
		public ScaleActivityCleaner(RoleType role, IMPDataBase dataBase
									, ArrayList forceDelDirs
									, IsTerminatedHandler isTerminatedHandler)
									: base(role, dataBase, forceDelDirs, isTerminatedHandler)
		{
		}

		public override void ClearRecords(string actualTime)
		{
			if (RoleType == RoleType.Server || RoleType == RoleType.Master)
			{
				ClearRecords(SyncConst.ScaleActivity.TableName, SyncConst.ScaleActivity.LastPingTime, actualTime);
			}
		}

	}
}
