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
    /// Saves back requests (BACKREQUEST with its BACKREQUESTITEMS rows), which the sync passes on
    /// to the central database.
    /// </summary>
    public class BackRequestGateway : BaseDbGateway, IBackRequestGateway
    {
        private BackRequestDbExecutor backRequestDbExecutor;

        public BackRequestGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            backRequestDbExecutor = new BackRequestDbExecutor(contextManager, false);
        }

        /// <summary>
        /// Reserves the primary key up front, as LocalRequestGateway does; RequestTime is local time.
        /// </summary>
        public BackRequest CreateNew(int sareaID, int systemID)
        {
            int requestID = ReservePK(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestID);
            var backRequest = new BackRequest(sareaID, systemID, requestID);
            backRequest.RequestTime = DateTime.Now;
            return backRequest;
        }

        public void Save(BackRequest request)
        {
            backRequestDbExecutor.Save(BackRequestMapper.CreateTable(request));

            using (var context = ContextManager.CreateContext())
            {
                foreach (var requestItem in request.RequestItems)
                    backRequestDbExecutor.Save(BackRequestItemMapper.CreateTable(requestItem));
            }
        }
    }
}
