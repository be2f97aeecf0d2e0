/*
 * Lists each distinct system id in the client directory sync activity table, sorted ascending, and
 * reads no request parameters. GetClientDirectoryEvents filters on this same table and column with
 * its system parameter. No deletion flag is checked, so every stored row counts.
 */
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
	internal class GetClientDirectorySystems : BaseMonitorModule 
	{
		public GetClientDirectorySystems() : base(GetClientDirectorySystemsConstants.functionName, false)
		{}

		protected override DataSet ExecuteMonitorModule(ParameterSet parameterSet, IDbFacade dbFacade)
		{
			IDbCommand command = dbFacade.CreateCommand();
			command.CommandText = string.Format(
				"SELECT DISTINCT {1} FROM {0} ORDER BY {1}",
				SyncConst.ClntSyncActivity.TableName,
				SyncConst.ClntSyncActivity.SystemID);

			// Выбрали
			DataTable table = dbFacade.SelectSQL(command);

			// over
			return PrepareDataSet(GlobalConstants.successCode, table);
		}
	}
}
