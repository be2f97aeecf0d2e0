/*
 * Lists all SAreaPrc rows for one PrcLevel ID and maps each with SAreaPrcMapper. PrcLevelGateway
 * calls it to fill a level's SAreaPrc list.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using System.Collections.Generic;
using System.Data;

namespace QuaneRen.MP2003.DbAccess
{
    public class SAreaPrcGateway : BaseDbGateway, ISAreaPrcGateway
    {
        private SAreaPrcDbExecutor sareaPrcDbExecutor;

        public SAreaPrcGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            sareaPrcDbExecutor = new SAreaPrcDbExecutor(contextManager, false);
        }

        public SAreaPrc[] Load(int prcLevelID)
        {
            // Rows keep the executor's order, and no rows gives an empty array, never null.
            var result = new List<SAreaPrc>();

            foreach (DataRow dbTableRow in sareaPrcDbExecutor.LoadByLevelID(prcLevelID).Rows)
                result.Add(SAreaPrcMapper.CreateFromRow(dbTableRow));

            return result.ToArray();
        }
    }
}
