/*
 * Exposes one process-wide ServerManager through a MarshalByRefObject, so callers across a
 * remoting boundary can drive it through the IRemoteServer and IRemoteServiceBase members.
 * Initialize must run first: it creates the holder and the manager and initializes the manager,
 * and a second call throws until Dispose clears both static fields. Every other member checks the
 * static manager, logs a fatal error and throws InvalidOperationException when it is null, and
 * otherwise forwards the call and its arguments unchanged. Because the state is static, any holder
 * instance, including ones made with the public constructor, reaches the same manager.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.Globals;
using Log = QuaneRen.Globals.Log;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.TSServer.RemoteAccess;
using QuaneRen.MP2003.TSServer.Settings;
using QuaneRen.MP2003.TSServer.Service;

namespace QuaneRen.MP2003.TSServer
{
    internal sealed class ServerManagerInstanceHolder : MarshalByRefObject, IRemoteServer, IRemoteServiceBase, IDisposable
    {
        /// <summary>
        /// Shared by every holder instance; set in Initialize, cleared in Dispose, and its null
        /// state is the only thing each forwarding member tests before delegating.
        /// </summary>
        private static ServerManager serverManager;
        /// <summary>
        /// The holder returned by Instance; Initialize assigns it together with serverManager and
        /// Dispose clears both together.
        /// </summary>
        private static ServerManagerInstanceHolder instance;

        /// <summary>
        /// Keeps no state of its own, so an instance made here forwards to whatever static manager
        /// exists at the time of each call.
        /// </summary>
        public ServerManagerInstanceHolder()
        {
        }

        public static void Initialize()
        {
            // Either field being set means an earlier Initialize has not been undone by Dispose,
            // so a repeat call throws rather than replacing the existing manager.
            if (instance != null || serverManager != null)
                throw new InvalidOperationException(CultureStrings.ServerWasAlreadyinitialized);
            // Both fields are assigned before the manager's own Initialize runs; if that call
            // throws, the fields stay set and a later call to this method throws the
            // already-initialized error.
            instance = new ServerManagerInstanceHolder();
            serverManager = new ServerManager();
            serverManager.Initialize();
        }

        /// <summary>
        /// Returns the holder created by Initialize; before Initialize, or after Dispose, it throws
        /// instead of returning null.
        /// </summary>
        public static ServerManagerInstanceHolder Instance
        {
            get
            {
                if (instance == null)
                    throw new InvalidOperationException(CultureStrings.ServerWasNotInitialized);
                return instance;
            }
        }

        /// <summary>
        /// Disposes the shared manager and clears both static fields, which lets Initialize run
        /// again; calling it on any holder instance tears down the state used by all of them.
        /// </summary>
        public void Dispose()
        {
            serverManager.Dispose();
            serverManager = null;
            instance = null;
        }

        /// <summary>
        /// Delegates to the manager's Start; the guard tests only serverManager, not instance.
        /// </summary>
        public void Start()
        {
            // Same guard as every forwarding member below: the fatal error is written to the log,
            // with this holder as the source, before the InvalidOperationException reaches the
            // caller.
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.Start();
        }

        /// <summary>
        /// Delegates to the manager's Stop, with the same null guard as Start.
        /// </summary>
        public void Stop()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.Stop();
        }

        /// <summary>
        /// Returns the ServerState reported by the manager; no state is cached here, so each call
        /// asks the manager again.
        /// </summary>
        public ServerState GetState()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetState();
        }

        /// <summary>
        /// Returns the SettingsContainer produced by the manager's LoadSettings.
        /// </summary>
        public SettingsContainer LoadSettings()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.LoadSettings();
        }

        /// <summary>
        /// Passes the container to the manager as given, without a null check here.
        /// </summary>
        public void SaveSettings(SettingsContainer settingsContainer)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.SaveSettings(settingsContainer);
        }

        /// <summary>
        /// Returns the DBParam the manager currently holds.
        /// </summary>
        public DBParam GetDbParameter()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetDbParameter();
        }

        /// <summary>
        /// The out container is assigned only by the manager's SetDbParameters; when the guard
        /// throws, the call ends with the exception and no container.
        /// </summary>
        public void SetDbParameters(DBParam dbParameter, out SettingsContainer container)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.SetDbParameters(dbParameter, out container);
        }

        /// <summary>
        /// The filter, null included, is handed to the manager unchanged, and the manager's
        /// collection is returned as is.
        /// </summary>
        public System.Collections.Generic.ICollection<SystemEvent> GetSynchronizationEvents(SystemEventFilter filter)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetSynchronizationEvents(filter);
        }

        /// <summary>
        /// Same forwarding as GetSynchronizationEvents, but to the manager's GetJournalEvents.
        /// </summary>
        public System.Collections.Generic.ICollection<SystemEvent> GetJournalEvents(SystemEventFilter filter)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetJournalEvents(filter);
        }

        /// <summary>
        /// Forwards to the manager's ClearErrorMessage; nothing is logged here on success.
        /// </summary>
        public void ClearErrorMessage()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.ClearErrorMessage();
        }

        /// <summary>
        /// Starts the manager's CleanDb; StopDbCleaning below is the matching call to halt it.
        /// </summary>
        public void CleanDb()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.CleanDb();
        }

        /// <summary>
        /// Forwards to the manager's StopDbCleaning.
        /// </summary>
        public void StopDbCleaning()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.StopDbCleaning();
        }

        /// <summary>
        /// Forwards to the manager's StartNewLogFile.
        /// </summary>
        public void StartNewLogFile()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.StartNewLogFile();
        }

        /// <summary>
        /// Returns the manager's ServedDevice sequence as is, with no copy or filtering in this
        /// layer.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ServedDevice> GetServedDevice()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetServedDevice();
        }

        /// <summary>
        /// The parameterless overload yields Device items, while the overload taking a
        /// DeviceGroupType yields ServedDevice items.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Device> GetDevices()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetDevices();
        }

        /// <summary>
        /// The group type is passed to the manager unchanged, and the manager alone selects which
        /// devices match it.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ServedDevice> GetDevices(DeviceGroupType targetType)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetDevices(targetType);
        }

        /// <summary>
        /// Returns the DriverDevice entries from the manager; one of them is what CreateNewDevice
        /// expects.
        /// </summary>
        public System.Collections.Generic.IEnumerable<DriverDevice> GetDrivers()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetDrivers();
        }

        public ServedDevice CreateNewDevice(DriverDevice driverDevice)
        {
            // The argument is checked before the server guard, so a null driver gives
            // ArgumentNullException even when the manager does not exist.
            if (driverDevice == null)
                throw new ArgumentNullException("driverDevice");
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.CreateNewDevice(driverDevice);
        }

        /// <summary>
        /// The three sequences go to the manager in the order changed, added, deleted, with no null
        /// checks in this layer.
        /// </summary>
        public void ApplyDeviceChanges(System.Collections.Generic.IEnumerable<Device> changedDevices, System.Collections.Generic.IEnumerable<Device> addedDevices, System.Collections.Generic.IEnumerable<Device> deletedDevices)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.ApplyDeviceChanges(changedDevices, addedDevices, deletedDevices);
        }

        /// <summary>
        /// Returns the manager's VirtualDevice sequence as is.
        /// </summary>
        public System.Collections.Generic.IEnumerable<VirtualDevice> GetVirtualDevices()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetVirtualDevices();
        }

        /// <summary>
        /// Returns the manager's dictionary of int keys to string values without copying it.
        /// </summary>
        public System.Collections.Generic.IDictionary<int, string> GetCashDeskProfiles()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetCashDeskProfiles();
        }

        /// <summary>
        /// Returns whatever VirtualDevice the manager hands back from AddVirtualDevice, which may
        /// differ from the argument.
        /// </summary>
        public VirtualDevice AddVirtualDevice(VirtualDevice virtualDevice)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.AddVirtualDevice(virtualDevice);
        }

        /// <summary>
        /// Forwards the device to the manager's SaveVirtualDevice unchanged.
        /// </summary>
        public void SaveVirtualDevice(VirtualDevice virtualDevice)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.SaveVirtualDevice(virtualDevice);
        }

        /// <summary>
        /// Forwards the device to the manager's DeleteVirtualDevice unchanged.
        /// </summary>
        public void DeleteVirtualDevice(VirtualDevice device)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            serverManager.DeleteVirtualDevice(device);
        }

        /// <summary>
        /// Returns the manager's Group sequence; LoadGroupArticles takes the group's database id.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Group> LoadGroups()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.LoadGroups();
        }

        /// <summary>
        /// The id is not range-checked here; the manager decides what an unknown id yields.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Article> LoadGroupArticles(int groupDbId)
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.LoadGroupArticles(groupDbId);
        }

        /// <summary>
        /// Returns the manager's VirtualDeviceState sequence as is.
        /// </summary>
        public System.Collections.Generic.IEnumerable<VirtualDeviceState> GetVirtualDeviceStates()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetVirtualDeviceStates();
        }

        /// <summary>
        /// Returns the int hash computed by the manager; this layer adds nothing to it.
        /// </summary>
        public int GetDeviceStorageHash()
        {
            if (serverManager == null)
            {
                Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
            }
            return serverManager.GetDeviceStorageHash();
        }

        /// <summary>
        /// Even this property read goes through the guard, so reading it before Initialize or after
        /// Dispose throws instead of returning a default.
        /// </summary>
        public SystemType SystemType
        {
            get
            {
                if (serverManager == null)
                {
                    Log.Write(CultureStrings.ServerManagerInstanceWasNotCreated, Log.MessageType.FatalError, this);
                    throw new InvalidOperationException(CultureStrings.ServerManagerInstanceWasNotCreated);
                }
                return serverManager.SystemType;
            }
        }
    }
}
