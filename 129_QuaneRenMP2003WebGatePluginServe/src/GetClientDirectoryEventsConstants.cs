/*
 * Holds the function name and the filter parameter names for the client directory events request,
 * plus its execution error result code.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants
{
    public static class GetClientDirectoryEventsConstants
    {
        public static readonly string functionName = "GetClientDirectoryEvents";
        /// <summary>
        /// The field names end in FilterParameterName, but the values are the bare keys, such as
        /// "AreaId".
        /// </summary>
        public static readonly string areaIdFilterParameterName = "AreaId";
        public static readonly string systemFilterParameterName = "SystemId";
        public static readonly string directoryFilterParameterName = "Directory";
        public static readonly string directionFilterParameterName = "Direction";
        public static readonly string startDateFilterParameterName = "StartDate";
        public static readonly string endDateFilterParameterName = "EndDate";
        /// <summary>
        /// Holds 4, the same value as the execution error codes in the client events and login
        /// constants.
        /// </summary>
        public static readonly int resultCodeExecutionError = 4;
    }
}
