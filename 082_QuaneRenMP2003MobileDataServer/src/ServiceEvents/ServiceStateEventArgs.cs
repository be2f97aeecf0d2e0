/*
 * Event argument that carries no data besides the ServiceInfo category.
 */
namespace QuaneRen.MP2003.MobileDataServer.ServiceEvents
{
    public sealed class ServiceStateEventArgs : ServiceEventArgs
    {
        internal ServiceStateEventArgs()
            : base(MessageType.ServiceInfo)
        { }
    }
}
