/*
 * Settings groups backed explicitly by int and numbered 0 to 3 in declaration order.
 */
namespace QuaneRen.MP2003.MobileDataServer.Settings
{
    enum SettingsGroup : int
    {
       GeneralSettings,
	   DBCleanUpSettings,
	   UserPumpSettings,
	   SynchronizationSettings
    }
}
