/*
 * Keeps the in-memory list of mobile data server clients, reads it from the MDSCLIENT table and
 * writes pending removals back. LoadClients replaces the whole list with rows from the database.
 * Callers then add clients directly, or mark them for removal with RemoveClient. UpdateClients
 * later saves each changed client and deletes each removed one, then drops it from the list. The
 * two queries are static and built once, so every ClientList shares them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using System.Data;
using System.Collections.ObjectModel;
using System.Linq;

namespace QuaneRen.MP2003.MobileDataServer.Settings.Clients
{
    public sealed class ClientList
    {
        /// <summary>
        /// Holds every client, including those marked Removed, until UpdateClients deletes them
        /// from the database.
        /// </summary>
        private List<Client> clients;

        internal ClientList()
        {
            clients = new List<Client>();
        }

        /// <summary>
        /// Builds "SELECT CLIENTNAME, CLIENTSAREAID, CLIENTSTATE, MDSCLIENTID FROM MDSCLIENT" with
        /// no parameters; LoadClients reads exactly these four columns.
        /// </summary>
        private static PrepQuery GetSelectClients()
        {
            // Формируем колонки для выборки
            List<string> columns = new List<string>();
            columns.Add("CLIENTNAME");
            columns.Add("CLIENTSAREAID");
            columns.Add("CLIENTSTATE");
            columns.Add("MDSCLIENTID");
            // Формируем запрос
            StringBuilder query = new StringBuilder();
            query.Append("SELECT ");
            foreach (string columnName in columns)
                query.AppendFormat("{0}, ", columnName);
            // Strips the ", " left after the last column name, so "..., MDSCLIENTID, " becomes
            // "..., MDSCLIENTID".
            query.Remove(query.Length - 2, 2);
            query.AppendFormat(" FROM {0}", "MDSCLIENT");
            return new PrepQuery(query.ToString(), new QueryParamCollection());
        }

        private static PrepQuery GetRemoveClient()
        {
            // Формируем параметры
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam("MDSCLIENT", "MDSCLIENTID", "MDSCLIENTID"));
            // Формируем запрос
            StringBuilder query = new StringBuilder();
            query.AppendFormat("DELETE FROM {0} ", "MDSCLIENT");
            // The parameter name is the column name with the QueryParam.ParamsPref prefix,
            // matching the MDSCLIENTID parameter that UpdateClients fills in.
            query.AppendFormat("WHERE {0}={1}{0}", "MDSCLIENTID", QueryParam.ParamsPref);
            // Возвращаем результат
            return new PrepQuery(query.ToString(), parameters);
        }

        internal void LoadClients(MPBaseMediator dba)
        {
            if (dba == null)
                throw new ArgumentNullException("dba");
            if (dba.IsOpened() == false)
                throw new MDSException(CultureStrings.DBNotOpened);
            // The list is cleared before reading, so a failure partway through leaves only the
            // clients read up to that row.
            clients.Clear();
            // Загружаем клиентов из БД
            foreach (DataRow row in ((IMPDataBase)dba).GetDir(selectClientsPrepQuery, false).Rows)
            {
                Client client = null;
                try
                {
                    // A DBNull column turns into an empty string through ToString, and
                    // Convert.ToInt32 then throws; the catch below reports that as a malformed
                    // table.
                    client = new Client(row["MDSCLIENTID"].ToString(), Convert.ToInt32(row["CLIENTSAREAID"].ToString()));
                    client.Name = row["CLIENTNAME"].ToString();
                    // Any nonzero CLIENTSTATE means blocked, and 0 means not blocked.
                    client.Blocked = Convert.ToInt32(row["CLIENTSTATE"].ToString()) != 0;
                }
                catch (Exception e)
                {
                    Log.Write(e, MPLogInfoHolder.GetLogInfo((LogEventCodes.PDTServer)5300));
                    throw new MDSException(CultureStrings.ConfigTableMalformed, e);
                }
                clients.Add(client);
            }
        }

        /// <summary>
        /// Walks the list from the end, so removing the element at index i does not shift the
        /// elements still to be visited below it.
        /// </summary>
        internal void UpdateClients(MPBaseMediator dba)
        {
            for (int i = clients.Count - 1; i >= 0; i--)
            {
                Client client = clients[i];
                switch (client.RecordState)
                {
                    case ClientRecordState.Current:
                        break;
                    case ClientRecordState.Changed:
                        client.SaveClient(dba);
                        break;
                    case ClientRecordState.Removed:
                        // The shared static query holds the id between SetValue and
                        // ExecuteNonQuery, so these two calls must stay together and in this
                        // order.
                        removeClientPrepQuery.Parameters.SetValue("MDSCLIENTID", client.Id);
                        dba.ExecuteNonQuery(removeClientPrepQuery);
                        clients.Remove(client);
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Clients marked Removed still count, so their id cannot be added again until
        /// UpdateClients has purged them.
        /// </summary>
        public bool CheckUniqueClientId(string clientId)
        {
            return FindById(clientId) == null;
        }

        public Client FindById(string clientId)
        {
            // Uses string == on the id, which is an ordinal, case-sensitive match; the first match
            // wins, and null is returned when nothing matches.
            return clients.Find(client => client.Id == clientId);
        }

        public void AddClient(Client client)
        {
            if (client == null)
                throw new ArgumentNullException("client");
            // Duplicate ids are rejected with an MDSException, so at most one entry per id is ever
            // added through this method.
            if (!CheckUniqueClientId(client.Id))
                throw new MDSException(CultureStrings.ClientMustBeUnique);
            clients.Add(client);
        }

        public void RemoveClient(Client client)
        {
            if (client == null)
                throw new ArgumentNullException("client");
            // Only marks the client; it stays in the list until UpdateClients deletes the row.
            // Membership in this list is not checked.
            client.RecordState = ClientRecordState.Removed;
        }

        public ReadOnlyCollection<Client> Clients
        {
            // Wraps the live list rather than a snapshot, so it reflects later changes and also
            // shows clients marked Removed.
            get {return new ReadOnlyCollection<Client>(clients);}
        }

        private static PrepQuery selectClientsPrepQuery = GetSelectClients();
        private static PrepQuery removeClientPrepQuery = GetRemoveClient();
    }
}
