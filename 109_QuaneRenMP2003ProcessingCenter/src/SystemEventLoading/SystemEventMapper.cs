/*
 * Converts each row of a system-log DataTable into a SystemEvent and classifies its numeric event
 * code as handled, alarm or error. The two public methods pick one of two code schemes, the low
 * range (700–1299) or the log range (146000–149999), and both lead into one private loop. A code
 * outside its scheme throws ArgumentOutOfRangeException. That exception, like any conversion
 * failure, is logged and rethrown, so one bad row aborts the whole table. Each scheme marks the
 * lowest code of each of its ranges as common.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.SystemEventLoading
{
    internal class SystemEventMapper
    {
        #region Interface

        public ICollection<SystemEvent> GetSystemEvents(DataTable table)
        {
            return GetSystemEvents(table, false);
        }

        public ICollection<SystemEvent> GetLogEvents(DataTable table)
        {
            return GetSystemEvents(table, true);
        }

        #endregion

        #region Private

        private ICollection<SystemEvent> GetSystemEvents(DataTable table, bool isLogEvent)
        {
            // The array is sized to the row count and i advances once per row, so results keep
            // table order; an empty table yields an empty array.
            SystemEvent[] list = new SystemEvent[table.Rows.Count];
            int i = 0;
            foreach (DataRow row in table.Rows)
            {
                list[i++] = GetSystemEvent(row, isLogEvent);
            }
            return list;
        }

        private SystemEvent GetSystemEvent(DataRow row, bool isLogEvent)
        {
            try
            {
                // A DBNull or non-numeric cell makes Convert.ToInt32 throw here, which lands in
                // the catch below.
                int systemID = Convert.ToInt32(row[SyncConst.SysLog.SystemID]);
                int seq = Convert.ToInt32(row[SyncConst.SysLog.Seq]);
                int saraID = Convert.ToInt32(row[SyncConst.SysLog.SAreaID]);
                DateTime ti = DateTimeHelper.LogToDate(row[SyncConst.SysLog.EventTime].ToString());
                int eventCode = Convert.ToInt32(row[SyncConst.SysLog.EventCode]);
                string eventData = row[SyncConst.SysLog.EventData].ToString();
                SystemEventType eventType;
                bool isCommonEventType;

                if (isLogEvent == false)
                {
                    // The type lookup runs before the common check, so an out-of-range code throws
                    // before IsCommonEventType is reached.
                    eventType = GetEventType(eventCode);
                    isCommonEventType = IsCommonEventType(eventCode);
                }
                else
                {
                    eventType = GetLogEventType(eventCode);
                    isCommonEventType = IsCommonLogEventType(eventCode);
                }

                return new SystemEvent(systemID, seq, saraID, ti, eventCode,
                    eventData, eventType, isCommonEventType);
            }
            catch (Exception e)
            {
                Log.Write(e, Log.MessageType.Error, this);
                // The bare throw keeps the original stack trace, and the caller receives no
                // partial collection.
                throw;
            }
        }

        /// <summary>
        /// The ranges do not overlap, so check order does not matter: 1150 gives Alarm, 950 gives
        /// Error, and 650 or 1300 throws.
        /// </summary>
        private SystemEventType GetEventType(int eventCode)
        {
            // 700..899 - Event Handled
            if (eventCode >= 700 && eventCode <= 899)
            {
                return SystemEventType.EventHandled;
            }
            // 1100..1299 - Alarm
            else if (eventCode >= 1100 && eventCode <= 1299)
            {
                return SystemEventType.Alarm;
            }
            // 900..1099 - Error
            else if (eventCode >= 900 && eventCode <= 1099)
            {
                return SystemEventType.Error;
            }
            // 以外 - 例外
            else
            {
                throw new ArgumentOutOfRangeException(CultureString.EventCodeOutOfRange);
            }
        }

        /// <summary>
        /// Only the lowest code of each range counts as common, so 700 is true and 701 is false.
        /// </summary>
        private bool IsCommonEventType(int eventCode)
        {
            switch (eventCode)
            {
                case 700:
                case 1100:
                case 900:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The handled range ends at 147000 inclusive and the error range starts at 147001, so
        /// those two adjacent codes map to different types.
        /// </summary>
        private SystemEventType GetLogEventType(int eventCode)
        {
            // 146000..147000 - EVENT HANDLED
            if (eventCode >= 146000 && eventCode <= 147000)
            {
                return SystemEventType.EventHandled;
            }
            // 149000..149999 - ALARM
            else if (eventCode >= 149000 && eventCode <= 149999)
            {
                return SystemEventType.Alarm;
            }
            // 147001..148999 - ERROR 
            else if (eventCode >= 147001 && eventCode <= 148999)
            {
                return SystemEventType.Error;
            }
            // 以外 - 例外
            else
            {
                throw new ArgumentOutOfRangeException(CultureString.EventCodeOutOfRange);
            }
        }

        /// <summary>
        /// These are again the lowest codes of the three log ranges, so 147001 is common but 147000
        /// is not.
        /// </summary>
        private bool IsCommonLogEventType(int eventCode)
        {
            switch (eventCode)
            {
                case 146000:
                case 149000:
                case 147001:
                    return true;
                default:
                    return false;
            }
        }

        #endregion
    }
}
