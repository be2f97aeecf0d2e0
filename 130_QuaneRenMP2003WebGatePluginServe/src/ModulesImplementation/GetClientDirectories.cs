/*
 * Returns the distinct directory names recorded in the client sync activity table, sorted by name,
 * as a result table under a success code.
 */
using System.Data;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
	internal class GetClientDirectories: BaseMonitorModule
	{
		public GetClientDirectories()
			: base( GetClientDirectoriesConstants.functionName, false)
		{
		}

		protected override DataSet ExecuteMonitorModule(
															ParameterSet parameterSet,
															IDbFacade dbFacade
													   )
		{
            IDbCommand cmd = dbFacade.CreateCommand();

            // Placeholders are numbered out of order: {0} is the table and {1} the directory
            // column, used in both SELECT and ORDER BY; the ParameterSet is not read, so every
            // call returns the same full list.
            cmd.CommandText = string.Format( "SELECT DISTINCT {1} FROM {0} ORDER BY {1}",
                                                SyncConst.ClntSyncActivity.TableName,
                                                SyncConst.ClntSyncActivity.DirName
                                           );

            DataTable resultTable = dbFacade.SelectSQL(cmd);

            return PrepareDataSet( GlobalConstants.successCode, resultTable );
		}
	}
}
