/*
 * Builds parameterized SQL for the device parameter table and runs it through a context from the
 * supplied IDbContextManager. Table and column names are formatted into the text, and values are
 * bound as QueryParam objects named after their columns. Each placeholder is therefore the
 * parameter prefix followed by the column name. Every call opens and disposes its own context, so
 * a delete followed by inserts runs in separate contexts. A failure is logged and rethrown as a
 * new Exception carrying DbQueryExecutingError, with the database error as InnerException.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.DeviceDbAccess
{
    /// <summary>
    /// Исполнитель запросов к параметрам устройств (TSDEVICEPARAM).
    /// </summary>
    internal sealed class ParameterDbExecutor
    {
        #region Public methods

        /// <summary>
        /// Загружает параметры устройства.
        /// </summary>
        public DataTable LoadStoredParameter(int deviceId, IDbContextManager contextManager)
        {
            // {2}{1} writes the placeholder as the prefix plus the DeviceID column name, which is
            // the same name Param gives the bound value.
            string query = string.Format("SELECT * FROM {0} WHERE {1} = {2}{1}",
                                         SyncConst.TSDeviceParam.TableName,
                                         SyncConst.TSDeviceParam.DeviceID,
                                         QueryParam.ParamsPref);
            var parameters = new QueryParamCollection();
            parameters.Add(Param(SyncConst.TSDeviceParam.DeviceID, deviceId));
            // This check sits outside the try, so a null manager raises ArgumentNullException
            // unwrapped and unlogged, and no context is created.
            if (contextManager == null)
                throw new ArgumentNullException("contextManager");
            try
            {
                using (var context = contextManager.CreateContext())
                {
                    // The DataTable is returned from inside the using block; the context is
                    // disposed as control leaves it, including when an exception is thrown.
                    return context.ExecSql(new PrepQuery(query, parameters));
                }
            }
            catch (Exception ex)
            {
                // Callers see a plain Exception whatever the cause; the original exception is kept
                // only as InnerException.
                var err = new Exception(CultureStrings.DbQueryExecutingError, ex);
                QuaneRen.Globals.Log.Write(err, this);
                throw err;
            }
        }

        /// <summary>
        /// Удаляет все параметры устройства.
        /// </summary>
        public void DeleteDeviceParameters(int deviceId, IDbContextManager contextManager)
        {
            string query = string.Format("DELETE FROM {0} WHERE {1} = {2}{1}",
                                         SyncConst.TSDeviceParam.TableName,
                                         SyncConst.TSDeviceParam.DeviceID,
                                         QueryParam.ParamsPref);
            var parameters = new QueryParamCollection();
            parameters.Add(Param(SyncConst.TSDeviceParam.DeviceID, deviceId));
            ExecNonQuery(contextManager, query, parameters);
        }

        /// <summary>
        /// Добавляет параметр устройства.
        /// </summary>
        public void InsertDeviceParameter(int deviceId, int key, string value, IDbContextManager contextManager)
        {
            // {1} is the prefix and {2} to {4} are the column names, so each VALUES placeholder
            // matches the name Param binds for that column.
            string query = string.Format("INSERT INTO {0} ({2}, {3}, {4}) VALUES ({1}{2}, {1}{3}, {1}{4})",
                                         SyncConst.TSDeviceParam.TableName,
                                         QueryParam.ParamsPref,
                                         SyncConst.TSDeviceParam.DeviceID,
                                         SyncConst.TSDeviceParam.DeviceParamKey,
                                         SyncConst.TSDeviceParam.DeviceParamValue);
            var parameters = new QueryParamCollection();
            parameters.Add(Param(SyncConst.TSDeviceParam.DeviceID, deviceId));
            parameters.Add(Param(SyncConst.TSDeviceParam.DeviceParamKey, key));
            parameters.Add(Param(SyncConst.TSDeviceParam.DeviceParamValue, value));
            ExecNonQuery(contextManager, query, parameters);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Parameter name and column are the same string, which makes the prefix-plus-column
        /// placeholders line up; the table is always the parameter table.
        /// </summary>
        private static QueryParam Param(string column, object value)
        {
            return new QueryParam(SyncConst.TSDeviceParam.TableName, column, column, value);
        }

        /// <summary>
        /// Shared by the delete and insert methods for statements with no result set; it uses the
        /// same null check and wrapping as LoadStoredParameter.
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
