/*
 * Creates and stores local client form results. CreateNew reserves a primary key and stamps the
 * fill time. Save writes the result row first and then each of its result items through a
 * LocalClientFormResultItemsGateway. A new result normally comes from CreateNew, which supplies
 * its ID, before it is passed to Save.
 */
using System;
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
    public class LocalClientFormResultGateway : BaseDbGateway, ILocalClientFormResultGateway
    {
        private LocalClientFormResultDbExecutor clientFormResultDbExecutor;
        /// <summary>
        /// Held as the interface but built here as a LocalClientFormResultItemsGateway that shares
        /// this gateway's context manager and permission checker.
        /// </summary>
        private ILocalClientFormResultItemsGateway clientFormResultItemsGateway;

        public LocalClientFormResultGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            clientFormResultDbExecutor = new LocalClientFormResultDbExecutor(contextManager, false);
            clientFormResultItemsGateway = new LocalClientFormResultItemsGateway(contextManager, permissionChecker);
        }

        public LocalClientFormResult CreateNew(int sareaID, int systemID)
        {
            // The ID comes from ReservePK for the table and key column named in
            // SyncConst.LocalClntFormResult, and it is taken before anything is saved.
            int clientFormResultID = ReservePK(SyncConst.LocalClntFormResult.TableName, SyncConst.LocalClntFormResult.ClntFormResultID);
            // FillTime records local time (DateTime.Now) when the object is created, not when it
            // is saved.
            return new LocalClientFormResult(sareaID, systemID, clientFormResultID) { FillTime = DateTime.Now };
        }

        public void Save(LocalClientFormResult clientFormResult)
        {
            // The parent row is saved before its items, outside the context opened below.
            clientFormResultDbExecutor.Save(LocalClientFormResultMapper.CreateTable(clientFormResult));
            
            using (var context = ContextManager.CreateContext())
            {
                // Items are saved one by one, in collection order, while that context is open. An
                // empty ResultItems collection saves only the parent row.
                foreach (var clientFormResultItems in clientFormResult.ResultItems)
                    clientFormResultItemsGateway.Save(clientFormResultItems);
            }
        }
    }
}
