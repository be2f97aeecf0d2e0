/*
 * Saves a SalesExt by mapping it to a DataTable with SalesExtMapper and passing that table to a
 * SalesExtDbExecutor. It has no load methods.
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
    public class SalesExtGateway : BaseDbGateway, ISalesExtGateway
    {
        private SalesExtDbExecutor salesExtDbExecutor;

        public SalesExtGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            salesExtDbExecutor = new SalesExtDbExecutor(contextManager, false);
        }

        public void Save(SalesExt salesExt)
        {
            // Handles one object per call; nothing is read back or returned.
            salesExtDbExecutor.Save(SalesExtMapper.CreateTable(salesExt));
        }
    }
}
