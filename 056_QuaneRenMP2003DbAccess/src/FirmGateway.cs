/*
 * Loads a single Firm by ID through a FirmDbExecutor and maps the row with FirmMapper.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbAccess
{
    public class FirmGateway : BaseDbGateway, IFirmGateway
    {
        private FirmDbExecutor firmDbExecutor;

        public FirmGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            firmDbExecutor = new FirmDbExecutor(contextManager, false);
        }

        public Firm Load(int firmID)
        {
            // An empty table gives null, so callers must check for it. If several rows come back,
            // only the first is mapped.
            var table = firmDbExecutor.Load(firmID);
            
            if (table.Rows.Count == 0)
                return null;

            return FirmMapper.CreateFromRow(table.Rows[0]);
        }
    }
}
