/*
 * Lists the service areas that have client activity: a query joins the client-activity table to
 * the area table and returns each distinct area ID and name, sorted by ID, wrapped with a success
 * code by PrepareDataSet.
 */
using System.Data;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
	internal class GetClientAreas: BaseMonitorModule
	{
		public GetClientAreas()
            : base( GetClientAreasConstants.getClientAreasFunctionName, false)
		{
		}

		protected override DataSet ExecuteMonitorModule(
															ParameterSet parameterSet,
															IDbFacade dbFacade
													   )
		{
            IDbCommand cmd = dbFacade.CreateCommand();

            // {0} is the area table and {3} the activity table; the inner join drops areas with no
            // activity rows, and DISTINCT keeps one row per area however many activity rows point
            // at it.
            cmd.CommandText = string.Format( "SELECT DISTINCT {0}.{1}, {0}.{2} FROM {3} INNER JOIN {0} ON {0}.{1} = {3}.{4} ORDER BY {0}.{1}",
                                                SyncConst.SArea.TableName,
                                                SyncConst.SArea.SAreaID,
                                                SyncConst.SArea.SAreaName,
                                                SyncConst.ClientActivity.TableName,
                                                SyncConst.ClientActivity.SAreaID
                                           );

            DataTable resultTable = dbFacade.SelectSQL(cmd);

            return PrepareDataSet( GlobalConstants.successCode, resultTable );
        }
	}
}
