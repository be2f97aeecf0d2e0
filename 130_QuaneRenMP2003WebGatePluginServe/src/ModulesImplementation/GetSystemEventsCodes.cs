/*
 * Lists the distinct event codes of system log rows whose deletion flag is 0, sorted ascending,
 * and reads no request parameters. GetSystemEvents applies the same deletion condition to this
 * table, and its eventCode filter compares against this same column.
 */
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
	internal class GetSystemEventsCodes : BaseMonitorModule 
	{
		public GetSystemEventsCodes() : base(GetSystemEventsCodesConstants.functionName, false)
		{}

		protected override DataSet ExecuteMonitorModule(ParameterSet parameterSet, IDbFacade dbFacade)
		{
			IDbCommand command = dbFacade.CreateCommand();
			command.CommandText = string.Format(
				"SELECT DISTINCT {1} FROM {0} WHERE {2} = 0 ORDER BY {1}",
				SyncConst.SysLog.TableName,
				SyncConst.SysLog.EventCode,
				SyncConst.DelFlagField);

			// Выбрали
			DataTable table = dbFacade.SelectSQL(command);

			// over
			return PrepareDataSet(GlobalConstants.successCode, table);
		}
	}
}
