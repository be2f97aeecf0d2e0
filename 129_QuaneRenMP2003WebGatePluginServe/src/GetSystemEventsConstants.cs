/*
 * Holds the function name and parameter names for the system events request.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants
{
    public static class GetSystemEventsConstants
    {
        public static readonly string functionName = "GetSystemEvents";
        public static readonly string systemIdParameterName = "SystemId";
        public static readonly string areaIdParameterName = "AreaId";
        /// <summary>
        /// Unlike the client event keys, several of these values carry a "Parameter" suffix, such
        /// as "CashierParameter", so the stored text must be used rather than the field name.
        /// </summary>
        public static readonly string cashierParameterName = "CashierParameter";
        public static readonly string eventCodeParameterName = "EventCodeParameter";
        public static readonly string startDateTimeCodeParameterName = "StartDateTimeParameter";
        public static readonly string lastHourParameterName = "LastHourFlag";
        public static readonly string intervalParameterName = "Interval";
    }
}
