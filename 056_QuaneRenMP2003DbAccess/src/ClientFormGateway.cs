using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;

namespace QuaneRen.MP2003.DbAccess
{
    /// <summary>
    /// Loads the client forms (CLNTFORM) active in a sales area on a date.
    /// </summary>
    public class ClientFormGateway : BaseDbGateway, IClientFormGateway
    {
        private ClientFormDbExecutor clientFormDbExecutor;

        public ClientFormGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            clientFormDbExecutor = new ClientFormDbExecutor(contextManager, false);
        }

        public ClientForm[] Load(int sareaID, DateTime date)
        {
            // The date is passed as the web gate's client forms plugin passes it (011 LoadClientForms).
            return new List<ClientForm>(ClientFormMapper.CreateFromTable(clientFormDbExecutor.Load(sareaID, date.ToLogDate()))).ToArray();
        }
    }
}
