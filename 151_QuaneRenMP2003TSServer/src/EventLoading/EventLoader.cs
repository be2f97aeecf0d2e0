/*
 * Loads recent system-log rows from the database and turns them into SystemEvent objects through
 * EventMapper. Each load method opens the shared database object, builds a parameterized SELECT
 * with a time cutoff taken from the filter, an inclusive event-code range and a zero delete flag,
 * fetches the table and hands it to the mapper. The connection is closed in a finally block
 * whether the query or the mapping succeeds or throws. The journal variant also restricts rows to
 * one system id and uses the journal code ranges. Rows come back newest first, ordered by event
 * time and then by sequence, both descending.
 */
using System;
using System.Collections.Generic;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using Log = QuaneRen.Globals.Log;

namespace QuaneRen.MP2003.TSServer.EventLoading
{
    /// <summary>
    /// Предоставляет средства загрузки событий из базы данных.
    /// </summary>
    internal class EventLoader
    {
        #region Fields

        /// <summary>
        /// База данных.
        /// </summary>
        private IMPDataBase dataBase;

        /// <summary>
        /// Преобразует структуру таблицы в системные события.
        /// </summary>
        private EventMapper mapper;

        #endregion

        #region .ctor

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="EventLoader"/>.
        /// </summary>
        public EventLoader()
        {
            // Both objects are created once per loader, and every load call opens and closes this
            // same database instance.
            dataBase = new MPBaseMediator();
            mapper = new EventMapper();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Загружает из базы данных список системных событий.
        /// </summary>
        /// <param name="filter">Фильтр событий.</param>
        /// <exception cref="ArgumentNullException">Параметр filter должен быть установлен.</exception>
        /// <returns>Список системных событий.</returns>
        public ICollection<SystemEvent> LoadSynchronizationEvents(SystemEventFilter filter)
        {
            // The check runs before the try block, so a null filter throws without opening or
            // closing the database.
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            try
            {
                // Open sits inside the try block, so Close in the finally block still runs if
                // opening fails.
                dataBase.Open(null, false, false);

                const string LowCodeParameterName = "lowEventCodeParameterName";
                const string HightCodeParameterName = "hightEventCodeParameterName";

                // Placeholder {3} is the event-time column and also the name of its parameter, so
                // the condition compares the column with the parameter prefix followed by that
                // same name. The code bounds use the two constant names above and must match the
                // names given to the QueryParam objects below.
                string query = string.Format(
                    "SELECT * FROM {0} WHERE {3} >= {4}{3} AND {5} = 0  AND {6} >= {4}{7} AND {6} <= {4}{8} " + 
                    "ORDER BY {1} DESC, {2} DESC",
                    SyncConst.SysLog.TableName,
                    SyncConst.SysLog.EventTime,
                    SyncConst.SysLog.Seq,
                    SyncConst.SysLog.EventTime,
                    QueryParam.ParamsPref,
                    SyncConst.DelFlagField,
                    SyncConst.SysLog.EventCode,
                    LowCodeParameterName,
                    HightCodeParameterName);

                // The limit is subtracted from local time: a LastSecondsLimit of 3600 keeps events
                // from the last hour. The cutoff is converted with ToLogDate so that it matches
                // the format in which event times are stored and parsed back by LogToDate.
                DateTime limitTime = DateTime.Now.AddSeconds(-filter.LastSecondsLimit);
                string limitString = DateTimeHelper.ToLogDate(limitTime);
                QueryParamCollection parameters = new QueryParamCollection();
                QueryParam dateParameter = new QueryParam(
                    SyncConst.SysLog.TableName, 
                    SyncConst.SysLog.EventTime, 
                    SyncConst.SysLog.EventTime,
                    limitString);
                parameters.Add(dateParameter);

                // The inclusive range 700..1299 is exactly the union of the client, common and
                // server ranges accepted by EventMapper.GetEventType. A code outside these ranges
                // would make the mapper throw ArgumentOutOfRangeException.
                QueryParam lowCodeParam = new QueryParam(
                    SyncConst.SysLog.TableName,
                    SyncConst.SysLog.EventCode,
                    LowCodeParameterName,
                    700);
                parameters.Add(lowCodeParam);

                QueryParam highCodeParam = new QueryParam(
                    SyncConst.SysLog.TableName,
                    SyncConst.SysLog.EventCode,
                    HightCodeParameterName,
                    1299);
                parameters.Add(highCodeParam);

                PrepQuery q = new PrepQuery(query, parameters);
                DataTable eventTable = dataBase.GetDir(q, false);
                // The mapper logs and rethrows any failure on a row, so one malformed row fails
                // the whole call and no partial list is returned.
                ICollection<SystemEvent> events = mapper.GetSystemEvents(eventTable);
                return events;
            }
            finally
            {
                dataBase.Close();
            }
        }

        /// <summary>
        /// Загружает из базы данных список системных событий журнала учета
        /// </summary>
        /// <param name="filter">Фильтр событий.</param>
        /// <param name="systemId">Номер кассы</param>
        /// <exception cref="ArgumentNullException">Параметр filter должен быть установлен.</exception>
        public ICollection<SystemEvent> LoadJournalEvents(SystemEventFilter filter, int systemId)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            try
            {
                dataBase.Open(null, false, false);

                const string LowCodeParameterName = "lowEventCodeParameterName";
                const string HightCodeParameterName = "hightEventCodeParameterName";

                string query = string.Format(
                    "SELECT * FROM {0} WHERE {3} >= {4}{3} AND {5} = 0 AND {6} >= {4}{7} AND {6} <= {4}{8} " +
                    "AND {9} = {4}{9} ORDER BY {1} DESC, {2} DESC",
                    SyncConst.SysLog.TableName,
                    SyncConst.SysLog.EventTime,
                    SyncConst.SysLog.Seq,
                    SyncConst.SysLog.EventTime,
                    QueryParam.ParamsPref,
                    SyncConst.DelFlagField,
                    SyncConst.SysLog.EventCode,
                    LowCodeParameterName,
                    HightCodeParameterName,
              SyncConst.SysLog.SystemID);

                DateTime limitTime = DateTime.Now.AddSeconds(-filter.LastSecondsLimit);
                string limitString = DateTimeHelper.ToLogDate(limitTime);
                QueryParamCollection parameters = new QueryParamCollection();
                QueryParam dateParameter = new QueryParam(SyncConst.SysLog.TableName,
                    SyncConst.SysLog.EventTime, SyncConst.SysLog.EventTime, limitString);
                parameters.Add(dateParameter);

                // The range 150000..155999 is exactly the union of the ranges accepted by
                // EventMapper.GetLogEventType.
                QueryParam lowCodeParam = new QueryParam(SyncConst.SysLog.TableName,
                    SyncConst.SysLog.EventCode, LowCodeParameterName, 150000);
                parameters.Add(lowCodeParam);

                QueryParam highCodeParam = new QueryParam(SyncConst.SysLog.TableName,
                    SyncConst.SysLog.EventCode, HightCodeParameterName, 155999);
                parameters.Add(highCodeParam);

                // As with the event time, the parameter name reuses the column name, which matches
                // the {9} = {4}{9} condition in the query.
                QueryParam cashParam = new QueryParam(SyncConst.SysLog.TableName,
                  SyncConst.SysLog.SystemID, SyncConst.SysLog.SystemID, systemId);
                parameters.Add(cashParam);

                PrepQuery q = new PrepQuery(query, parameters);
                DataTable eventTable = dataBase.GetDir(q, false);
                // GetJournalEvents classifies rows by the journal code ranges, not by the
                // synchronization ranges.
                ICollection<SystemEvent> events = mapper.GetJournalEvents(eventTable);
                return events;
            }
            finally
            {
                dataBase.Close();
            }
        }

        #endregion
    }
}
