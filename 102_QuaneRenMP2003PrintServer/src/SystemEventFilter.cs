using System;

namespace QuaneRen.MP2003.PrintServer
{
    /// <summary>
    ///		Фильтра отбора записей о системных событиях.
    /// </summary>
    [Serializable()]
    public class SystemEventFilter
    {
        /// <summary>
        /// A new filter limits events to the last 600 seconds, ten minutes, by default.
        /// </summary>
        public SystemEventFilter()
        { }

        /// <summary>
        ///		Использование ограничения на интервал по последним секундам.
        /// </summary>
        public bool UseLastSecondsLimit
        {
            get
            { return useLastSecondsLimit; }
            set
            { useLastSecondsLimit = value; }
        }

        /// <summary>
        ///		Ограничение на интервал по последним секундам.
        /// </summary>
        public int LastSecondsLimit
        {
            get
            { return lastSecondsLimit; }
            set
            { lastSecondsLimit = value; }
        }
        
        #region private data
        private bool useLastSecondsLimit = true;
        /// <summary>
        /// Only read when UseLastSecondsLimit is true.
        /// </summary>
        private int lastSecondsLimit = 600;
        #endregion
    }
}
