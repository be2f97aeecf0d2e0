/*
 * Holds the function name, the filter parameter names and the execution error code for the client
 * events request.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants
{
    public static class GetClientEventsConstants
    {
        public static readonly string clientEventFunctionName = "GetClientEvents";
        /// <summary>
        /// Same key strings as the directory events filters, minus Directory and Direction.
        /// </summary>
        public static readonly string areaIdFilterParameterName = "AreaId";
        public static readonly string systemFilterParameterName = "SystemId";
        public static readonly string startDateFilterParameterName = "StartDate";
        public static readonly string endDateFilterParameterName = "EndDate";
        public static readonly int resultCodeExecutionError = 4;
    }
}
