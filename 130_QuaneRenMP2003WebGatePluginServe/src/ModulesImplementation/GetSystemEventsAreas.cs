/*
 * Lists the id and name of each area referenced by a system log row whose deletion flag is 0,
 * sorted by area id. The inner join keeps only areas that have such log rows, and DISTINCT reduces
 * the many log rows per area to one row per id and name pair. GetSystemEvents applies the same
 * deletion condition to the same table.
 */
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
	internal class GetSystemEventsAreas : BaseMonitorModule 
	{
		public GetSystemEventsAreas() : base(GetSystemEventsAreasConstants.functionName, false)
		{}

		protected override DataSet ExecuteMonitorModule(ParameterSet parameterSet, IDbFacade dbFacade)
		{
			IDbCommand command = dbFacade.CreateCommand();
			command.CommandText = string.Format(
				"SELECT DISTINCT {0}.{1}, {0}.{2} " +
				" FROM {3} " +
				" INNER JOIN {0} ON {0}.{1} = {3}.{4} " +
				" WHERE {3}.{5} = 0 " +
				" ORDER BY {0}.{1}",
				SyncConst.SArea.TableName,
				SyncConst.SArea.SAreaID,
				SyncConst.SArea.SAreaName,
				SyncConst.SysLog.TableName,
				SyncConst.SysLog.SAreaID,
				SyncConst.DelFlagField);

			// Выбрали
			DataTable table = dbFacade.SelectSQL(command);

			// over
			return PrepareDataSet(GlobalConstants.successCode, table);
		}
	}
}
