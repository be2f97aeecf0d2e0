/*
 * Holds values shared across requests: the plugin identifier, the session cookie name, the filter
 * key and two result codes.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants
{
    public static class GlobalConstants
    {
        /// <summary>
        /// A fixed identifier string in GUID text form.
        /// </summary>
        public static readonly string pluginGUID = @"74A3EC1C-C507-4bb9-B955-0170D168D182";
        public static readonly string guidCookieName = "ServerMonitorSessionGuid";
        public static readonly int successCode = 0;
        /// <summary>
        /// Result code 7, set apart from success code 0.
        /// </summary>
        public static readonly int authenticationIsNeeded = 7;
        public static readonly string filterParameterName = "Filter";
    }
}
