/*
 * Holds the shared remote object name string, MonitorServer, for this namespace.
 */
namespace QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase
{
    public static class RemoteServiceBaseConstants
    {
        public static readonly string ServiceRemoteObjectName = "MonitorServer";
    }
}
