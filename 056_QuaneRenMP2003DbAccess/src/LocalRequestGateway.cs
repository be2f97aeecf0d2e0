/*
 * Creates and stores local requests together with their items. CreateNew reserves a request ID and
 * stamps the request time. Save writes the request row and then each request item through a
 * LocalRequestItemGateway, in that order.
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
    public class LocalRequestGateway : BaseDbGateway, ILocalRequestGateway
    {
        private LocalRequestDbExecutor localRequestDbExecutor;
        /// <summary>
        /// Typed as IRequestItemGateway but always built as a LocalRequestItemGateway that shares
        /// this gateway's context manager and permission checker.
        /// </summary>
        private IRequestItemGateway requestItemGateway;

        public LocalRequestGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            localRequestDbExecutor = new LocalRequestDbExecutor(contextManager, false);
            requestItemGateway = new LocalRequestItemGateway(contextManager, permissionChecker);
        }

        public LocalRequest CreateNew(int sareaID, int systemID)
        {
            // The key is reserved from the table and column named in SyncConst.LocalRequest before
            // the request exists in the database.
            int requestID = ReservePK(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.RequestID);
            var localRequest = new LocalRequest(sareaID, systemID, requestID);
            // RequestTime records local time at creation, and saving later does not change it.
            localRequest.RequestTime = DateTime.Now;
            return localRequest;
        }

        public void Save(LocalRequest request)
        {
            // The request row is written first, then the items inside a context created after it.
            localRequestDbExecutor.Save(LocalRequestMapper.CreateTable(request));
            
            using (var context = ContextManager.CreateContext())
            {
                // Items are saved one at a time in collection order. A request with no items
                // writes only the request row.
                foreach (var requestItem in request.RequestItems)
                    requestItemGateway.Save(requestItem);
            }
        }
    }
}
