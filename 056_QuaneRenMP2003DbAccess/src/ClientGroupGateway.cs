/*
 * Loads every client group through ClientGroupDbExecutor and maps each row with ClientGroupMapper
 * into an array.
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
    /// Loads the client groups (CLNTGRP) for the till's client form.
    /// </summary>
    public class ClientGroupGateway : BaseDbGateway, IClientGroupGateway
    {
        private ClientGroupDbExecutor clientGroupDbExecutor;

        public ClientGroupGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            clientGroupDbExecutor = new ClientGroupDbExecutor(contextManager, false);
        }

        public ClientGroup[] LoadAll()
        {
            DataTable table = clientGroupDbExecutor.LoadAll();
            var groups = new List<ClientGroup>(table.Rows.Count);
            foreach (DataRow row in table.Rows)
                groups.Add(ClientGroupMapper.CreateFromRow(row, null));
            return groups.ToArray();
        }
    }
}
