/*
 * Keys of general settings, internal by default and numbered from zero in declaration order.
 */
namespace QuaneRen.MP2003.MobileDataServer.Settings
{
    enum GeneralSettingsKey
    {
        SystemTitleKey,
        SystemIdKey,
        UsedSAreaIdsKey,
        StartupDelayKey,
        LockPasswordKey,
        LogMaxSizeKey
    }

}
