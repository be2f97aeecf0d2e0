/*
 * Reads and writes device rows through parameterized SQL, each call in a fresh context from the
 * given IDbContextManager. Public methods only build the SQL text and the QueryParam list. ExecSql
 * returns a DataTable for SELECTs and ExecNonQuery runs the other statements. Both helpers reject
 * a null manager and turn any database failure into a logged Exception with DbQueryExecutingError
 * and the cause as InnerException. Names are formatted in, values are always bound, and each
 * placeholder is the prefix plus the column name that Param uses as the parameter name.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.DeviceDbAccess
{
    /// <summary>
    /// Исполнитель запросов к хранимым устройствам (TSDEVICE).
    /// </summary>
    internal sealed class StoredDeviceDbExecutor
    {
        #region Public methods

        /// <summary>
        /// Загружает все устройства.
        /// </summary>
        public DataTable LoadStoredDevicesTable(IDbContextManager contextManager)
        {
            // No filter is applied, and an empty parameter collection is still passed so that
            // every query goes through the same helper.
            string query = string.Format("SELECT * FROM {0}", SyncConst.TSDevice.TableName);
            return ExecSql(contextManager, query, new QueryParamCollection());
        }

        /// <summary>
        /// Загружает устройства, не занятые ни одним виртуальным устройством.
        /// </summary>
        public DataTable LoadNotInUseDevicesTable(IDbContextManager contextManager)
        {
            // A device counts as free only when no virtual-device row names its DeviceID in any of
            // the six reference columns. For example, a device used only as some virtual device's
            // PaymentDeviceID is excluded. The columns are qualified with both table names so the
            // inner query compares against the outer device row, and a NULL reference column never
            // matches, because NULL = x is not true in SQL.
            string query = string.Format("SELECT * FROM {0} WHERE NOT EXISTS (SELECT 1 FROM {1} WHERE " +
                                         "{1}.{3} = {0}.{2} OR {1}.{4} = {0}.{2} OR {1}.{5} = {0}.{2} OR " +
                                         "{1}.{6} = {0}.{2} OR {1}.{7} = {0}.{2} OR {1}.{8} = {0}.{2})",
                                         SyncConst.TSDevice.TableName,
                                         SyncConst.TSVirtualDevice.TableName,
                                         SyncConst.TSDevice.DeviceID,
                                         SyncConst.TSVirtualDevice.MessageDeviceID,
                                         SyncConst.TSVirtualDevice.DisplayDeviceID,
                                         SyncConst.TSVirtualDevice.ActionDeviceID,
                                         SyncConst.TSVirtualDevice.PaymentDeviceID,
                                         SyncConst.TSVirtualDevice.ReceiptDeviceID,
                                         SyncConst.TSVirtualDevice.TicketDeviceID);
            return ExecSql(contextManager, query, new QueryParamCollection());
        }

        /// <summary>
        /// Загружает устройство по коду.
        /// </summary>
        public DataTable LoadStoredDevice(int dbId, IDbContextManager contextManager)
        {
            // The result is a DataTable rather than a single row, so the caller has to handle the
            // case where no row has that id.
            string query = string.Format("SELECT * FROM {0} WHERE {1} = {2}{1}",
                                         SyncConst.TSDevice.TableName,
                                         SyncConst.TSDevice.DeviceID,
                                         QueryParam.ParamsPref);
            var parameters = new QueryParamCollection();
            parameters.Add(Param(SyncConst.TSDevice.DeviceID, dbId));
            return ExecSql(contextManager, query, parameters);
        }

        /// <summary>
        /// Сохраняет описание, маску групп и порт устройства.
        /// </summary>
        public void SaveDevice(int dbId, string description, int groupMask, string portType,
                               int portNumber, string portAddress, IDbContextManager contextManager)
        {
            // Only the description, group mask and port fields change; DeviceName and DeviceType
            // keep the values AddDevice wrote, and an unknown dbId matches no rows.
            string query = string.Format("UPDATE {0} SET {2} = {1}{2}, {3} = {1}{3}, {4} = {1}{4}, " +
                                         "{5} = {1}{5}, {6} = {1}{6} WHERE {7} = {1}{7}",
                                         SyncConst.TSDevice.TableName,
                                         QueryParam.ParamsPref,
                                         SyncConst.TSDevice.Description,
                                         SyncConst.TSDevice.GroupMask,
                                         SyncConst.TSDevice.PortType,
                                         SyncConst.TSDevice.PortNumber,
                                         SyncConst.TSDevice.PortAddress,
                                         SyncConst.TSDevice.DeviceID);
            var parameters = new QueryParamCollection();
            parameters.Add(Param(SyncConst.TSDevice.Description, description));
            parameters.Add(Param(SyncConst.TSDevice.GroupMask, groupMask));
            parameters.Add(Param(SyncConst.TSDevice.PortType, portType));
            parameters.Add(Param(SyncConst.TSDevice.PortNumber, portNumber));
            parameters.Add(Param(SyncConst.TSDevice.PortAddress, portAddress));
            parameters.Add(Param(SyncConst.TSDevice.DeviceID, dbId));
            ExecNonQuery(contextManager, query, parameters);
        }

        /// <summary>
        /// Добавляет устройство с заданным кодом.
        /// </summary>
        public void AddDevice(int dbId, StoredDevice device, IDbContextManager contextManager)
        {
            // The device is checked before any SQL is built; contextManager is checked later, in
            // ExecNonQuery.
            if (device == null)
                throw new ArgumentNullException("device");
            // dbId is supplied by the caller, not generated by the database, so the caller chooses
            // the key.
            string query = string.Format("INSERT INTO {0} ({2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}) VALUES " +
                                         "({1}{2}, {1}{3}, {1}{4}, {1}{5}, {1}{6}, {1}{7}, {1}{8}, {1}{9})",
                                         SyncConst.TSDevice.TableName,
                                         QueryParam.ParamsPref,
                                         SyncConst.TSDevice.DeviceID,
                                         SyncConst.TSDevice.DeviceName,
                                         SyncConst.TSDevice.DeviceType,
                                         SyncConst.TSDevice.Description,
                                         SyncConst.TSDevice.GroupMask,
                                         SyncConst.TSDevice.PortType,
                                         SyncConst.TSDevice.PortNumber,
                                         SyncConst.TSDevice.PortAddress);
            var parameters = new QueryParamCollection();
            parameters.Add(Param(SyncConst.TSDevice.DeviceID, dbId));
            // The DeviceName column is filled from device.Guid, and DeviceType and PortType are
            // stored as their ToString() text.
            parameters.Add(Param(SyncConst.TSDevice.DeviceName, device.Guid));
            parameters.Add(Param(SyncConst.TSDevice.DeviceType, device.DeviceType.ToString()));
            parameters.Add(Param(SyncConst.TSDevice.Description, device.Description));
            parameters.Add(Param(SyncConst.TSDevice.GroupMask, device.GroupMask));
            parameters.Add(Param(SyncConst.TSDevice.PortType, device.PortType.ToString()));
            parameters.Add(Param(SyncConst.TSDevice.PortNumber, device.PortNumber));
            parameters.Add(Param(SyncConst.TSDevice.PortAddress, device.PortAddress));
            ExecNonQuery(contextManager, query, parameters);
        }

        /// <summary>
        /// Удаляет устройство.
        /// </summary>
        public void DelteDevice(int dbId, IDbContextManager contextManager)
        {
            // Only the device row is deleted; virtual-device rows that reference it and its
            // parameter rows are not touched by this statement.
            string query = string.Format("DELETE FROM {0} WHERE {1} = {2}{1}",
                                         SyncConst.TSDevice.TableName,
                                         SyncConst.TSDevice.DeviceID,
                                         QueryParam.ParamsPref);
            var parameters = new QueryParamCollection();
            parameters.Add(Param(SyncConst.TSDevice.DeviceID, dbId));
            ExecNonQuery(contextManager, query, parameters);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// value is typed object, so ints, strings and a null description all pass through without
        /// conversion here; every parameter is tagged with the device table.
        /// </summary>
        private static QueryParam Param(string column, object value)
        {
            return new QueryParam(SyncConst.TSDevice.TableName, column, column, value);
        }

        /// <summary>
        /// A null manager throws ArgumentNullException before the try, so it is neither logged nor
        /// wrapped; any other failure, including one in CreateContext, is logged once here and
        /// rethrown as a new Exception.
        /// </summary>
        private DataTable ExecSql(IDbContextManager contextManager, string query, QueryParamCollection parameters)
        {
            if (contextManager == null)
                throw new ArgumentNullException("contextManager");
            try
            {
                using (var context = contextManager.CreateContext())
                {
                    // The context is disposed as the return leaves the using block, and also when
                    // ExecSql throws.
                    return context.ExecSql(new PrepQuery(query, parameters));
                }
            }
            catch (Exception ex)
            {
                var err = new Exception(CultureStrings.DbQueryExecutingError, ex);
                QuaneRen.Globals.Log.Write(err, this);
                throw err;
            }
        }

        /// <summary>
        /// Same pattern as ExecSql for UPDATE, INSERT and DELETE; nothing here reports how many
        /// rows were affected.
        /// </summary>
        private void ExecNonQuery(IDbContextManager contextManager, string query, QueryParamCollection parameters)
        {
            if (contextManager == null)
                throw new ArgumentNullException("contextManager");
            try
            {
                using (var context = contextManager.CreateContext())
                {
                    context.ExecNonQuery(new PrepQuery(query, parameters));
                }
            }
            catch (Exception ex)
            {
                var err = new Exception(CultureStrings.DbQueryExecutingError, ex);
                QuaneRen.Globals.Log.Write(err, this);
                throw err;
            }
        }

        #endregion
    }
}
