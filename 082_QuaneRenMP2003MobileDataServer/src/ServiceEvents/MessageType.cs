/*
 * Categories that each ServiceEventArgs subclass reports through its MessageType property.
 */
namespace QuaneRen.MP2003.MobileDataServer.ServiceEvents
{
    public enum MessageType
    {
        DataSyncInfo,
        ConnectionInfo,
        ClientInfo,
        ErrorInfo,
        ServiceInfo
    }
}
