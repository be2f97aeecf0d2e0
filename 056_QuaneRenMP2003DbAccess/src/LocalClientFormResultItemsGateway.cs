/*
 * Saves one ClientFormResultItems object by turning it into a DataTable with
 * LocalClientFormResultItemsMapper and passing that table to a
 * LocalClientFormResultItemsDbExecutor. LocalClientFormResultGateway calls it once per item after
 * saving the parent result.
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
    public class LocalClientFormResultItemsGateway : BaseDbGateway, ILocalClientFormResultItemsGateway
    {
        private LocalClientFormResultItemsDbExecutor clientFormResultItemsDbExecutor;

        public LocalClientFormResultItemsGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            clientFormResultItemsDbExecutor = new LocalClientFormResultItemsDbExecutor(contextManager, false);
        }

        public void Save(ClientFormResultItems clientFormResultItems)
        {
            // Nothing is read back, and the executor receives the mapped table as is.
            clientFormResultItemsDbExecutor.Save(LocalClientFormResultItemsMapper.CreateTable(clientFormResultItems));
        }
    }
}
