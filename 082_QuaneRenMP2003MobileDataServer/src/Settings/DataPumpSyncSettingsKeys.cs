/*
 * Public keys for data pump synchronization settings, numbered 0 to 7 in declaration order.
 */
namespace QuaneRen.MP2003.MobileDataServer.Settings
{
    public enum DataPumpSyncSettingsKeys
    {
        DataQuant,		
        PingTime,			
        ReplyTimeout,		
        ErrorBlockingTime, 
        NumReconnect,		
        PacketsInterval,	
        DirMaxPackets,	
        DataQuantBinary
    }
}
