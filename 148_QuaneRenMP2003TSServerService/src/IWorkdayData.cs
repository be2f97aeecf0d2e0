namespace QuaneRen.MP2003.TSServer.Service
{
    /// <summary>
    /// Identifies who opened the current workday and in which session. The ID properties are
    /// meaningful only while IsDataLoaded is true.
    /// </summary>
    interface IWorkdayData
    {
        /// <summary>
        /// Возвращает признак загруженности данных рабочего дня
        /// </summary>
        bool IsDataLoaded { get; }


        /// <summary>
        /// Возвращает ID системы, открывшей рабочий день
        /// </summary>
        int SystemID { get; }


        /// <summary>
        /// Возвращает ID точки, открывшей рабочий день
        /// </summary>
        int SAreaID { get; }


        /// <summary>
        /// Возвращает ID оператора, открывшего рабочий день
        /// </summary>
        int CashierID { get; }


        /// <summary>
        /// Возвращает ID рабочего дня
        /// </summary>
        int WorkdayID { get; }


        /// <summary>
        /// Возвращает ID сессии
        /// </summary>
        int SessID { get; }
    }
}
