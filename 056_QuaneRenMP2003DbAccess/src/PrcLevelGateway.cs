/*
 * Loads a PrcLevel together with its SAreaPrc list. The level row is mapped first, then
 * SAreaPrcGateway loads every SAreaPrc row for that level ID and they are placed on the level.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;

namespace QuaneRen.MP2003.DbAccess
{
    public class PrcLevelGateway : BaseDbGateway, IPrcLevelGateway
    {
        private PrcLevelDbExecutor prcLevelDbExecutor;
        private ISAreaPrcGateway sareaPrcGateway;

        public PrcLevelGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            prcLevelDbExecutor = new PrcLevelDbExecutor(contextManager, false);
            sareaPrcGateway = new SAreaPrcGateway(contextManager, permissionChecker);
        }

        public PrcLevel Load(int prcLevelID)
        {
            // No rows gives null, and the SAreaPrc lookup is skipped.
            var table = prcLevelDbExecutor.LoadByLevelID(prcLevelID);

            if (table.Rows.Count == 0)
                return null;

            var result = PrcLevelMapper.CreateFromRow(table.Rows[0]);
            // Uses the mapped PrcLevelID. A level with no SAreaPrc rows gets an empty array,
            // because SAreaPrcGateway.Load never returns null.
            result.ReplaceSAreaPrcList(sareaPrcGateway.Load(result.PrcLevelID));

            return result;
        }
    }
}
