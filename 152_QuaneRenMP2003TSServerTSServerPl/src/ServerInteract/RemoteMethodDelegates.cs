/*
 * Declares delegate types whose signatures match operations on the remote server: settings and
 * database parameters, server state, driver and device lists, virtual devices and their states,
 * system events, cash desk profiles, and goods groups and articles. The class holds no state and
 * no methods, only nested delegate types, so a caller can keep any of these operations as a typed
 * value and invoke it later with the matching arguments and result.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.DeviceSupport;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.TSServer.RemoteAccess;
using QuaneRen.MP2003.TSServer.Service;
using QuaneRen.MP2003.TSServer.Settings;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract
{
    /// <summary>
    /// Класс, содержащий объявления делегатов, для соотв. методов ServiceManager.
    /// </summary>
    static class RemoteMethodDelegates
    {
        #region Общие объявления.

        /// <summary>
        /// Shape for any operation that takes no arguments and returns nothing, used where only the
        /// act of calling matters.
        /// </summary>
        public delegate void SimpleMethod();
        #endregion

        #region Объявления делегатов методов ServiceManager.

        /// <summary>
        /// A method bound to this delegate must assign the out container before it returns, so the
        /// caller always gets a settings object back together with the applied database parameters.
        /// </summary>
        public delegate void                                   SetDbParametersDelegate       (DBParam dbParameter,
                                                                                              out SettingsContainer
                                                                                              container
                                                                                              );
        public delegate ServerState                            GetStateDelegate              (
                                                                                              );
        public delegate SettingsContainer                      LoadSettingsDelegate          (
                                                                                              );
        public delegate void                                   SaveSettingsDelegate          (SettingsContainer
                                                                                              settingsContainer
                                                                                              );
        public delegate DBParam                                GetDbParameterDelegate        (
                                                                                              );
        public delegate IEnumerable<DriverDevice>              GetDriversDelegate            (
                                                                                              );
        public delegate IEnumerable<Device>                    GetDevicesDelegate            (
                                                                                              );
        /// <summary>
        /// Takes a device group type and returns only the served devices that belong to that group,
        /// unlike GetDevicesDelegate, which takes no filter.
        /// </summary>
        public delegate IEnumerable<ServedDevice>              GetTypedDevicesDelegate
                                                                                              (
                                                                                              DeviceGroupType
                                                                                              targetType);

        /// <summary>
        /// Builds a served device from a driver description and returns it, so the caller gets the
        /// new object rather than only a success flag.
        /// </summary>
        public delegate ServedDevice                           CreateNewDeviceDelegate
                                                                                              (DriverDevice
                                                                                              driverDevice);

        /// <summary>
        /// Returns a VirtualDevice rather than void, so the caller can take the stored instance
        /// from the result of the add.
        /// </summary>
        public delegate VirtualDevice                          AddVirtualDeviceDelegate
                                                                                              (VirtualDevice
                                                                                              virtualDevice);

        public delegate IEnumerable<VirtualDevice>             GetVirtualDevicesDelegate
                                                                                              (
                                                                                              );

        public delegate IEnumerable<VirtualDeviceState>        GetVirtualDeviceStatesDelegate
                                                                                              (
                                                                                              );

        /// <summary>
        /// Arguments come in the order changed, added, deleted; a caller that holds these sets
        /// under other names must keep this order, since all three have the same type and a swap
        /// still compiles.
        /// </summary>
        public delegate void                                   ApplyDeviceChangesDelegate
                                                                                              (IEnumerable<Device> changedDevices,
                                                                                              IEnumerable<Device>
                                                                                              addedDevices,
                                                                                              IEnumerable<Device>
                                                                                              deletedDevices
                                                                                              );

        public delegate IEnumerable<ServedDevice>              GetServedDeviceDelegate
                                                                                              (
                                                                                              );

        /// <summary>
        /// Returns a single int that stands for the whole device storage, so two results can be
        /// compared without fetching the device lists.
        /// </summary>
        public delegate int                                    GetDeviceStorageHashDelegate
                                                                                              (
                                                                                              );

        /// <summary>
        /// Unlike the list getters, it takes a filter and returns an ICollection, so the caller
        /// also gets a count.
        /// </summary>
        public delegate ICollection<SystemEvent> GetEventsDelegate(SystemEventFilter filter);

        /// <summary>
        /// Result maps an int key to a string for each cash desk profile.
        /// </summary>
        public delegate IDictionary<int, string>               GetCashDeskProfilesDelegate
                                                                                              (
                                                                                              );
        
        public delegate IEnumerable<Group> LoadGroupsDelegate();

        /// <summary>
        /// The groupDbId argument has the same shape as the int parameter of
        /// VirtualDeviceEditor.LoadGroupArticles, which passes it on to the storage.
        /// </summary>
        public delegate IEnumerable<Article> LoadGroupArticlesDelegate( int groupDbId );

        /// <summary>
        /// Shape for operations that act on one virtual device and return nothing.
        /// </summary>
        public delegate void VirtualDeviceDelegate( VirtualDevice virtualDevice );
        #endregion
    }
}
