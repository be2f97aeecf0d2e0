/*
 * Clears CompanyBackRequest by passing the table, its RequestSendTime column and the cut-off time
 * to the base single-table ClearRecords, which does the deletion.
 */
using System.Collections;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	/// <summary>
	/// Clears CompanyBackRequest table: requests sent before actualTime and already synchronised
	/// </summary>
	internal class LocalCompanyRequestCleaner : TableCleaner
	{
		public LocalCompanyRequestCleaner(RoleType role, IMPDataBase dataBase, ArrayList forceDelDirs, 
										IsTerminatedHandler isTerminatedHandler)
			: base( role, dataBase, forceDelDirs, isTerminatedHandler)
		{
		}

		public override void ClearRecords(string actualTime)
		{
			// This overload takes the table, then the time column, then the time, which is a
			// different order from the two-table cleaner's overload.
			ClearRecords(SyncConst.CompanyBackRequest.TableName, SyncConst.CompanyBackRequest.RequestSendTime, actualTime);
		}
	}
}
