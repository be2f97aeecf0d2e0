/*
 * Declares the remote contract of a server: starting and stopping it and reading its state,
 * loading and saving settings and database parameters, querying synchronization and journal
 * events, database cleaning and log files, managing served, driver and virtual devices, and
 * loading groups and their articles. It extends IRemoteServiceBase, so any implementer also
 * provides that base contract.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.TSServer.Service;
using QuaneRen.MP2003.TSServer.Settings;

namespace QuaneRen.MP2003.TSServer.RemoteAccess
{
    public interface IRemoteServer : IRemoteServiceBase
    {
        void Start();

        void Stop();

        ServerState GetState();

        SettingsContainer LoadSettings();

        void SaveSettings(SettingsContainer settingsContainer);

        DBParam GetDbParameter();

        /// <summary>
        /// Besides taking the new database parameters, hands a settings container back through the
        /// out parameter.
        /// </summary>
        void SetDbParameters(DBParam dbParameter, out SettingsContainer container);

        ICollection<SystemEvent> GetSynchronizationEvents(SystemEventFilter filter);

        ICollection<SystemEvent> GetJournalEvents(SystemEventFilter filter);

        void ClearErrorMessage();

        void CleanDb();

        void StopDbCleaning();

        void StartNewLogFile();

        IEnumerable<ServedDevice> GetServedDevice();

        IEnumerable<Device> GetDevices();

        /// <summary>
        /// This overload filters by device group type and yields ServedDevice items, unlike the
        /// parameterless GetDevices that yields Device items.
        /// </summary>
        IEnumerable<ServedDevice> GetDevices(DeviceGroupType targetType);

        IEnumerable<DriverDevice> GetDrivers();

        ServedDevice CreateNewDevice(DriverDevice driverDevice);

        /// <summary>
        /// Changed, added and deleted devices arrive as three separate collections in a single
        /// call.
        /// </summary>
        void ApplyDeviceChanges(IEnumerable<Device> changedDevices,
                                IEnumerable<Device> addedDevices,
                                IEnumerable<Device> deletedDevices);

        IEnumerable<VirtualDevice> GetVirtualDevices();

        IDictionary<int, string> GetCashDeskProfiles();

        VirtualDevice AddVirtualDevice(VirtualDevice virtualDevice);

        void SaveVirtualDevice(VirtualDevice virtualDevice);

        void DeleteVirtualDevice(VirtualDevice device);

        IEnumerable<Group> LoadGroups();
        /// <summary>
        /// Articles are looked up by a group's database id as an int.
        /// </summary>
        IEnumerable<Article> LoadGroupArticles(int groupDbId);

        IEnumerable<VirtualDeviceState> GetVirtualDeviceStates();
        int GetDeviceStorageHash();
    }
}
