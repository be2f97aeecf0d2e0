using System;
using System.Collections.Generic;
using QuaneRen.MP2003.TSServer.Service;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.TSServer.Settings;
using QuaneRen.MP2003.TSServer.RemoteAccess;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract
{
    /// <summary>
    /// Хранилище устройств, позволяющее взаимодействовать с сервером использую 
    /// удаленное взаимодействие.
    /// </summary>
    internal sealed class RemoteServerDeviceStorage : IDisposable
    {
        /// <summary>
        /// Удаленный контроллер сервера.
        /// </summary>
        private RemoteServerController remoteServerController;

        /// <summary>
        /// Локальные данные.
        /// </summary>
        private DeviceStorage storage;
        
        /// <summary>
        /// Хэшкод, позволяющий определить идентичность хранилищ на сервере и плагине.
        /// </summary>
        private int hash;

        /// <summary>
        /// Создает новый экземпляр.
        /// </summary>
        /// <param name="remoteServerController">Контроллер сервера.</param>
        public RemoteServerDeviceStorage(RemoteServerController remoteServerController)
        {
            // A controller is required because every call on this class, including the hash check,
            // is forwarded to it.
            if (remoteServerController == null)
                throw new ArgumentNullException("remoteServerController");
            this.remoteServerController = remoteServerController;
            // The local storage starts empty and hash starts at zero, so the first synchronized
            // read compares the server hash against zero and normally reloads everything.
            storage = new DeviceStorage();
        }

        /// <summary>
        /// Инициализирует хранилище на основе данных, полученных с сервера.
        /// </summary>
        private void InitializeStorage()
        {
            //Получить данные с сервера.
            IEnumerable<Device> devices = remoteServerController.GetDevices();
            // The four lists are fetched one after another, so a server change between these calls
            // can leave them mutually inconsistent until the next hash mismatch.
            IEnumerable<ServedDevice> servedDevices = remoteServerController.GetServedDevice();
            IEnumerable<VirtualDevice> virtualDevices = remoteServerController.GetVirtualDevices();
            IEnumerable<DriverDevice> driverDevices = remoteServerController.GetDrivers();
            //Сохранить данные локально.
            storage.Initialize(devices, servedDevices, virtualDevices, driverDevices);
            // The hash is read after the lists, so a server change made during loading yields a
            // hash that already covers it and the stale local copy can go unnoticed.
            hash = remoteServerController.GetDeviceStorageHash();
        }

        /// <summary>
        /// Проверяет, синхронизированы ли данные плагина и сервера.
        /// </summary>
        /// <returns>
        /// true - данные синхронизированы.
        /// false - данные не синхронизированы, произведена автоматическая инициализация.
        /// </returns>
        private bool CheckSynchronization()
        {
            //Получить хэшкод с сервера.
            int serverHash = remoteServerController.GetDeviceStorageHash();
            //Если синхронизация не прошла.
            if (serverHash != hash)
            {
                // A mismatch reloads the whole storage from the server rather than applying a
                // delta; the false result only reports that a reload happened and the callers here
                // ignore it.
                InitializeStorage();
                return false;
            }
            return true;
        }

        #region Контроллер сервера.
        /// <summary>
        /// Запускает сервер.
        /// </summary>
        public void Start()
        {
            remoteServerController.Start();
        }

        /// <summary>
        /// Останавливает сервер.
        /// </summary>
        public void Stop()
        {
            remoteServerController.Stop();
        }

        /// <summary>
        /// Возвращает состояние сервера.
        /// </summary>
        /// <returns>Состояние сервера.</returns>
        public ServerState GetState()
        {
            return remoteServerController.GetState();
        }
        #endregion

        #region Настройки.
        /// <summary>
        /// Возвращает настройки сервера.
        /// </summary>
        /// <returns>Настройки сервера.</returns>
        public SettingsContainer LoadSettings()
        {
            return remoteServerController.LoadSettings();
        }

        /// <summary>
        /// Сохраняет настройки сервера.
        /// </summary>
        /// <param name="settingsContainer">Сохраняемые настройки.</param>
        public void SaveSettings(SettingsContainer settingsContainer)
        {
            remoteServerController.SaveSettings(settingsContainer);
        }

        /// <summary>
        /// Возвращает параметр подключения к БД.
        /// </summary>
        /// <returns>Параметр подключения к БД.</returns>
        public DBParam GetDbParameter()
        {
            return remoteServerController.GetDbParameter();
        }

        /// <summary>
        /// Устанавливает параметры подключения к БД и сохраняет их в настройки.
        /// </summary>
        /// <param name="dbParameter">Параметры подключения к БД.</param>
        /// <param name="container">Контейнер настроек.</param>
        public void SetDbParameters(DBParam dbParameter, out SettingsContainer container)
        {
            remoteServerController.SetDbParameters(dbParameter, out container);
        }
        #endregion

        #region Журнал событий.
        /// <summary>
        /// Возвращает записи журнала событий периферии.
        /// </summary>
        /// <param name="filter">Условия фильтрации журнала.</param>
        /// <returns>Записи журнала событий.</returns>
        public ICollection<SystemEvent> GetSynchronizationEvents(SystemEventFilter filter)
        { 
            return remoteServerController.GetSynchronizationEvents(filter);
        }

        /// <summary>
        /// Возвращает записи журнала работы кассовой программы.
        /// </summary>
        /// <param name="filter">Условия фильтрации журнала.</param>
        /// <returns>Записи журнала событий.</returns>
        public ICollection<SystemEvent> GetJournalEvents(SystemEventFilter filter)
        { 
            return remoteServerController.GetJournalEvents(filter);
        }

        /// <summary>
        /// Очищает текущее сообщение об ошибке.
        /// </summary>
        public void ClearErrorMessage()
        { 
            remoteServerController.ClearErrorMessage();
        }
        #endregion

        #region Очистка БД.
        /// <summary>
        /// Инициирует процесс очистки БД.
        /// </summary>
        public void CleanDb()
        { 
            remoteServerController.CleanDb();
        }

        /// <summary>
        /// Инициирует остановку очистки БД.
        /// </summary>
        public void StopDbCleaning()
        { 
            remoteServerController.StopDbCleaning();
        }

        /// <summary>
        /// Инициирует создание нового файла журнала.
        /// </summary>
        public void StartNewLogFile()
        { 
            remoteServerController.StartNewLogFile();
        }
        #endregion

        #region Хранилище.
        /// <summary>
        /// Возвращает перечень обслуживаемого сервером оборудования.
        /// </summary>
        /// <returns>Перечень обслуживаемого сервером оборудования.</returns>
        public IEnumerable<ServedDevice> GetServedDevice()
        { 
            // Every read of the local lists checks the server hash first, so each read costs at
            // least one remote round trip even when nothing changed.
            CheckSynchronization();
            return storage.ServedDevices;
        }
        
        /// <summary>
        /// Возвращает перечень подключенного оборудования.
        /// </summary>
        /// <returns>Перечень подключенного оборудования.</returns>
        public IEnumerable<Device> GetDevices()
        {
            CheckSynchronization();
		    return storage.Devices;
        }

        /// <summary>
        /// Возвращает перечень подключенного оборудования одного из типов.
        /// </summary>
        /// <param name="targetType">Целевой тип оборудования.</param>
        /// <returns>Перечень подключенного оборудования одного из типов.</returns>
        public IEnumerable<ServedDevice> GetDevices(DeviceGroupType targetType)
        {
            CheckSynchronization();
            // The filtering is done on the local copy, after the same hash check as the other
            // reads.
            return storage.GetNotInUseDevices(targetType);
        }

        /// <summary>
        /// Возвращает перечень контроллеров оборудования.
        /// </summary>
        /// <returns>Перечень контроллеров оборудования.</returns>
        public IEnumerable<DriverDevice> GetDrivers()
        {
            CheckSynchronization();
            return storage.DriverDevices;
        }

        /// <summary>
        /// Функция создает новый экземпалр виртуального устройства обслуживаемого сервером на основе
        /// предопределенного драйвера.
        /// </summary>
        /// <param name="driverDevice">Драйвер устройства.</param>
        /// <returns>Новое обслуживаемое устройство.</returns>
        public ServedDevice CreateNewDevice(DriverDevice driverDevice)
        { 
            // Creation goes straight to the server and neither touches local storage nor refreshes
            // the hash; the device becomes part of the storage only through ApplyDeviceChanges.
            return remoteServerController.CreateNewDevice(driverDevice);
        }

        /// <summary>
        /// Сохраняет изменения в перечне обслуживаемого оборудования.
        /// </summary>
        /// <param name="changedDevices">Измененное оборудование.</param>
        /// <param name="addedDevices">Добавленное оборудование.</param>
        /// <param name="deletedDevices">Удаленное оборудование.</param>
        public void ApplyDeviceChanges(IEnumerable<Device> changedDevices, IEnumerable<Device> addedDevices, IEnumerable<Device> deletedDevices)
        {
            // Synchronizing before the write keeps the local copy equal to the server's, so
            // applying the same changes to both afterwards leaves them matching.
            CheckSynchronization();
            remoteServerController.ApplyDeviceChanges(changedDevices, addedDevices, deletedDevices);
            // The local copy is updated only after the remote call returns; if the server call
            // throws, neither the local lists nor the hash change.
            storage.ApplyDeviceChanges(changedDevices, addedDevices, deletedDevices);
            // The hash is re-read instead of being computed locally, so the next check treats this
            // state as synchronized; changes made by others between the write and this call are
            // absorbed into the same hash.
            hash = remoteServerController.GetDeviceStorageHash();
        }

        /// <summary>
        /// Возвращает перечень виртуальных устройств объединяющих реальные.
        /// </summary>
        /// <returns>Перечень виртуальных устройств.</returns>
        public IEnumerable<VirtualDevice> GetVirtualDevices()
        {
            CheckSynchronization();
            return storage.VirtualDevices;
        }

        /// <summary>
        /// Возвращает перечень профилей кассовой программы.
        /// ID - имя профиля.
        /// </summary>
        /// <returns>Перечень профилей кассовой программы.</returns>
        public IDictionary<int, string> GetCashDeskProfiles()
        {
            // Profiles are not cached locally and always come straight from the server.
            return remoteServerController.GetCashDeskProfiles();
        }

        /// <summary>
        /// Сохраняет виртуальное устройство в хранилище.
        /// </summary>
        /// <param name="virtualDevice">Сохраняемое устройство.</param>
        public VirtualDevice AddVirtualDevice(VirtualDevice virtualDevice)
        {
            CheckSynchronization();
            // The object returned by the server, not the argument, is stored locally, so
            // server-assigned values end up in the local copy.
            VirtualDevice newDevice = remoteServerController.AddVirtualDevice(virtualDevice);
            storage.AddVirtualDevice(newDevice);
            // The hash is refreshed after each write for the same reason as in ApplyDeviceChanges.
            hash = remoteServerController.GetDeviceStorageHash();
            return newDevice;
        }

        /// <summary>
        /// Сохраняет виртуальную периферию.
        /// </summary>
        /// <param name="virtualDevice">Виртуальное устройство для сохранения.</param>
        public void SaveVirtualDevice(VirtualDevice virtualDevice)
        {
            CheckSynchronization();
            remoteServerController.SaveVirtualDevice(virtualDevice);
            // The local copy is updated with the same object that was passed to the server.
            storage.SaveVirtualDevice(virtualDevice);
            hash = remoteServerController.GetDeviceStorageHash();
        }

        /// <summary>
        /// Удаляет устройство из хранилища.
        /// </summary>
        /// <param name="device">Устройство для удаления.</param>
        public void DeleteVirtualDevice(VirtualDevice device)
        {
            CheckSynchronization();
            remoteServerController.DeleteVirtualDevice(device);
            storage.DeleteVirtualDevice(device);
            hash = remoteServerController.GetDeviceStorageHash();
        }
        #endregion

        #region Помощь.
        /// <summary>
        /// Загружает группы.
        /// </summary>
        /// <returns>Группы товаров.</returns>        
        public IEnumerable<Group> LoadGroups()
        {
            return remoteServerController.LoadGroups();
        }


        /// <summary>
        /// Загружает товары выбранной группы.
        /// </summary>
        /// <param name="groupDbId">Группа для которой нужно загрузить товары.</param> 
        /// <returns>Товары выбранной группы.</returns>
        public IEnumerable<Article> LoadGroupArticles(int groupDbId)
        {
            return remoteServerController.LoadGroupArticles(groupDbId);
        }

        /// <summary>
        /// Возвращает перечень состояний виртуального оборудования.
        /// </summary>
        /// <returns>Перечень состояний виртуального оборудования.</returns>
        public IEnumerable<VirtualDeviceState> GetVirtualDeviceStates()
        {
            return remoteServerController.GetVirtualDeviceStates();
        }
        #endregion

        /// <summary>
        /// Возвращает тип обслуживаемой системы.
        /// </summary>
        public SystemType SystemType
        {
            get { return remoteServerController.SystemType; }
        }

        #region IDisposable pattern.
        /// <summary>
        /// Высвобождает занятые ресурсы.
        /// </summary>
        public void Dispose()
        {
            // Any call made after this throws NullReferenceException; the controller itself is not
            // disposed here.
            remoteServerController = null;
        }
        #endregion
    }
}
