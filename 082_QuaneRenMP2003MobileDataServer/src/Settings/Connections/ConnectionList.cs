/*
 * Keeps the server's set of device connections in memory and syncs it with the MDSCONNECTION
 * table. Every access to the list goes through lockConnections. LoadConnections replaces the
 * contents with freshly loaded rows. AddConnection and the public RemoveConnection only stage
 * changes: a new entry is added, or an entry is marked Removed. UpdateConnections then saves
 * Changed entries and deletes Removed ones, and GetConnections hands out a copy holding only the
 * entries whose RecordState is Current.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaneRen.MP2003.DataProviders;
using System.Data;
using System.Collections.ObjectModel;

namespace QuaneRen.MP2003.MobileDataServer.Settings.Connections
{
    public sealed class ConnectionList
    {
        private List<BaseConnectionSettings> connections;
        private object lockConnections;

        internal ConnectionList()
        {
            connections = new List<BaseConnectionSettings>();
            lockConnections = new object();
        }

        private static PrepQuery GetRemoveConnectionPrepQuery()
        {
            // Формируем параметры
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam("MDSCONNECTION", "MDSCONNECTIONID", "MDSCONNECTIONID"));
            // Формируем запрос
            StringBuilder query = new StringBuilder();
            query.AppendFormat("DELETE FROM {0} ", "MDSCONNECTION");
            query.AppendFormat("WHERE {0}={1}{0}", "MDSCONNECTIONID", QueryParam.ParamsPref);
            // Возвращаем результат
            return new PrepQuery(query.ToString(), parameters);
        }

        /// <summary>
        /// Selects MDSCONNECTIONID, CONNECTIONTYPE, CONNECTIONSTATE and CONNECTIONPARAMETER, the
        /// four columns that BaseConnectionSettings.LoadConnection checks for.
        /// </summary>
        private static PrepQuery GetSelectConnectionsPrepQuery()
        {
            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT {0}, ", "MDSCONNECTIONID");
            query.AppendFormat("{0}, ", "CONNECTIONTYPE");
            query.AppendFormat("{0}, ", "CONNECTIONSTATE");
            query.AppendFormat("{0} ", "CONNECTIONPARAMETER");
            query.AppendFormat("FROM {0}", "MDSCONNECTION");
            return new PrepQuery(query.ToString(), new QueryParamCollection());
        }

        /// <summary>
        /// Called from UpdateConnections while the lock is held. The list removal is safe there
        /// because that loop runs from the end.
        /// </summary>
        private void RemoveConnection(MPBaseMediator dba, BaseConnectionSettings connection)
        {
            if (dba == null)                                        // Проверка входного параметра
                throw new ArgumentNullException("dba");
            if (dba.IsOpened() == false)                            // Если БД не открыта, то выходим с ошибкой
                throw new MDSException(CultureStrings.DBNotOpened);

            // Проверяем для добавленных в другой раз соединений
            if (connection == null)                                 // Если не нашли соединение
                throw new ArgumentNullException();
            // A connection that never got a database key has no row, so only the in-memory entry
            // is dropped.
            if (connection.ConnectionID != BaseConnectionSettings.DefaultConnectionID)
            {
                removeConnectionPrepQuery.Parameters.SetValue("MDSCONNECTIONID", connection.ConnectionID);
                dba.ExecuteNonQuery(removeConnectionPrepQuery);
            }
            connections.Remove(connection);
        }

        internal void LoadConnections(MPBaseMediator dba)
        {
            if (dba == null)
                throw new ArgumentNullException("dba");
            if (dba.IsOpened() == false)
                throw new MDSException(CultureStrings.DBNotOpened);
            lock (lockConnections)
            {
                // The list is cleared before loading; if any row fails in LoadConnection, only the
                // rows before it stay in the list.
                connections.Clear();
                // Загружаем соединения из БД
                foreach (DataRow row in ((IMPDataBase)dba).GetDir(selectConnectionsPrepQuery, false).Rows)
                    connections.Add(BaseConnectionSettings.LoadConnection(row));
            }
        }

        internal void UpdateConnections(MPBaseMediator dba)
        {
            if (dba == null)
                throw new ArgumentNullException("dba");
            if (dba.IsOpened() == false)
                throw new MDSException(CultureStrings.DBNotOpened);
            lock (lockConnections)
            {
                // Iterates backwards because deleting a Removed entry shrinks the list. If a save
                // or delete throws, the entries at lower indexes are not processed.
                for (int i = connections.Count - 1; i >= 0; i--)
                {
                    BaseConnectionSettings connection = connections[i];
                    switch (connection.RecordState)
                    {
                        case DeviceRecordState.Current:
                            break;
                        case DeviceRecordState.Changed:
                            connection.SaveConnection(dba);
                            break;
                        case DeviceRecordState.Removed:
                            RemoveConnection(dba, connection);
                            break;
                        default:
                            throw new InvalidOperationException();
                    }
                }
            }
        }

        public ReadOnlyCollection<BaseConnectionSettings> GetConnections()
        {
            lock (lockConnections)
            {
                // Copies into a new list, so callers get a snapshot that later changes do not
                // affect. Entries that are Changed or Removed are left out until UpdateConnections
                // has handled them.
                List<BaseConnectionSettings> result = new List<BaseConnectionSettings>(connections.Count);
                foreach (BaseConnectionSettings connection in connections)
                    if (connection.RecordState == DeviceRecordState.Current)
                        result.Add(connection);
                return new ReadOnlyCollection<BaseConnectionSettings>(result);
            }
        }

        public void AddConnection(BaseConnectionSettings newConnection)
        {
            if (newConnection == null)
                throw new ArgumentNullException("newConnection");
            lock (lockConnections)
            {
                // Contains compares by reference, since neither the base class nor the shown
                // subclasses override Equals. Two distinct objects with equal settings are both
                // accepted.
                if (connections.Contains(newConnection))
                    throw new MDSException(CultureStrings.ClientAlredyAdded);
                connections.Add(newConnection);
            }
        }

        public void RemoveConnection(BaseConnectionSettings connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");
            lock (lockConnections)
            {
                if (!connections.Contains(connection))
                    throw new MDSException(CultureStrings.UnknownClient);
                // Throws if the connection is Started; otherwise only marks it Removed for the
                // next UpdateConnections.
                connection.RemoveConnection();
            }
        }

        private static PrepQuery removeConnectionPrepQuery = GetRemoveConnectionPrepQuery();
        private static PrepQuery selectConnectionsPrepQuery = GetSelectConnectionsPrepQuery();
    }
}
