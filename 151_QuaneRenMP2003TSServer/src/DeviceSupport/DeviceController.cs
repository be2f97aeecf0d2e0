/*
 * Coordinates the server's physical and virtual devices. It reads, stores and deletes them through
 * gateways that share one DbContextManager, builds live Device objects from stored rows with a
 * DeviceSynchronizer, and raises events after each change so listeners can react. Most public
 * methods open a context with CreateContext around their gateway calls. Most also wrap any failure
 * in an InvalidOperationException with a localized message, log it with Log.Write and throw that
 * wrapper. Callers therefore see one exception type with the cause in InnerException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbAccess;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.TSServer.DeviceDbAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.DeviceSupport.Support;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.Globals;

namespace QuaneRen.MP2003.TSServer.DeviceSupport
{
    internal sealed class DeviceController : IDeviceEventSource
    {
        /// <summary>
        /// The data provider and the key holder are built first in the constructor because the
        /// context manager takes both. All gateways then receive that same context manager.
        /// </summary>
        private readonly DbDataProvider dataProvider;
        private readonly DbPrimaryKeyHolder primaryKeyHolder;
        private readonly DbContextManager contextManager;

        private readonly StoredDeviceGateway storedDeviceGateway;
        private readonly DeviceSynchronizer synchronizer;
        private readonly StoredVirtualDeviceGateway storedVirtualDeviceGateway;
        private readonly PackGateway packGateway;
        private readonly GroupGateway groupGateway;
        private readonly ArticleGateway articleGateway;

        /// <summary>
        /// Order matters: GetParams supplies the connection settings for the key holder, and the
        /// context manager needs both the provider and the key holder before any gateway can be
        /// built.
        /// </summary>
        public DeviceController()
        {
            this.dataProvider = new DbDataProvider();
            this.primaryKeyHolder = new DbPrimaryKeyHolder(GetParams());
            this.contextManager = new DbContextManager(this.dataProvider, this.primaryKeyHolder);

            this.storedDeviceGateway = new StoredDeviceGateway(this.primaryKeyHolder,this.contextManager);
            this.synchronizer = new DeviceSynchronizer();
            this.storedVirtualDeviceGateway = new StoredVirtualDeviceGateway(this.primaryKeyHolder, this.contextManager);
            // Each of the pack, group and article gateways gets its own AllowAllPermissionChecker
            // instance.
            this.packGateway = new PackGateway(this.contextManager, new AllowAllPermissionChecker());
            this.groupGateway = new GroupGateway(this.contextManager, new AllowAllPermissionChecker());
            this.articleGateway = new ArticleGateway(this.contextManager, new AllowAllPermissionChecker());
        }

        #region Implementation of IDeviceEventSource

        /// <summary>
        /// Each public event forwards add and remove to a matching private event below, so the
        /// methods of this class raise the private ones directly.
        /// </summary>
        public event EventHandler<VirtualDeviceEventArgs> OnVirtualDeviceAdded
        {
            [System.Diagnostics.DebuggerStepThrough]
            add
            {
                this.onVirtualDeviceAdded += value;
            }
            [System.Diagnostics.DebuggerStepThrough]
            remove
            {
                this.onVirtualDeviceAdded -= value;
            }
        }

        public event EventHandler<VirtualDeviceEventArgs> OnVirtualDeviceChanged
        {
            [System.Diagnostics.DebuggerStepThrough]
            add
            {
                this.onVirtualDeviceChanged += value;
            }
            [System.Diagnostics.DebuggerStepThrough]
            remove
            {
                this.onVirtualDeviceChanged -= value;
            }
        }

        public event EventHandler<VirtualDeviceEventArgs> OnVirtualDeviceDeleted
        {
            [System.Diagnostics.DebuggerStepThrough]
            add
            {
                this.onVirtualDeviceDeleted += value;
            }
            [System.Diagnostics.DebuggerStepThrough]
            remove
            {
                this.onVirtualDeviceDeleted -= value;
            }
        }

        public event EventHandler<DeviceEventArgs> OnDevicesChanged
        {
            [System.Diagnostics.DebuggerStepThrough]
            add
            {
                this.onDevicesChanged += value;
            }
            [System.Diagnostics.DebuggerStepThrough]
            remove
            {
                this.onDevicesChanged -= value;
            }
        }
        public event EventHandler<DeviceEventArgs> OnDevicesDeleted
        {
            [System.Diagnostics.DebuggerStepThrough]
            add
            {
                this.onDevicesDeleted += value;
            }
            [System.Diagnostics.DebuggerStepThrough]
            remove
            {
                this.onDevicesDeleted -= value;
            }
        }

        #endregion

        /// <summary>
        /// These backing events stay null until someone subscribes, which is why every raise site
        /// checks for null first.
        /// </summary>
        private event EventHandler<VirtualDeviceEventArgs> onVirtualDeviceAdded;
        private event EventHandler<VirtualDeviceEventArgs> onVirtualDeviceChanged;
        private event EventHandler<VirtualDeviceEventArgs> onVirtualDeviceDeleted;

        private event EventHandler<DeviceEventArgs> onDevicesChanged;
        private event EventHandler<DeviceEventArgs> onDevicesDeleted;

        /// <summary>
        /// Opens no context of its own and only wraps failures.
        /// </summary>
        public int GetVirtualDeviceCount()
        {
            try
            {
                return this.storedVirtualDeviceGateway.GetVirtualDeviceCount();
            }
            catch (Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.UnableToGetVirtualDeviceCount, e);
                Log.Write(exception, this);
                throw exception;
            }
        }

        /// <summary>
        /// Lists every stored device, each paired with the virtual device that uses it, if any. All
        /// lookups run inside one context.
        /// </summary>
        public IEnumerable<ServedDevice> GetServedDevice()
        {
            try
            {
                using (this.contextManager.CreateContext())
                {
                    IEnumerable<Device> devices = GetDevices();
                    var result = new List<ServedDevice>();

                    foreach (Device device in devices)
                    {
                        // Yields null when no virtual device uses this device.
                        VirtualDevice virtualDevice = LoadVirtualDeviceUsedDevice(device);
                        ServedDevice serverdDevice;
                        // A device whose driver loaded uses the Device overload. Otherwise the
                        // object is cast to StoredDevice, and if it is not one, the resulting
                        // InvalidCastException is wrapped by the catch below.
                        if (device.WasDriverLoaded)
                            serverdDevice = new ServedDevice(device, virtualDevice);
                        else
                            serverdDevice = new ServedDevice((StoredDevice) device, virtualDevice);

                        result.Add(serverdDevice);
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.UnableToGetDevicesList, e);
                Log.Write(exception, this);
                throw exception;
            }
        }

        /// <summary>
        /// Same construction as GetServedDevice, but only for devices the gateway reports as not in
        /// use, so the virtual device is always passed as null.
        /// </summary>
        public IEnumerable<ServedDevice> GetNotInUseServedDevice()
        {
            try
            {
                using (this.contextManager.CreateContext())
                {
                    IEnumerable<Device> devices = GetNotInUseDevices();
                    var result = new List<ServedDevice>();

                    foreach (Device device in devices)
                    {
                        ServedDevice serverdDevice;
                        if (device.WasDriverLoaded)
                            serverdDevice = new ServedDevice(device, null);
                        else
                            serverdDevice = new ServedDevice((StoredDevice) device, null);

                        result.Add(serverdDevice);
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.UnableToGetDevicesList, e);
                Log.Write(exception, this);
                throw exception;
            }
        }

        /// <summary>
        /// Builds on GetNotInUseServedDevice, which opens its own context, and keeps a device only
        /// if it supports targetType and is not in use. For example, of three free devices where
        /// only one supports the type, the result holds that one.
        /// </summary>
        public IEnumerable<ServedDevice> GetDevices(DeviceGroupType targetType)
        {
            try
            {
                IEnumerable<ServedDevice> servedDevices = GetNotInUseServedDevice();
                var result = new List<ServedDevice>();
                foreach (ServedDevice servedDevice in servedDevices)
                    if (servedDevice.IsGroupTypeSupported(targetType) && !servedDevice.IsDeviceInUse)
                        result.Add(servedDevice);
                return result;
            }
            catch (Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.UnableToGetDevicesList, e);
                Log.Write(exception, this);
                throw exception;
            }
        }

        public IEnumerable<DriverDevice> GetDriverDevices()
        {
            try
            {
                // Returns the synchronizer's DriverDevices collection as it is, without building a
                // copy.
                return this.synchronizer.DriverDevices;
            }
            catch (Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.UnableToGetDriverList, e);
                Log.Write(exception, this);
                throw exception;
            }
        }

        public Device CreateNewDevice(DriverDevice driverDevice)
        {
            if (driverDevice == null)
                throw new ArgumentNullException("driverDevice");

            try
            {
                // The new id comes from the stored-device gateway, and the synchronizer builds the
                // Device around it. Nothing here writes the device. ApplyDeviceChanges is the
                // method that passes added devices to AddDevices.
                int deviceId = this.storedDeviceGateway.GetNewDeviceId();
                return this.synchronizer.CreateNewDevice(deviceId, driverDevice);
            }
            catch(Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.UnableToGetDriverList, e);
                Log.Write(exception, this);
                throw exception;
            }
        }
        

        /// <summary>
        /// All three lists must be non-null, although they may be empty.
        /// </summary>
        public void ApplyDeviceChanges(IEnumerable<Device> changedDevices, IEnumerable<Device> addedDevices,
                                       IEnumerable<Device> deletedDevices)
        {
            if (changedDevices == null)
                throw new ArgumentNullException("changedDevices");
            if (addedDevices == null)
                throw new ArgumentNullException("addedDevices");
            if (deletedDevices == null)
                throw new ArgumentNullException("deletedDevices");

            try
            {
                using (this.contextManager.CreateContext())
                {
                    // Additions and saves run before the delete check. The check then throws if
                    // any device to be deleted is still used by a virtual device, and in that case
                    // DeleteDevices is not reached.
                    this.storedDeviceGateway.AddDevices(addedDevices);
                    this.storedDeviceGateway.SaveDevices(changedDevices);
                    foreach (Device device in deletedDevices)
                    {
                        VirtualDevice virtualDevice = LoadVirtualDeviceUsedDevice(device);
                        if (virtualDevice != null)
                            throw new InvalidOperationException(CultureStrings.UnableToDeleteDevice);
                    }
                    this.storedDeviceGateway.DeleteDevices(deletedDevices);
                }

                // Events fire only after the context block has closed without error. Added devices
                // appear in neither event; only the changed and deleted lists are passed on.
                if (this.onDevicesChanged != null)
                    this.onDevicesChanged(this, new DeviceEventArgs(changedDevices));

                if (this.onDevicesDeleted != null)
                    this.onDevicesDeleted(this, new DeviceEventArgs(deletedDevices));
            }
            catch(Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.UnableToApplyDeviceChanges, e);
                Log.Write(exception, this);
                throw exception;
            }
        }

        /// <summary>
        /// Unlike most public methods, this one has no catch, so errors reach the caller unwrapped.
        /// The stored rows load before the context opens, and each row is then expanded with its
        /// devices, pack and article inside it.
        /// </summary>
        public IEnumerable<VirtualDevice> GetVirtualDevices()
        {
            IEnumerable<StoredVirtualDevice> storedDevices = this.storedVirtualDeviceGateway.LoadVirtualDevices();
            
            var result = new List<VirtualDevice>();
            using (this.contextManager.CreateContext())
            {
                foreach (StoredVirtualDevice storedVirtualDevice in storedDevices)
                    result.Add(LoadVirtualDevice(storedVirtualDevice));
            }
            return result;
        }

        /// <summary>
        /// Returns the new database id. Subscribers to OnVirtualDeviceAdded receive that id, and if
        /// any of them throws, the method deletes the row again before failing.
        /// </summary>
        public int AddVirtualDevice(VirtualDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            try
            {
                int id = this.storedVirtualDeviceGateway.AddNewVirtualDevice(device);
                try
                {
                    if (this.onVirtualDeviceAdded != null)
                        this.onVirtualDeviceAdded(this, new VirtualDeviceEventArgs(id));
                }
                catch
                {
                    // The running server could not take the device: the call fails, so its row goes again.
                    using (this.contextManager.CreateContext())
                        this.storedVirtualDeviceGateway.DeleteVirtulaDevice(this.storedVirtualDeviceGateway.LoadVirtualDevice(id));
                    // The bare rethrow keeps the original exception, which the outer catch then
                    // wraps and logs.
                    throw;
                }

                return id;
            }
            catch (Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.UnableToCreateVirtualDevice, e);
                Log.Write(exception, this);
                throw exception;
            }
        }

        /// <summary>
        /// Listeners receive device.DbId, so the device must already carry its database id.
        /// </summary>
        public void SaveVirtualDevice(VirtualDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            try
            {
                this.storedVirtualDeviceGateway.SaveVirtualDevice(device);

                // The changed event is raised only after SaveVirtualDevice returns without
                // throwing.
                if(this.onVirtualDeviceChanged != null)
                    this.onVirtualDeviceChanged(this, new VirtualDeviceEventArgs(device.DbId));
            }
            catch (Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.UnableToSaveVirtualDevice, e);
                Log.Write(exception, this);
                throw exception;
            }

        }

        /// <summary>
        /// The deleted event carries the DbId of the device that was passed in. It is raised only
        /// after the gateway deletion returns.
        /// </summary>
        public void DeleteVirtualDevice(VirtualDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            try
            {
                this.storedVirtualDeviceGateway.DeleteVirtulaDevice(device);

                if (this.onVirtualDeviceDeleted != null)
                    this.onVirtualDeviceDeleted(this, new VirtualDeviceEventArgs(device.DbId));
            }
            catch (Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.UnableToSaveVirtualDevice, e);
                Log.Write(exception, this);
                throw exception;
            }
        }

        /// <summary>
        /// Opens no context here, unlike LoadGroupArticle.
        /// </summary>
        public IEnumerable<Group> LoadGroups()
        {
            try
            {
                return this.groupGateway.LoadAllGroups();
            }
            catch(Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.OperationUnknownError, e);
                Log.Write(exception, this);
                throw exception;
            }
        }

        public IEnumerable<Article> LoadGroupArticle(int groupId)
        {
            try
            {
                // The context is disposed as soon as the method returns the gateway's result.
                using (this.contextManager.CreateContext())
                    return this.articleGateway.LoadGroupFullArticle(groupId);
            }
            catch (Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.OperationUnknownError, e);
                Log.Write(exception, this);
                throw exception;
            }
        }

        /// <summary>
        /// Loads one stored row by id and expands it into a full VirtualDevice within a single
        /// context.
        /// </summary>
        public VirtualDevice LoadVirtualDevice(int deviceId)
        {
            try
            {
                StoredVirtualDevice storedVirtualDevice;
                using (this.contextManager.CreateContext())
                {
                    storedVirtualDevice = this.storedVirtualDeviceGateway.LoadVirtualDevice(deviceId);
                    return LoadVirtualDevice(storedVirtualDevice);
                }
            }
            catch (Exception e)
            {
                var exception = new InvalidOperationException(CultureStrings.UnableToCreateVirtualDevice, e);
                Log.Write(exception, this);
                throw exception;
            }
        }

        #region Utils

        /// <summary>
        /// Opens no context itself. GetServedDevice calls it inside its own context.
        /// </summary>
        public IEnumerable<Device> GetDevices()
        {
            IEnumerable<StoredDevice> storedDevices = this.storedDeviceGateway.LoadDevices();
            return this.synchronizer.CreateDevices(storedDevices);
        }

        /// <summary>
        /// Same as GetDevices, but restricted to rows the gateway returns from LoadNotInUseDevices.
        /// </summary>
        private IEnumerable<Device> GetNotInUseDevices()
        {
            IEnumerable<StoredDevice> storedDevices = this.storedDeviceGateway.LoadNotInUseDevices();
            return this.synchronizer.CreateDevices(storedDevices);
        }

        /// <summary>
        /// Asks the gateway for the stored virtual device referencing device.DbId. It returns null
        /// when there is none, and callers treat that null as "unused".
        /// </summary>
        private VirtualDevice LoadVirtualDeviceUsedDevice(Device device)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            StoredVirtualDevice storedDevice = this.storedVirtualDeviceGateway.LoadDevicesUsedDevice(device.DbId);
            if (storedDevice != null)
                return LoadVirtualDevice(storedDevice);

            return null;
        }

        /// <summary>
        /// Returns null when no row exists for the id, so a virtual device with an empty slot gets
        /// a null device there.
        /// </summary>
        private Device LoadDevice(int deviceDbId)
        {
            StoredDevice storedDevice = this.storedDeviceGateway.LoadDevice(deviceDbId);
            if (storedDevice == null)
                return null;
            return this.synchronizer.CreateDevice(storedDevice);
        }

        /// <summary>
        /// Each connection setting is read from FileSettings under its DBConst key, with a fixed
        /// fallback used when the setting is absent.
        /// </summary>
        private Hashtable GetParams()
        {
            var hashtable = new Hashtable();
            hashtable.Add(DBConst.dbType, FileSettings.GetString(DBConst.dbType, "dbMSSqlServer2000"));
            hashtable.Add(DBConst.srvLocation, FileSettings.GetString(DBConst.srvLocation, "127.0.0.1"));
            hashtable.Add(DBConst.dbName, FileSettings.GetString(DBConst.dbName, "TSServer"));
            hashtable.Add(DBConst.login, FileSettings.GetString(DBConst.login, "sa"));
            hashtable.Add(DBConst.psw, FileSettings.GetString(DBConst.psw, "<db-password>"));

            return hashtable;
        }
        
        /// <summary>
        /// Resolves the six device ids of the stored row through LoadDevice, then the pack by
        /// PackID. Any device that cannot be found becomes null.
        /// </summary>
        private VirtualDevice LoadVirtualDevice(StoredVirtualDevice storedDevice)
        {
            if (storedDevice == null)
                throw new ArgumentNullException("storedDevice");

            Device inputDevice = LoadDevice(storedDevice.InputDeviceId);
            Device outputDevice = LoadDevice(storedDevice.OutputDeviceId);
            Device actionDevice = LoadDevice(storedDevice.ActionDeviceId);
            Device paymentDevice = LoadDevice(storedDevice.PaymentDeviceId);
            Device receiptPrinter = LoadDevice(storedDevice.ReceiptPrinterId);
            Device ticketDevice = LoadDevice(storedDevice.TicketDeviceId);
            Pack pack = this.packGateway.LoadById(storedDevice.PackID);
            BaseArticle article;
            // The article is looked up only when the pack exists, using the pack's ArtId. Without
            // a pack, both pack and article are null.
            if (pack != null)
                article = this.storedVirtualDeviceGateway.GetArticle(pack.ArtId);
            else
                article = null;
            

            return new VirtualDevice(storedDevice, article, pack,  inputDevice, outputDevice, 
                actionDevice, paymentDevice, receiptPrinter, ticketDevice);
        }
        #endregion
    }
}
