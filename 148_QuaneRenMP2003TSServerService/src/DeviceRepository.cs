/*
 * Keeps the server's in-memory set of physical devices and the virtual devices built on top of
 * them, loading both from the database. A virtual device row names four physical device IDs
 * (message, display, action, payment). CreateVirtualDevice reuses an already listed Device for
 * each ID or builds one through CreateDevice, checks the driver's interface and wraps it. Every
 * public method that reads or changes the two lists locks deviceGuard. DeleteNotUsedDevices closes
 * and drops physical devices that no virtual device uses any more. Init must be called before any
 * load, because device creation and connection events use the references it stores.
 */
using System;
using System.Data;
using System.Timers;
using System.Collections.Generic;

using QuaneRen.Devices;
using QuaneRen.Devices.IO;
using QuaneRen.Devices.OutputDevices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Devices.ActionDevices;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.TSServer;

namespace QuaneRen.MP2003.TSServer.Service
{
    class DeviceRepository
    {
        /// <summary>
        /// Single instance handed out by Instance; instanceGuard serializes its lazy creation.
        /// </summary>
        private static DeviceRepository deviceRepository;
        private static object instanceGuard = new object();

        ICOMPortFactory comPortFactory;
        IDeviceEventsConsumer deviceEventsConsumer;
        Profile profile;
        /// <summary>
        /// Maps a device name to its driver type. Filled the first time a name is resolved through
        /// DeviceInfo, and kept across Clear and Reload.
        /// </summary>
        Dictionary<string, Type> driverList = new Dictionary<string, Type>();
        /// <summary>
        /// Physical devices keyed by their database device ID. One Device may back several roles
        /// and several virtual devices.
        /// </summary>
        Dictionary<int, Device> deviceList = new Dictionary<int, Device>();
        Dictionary<int, VirtualDevice> virtualDeviceList = new Dictionary<int, VirtualDevice>();
        /// <summary>
        /// Guards both dictionaries. C# locks are re-entrant, so the nested lock calls between
        /// these methods on one thread do not block.
        /// </summary>
        object deviceGuard = new object();

        DeviceRepository()
        {
        }

        public static DeviceRepository Instance
        {
            get
            {
                // Locks on every read, not only on first creation, so concurrent first calls get
                // the same object.
                lock (instanceGuard)
                {
                    if (deviceRepository == null)
                        deviceRepository = new DeviceRepository();
                    return deviceRepository;
                }
            }
        }

        /// <summary>
        /// Метод устанавливает внешние ссылки.
        /// </summary>
        public void Init(ICOMPortFactory comPortFactory, IDeviceEventsConsumer deviceEventsConsumer, Profile profile)
        {
            if (comPortFactory == null)
                throw new ArgumentNullException("comPortFactory");
            if (deviceEventsConsumer == null)
                throw new ArgumentNullException("deviceEventsConsumer");
            if (profile == null)
                throw new ArgumentNullException("profile");

            // Stores references only and takes no lock. CreateDevice uses comPortFactory and
            // profile; virtual devices and ProcessDeviceConnected use deviceEventsConsumer.
            this.comPortFactory = comPortFactory;
            this.deviceEventsConsumer = deviceEventsConsumer;
            this.profile = profile;
        }

        /// <summary>
        /// Метод перезагружает устройства на основе текущих настроек.
        /// </summary>
        public void Reload()
        {
            // This locks deviceGuard, like the per-device methods, so a reload
            // excludes a concurrent ReloadDevice or DeleteVirtualDevice.
            lock (deviceGuard)
            {
                // Clear re-enters the same lock, so other threads never see the lists half
                // rebuilt.
                Clear();
                IMPDataBase dataBase = new MPBaseMediator();
                try
                {
                    dataBase.Open(null, false, false);
                    PrepQuery prepQuery = DeviceQueryBuilder.GetAllActiveVirtualDevices();
                    DataTable virtualDeviceTable = dataBase.GetDir(prepQuery, false);
                    foreach (DataRow virtualDeviceRow in virtualDeviceTable.Rows)
                    {
                        int deviceID = Convert.ToInt32(virtualDeviceRow[SyncConst.TSVirtualDevice.DeviceID]);
                        // SafeCreateVirtualDevice logs and skips a row that fails, so one bad
                        // configuration leaves the rest loaded. Physical devices are created only
                        // on demand by the virtual devices that name them, so a device no loaded
                        // virtual device references is not loaded.
                        SafeCreateVirtualDevice(deviceID, dataBase);
                    }
                }
                finally
                {
                    // Closed in finally so a failing query still releases the database.
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Метод очищает список устройств.
        /// </summary>
        public void Clear()
        {
            lock (deviceGuard)
            {
                // Virtual devices are detached before the physical devices they wrap are closed.
                // Unlike DeleteDeviceFromList, this path neither detaches the Device objects nor
                // removes their Connected handler.
                foreach (int deviceID in virtualDeviceList.Keys)
                    virtualDeviceList[deviceID].Detach();
                virtualDeviceList.Clear();
                foreach (int deviceID in deviceList.Keys)
                    deviceList[deviceID].Close();
                deviceList.Clear();
            }
        }

        /// <summary>
        /// Возвращает список кассовых устройств.
        /// </summary>
        public VirtualDevice[] GetDependentVirtualDevices(int deviceID)
        {
            lock (deviceGuard)
            {
                // An unknown ID gives an empty array rather than an error.
                if (!deviceList.ContainsKey(deviceID))
                    return new VirtualDevice[0];

                Device device = deviceList[deviceID];
                List<VirtualDevice> devices = new List<VirtualDevice>();
                foreach (int id in virtualDeviceList.Keys)
                {
                    VirtualDevice virtualDevice = virtualDeviceList[id];
                    // Dependency is decided by driver instance. A virtual device using the same
                    // Device in several roles is still added once, since each virtual device is
                    // visited once.
                    if (virtualDevice.InUse(device.Driver))
                        devices.Add(virtualDevice);
                }
                return devices.ToArray();
            }
        }

        /// <summary>
        /// Метод обновляет устройство в базе данных, если оно используется 
        /// устройствами типа <code>VirtualDevice</code>, то эти устройства 
        /// обновляется автоматически.
        /// </summary>
        public void UpdateDevice(int deviceID)
        {
            lock (deviceGuard)
            {
                if (!deviceList.ContainsKey(deviceID))
                    return;

                IMPDataBase dataBase = new MPBaseMediator();
                List<int> dependentDevicesID = new List<int>();
                Device device = deviceList[deviceID];
                try
                {
                    dataBase.Open(null, false, false);

                    // Dependent IDs are collected first because DeleteVirtualDevice changes
                    // virtualDeviceList, which cannot be modified while it is being enumerated.
                    foreach (int id in virtualDeviceList.Keys)
                    {
                        VirtualDevice virtualDevice = virtualDeviceList[id];
                        if (virtualDevice.InUse(device.Driver))
                            dependentDevicesID.Add(virtualDevice.DeviceID);
                    }

                    // Each DeleteVirtualDevice also runs DeleteNotUsedDevices. Once the last
                    // dependent is gone, this device can already be closed and removed from
                    // deviceList here.
                    foreach (int id in dependentDevicesID)
                        DeleteVirtualDevice(id);

                    // Closes the Device held in the local variable, whether or not it is still
                    // listed.
                    device.Close();

                    // Each virtual device row is read again. A physical ID no longer in deviceList
                    // gets a fresh Device built from its current database settings, and a failure
                    // is logged per virtual device.
                    foreach (int id in dependentDevicesID)
                        SafeCreateVirtualDevice(id, dataBase);
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Метод перезагружает устройство настроенное поь заданому ID в базе данных.
        /// </summary>
        public Device ReloadDevice(int deviceID)
        {
            lock (deviceGuard)
            {
                IMPDataBase dataBase = new MPBaseMediator();
                try
                {
                    dataBase.Open(null, false, false);

                    // DeleteDevice throws TSException if any virtual device uses this device, so
                    // only an unused or unlisted device can be reloaded; an unlisted ID is simply
                    // created. The new Device stays listed, though nothing uses it, until a later
                    // DeleteNotUsedDevices drops it.
                    DeleteDevice(deviceID);
                    return CreateDevice(deviceID, dataBase);
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Метод удаляет устройство, если оно не используется кассовыми устройствами.
        /// </summary>
        public void DeleteDevice(int deviceID)
        {
            lock (deviceGuard)
            {
                if (!deviceList.ContainsKey(deviceID))
                    return;

                Device device = deviceList[deviceID];
                // The in-use check compares driver instances across all listed virtual devices.
                if (IsDeviceInUse(device.Driver))
                    throw new TSException(String.Format(CultureStrings.DeviceInUse, deviceID));

                DeleteDeviceFromList(deviceID);
            }
        }

        /// <summary>
        /// Метод пересоздает кассовое устройство на основе текущих настроек.
        /// Если устройства, на которые ссылается кассовые устройства до перезагрузки не используется 
        /// примением кассовых устройств, то эти устройства удалиются.
        /// </summary>
        public VirtualDevice ReloadVirtualDevice(int deviceID)
        {
            lock (deviceGuard)
            {
                IMPDataBase dataBase = new MPBaseMediator();
                try
                {
                    dataBase.Open(null, false, false);
                    // The old virtual device is dropped first so CreateVirtualDevice can add the
                    // same ID without a duplicate-key error.
                    if (virtualDeviceList.ContainsKey(deviceID))
                    {
                        virtualDeviceList[deviceID].Detach();
                        virtualDeviceList.Remove(deviceID);
                    }
                    VirtualDevice virtualDevice = CreateVirtualDevice(deviceID, dataBase);
                    // Runs after creation, so devices shared by the old and new configuration are
                    // reused and only those the new one no longer names are closed. If creation
                    // throws, this step is skipped and the old virtual device is already gone.
                    DeleteNotUsedDevices();
                    return virtualDevice;
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Возвращает все существующие устройства.
        /// </summary>
        public Device[] Devices
        {
            get
            {
                lock (deviceGuard)
                {
                    List<Device> device = new List<Device>();
                    // Copies into a new array, so callers get a snapshot that later reloads do not
                    // change.
                    foreach (KeyValuePair<int, Device> item in deviceList)
                        device.Add(item.Value);
                    return device.ToArray();
                }
            }
        }

        /// <summary>
        /// Возвращает устройство по его уникальному идентификатору, если устройство не найдено то возвращает <code>null</code>.
        /// </summary>
        public VirtualDevice TryGetVirtualDevice(int deviceID)
        {
            lock (deviceGuard)
            {
                if (virtualDeviceList.ContainsKey(deviceID))
                    return virtualDeviceList[deviceID];
                else
                    return null;
            }
        }

        /// <summary>
        /// Возвращает устройство по его уникальному идентификатору.
        /// </summary>
        public VirtualDevice GetVirtualDevice(int deviceID)
        {
            // Turns a missing ID into a TSException instead of null.
            VirtualDevice virtualDevice = TryGetVirtualDevice(deviceID);
            if (virtualDevice != null)
                return virtualDevice;
            else
                throw new TSException(String.Format(CultureStrings.VirtualDeviceNotFound, deviceID));
        }

        /// <summary>
        /// Возвращает все всё существующие кассовые устройства.
        /// </summary>
        public VirtualDevice[] VirtualDevices
        {
            get
            {
                lock (deviceGuard)
                {
                    List<VirtualDevice> virtualDevice = new List<VirtualDevice>();
                    foreach (KeyValuePair<int, VirtualDevice> item in virtualDeviceList)
                        virtualDevice.Add(item.Value);
                    return virtualDevice.ToArray();
                }
            }
        }

        /// <summary>
        /// Метод удаляет кассовое устройство.
        /// </summary>
        public void DeleteVirtualDevice(int deviceID)
        {
            lock (deviceGuard)
            {
                if (virtualDeviceList.ContainsKey(deviceID))
                {
                    virtualDeviceList[deviceID].Detach();
                    virtualDeviceList.Remove(deviceID);
                }
                // Runs even when the ID was not listed, so it also drops any device no listed
                // virtual device uses.
                DeleteNotUsedDevices();
            }
        }

        /// <summary>
        /// Reached from OnDeviceConnected. Notifies the consumer for each virtual device that uses
        /// this driver and also reports itself connected, so a virtual device whose other devices
        /// are still down is not announced.
        /// </summary>
        public void ProcessDeviceConnected(Device device)
        {
            lock (deviceGuard)
            {
                foreach (int key in virtualDeviceList.Keys)
                {
                    VirtualDevice virtualDevice = virtualDeviceList[key];
                    if (virtualDevice.InUse(device.Driver) && virtualDevice.IsConnected)
                        deviceEventsConsumer.OnVirtualDeviceConnected(virtualDevice);
                }
            }
        }

        void DeleteNotUsedDevices()
        {
            lock (deviceGuard)
            {
                // Candidates are collected first because DeleteDeviceFromList removes entries from
                // deviceList, which is being enumerated.
                List<int> devicesForDeleting = new List<int>();
                foreach (int deviceID in deviceList.Keys)
                {
                    Device device = deviceList[deviceID];
                    if (!IsDeviceInUse(device.Driver))
                        devicesForDeleting.Add(deviceID);
                }
                foreach (int deviceID in devicesForDeleting)
                    DeleteDeviceFromList(deviceID);
            }
        }

        bool SafeCreateVirtualDevice(int deviceID, IMPDataBase dataBase)
        {
            try
            {
                CreateVirtualDevice(deviceID, dataBase);
                return true;
            }
            catch (Exception exception)
            {
                // Any exception, including a duplicate ID or a driver of the wrong type, is logged
                // and reported as false. Callers in this class ignore the result.
                Log.Write(exception, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.BadDeviceDieError));
                return false;
            }
        }

        VirtualDevice CreateVirtualDevice(int deviceID, IMPDataBase dataBase)
        {
            PrepQuery prepQuery = DeviceQueryBuilder.GetActiveVirtualDeviceByID();
            prepQuery.Parameters[SyncConst.TSVirtualDevice.DeviceID].ParamValue = deviceID;
            DataTable virtualDeviceTable = dataBase.GetDir(prepQuery, false);
            // No row gives a TSException; when there are rows, only the first is read.
            if (virtualDeviceTable.Rows.Count == 0)
                throw new TSException(String.Format(CultureStrings.VirtualDeviceNotFound, deviceID), (int)LogEventCodes.TSServer.UpdateBadKeyVirtualDevice);

            // Any nonzero IsActive value counts as active.
            bool isActive = Convert.ToInt32(virtualDeviceTable.Rows[0][SyncConst.TSVirtualDevice.IsActive]) != 0;
            int packId = Convert.ToInt32(virtualDeviceTable.Rows[0][SyncConst.TSVirtualDevice.PackID]);
            int eventBlockTime = Convert.ToInt32(virtualDeviceTable.Rows[0][SyncConst.TSVirtualDevice.EventBlockTime]);
            CashDeskPaymentType paymentType = (CashDeskPaymentType)Convert.ToInt32(virtualDeviceTable.Rows[0][SyncConst.TSVirtualDevice.PaymentType]);

            int messageDeviceID = Convert.ToInt32(virtualDeviceTable.Rows[0][SyncConst.TSVirtualDevice.MessageDeviceID]);
            int displayDeviceID = Convert.ToInt32(virtualDeviceTable.Rows[0][SyncConst.TSVirtualDevice.DisplayDeviceID]);
            int actionDeviceID = Convert.ToInt32(virtualDeviceTable.Rows[0][SyncConst.TSVirtualDevice.ActionDeviceID]);
            int paymentDeviceID = Convert.ToInt32(virtualDeviceTable.Rows[0][SyncConst.TSVirtualDevice.PaymentDeviceID]);

            Device device;
            VirtualDevice.Drivers drivers = new VirtualDevice.Drivers();

            // Each role first looks in deviceList. One physical ID named in several roles, say
            // message and display both 7, yields one Device wrapped twice; otherwise CreateDevice
            // builds one and adds it to deviceList.
            if (!deviceList.TryGetValue(messageDeviceID, out device))
                device = CreateDevice(messageDeviceID, dataBase);

            // A wrong driver type throws. A Device just created for an earlier role stays in
            // deviceList until a later DeleteNotUsedDevices removes it.
            if (!(device.Driver is IDeviceMessage))
                throw new TSException(CultureStrings.InvalidMessageDevice, (int)LogEventCodes.TSServer.UpdateBadKeyDevice);

            drivers.MessageDevice = new MessageDeviceWrapper(device);

            if (!deviceList.TryGetValue(displayDeviceID, out device))
                device = CreateDevice(displayDeviceID, dataBase);

            if (!(device.Driver is IOutputDevice))
                throw new TSException(CultureStrings.InvalidOutputDevice, (int)LogEventCodes.TSServer.UpdateBadKeyDevice);

            drivers.OutputDevice = new OutputDeviceWrapper(device);

            if (!deviceList.TryGetValue(actionDeviceID, out device))
                device = CreateDevice(actionDeviceID, dataBase);

            if (!(device.Driver is IGateDevice))
                throw new TSException(CultureStrings.InvalidGateDevice, (int)LogEventCodes.TSServer.UpdateBadKeyDevice);

            drivers.GateDevice = new GateDeviceWrapper(device);

            if (!deviceList.TryGetValue(paymentDeviceID, out device))
                device = CreateDevice(paymentDeviceID, dataBase);

            if (!(device.Driver is IBankTerminal))
                throw new TSException(CultureStrings.InvalidPaymentDevice, (int)LogEventCodes.TSServer.UpdateBadKeyDevice);

            drivers.PaymentDevice = new BankTerminalWrapper(device);

            VirtualDevice virtualDevice = new VirtualDevice(deviceID, packId, paymentType, eventBlockTime, isActive, drivers, deviceEventsConsumer);
            // Add throws ArgumentException if deviceID is already listed, so callers remove or
            // clear the old entry first.
            virtualDeviceList.Add(deviceID, virtualDevice);
            return virtualDevice;
        }

        Device CreateDevice(int deviceID, IMPDataBase dataBase)
        {
            //
            // запрос драйвера устройства на базе
            //
            PrepQuery prepQuery = DeviceQueryBuilder.GetDeviceByID();
            prepQuery.Parameters[SyncConst.TSDevice.DeviceID].ParamValue = deviceID;
            // No device row gives a TSException before anything is created.
            DataTable device = dataBase.GetDir(prepQuery, false);
            if (device.Rows.Count == 0)
                throw new TSException(String.Format(CultureStrings.DeviceNotFound, deviceID), (int)LogEventCodes.TSServer.UpdateBadKeyDriver);

            //
            // запрос параметров устройства на базе
            //
            prepQuery = DeviceQueryBuilder.GetDeviceParamsByDeviceID();
            prepQuery.Parameters[SyncConst.TSDeviceParam.DeviceID].ParamValue = deviceID;
            // An empty parameter table is allowed; the driver then keeps its own parameter values.
            DataTable deviceParams = dataBase.GetDir(prepQuery, false);

            string deviceName = (string)device.Rows[0][SyncConst.TSDevice.DeviceName];
            // The stored type name is parsed case-insensitively, and an unknown name makes
            // Enum.Parse throw. The parsed type selects the driver through DeviceInfo and is
            // passed to the Device.
            QuaneRen.Devices.DeviceType deviceType = (QuaneRen.Devices.DeviceType)Enum.Parse(typeof(QuaneRen.Devices.DeviceType), (string)device.Rows[0][SyncConst.TSDevice.DeviceType], true);

            //
            // создаем устройство, если его не было
            //
            IDevice iDevice;
            // When driverList holds the name, CreateInstance builds the driver from the stored
            // type; otherwise the driver is looked up and its type kept for the next time.
            if (driverList.ContainsKey(deviceName))
            {
                iDevice = (IDevice)Activator.CreateInstance(driverList[deviceName]);
                // Only instances made from the cached type are passed to SerialDataEvents.Watch in
                // this method.
                QuaneRen.Devices.SerialDataEvents.Watch(iDevice);
            }
            else
            {
                QuaneRen.Devices.DeviceInfo deviceInfo = QuaneRen.Devices.DeviceInfo.GetDevice(deviceType, deviceName);
                if (deviceInfo == null)
                    throw new TSException(String.Format(CultureStrings.DriverNotFound, deviceName), (int)LogEventCodes.TSServer.UpdateBadKeyDriver);
                iDevice = deviceInfo.DeviceDriver;
                // This branch runs only when the name is absent, so Add never meets a duplicate
                // key.
                driverList.Add(deviceName, iDevice.GetType());
            }

            /*
             * поскольку порты создаются в сервере, необходимо
             * придумать как сервер будет обращаться к драйверу
             * правильно? объект типа IPortProvider, А как
             * IPortProvider получить ссылки? в на порт может в
             * драйвере и секунда фабрика? отлично.
             * 
             * устройства встроенные не подходят под это
             * описание
             */
            IPortFactorySupport portSupportDevice = iDevice as IPortFactorySupport;
            // Drivers that do not implement IPortFactorySupport get no factory.
            if (portSupportDevice != null)
                portSupportDevice.SetFactory(comPortFactory);

            /*
             * устанавливаем параметры устройства
             */
            Parameter[] deviceParameters = iDevice.Parameters;
            // For each driver parameter, the first row with the same key sets its value and the
            // inner loop stops. Rows with keys the driver does not list are ignored. Example:
            // driver keys 1 and 2 with one row of key 2 sets only parameter 2.
            foreach (Parameter parameter in deviceParameters)
            {
                foreach (DataRow drow in deviceParams.Rows)
                {
                    int paramKey = Convert.ToInt32(drow[SyncConst.TSDeviceParam.DeviceParamKey]);
                    if (parameter.Key != paramKey)
                        continue;

                    switch (parameter.Type)
                    {
                        case Parameter.ParametrType.Int:
                        case Parameter.ParametrType.Enum:
                            parameter.IntValue = Convert.ToInt32(drow[SyncConst.TSDeviceParam.DeviceParamValue]);
                            break;
                        case Parameter.ParametrType.String:
                        case Parameter.ParametrType.MultiString:
                        case Parameter.ParametrType.File:
                            parameter.StringValue = Convert.ToString(drow[SyncConst.TSDeviceParam.DeviceParamValue]);
                            break;
                        default:
                            // Any other parameter type throws DeviceException, and no Device is
                            // added for this ID.
                            throw new DeviceException(CultureStrings.UnknownParamType);
                    }
                    break;
                }
            }
            // The edited array is assigned back through the setter so the driver receives the
            // stored values.
            iDevice.Parameters = deviceParameters;

            // The Connected handler is hooked before the Device is listed; DeleteDeviceFromList
            // removes it again.
            Device deviceWrapper = new Device(iDevice, deviceType, deviceID, CreatePort(device.Rows[0]), profile);
            deviceWrapper.Connected += new EventHandler<EventArgs>(OnDeviceConnected);
            deviceList.Add(deviceID, deviceWrapper);

            return deviceWrapper;
        }

        static QuaneRen.Devices.Port CreatePort(DataRow deviceRow)
        {
            QuaneRen.Devices.PortType portType = (QuaneRen.Devices.PortType)Enum.Parse(typeof(QuaneRen.Devices.PortType), (string)deviceRow[SyncConst.TSDevice.PortType], true);
            int portNumber = Convert.ToInt32(deviceRow[SyncConst.TSDevice.PortNumber]);
            string portAddress = String.Empty;
            // A null PortAddress becomes an empty string instead of failing the string cast.
            if (!(deviceRow[SyncConst.TSDevice.PortAddress] is DBNull))
                portAddress = (string)deviceRow[SyncConst.TSDevice.PortAddress];

            return new QuaneRen.Devices.Port(portType, portNumber, portAddress);
        }

        /// <summary>
        /// Takes no lock; both callers already hold deviceGuard.
        /// </summary>
        bool IsDeviceInUse(IDevice driver)
        {
            foreach (KeyValuePair<int, VirtualDevice> item in virtualDeviceList)
            {
                if (item.Value.InUse(driver))
                    return true;
            }
            return false;
        }

        void DeleteDeviceFromList(int deviceID)
        {
            // deviceID must be listed, or the indexer throws KeyNotFoundException. Callers check
            // first or take IDs from deviceList.
            Device device = deviceList[deviceID];
            // A new delegate for the same method and target still removes the handler added in
            // CreateDevice, since delegates compare by target and method.
            device.Connected -= new EventHandler<EventArgs>(OnDeviceConnected);
            device.Close();
            device.Detach();
            deviceList.Remove(deviceID);
        }

        void OnDeviceConnected(object sender, EventArgs args)
        {
            // Takes deviceGuard, so the handler waits out any reload or deletion in progress.
            lock (deviceGuard)
            {
                Device deviceWrapper = sender as Device;
                if (deviceWrapper == null)
                {
                    Log.Write("invalid message sender", Log.MessageType.Error, null);
                    return;
                }
                foreach (int key in deviceList.Keys)
                {
                    Device device = deviceList[key];
                    // Matches by driver reference and passes the listed Device on. A sender whose
                    // driver is not listed, for example one already removed, produces no
                    // notification.
                    if (Object.ReferenceEquals(deviceWrapper.Driver, device.Driver))
                    {
                        ProcessDeviceConnected(device);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Класс обертка,  для работы с устройствами имеющими поддержку интерфейса <code>IDeviceMessage</code>.
    /// </summary>
    sealed class MessageDeviceWrapper : DeviceWrapper
    {
        /// <summary>
        /// Holds either the driver's own IDeviceMessageNotify, when it supports notification, or a
        /// DeviceMessageNotifyStub, so UseMessageNotification can read it without a null check.
        /// </summary>
        IDeviceMessageNotify deviceMessageNotify;

        public MessageDeviceWrapper(Device device)
            : base(device)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            if (!(device.Driver is IDeviceMessage))
                throw new ArgumentNullException("invalid device type");
            if (device.Driver == null)
                throw new TSException(CultureStrings.InvalidMessageDevice, (int)LogEventCodes.TSServer.UpdateBadKeyDevice);

            deviceMessageNotify = device.Driver as IDeviceMessageNotify;
            // Notification is switched on only when the driver both implements the interface and
            // reports support for it.
            if ((deviceMessageNotify != null) && (deviceMessageNotify.IsMessageNotificationSupported))
            {
                deviceMessageNotify.UseMessageNotification = true;
            }
            else
            {
                deviceMessageNotify = new DeviceMessageNotifyStub();
            }
        }

        public bool UseMessageNotification
        {
            get
            {
                return deviceMessageNotify.UseMessageNotification;
            }
        }

        /// <summary>
        /// Метод посылает запрос для получения сообщений
        /// от устройства.
        /// </summary>
        public void CheckMessage()
        {
            // Locks the driver object itself, so calls through any wrapper sharing that driver are
            // serialized, such as a GateDeviceWrapper for the same Device.
            lock (TypedDevice)
            {
                TypedDevice.CheckMessage();
            }
        }

        /// <summary>
        /// Any exception is logged, the wrapper is closed through DeviceWrapper.Close and false is
        /// returned instead of rethrowing.
        /// </summary>
        public bool SafeClearMessage()
        {
            lock (TypedDevice)
            {
                try
                {
                    TypedDevice.ClearMessage();
                    return true;
                }
                catch (Exception error)
                {
                    Log.Write(error, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.BadDeviceDieError));
                    Close();
                    return false;
                }
            }
        }

        /// <summary>
        /// Возвращает интерфейс IDeviceMessage для данного устройства.
        /// </summary>
        public IDeviceMessage MessageDevice { get { return TypedDevice; } }

        /// <summary>
        /// Casts Device.Driver, which the constructor checked to implement IDeviceMessage.
        /// </summary>
        IDeviceMessage TypedDevice { get { return Device.Driver as IDeviceMessage; } }
    }
}
