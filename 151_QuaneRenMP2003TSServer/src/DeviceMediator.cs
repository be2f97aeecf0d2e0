/*
 * Relays device configuration events to the running terminal server and to the data-sync client,
 * and builds the pump's startup parameters. The constructor subscribes five handlers to the event
 * source, and Dispose removes the same five, so Dispose is what stops further callbacks. Handlers
 * for real devices forward each device's database id to the server's device manager, but only
 * while the server reports it is running. Adding or deleting a virtual device also re-sends the
 * current virtual device count as license info when the pump is running. GetPumpParam puts that
 * same count into the parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.License;
using QuaneRen.MP2003.SyncService.DataSyncClient;
using QuaneRen.MP2003.SyncService.DataPump;
using QuaneRen.MP2003.TSServer.SettingsDbAccess;
using QuaneRen.MP2003.TSServer.Settings;
using QuaneRen.MP2003.TSServer.Service;

namespace QuaneRen.MP2003.TSServer {
    internal sealed class DeviceMediator : IDisposable {
        IDeviceEventSource eventSource;
        MPDataServerClient dataServerClient;
        private SettingsLoader settingsLoader;

        /// <summary>
        /// All three arguments are checked before any field is set or event subscribed, so a null
        /// argument leaves nothing subscribed.
        /// </summary>
        public DeviceMediator(IDeviceEventSource eventSource, MPDataServerClient dataServerClient, SettingsLoader settingsLoader) {
            if (eventSource == null) throw new ArgumentNullException("eventSource");
            if (dataServerClient == null) throw new ArgumentNullException("dataServerClient");
            if (settingsLoader == null) throw new ArgumentNullException("settingsLoader");

            this.eventSource = eventSource;
            this.dataServerClient = dataServerClient;
            this.settingsLoader = settingsLoader;

            eventSource.OnDevicesChanged += new EventHandler<DeviceEventArgs>(controller_OnDevicesChanged);
            eventSource.OnDevicesDeleted += new EventHandler<DeviceEventArgs>(controller_OnDevicesDeleted);

            eventSource.OnVirtualDeviceAdded += new EventHandler<VirtualDeviceEventArgs>(controller_OnVirtualDeviceAdded);
            eventSource.OnVirtualDeviceChanged += new EventHandler<VirtualDeviceEventArgs>(controller_OnVirtualDeviceChanged);
            eventSource.OnVirtualDeviceDeleted += new EventHandler<VirtualDeviceEventArgs>(controller_OnVirtualDeviceDeleted);
        }

        /// <summary>
        /// The values are read from the settings loader at call time, so settings changed since the
        /// last call appear in the next table. The virtual device count is also current as of the
        /// call.
        /// </summary>
        public Hashtable GetPumpParam()
        {
            Hashtable par = new Hashtable();
            // The profile is read once, so all profile-based entries come from the same profile
            // object.
            UserProfile profile = settingsLoader.CurrentSettings.DeliverySettings.CurrentProfile;

            par[DBConst.PumpPingTime] = profile.PingTime;
            par[DBConst.PacketSize] = profile.RecordLimit;
            par[DBConst.PumpErrorTime] = profile.ErrorBlockingTime;
            par[DBConst.SystemName] = settingsLoader.CurrentSettings.CommonSettings.SystemName;

            par[DBConst.PumpReplyTimeout] = profile.ReplyTimeout;
            par[DBConst.PumpServerLocation] = settingsLoader.CurrentSettings.DeliverySettings.ServerAddress;
            par[DBConst.SalesArea] = "0";
            par[DBConst.PumpNumReconnect] = profile.ReconnectLimit;
            par[DBConst.PumpPacketsInterval] = profile.PacketsInterval;
            par[DBConst.PumpDirMaxPackets] = profile.DirPacketsLimit;
            par[DBConst.PumpSendOnlySales] = false;
            par[DBConst.RoleType] = RoleType.PDP;
            par[DBConst.SystemType] = SystemType.Terminal;
            par[DBConst.PumpCycleSrvDisconnect] = false;
            par[DBConst.UseSAreaMgr] = false;
            //выключает возможность работы терминала как сервера
            Dictionary<int, int> licCount = new Dictionary<int, int>();
            // The license table has one key, the PumpTSDevice slot, and its value is the live
            // virtual device count. For example, three virtual devices give {PumpTSDevice: 3}.
            licCount[(int)DataServerLicProvider.ParamKey.PumpTSDevice] = eventSource.GetVirtualDeviceCount();
            par[DBConst.PumpLicConnections] = licCount;
            par[DBConst.PumpIsScheduled] = false;
            return par;
        }

        void controller_OnDevicesChanged(object sender, DeviceEventArgs e) {
            // Events that arrive while the server is stopped are dropped, not queued. Each device
            // in the batch is reloaded by its database id.
            if (!Service.TSServer.Instance.IsRunning) return;
            foreach (StoredDevice device in e.Devices) {
                Service.TSServer.Instance.DeviceManager.ReloadDevice(device.DbId);
            }
        }

        void controller_OnDevicesDeleted(object sender, DeviceEventArgs e) {
            if (!Service.TSServer.Instance.IsRunning) return;
            foreach (StoredDevice device in e.Devices) {
                Service.TSServer.Instance.DeviceManager.DeleteDevice(device.DbId);
            }
        }

        /// <summary>
        /// The server reload and the license update are checked independently. A stopped server
        /// still lets the pump receive the new count, and the reverse also holds.
        /// </summary>
        void controller_OnVirtualDeviceAdded(object sender, VirtualDeviceEventArgs e) {
            if (Service.TSServer.Instance.IsRunning) {
                Service.TSServer.Instance.DeviceManager.ReloadVirtualDevice(e.DeviceId);
            }

            // IsRunning is read through the IMPDataPump interface. The count is taken after the
            // add, so two devices becoming three posts {PumpTSDevice: 3}.
            if (((IMPDataPump)dataServerClient).IsRunning) {
                Hashtable command = new Hashtable();
                Dictionary<int, int> licCount = new Dictionary<int,int>();
                licCount[(int)DataServerLicProvider.ParamKey.PumpTSDevice] = eventSource.GetVirtualDeviceCount();
                command[SyncCommands.LicenseInfo] = licCount;
                dataServerClient.PostCommand(command);
            }
        }
        /// <summary>
        /// A change does not alter how many virtual devices exist, so no license command is posted
        /// here.
        /// </summary>
        void controller_OnVirtualDeviceChanged(object sender, VirtualDeviceEventArgs e) {
            if (!Service.TSServer.Instance.IsRunning) return;
            Service.TSServer.Instance.DeviceManager.ReloadVirtualDevice(e.DeviceId);
        }
        void controller_OnVirtualDeviceDeleted(object sender, VirtualDeviceEventArgs e) {
            if (Service.TSServer.Instance.IsRunning) {
                Service.TSServer.Instance.DeviceManager.DeleteVirtualDevice(e.DeviceId);
            }

            // This mirrors the add handler. The count is re-read after the delete, so the pump
            // sees the lowered number.
            if (((IMPDataPump)dataServerClient).IsRunning) {
                Hashtable command = new Hashtable();
                Dictionary<int, int> licCount = new Dictionary<int,int>();
                licCount[(int)DataServerLicProvider.ParamKey.PumpTSDevice] = eventSource.GetVirtualDeviceCount();
                command[SyncCommands.LicenseInfo] = licCount;
                dataServerClient.PostCommand(command);
            }
        }

        public void Dispose() {
            // Removing a newly created delegate still detaches the handler, because delegates
            // compare equal by target and method.
            eventSource.OnDevicesChanged -= new EventHandler<DeviceEventArgs>(controller_OnDevicesChanged);
            eventSource.OnDevicesDeleted -= new EventHandler<DeviceEventArgs>(controller_OnDevicesDeleted);
            eventSource.OnVirtualDeviceAdded -= new EventHandler<VirtualDeviceEventArgs>(controller_OnVirtualDeviceAdded);
            eventSource.OnVirtualDeviceChanged -= new EventHandler<VirtualDeviceEventArgs>(controller_OnVirtualDeviceChanged);
            eventSource.OnVirtualDeviceDeleted -= new EventHandler<VirtualDeviceEventArgs>(controller_OnVirtualDeviceDeleted);
        }
    }
}
