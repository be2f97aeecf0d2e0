/*
 * Holds the function name text for the client systems request.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants
{
    public static class GetClientSystemsConstants
    {
        public static readonly string functionName = "GetClientSystems";
    }
}
