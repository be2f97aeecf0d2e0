using System;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.PrintServer
{
    /// <summary>
    ///		Данные о системном событии.
    /// </summary>
    [Serializable()]
    public class SystemEvent
    {
        #region constructor

        public SystemEvent(DateTime eventTime, string data, Log.MessageType type)
        {
            // Only the message text is checked; the time and type are value types and cannot be
            // null.
            if (data == null)
                throw new ArgumentNullException("data");

            this.eventTime = eventTime;
            this.data = data;
            this.type = type;
        }

        #endregion

        #region data

        /// <summary>
        ///		Время возникновения события
        /// </summary>
        public DateTime EventTime
        {
            get
            { return eventTime; }
        }

        /// <summary>
        ///		Время возникновения события в виде строки
        /// </summary>
        public string EventTimeString
        {
            // The "G" format follows the current culture, so the same time reads differently on
            // different machines.
            get
            { return eventTime.ToString("G"); }
        }
        
        /// <summary>
        ///		Информация о событии.
        /// </summary>
        public string Data
        {
            get
            { return data; }
        }

        /// <summary>
        ///		Тип события.
        /// </summary>
        public Log.MessageType Type
        {
            get
            { return type; }
        }
        #endregion

        #region private data

        DateTime eventTime;
        string data;
        Log.MessageType type;
        #endregion
    }
}
