/*
 * Bundles the settings, plugin lists and lock flags handed to a synchronization service. Because
 * it is a struct, it is copied on assignment, but its reference fields still point to the same
 * settings objects and collections.
 */
using System.Collections.ObjectModel;

using QuaneRen.MP2003.MobileDataServer.Settings;
using QuaneRen.MP2003.MobileDataServer.Settings.Plugins;

namespace QuaneRen.MP2003.MobileDataServer.Services
{
    internal struct SynchronizationServiceParameters
    {
        internal DataBaseSettings DBSettings;
        internal DataPumpSynchronizationSettings PumpSyncSettings;
        internal ReadOnlyCollection<Plugin> InstalledIEPlugins;
        internal ReadOnlyCollection<Plugin> InstalledPlugins;
        internal string SystemTitle;
        internal string DSLocation;
        internal string UsedSAreas;
        internal bool IsLockSynchRealization;
        internal bool IsLockSynchNewData;
    }
}
