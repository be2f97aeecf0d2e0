/*
 * Record states for device settings, numbered from zero in declaration order.
 */
namespace QuaneRen.MP2003.MobileDataServer.Settings.Connections
{
    public enum DeviceRecordState
    {
        Current,
        Changed,
        Removed        
    }
}
