using System;
using System.Collections.Generic;
using System.Threading;

using QuaneRen.MP2003.DeviceSupport.Entities;
using IntegrityException = QuaneRen.MP2003.TSServer.Globals.IntegrityException;
using Log = QuaneRen.Globals.Log;

namespace QuaneRen.MP2003.TSServer.DeviceSupport
{
    /// <summary>
    /// Предоставляет средства для работы с информацией об устройствах.
    /// </summary>
    internal sealed class DeviceManager : IDeviceEventSource
    {
        #region Fields

        /// <summary>
        /// Осуществляет операции модификации информации об устройствах.
        /// </summary>
        private DeviceController controller;

        /// <summary>
        /// Хранение и кеширование устройств.
        /// </summary>
        private DeviceStorage storage;

        /// <summary>
        /// Содержит хэш, состояния хранилища устройств.
        /// </summary>
        private int stateHash;

        /// <summary>
        /// Объект синхронизации.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Initial device count.
        /// </summary>
        private int initialDeviceCount;

        #endregion

        #region .ctor

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="DeviceManager"/>
        /// </summary>
        public DeviceManager()
        {
            // The controller performs the database writes and raises the device events; the
            // storage holds the in-memory cache that readers are served from.
            controller = new DeviceController();
            storage = new DeviceStorage();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Возвращает обслуживаемые устройства.
        /// </summary>
        public IEnumerable<ServedDevice> GetServedDevice()
        {
            // Only the reference is taken under the lock; whatever storage returns is enumerated
            // by the caller after the lock is released.
            lock (locker)
            {
                return storage.ServedDevices;
            }
        }

        /// <summary>
        /// Возвращает коллекцию всех существующих устройств.
        /// </summary>
        public IEnumerable<Device> GetDevices()
        {
            lock (locker)
            {
                return storage.Devices;
            }
        }

        /// <summary>
        /// Возвращает коллекцию устройств.
        /// </summary>
        /// <param name="targetType">Тип выводимого устройства.</param>
        public IEnumerable<ServedDevice> GetDevices(DeviceGroupType targetType)
        {
            lock (locker)
            {
                return storage.GetNotInUseDevices(targetType);
            }
        }

        /// <summary>
        /// Возвращает типы драйверов устройств.
        /// </summary>
        public IEnumerable<DriverDevice> GetDriverDevices()
        {
            lock (locker)
            {
                return storage.DriverDevices;
            }
        }

        /// <summary>
        /// Создает новый объект виртуального устройства для добавления в базу данных.
        /// </summary>
        /// <param name="driverDevice">Тип драйвера нового устройства.</param>
        /// <returns>Новый объект виртуального устройства.</returns>
        public Device CreateNewDevice(DriverDevice driverDevice)
        {
            lock (locker)
            {
                return controller.CreateNewDevice(driverDevice);
            }
        }

        /// <summary>
        /// Производит запись информации об устройствах в хранилище устройств.
        /// </summary>
        /// <param name="changedDevices">Измененные устройства.</param>
        /// <param name="addedDevices">Новые устройства.</param>
        /// <param name="deletedDevices">Удаленные устройства.</param>
        /// <exception cref="EntityException">Измененное устройство не найдено.</exception>
        /// <exception cref="MPException">Устройство занято для редактирования другим пользователем.</exception>
        /// <exception cref="DeviceException">Устройство в настоящее время используется на кассе.</exception>
        /// <exception cref="DeviceException">Запрошенное действие с устройством не может быть выполнено, так как
        /// оно недоступно в данный момент.</exception>
        /// <exception cref="GeneralTSServerException">Устройство не может быть удалено, так как оно используется.</exception>
        /// <exception cref="NotImplementedException">Драйвер устройства не реализован.</exception>
        /// <exception cref="NotImplementedException">Тип устройства не реализован.</exception>
        /// <exception cref="MPException">Ошибка сохранения изменений устройства в базе данных.</exception>
        /// <exception cref="InvalidOperationException">Неверно задано значение устройства.</exception>
        /// <exception cref="WrongParameterValueException">Неправильный формат параметра устройства.</exception>
        /// <exception cref="DBMetadataFailureException">Ожидаемая колонка таблицы не найдена.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        /// <exception cref="DBMetadataFailureException">Внутренняя ошибка при попытке установить значение.</exception>
        public void ApplyDeviceChanges(
            IEnumerable<Device> changedDevices, 
            IEnumerable<Device> addedDevices,
            IEnumerable<Device> deletedDevices)
        {
            lock (locker)
            {
                bool needReload = false;
                // A fresh random hash is taken before any change, so a caller holding the old Hash
                // value sees a change even if the write later fails.
                stateHash = Guid.NewGuid().GetHashCode();
                try
                {
                    // The cache is updated before the database. An IntegrityException here is
                    // logged and the database write still goes ahead; the cache is rebuilt
                    // afterwards.
                    storage.ApplyDeviceChanges(changedDevices, addedDevices, deletedDevices);
                }
                catch (IntegrityException exception)
                {
                    Log.Write(exception, this);
                    needReload = true;
                }
                try
                {
                    // Any database failure leaves the cache possibly ahead of the database, so a
                    // background reload is started and the exception is rethrown.
                    controller.ApplyDeviceChanges(changedDevices, addedDevices, deletedDevices);
                }
                catch
                {
                    LoadContentAsync();
                    throw;
                }
                // The reload for a cache integrity failure is started only after the database
                // write succeeds, so the reload reads the committed state.
                if (needReload)
                {
                    LoadContentAsync();
                }
            }
        }

        /// <summary>
        /// Возвращает обслуживаемые виртуальные устройства.
        /// </summary>
        /// <returns>Коллекция обслуживаемых виртуальных устройств.</returns>
        public IEnumerable<VirtualDevice> GetVirtualDevices()
        {
            lock (locker)
            {
                return storage.VirtualDevices;
            }
        }

        /// <summary>
        /// Добавляет новое виртуальное устройство в хранилище обслуживаемых устройств.
        /// </summary>
        /// <param name="virtualDevice">Новое устройство.</param>
        /// <returns>Добавленное устройство.</returns>
        /// <exception cref="NotImplementedException">Устройство не реализовано.</exception>
        /// <exception cref="MPException">Ошибка подключения к базе данных.</exception>
        /// <exception cref="MPException">Errors on inserting virtual device.</exception>
        /// <exception cref="SqlException">Нарушение ограничений целостности базы данных.</exception>
        /// <exception cref="SqlException">Нарушение ограничения тригера базы данных.</exception>
        public VirtualDevice AddVirtualDevice(VirtualDevice virtualDevice)
        {
            lock (locker)
            {
                int deviceId;
                VirtualDevice newDevice;
                // For virtual devices the order is the reverse of ApplyDeviceChanges: the database
                // is written first and the cache follows it.
                stateHash = Guid.NewGuid().GetHashCode();
                try
                {
                    deviceId = controller.AddVirtualDevice(virtualDevice);
                    // The device is read back by its new id so the cache holds the database row,
                    // including any values the database assigned, not the caller's object.
                    newDevice = controller.LoadVirtualDevice(deviceId);
                }
                catch
                {
                    LoadContentAsync();
                    throw;
                }
                try
                {
                    // A cache failure here is not rethrown. The database already holds the device,
                    // so the caller gets it and the cache is rebuilt in the background.
                    storage.AddVirtualDevice(newDevice);
                }
                catch (IntegrityException exception)
                {
                    Log.Write(exception, this);
                    LoadContentAsync();
                }
                return newDevice;
            }
        }

        /// <summary>
        /// Производит запись информации о виртуальном устройстве
        /// в хранилище обслуживаемых устройств.
        /// </summary>
        /// <param name="virtualDevice">Измененное устройство.</param>
        /// <exception cref="EntityException">Устройство для сохранения не найдено.</exception>
        /// <exception cref="NotImplementedException">Драйвер устройства не реализован.</exception>
        /// <exception cref="NotImplementedException">Тип устройства не реализован.</exception>
        /// <exception cref="MPException">Ошибка подключения к базе данных.</exception>
        /// <exception cref="MPException">Ошибка записи устройства в базу данных.</exception>
        /// <exception cref="SqlException">Нарушение ограничений целостности базы данных.</exception>
        /// <exception cref="SqlException">Нарушение ограничения тригера базы данных.</exception>
        public void SaveVirtualDevice(VirtualDevice virtualDevice)
        {
            lock (locker)
            {
                stateHash = Guid.NewGuid().GetHashCode();
                try
                {
                    // A database failure is rethrown after a background reload is started, because
                    // the cache may not match the database any more.
                    controller.SaveVirtualDevice(virtualDevice);
                }
                catch
                {
                    LoadContentAsync();
                    throw;
                }
                try
                {
                    // If the cache update fails after a successful database write, it is logged
                    // and the cache is reloaded; the caller sees no exception.
                    storage.SaveVirtualDevice(virtualDevice);
                }
                catch (IntegrityException exception)
                {
                    Log.Write(exception, exception);
                    LoadContentAsync();
                }
            }
        }

        /// <summary>
        /// Производит удаление виртуального устройства из хранилища обслуживаемых устройств.
        /// </summary>
        /// <param name="device">Удаляемое устройство.</param>
        /// <exception cref="ArgumentNullException">Аргумент не может быть со значение Null.</exception>
        /// <exception cref="EntityException">Устройство для удаления не найдено.</exception>
        /// <exception cref="VirtualDeviceControlException">Устройство используется и не может быть удалено.</exception>
        /// <exception cref="MPException">Ошибка подключения к базе данных.</exception>
        /// <exception cref="VirtualDeviceControlException">Ошибка удаления устройства.</exception>
        /// <exception cref="VirtualDeviceControlException">Системная ошибка.</exception>
        public void DeleteVirtualDevice(VirtualDevice device)
        {
            lock (locker)
            {
                stateHash = Guid.NewGuid().GetHashCode();
                try
                {
                    // The database delete comes first. A cache failure after it is logged and
                    // handled by a reload, not reported to the caller.
                    controller.DeleteVirtualDevice(device);
                }
                catch
                {
                    LoadContentAsync();
                    throw;
                }
                try
                {
                    storage.DeleteVirtualDevice(device);
                }
                catch (IntegrityException exception)
                {
                    Log.Write(exception, exception);
                    LoadContentAsync();
                }
            }
        }

        /// <summary>
        /// Загружает из базы данных информацию о товарных группах.
        /// </summary>
        /// <returns>Коллекция товарных групп</returns>
        public IEnumerable<QuaneRen.MP2003.Entities.Group> LoadGroups()
        {
            lock (locker)
            {
                return controller.LoadGroups();
            }
        }

        /// <summary>
        /// Загружает из базы данных информацию о товарах для группы.
        /// </summary>
        /// <param name="groupDbId">Id товарной группы.</param>
        /// <returns>Коллекция товаров группы.</returns>
        public IEnumerable<QuaneRen.MP2003.Entities.Article> LoadGroupArticle(int groupDbId)
        {
            lock (locker)
            {
                return controller.LoadGroupArticle(groupDbId);
            }
        }

        /// <summary>
        /// Gets a stage-dependent hash of the manager.
        /// </summary>
        public int Hash
        {
            // This value changes on every modification and on every reload, so callers can compare
            // two reads to tell whether the device state changed. It is random and does not
            // describe the content.
            get
            {
                return stateHash;
            }
        }

        #endregion

        #region IDeviceEventSource

        /// <summary>
        /// Возникает после добавления нового виртуального устройства.
        /// </summary>
        public event EventHandler<VirtualDeviceEventArgs> OnVirtualDeviceAdded
        {
            add
            {
                // Subscriptions go straight to the controller, so handlers are raised by the
                // controller's database operations and not by cache updates.
                controller.OnVirtualDeviceAdded += value;
            }
            remove
            {
                controller.OnVirtualDeviceAdded -= value;
            }
        }

        /// <summary>
        /// Возникает после изменения виртуального устройствал.
        /// </summary>
        public event EventHandler<VirtualDeviceEventArgs> OnVirtualDeviceChanged
        {
            add
            {
                controller.OnVirtualDeviceChanged += value;
            }
            remove
            {
                controller.OnVirtualDeviceChanged -= value;
            }
        }

        /// <summary>
        /// Возникает после удаления виртуального устройства.
        /// </summary>
        public event EventHandler<VirtualDeviceEventArgs> OnVirtualDeviceDeleted
        {
            add
            {
                controller.OnVirtualDeviceDeleted += value;
            }
            remove
            {
                controller.OnVirtualDeviceDeleted -= value;
            }
        }

        /// <summary>
        /// Возникает после изменении устройств.
        /// </summary>
        public event EventHandler<DeviceEventArgs> OnDevicesChanged
        {
            add
            {
                controller.OnDevicesChanged += value;
            }
            remove
            {
                controller.OnDevicesChanged -= value;
            }
        }

        /// <summary>
        /// Возникает после удаления устройств.
        /// </summary>
        public event EventHandler<DeviceEventArgs> OnDevicesDeleted
        {
            add
            {
                controller.OnDevicesDeleted += value;
            }
            remove
            {
                controller.OnDevicesDeleted -= value;
            }
        }

        #endregion

        /// <summary>
        /// Gets virtual device count.
        /// </summary>
        public int GetVirtualDeviceCount()
        {
            // Until the first load has filled the cache, this returns the count read from the
            // database when the last reload started. This call takes no lock.
            if (!storage.WasInitialized)
            {
                return initialDeviceCount;
            }
            else
            {
                return storage.VirtualDevicesCount;
            }
        }

        /// <summary>
        /// Loads content and initializes cache.
        /// </summary>
        public void LoadContent()
        {
            lock (locker)
            {
                try
                {
                    // The hash is changed before loading, so it changes even when the load fails.
                    stateHash = Guid.NewGuid().GetHashCode();

                    // All four collections are read from the database before the cache is
                    // replaced, so a failed read leaves the previous cache in place.
                    IEnumerable<Device> devices = controller.GetDevices();
                    IEnumerable<ServedDevice> servedDevices = controller.GetServedDevice();
                    IEnumerable<VirtualDevice> virtualDevices = controller.GetVirtualDevices();
                    IEnumerable<DriverDevice> driverDevices = controller.GetDriverDevices();
                    // Every exception is swallowed, because this runs on its own thread where an
                    // unhandled exception would end the process. A failed load leaves the cache
                    // unchanged and is not reported.
                    storage.Initialize(devices, servedDevices, virtualDevices, driverDevices);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Loads content asynchronously and initializes cache.
        /// </summary>
        public void LoadContentAsync()
        {
            // Each call starts a new thread. Overlapping reloads are serialized by the lock in
            // LoadContent, and the last one to finish wins.
            Thread t = new Thread(new ThreadStart(LoadContent));
            // The count is read on the calling thread before the thread starts, so
            // GetVirtualDeviceCount has a value even before the first load finishes.
            initialDeviceCount = controller.GetVirtualDeviceCount();
            t.Start();   
        }
    }
}
