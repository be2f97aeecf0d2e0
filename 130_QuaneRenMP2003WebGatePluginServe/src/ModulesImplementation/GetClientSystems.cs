/*
 * Lists each distinct system id in the client activity table, sorted ascending, with no filtering
 * and no parameters read. The table is returned with the success code. GetClientDirectorySystems
 * reads a different table.
 */
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
	internal class GetClientSystems : BaseMonitorModule 
	{
		public GetClientSystems() : base(GetClientSystemsConstants.functionName, false)
		{}

		protected override DataSet ExecuteMonitorModule(ParameterSet parameterSet, IDbFacade dbFacade)
		{
			IDbCommand command = dbFacade.CreateCommand();
			command.CommandText = string.Format(
				"SELECT DISTINCT {1} FROM {0} ORDER BY {1}",
				SyncConst.ClientActivity.TableName,
				SyncConst.ClientActivity.SystemID);

			// Выбрали
			DataTable table = dbFacade.SelectSQL(command);

			// over
			return PrepareDataSet(GlobalConstants.successCode, table);
		}
	}
}
