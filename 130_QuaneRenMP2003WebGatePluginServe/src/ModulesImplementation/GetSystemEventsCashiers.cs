/*
 * Lists the id and name of each cashier referenced by a system log row whose deletion flag is 0,
 * sorted by cashier id. The inner join keeps only cashiers that have such rows, and DISTINCT
 * collapses repeats. GetSystemEvents compares its cashier parameter against the cashier id column
 * of this same log table.
 */
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
	internal class GetSystemEventsCashiers : BaseMonitorModule 
	{
		public GetSystemEventsCashiers() : base(GetSystemEventsCashiersConstants.functionName, false)
		{}

		protected override DataSet ExecuteMonitorModule(ParameterSet parameterSet, IDbFacade dbFacade)
		{
			IDbCommand command = dbFacade.CreateCommand();
			command.CommandText = string.Format(
				"SELECT DISTINCT {0}.{1}, {0}.{2} " +
				" FROM {3} " +
				" INNER JOIN {0} ON {0}.{1} = {3}.{4} " +
				" WHERE {3}.{5} = 0 " +
				" ORDER BY {0}.{1} ",
				SyncConst.Cashier.TableName,
				SyncConst.Cashier.CashierID,
				SyncConst.Cashier.CashierName,
				SyncConst.SysLog.TableName,
				SyncConst.SysLog.CashierID,
				SyncConst.DelFlagField);

			// Выбрали
			DataTable table = dbFacade.SelectSQL(command);

			// over
			return PrepareDataSet(GlobalConstants.successCode, table);
		}
	}
}
