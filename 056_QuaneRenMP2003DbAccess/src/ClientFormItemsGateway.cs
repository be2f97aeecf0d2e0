/*
 * Loads all item rows of one client form through ClientFormItemsDbExecutor and returns them mapped
 * by ClientFormItemsMapper.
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
    /// Loads the items (CLNTFORMITEMS) of a client form.
    /// </summary>
    public class ClientFormItemsGateway : BaseDbGateway, IClientFormItemsGateway
    {
        private ClientFormItemsDbExecutor clientFormItemsDbExecutor;

        public ClientFormItemsGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            clientFormItemsDbExecutor = new ClientFormItemsDbExecutor(contextManager, false);
        }

        public ClientFormItems[] Load(int clientFormID)
        {
            // Copying into a List and then an array materialises the mapped sequence before the
            // method returns, so callers get a fixed array.
            return new List<ClientFormItems>(ClientFormItemsMapper.CreateFromTable(clientFormItemsDbExecutor.Load(clientFormID))).ToArray();
        }
    }
}
