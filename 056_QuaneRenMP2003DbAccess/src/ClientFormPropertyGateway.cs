/*
 * Loads the properties stored for one client on one client form and returns them as an array
 * mapped by ClientFormPropertyMapper.
 */
using System;
using System.Collections.Generic;
using System.Data;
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
    /// Loads the values a client has filled in on a client form.
    /// </summary>
    public class ClientFormPropertyGateway : BaseDbGateway, IClientFormPropertyGateway
    {
        private ClientFormPropertyDbExecutor clientFormPropertyDbExecutor;

        public ClientFormPropertyGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            clientFormPropertyDbExecutor = new ClientFormPropertyDbExecutor(contextManager, false);
        }

        public ClientFormProperty[] Load(int clientID, int clientFormID)
        {
            // Both the client ID and the form ID narrow the query; the mapped sequence is copied
            // into an array before it is returned.
            return new List<ClientFormProperty>(ClientFormPropertyMapper.CreateFromTable(clientFormPropertyDbExecutor.Load(clientID, clientFormID))).ToArray();
        }
    }
}
