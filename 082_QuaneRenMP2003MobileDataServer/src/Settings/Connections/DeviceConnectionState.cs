/*
 * Device connection states with fixed numbers 0 to 3, which reordering the members does not
 * change.
 */
namespace QuaneRen.MP2003.MobileDataServer.Settings.Connections
{
    public enum DeviceConnectionState
    {
        Started= 0,
        Stoped = 1,
        Blocked = 2,
        ErrorStoped = 3
    }
}
