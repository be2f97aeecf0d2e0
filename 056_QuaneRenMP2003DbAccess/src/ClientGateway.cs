/*
 * Loads clients from CLNT in several ways: all clients, by ID, or the first count clients,
 * optionally by name. Every table is mapped row by row through CreateClients with ClientMapper,
 * which receives the gateway itself. GetClientGroup fetches a client's group when it is asked for.
 */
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
    /// Loads clients (CLNT); a client's group is loaded when asked for.
    /// </summary>
    public class ClientGateway : BaseDbGateway, IClientLoader, IClientGateway
    {
        private ClientDbExecutor clientDbExecutor;

        public ClientGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            clientDbExecutor = new ClientDbExecutor(contextManager, false);
        }

        public Client[] LoadAll()
        {
            return CreateClients(clientDbExecutor.LoadAll());
        }

        public Client LoadByID(int clientID)
        {
            Client[] clients = CreateClients(clientDbExecutor.LoadByID(clientID));
            // Every row returned for the ID is mapped and the first one is kept; no rows give
            // null.
            return clients.Length == 0 ? null : clients[0];
        }

        public Client[] LoadTop(int count)
        {
            return CreateClients(clientDbExecutor.LoadTop(count));
        }

        public Client[] LoadTop(string clientName, int count)
        {
            return CreateClients(clientDbExecutor.LoadTop(clientName, count));
        }

        private Client[] CreateClients(DataTable table)
        {
            var clients = new List<Client>(table.Rows.Count);
            foreach (DataRow row in table.Rows)
                clients.Add(ClientMapper.CreateFromRow(row, this));
            return clients.ToArray();
        }

        public ClientGroup GetClientGroup(Client client)
        {
            // A new ClientGroupDbExecutor is built on every call. The group is mapped with a null
            // second argument, and null is returned when the client's ClientGroupID matches no
            // row.
            DataTable table = new ClientGroupDbExecutor(ContextManager, false).LoadByID(client.ClientGroupID);
            return table.Rows.Count == 0 ? null : ClientGroupMapper.CreateFromRow(table.Rows[0], null);
        }
    }
}
