using System;
using System.Collections.Generic;
using System.Data;

using QuaneRen.MP2003.Globals;
using Log = QuaneRen.Globals.Log;

namespace QuaneRen.MP2003.TSServer.EventLoading
{
    /// <summary>
    /// Преобразует структуру таблицы в системные события.
    /// </summary>
    internal class EventMapper
    {
        #region .ctor

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="EventMapper"/>.
        /// </summary>
        public EventMapper()
        {
        }

        #endregion

        /// <summary>
        /// Возвращает список системных событий, созданных на основе строк таблицы.
        /// </summary>
        /// <param name="table">Таблица, содержащая данные для строк событий.</param>
        /// <returns>Список системных событий.</returns>
        public ICollection<SystemEvent> GetSystemEvents(DataTable table)
        {
            // Synchronization codes are mapped with the 700-1299 ranges.
            return GetSystemEvents(table, false);
        }

        /// <summary>
        /// Возвращает список системных событий, созданных на основе строк таблицы.
        /// </summary>
        /// <param name="table">Таблица, содержащая данные для строк событий.</param>
        /// <returns>Список системных событий.</returns>
        public ICollection<SystemEvent> GetJournalEvents(DataTable table)
        {
            // Journal codes are mapped with the 150000-155999 ranges.
            return GetSystemEvents(table, true);
        }

        #region Private methods

        /// <summary>
        /// Возвращает список системных событий, созданных на основе строк таблицы.
        /// </summary>
        /// <param name="table">Таблица, содержащая данные для строк событий.</param>
        /// <returns>Список системных событий.</returns>
        private ICollection<SystemEvent> GetSystemEvents(DataTable table, bool isLogEvent)
        {
            // The array is sized from the row count, so an empty table gives an empty array and
            // never null.
            SystemEvent[] events = new SystemEvent[table.Rows.Count];
            int i = 0;
            foreach (DataRow row in table.Rows)
            {
                // One row that fails to convert aborts the whole batch. No partial list is
                // returned.
                events[i++] = GetSystemEvent(row, isLogEvent);
            }
            return events;
        }

        /// <summary>
        /// Возвращает системное событие, созданное на основе строки таблицы.
        /// </summary>
        /// <param name="row">Строка таблицы.</param>
        /// <param name="isLogEvent">Тип события.
        /// true, если событие относится к журналу учета, false - для событий синхронизации</param>
        /// <returns>Системное событие.</returns>
        /// <exception cref="FormatException">Ошибка преобразования времени события.</exception>
        private SystemEvent GetSystemEvent(DataRow row, bool isLogEvent)
        {
            try
            {
                // Convert.ToInt32 throws on DBNull, so every one of these columns must be non-null
                // in every row.
                int systemId = Convert.ToInt32(row[SyncConst.SysLog.SystemID]);
                int seq = Convert.ToInt32(row[SyncConst.SysLog.Seq]);
                int sAreaId = Convert.ToInt32(row[SyncConst.SysLog.SAreaID]);
                DateTime eventTime = QuaneRen.Globals.DateTimeHelper.LogToDate(
                    row[SyncConst.SysLog.EventTime].ToString());
                int eventCode = Convert.ToInt32(row[SyncConst.SysLog.EventCode]);
                string eventData = row[SyncConst.SysLog.EventData].ToString();
                SystemEventType eventType;
                bool isCommonEvent;
                if (!isLogEvent)
                {
                    eventType = GetEventType(eventCode);
                    isCommonEvent = IsCommonEventType(eventCode);
                }
                else
                {
                    eventType = GetLogEventType(eventCode);
                    isCommonEvent = IsCommonLogEventType(eventCode);
                }
                return new SystemEvent(
                    systemId,
                    seq,
                    sAreaId,
                    eventTime,
                    eventCode,
                    eventData,
                    eventType,
                    isCommonEvent);
            }
            catch (Exception exception)
            {
                // The failure is logged here with the row context and then rethrown unchanged to
                // the caller.
                Log.Write(exception, Log.MessageType.Error, this);
                throw;
            }
        }

        /// <summary>
        /// Возвращает тип системного события на основе кода.
        /// </summary>
        /// <param name="eventCode">Код события.</param>
        /// <returns>Тип системного события.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Код события не предусмотрен для системных событий.</exception>
        private SystemEventType GetEventType(int eventCode)
        {
            // Client, Common and Server are contiguous ranges: 700-899, 900-1099 and 1100-1299.
            // Changing one boundary without the others leaves a gap or an overlap.
            if (eventCode >= 700 && eventCode <= 899)
            {
                return SystemEventType.Client;
            }
            else if (eventCode >= 1100 && eventCode <= 1299)
            {
                return SystemEventType.Server;
            }
            else if (eventCode >= 900 && eventCode <= 1099)
            {
                return SystemEventType.Common;
            }
            else
            {
                throw new ArgumentOutOfRangeException(CultureStrings.EventCodeOutOfRange);
            }
        }

        /// <summary>
        /// Определяет, является ли событие общим.
        /// </summary>
        /// <param name="eventCode">Код события.</param>
        /// <returns>true, если событие является общим, иначе false.</returns>
        private bool IsCommonEventType(int eventCode)
        {
            // Only the first code of each range counts as common. For example, 900 is Common and
            // common, but 901 is Common and not common.
            return eventCode == 700 || eventCode == 1100 || eventCode == 900;
        }

        /// <summary>
        /// Возвращает тип событий журнала учета на основе кода.
        /// </summary>
        /// <param name="eventCode">Код события.</param>
        /// <returns>Тип системного события.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Код события не предусмотрен для системных событий.</exception>
        private SystemEventType GetLogEventType(int eventCode)
        {
            // Journal codes use the same three-part split: Client 150000-152000, Common
            // 152001-154000, Server 154001-155999.
            if (eventCode >= 150000 && eventCode <= 152000)
            {
                return SystemEventType.Client;
            }
            else if (eventCode >= 154001 && eventCode <= 155999)
            {
                return SystemEventType.Server;
            }
            else if (eventCode >= 152001 && eventCode <= 154000)
            {
                return SystemEventType.Common;
            }
            else
            {
                throw new ArgumentOutOfRangeException(CultureStrings.EventCodeOutOfRange);
            }
        }

        /// <summary>
        /// Определяет, является ли событие общим-журнала учета.
        /// </summary>
        /// <param name="eventCode">Код события.</param>
        /// <returns>true, если событие является общим, иначе false.</returns>
        private bool IsCommonLogEventType(int eventCode)
        {
            // These are the first codes of the Client, Server and Common journal ranges, the same
            // rule as IsCommonEventType.
            return eventCode == 150000 || eventCode == 154001 || eventCode == 152001;
        }

        #endregion
    }
}
