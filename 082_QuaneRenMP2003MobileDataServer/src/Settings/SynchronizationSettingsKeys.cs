/*
 * Keys of synchronization settings, internal and numbered 0 to 6 in declaration order.
 */
namespace QuaneRen.MP2003.MobileDataServer.Settings
{
    enum SynchronizationSettingsKeys
    {
        OnLinePort,			
        SynchronizationEnabled,
        DSIPAddress,        
        DSIPPort,
        SelectedProfile,
        SynchronizationRealizationDisabled,
        SynchronizationNewDataDisabled
    }
}
