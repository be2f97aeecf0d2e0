using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbAccess
{
    /// <summary>
    /// Loads clients (CLNT); a client's group is loaded when asked for.
    /// </summary>
    public class ClientGateway : BaseDbGateway, IClientLoader
    {
        private ClientDbExecutor clientDbExecutor;

        public ClientGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            clientDbExecutor = new ClientDbExecutor(contextManager, false);
        }

        public Client[] LoadAll()
        {
            DataTable table = clientDbExecutor.LoadAll();
            var clients = new List<Client>(table.Rows.Count);
            foreach (DataRow row in table.Rows)
                clients.Add(ClientMapper.CreateFromRow(row, this));
            return clients.ToArray();
        }

        public ClientGroup GetClientGroup(Client client)
        {
            DataTable table = new ClientGroupDbExecutor(ContextManager, false).LoadByID(client.ClientGroupID);
            return table.Rows.Count == 0 ? null : ClientGroupMapper.CreateFromRow(table.Rows[0], null);
        }
    }
}
