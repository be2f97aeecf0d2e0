/*
 * Lists the service areas referenced by client sync activity, giving each distinct area ID and
 * name sorted by ID; the query has the same shape as the client-areas module but joins from the
 * sync activity table instead of the client activity table.
 */
using System.Data;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
	internal class GetClientDirectoryAreas: BaseMonitorModule
	{
		public GetClientDirectoryAreas()
            : base( GetClientDirectoryAreasConstants.functionName, false)
		{
		}

		protected override DataSet ExecuteMonitorModule(
															ParameterSet parameterSet,
															IDbFacade dbFacade
													   )
		{
            IDbCommand cmd = dbFacade.CreateCommand();

            // An area shows up once even if many sync rows use it; an area with no sync rows, or a
            // sync row whose area ID matches no area, is left out by the inner join.
            cmd.CommandText = string.Format( "SELECT DISTINCT {0}.{1}, {0}.{2} FROM {3} INNER JOIN {0} ON {0}.{1} = {3}.{4} ORDER BY {0}.{1}",
                                                SyncConst.SArea.TableName,
                                                SyncConst.SArea.SAreaID,
                                                SyncConst.SArea.SAreaName,
                                                SyncConst.ClntSyncActivity.TableName,
                                                SyncConst.ClntSyncActivity.SAreaID
                                           );

            DataTable resultTable = dbFacade.SelectSQL(cmd);

            return PrepareDataSet( GlobalConstants.successCode, resultTable );
		}
	}
}
