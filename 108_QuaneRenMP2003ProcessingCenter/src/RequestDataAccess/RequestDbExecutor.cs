using System.Data;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCenter.RequestDataAccess
{
    /// <summary>
    /// Класс предназначен для просмотра запросов.
    /// </summary>
    class RequestDbExecutor
    {
        /// <summary>
        /// The requestLog field is static, yet this instance constructor assigns it, so each new
        /// executor replaces the table for every instance.
        /// </summary>
        public RequestDbExecutor()
        {
            requestLog = new DataTable(SyncConst.ImportRequestLog.TableName);
            requestLog.Columns.Add(SyncConst.ImportRequestLog.SAreaID);
            requestLog.Columns.Add(SyncConst.ImportRequestLog.SystemID);
            requestLog.Columns.Add(SyncConst.ImportRequestLog.RequestID);
            requestLog.Columns.Add(SyncConst.ImportRequestLog.ErrorCode);
            requestLog.Columns.Add(SyncConst.ImportRequestLog.Message);
            requestLog.Columns.Add(SyncConst.ImportRequestLog.TimeParsed);
        }

        #region Public methods

        /// <summary>
        /// Загружает массив с запросами.
        /// </summary>
        /// <param name="contextManager">Класс для создания подключения 
        /// к базе данных.</param>
        /// <param name="sAreaId">Id торговой точки.</param>
        /// <param name="systemId">Id рабочего места.</param>
        /// <param name="requestId">Id запроса.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Параметр <paramref name="contextManager"/> равен null.
        /// </exception>
        /// <exception cref="System.Exception">
        /// Ошибка sql-запроса.
        /// Ошибка получения данных.
        /// </exception>
        public DataTable LoadRequest(IDbContextManager contextManager,
            int sAreaId, int systemId, int requestId)
        {
            if (contextManager == null)
                throw new System.ArgumentNullException("contextManager");


            // Placeholder 1 is the parameter prefix, so each filter reads column = prefix + column
            // name, and the values are bound as parameters rather than put in the text.
            string qs = "SELECT * FROM {0} WHERE {2}={1}{2} AND {3}={1}{3} ANd {4}={1}{4}";

            qs = string.Format(qs, SyncConst.RequestSync.PCTableName,
                QueryParam.ParamsPref, SyncConst.RequestSync.SAreaID,
                SyncConst.RequestSync.SystemID, SyncConst.RequestSync.RequestID);

            QueryParamCollection qpa = new QueryParamCollection();

            // The parameter names must equal the column names used in the query text, or the
            // placeholders will not be bound.
            qpa.Add(new QueryParam(SyncConst.RequestSync.PCTableName,
                SyncConst.RequestSync.SAreaID,
                SyncConst.RequestSync.SAreaID, sAreaId));

            qpa.Add(new QueryParam(SyncConst.RequestSync.PCTableName,
                SyncConst.RequestSync.SystemID,
                SyncConst.RequestSync.SystemID, systemId));

            qpa.Add(new QueryParam(SyncConst.RequestSync.PCTableName,
                SyncConst.RequestSync.RequestID,
                SyncConst.RequestSync.RequestID, requestId));

            PrepQuery query = new PrepQuery(qs, qpa);

            // The context is disposed as soon as the table is returned, so the returned DataTable
            // must not rely on an open connection.
            using (IDbAccessContext context = contextManager.CreateContext())
            {
                // загрузка таблицы с запросом
                return context.ExecSql(query);
            }
        }

        /// <summary>
        /// Загружает журнал необоюаботанных запросов.
        /// </summary>
        /// <param name="contextManager">Класс для создания подключения 
        /// к базе данных.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Параметр <paramref name="contextManager"/> равен null.
        /// </exception>
        /// <exception cref="System.Exception">
        /// Ошибка sql-запроса.
        /// Ошибка получения данных.
        /// </exception>
        public DataTable LoadRequestLog(IDbContextManager contextManager)
        {
            if (contextManager == null)
                throw new System.ArgumentNullException("contextManager");


            // The log query has no filter and no parameters, so it returns every row in the log
            // table.
            string qs = @"SELECT * FROM {0}";

            qs = string.Format(qs, SyncConst.ImportRequestLog.TableName);

            QueryParamCollection qpa = new QueryParamCollection();

            PrepQuery query = new PrepQuery(qs, qpa);

            using (IDbAccessContext context = contextManager.CreateContext())
            {
                // загрузка журнала запросов
                return context.ExecSql(query);
            }
        }


        /// <summary>
        /// Загружает с записи в запросе.
        /// </summary>
        /// <param name="contextManager">Класс для создания подключения 
        /// к базе данных.</param>
        /// <param name="sAreaId">Id торговой точки.</param>
        /// <param name="systemId">Id рабочего места.</param>
        /// <param name="requestId">Id запроса.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Параметр <paramref name="contextManager"/> равен null.
        /// </exception>
        /// <exception cref="System.Exception">
        /// Ошибка sql-запроса.
        /// Ошибка получения данных.
        /// </exception>
        public DataTable LoadRequestItems(IDbContextManager contextManager,
            int sAreaId, int systemId, int requestId)
        {
            if (contextManager == null)
                throw new System.ArgumentNullException("contextManager");


            // The query has the same shape as in LoadRequest but reads the request items table,
            // using its own column constants.
            string qs = "SELECT * FROM {0} WHERE {2}={1}{2} AND {3}={1}{3} AND {4}={1}{4}";

            qs = string.Format(qs, SyncConst.RequestItemsSync.PCTableName,
                QueryParam.ParamsPref, SyncConst.RequestItemsSync.SAreaID,
                SyncConst.RequestItemsSync.SystemID, SyncConst.RequestItemsSync.RequestID);

            QueryParamCollection qpa = new QueryParamCollection();

            qpa.Add(new QueryParam(SyncConst.RequestItemsSync.PCTableName,
                SyncConst.RequestItemsSync.SAreaID,
                SyncConst.RequestItemsSync.SAreaID, sAreaId));

            qpa.Add(new QueryParam(SyncConst.RequestItemsSync.PCTableName,
                SyncConst.RequestItemsSync.SystemID,
                SyncConst.RequestItemsSync.SystemID, systemId));

            qpa.Add(new QueryParam(SyncConst.RequestItemsSync.PCTableName,
                SyncConst.RequestItemsSync.RequestID,
                SyncConst.RequestItemsSync.RequestID, requestId));

            PrepQuery query = new PrepQuery(qs, qpa);

            using (IDbAccessContext context = contextManager.CreateContext())
            {
                // загрузка таблицы с записями запроса
                return context.ExecSql(query);
            }
        }

        #endregion

        #region Private fields

        private static DataTable requestLog;
        #endregion
    }
}
