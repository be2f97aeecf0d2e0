/*
 * Creates and stores filled client forms. CreateNew reserves the next primary key of the result
 * table and stamps the local fill time. Save writes the result row first, then one row per result
 * item through a separate executor.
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
    /// <summary>
    /// Saves filled client forms (CLNTFORMRESULT with its CLNTFORMRESULTITEMS rows) that go on to
    /// the server, as LocalClientFormResultGateway does for the local ones.
    /// </summary>
    public class ClientFormResultGateway : BaseDbGateway, IClientFormResultGateway
    {
        private ClientFormResultDbExecutor clientFormResultDbExecutor;
        private ClientFormResultItemsDbExecutor clientFormResultItemsDbExecutor;

        public ClientFormResultGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            clientFormResultDbExecutor = new ClientFormResultDbExecutor(contextManager, false);
            clientFormResultItemsDbExecutor = new ClientFormResultItemsDbExecutor(contextManager, false);
        }

        public ClientFormResult CreateNew(int sareaID, int systemID)
        {
            // The ID is reserved through ReservePK when the result is created, so a new result
            // must come from CreateNew before it is passed to Save.
            int clientFormResultID = ReservePK(SyncConst.ClntFormResult.TableName, SyncConst.ClntFormResult.ClntFormResultID);
            // FillTime is the local time, taken from DateTime.Now.
            return new ClientFormResult(sareaID, systemID, clientFormResultID) { FillTime = DateTime.Now };
        }

        public void Save(ClientFormResult clientFormResult)
        {
            // The result row is written before the context below is opened.
            clientFormResultDbExecutor.Save(ClientFormResultMapper.CreateTable(clientFormResult));

            using (var context = ContextManager.CreateContext())
            {
                foreach (var resultItem in clientFormResult.ResultItems)
                    clientFormResultItemsDbExecutor.Save(ClientFormResultItemsMapper.CreateTable(resultItem));
            }
        }
    }
}
