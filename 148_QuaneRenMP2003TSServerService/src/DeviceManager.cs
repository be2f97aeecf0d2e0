/*
 * Runs the device side of the server: Start brings up the U3 server, loads the shared
 * DeviceRepository and starts two background workers, and Stop tears them down in reverse order.
 * The COM port factory wraps the same U3Server instance. Before it reloads, the repository is
 * given that factory, the event consumer and the profile. Other public operations first check that
 * the manager is running, then act on the repository, writing an out-of-service text to displays
 * before a reload or delete.
 */
using System;
using QuaneRen.Devices.U3;
using QuaneRen.Globals;
using QuaneRen.MP2003.TSServer;

namespace QuaneRen.MP2003.TSServer.Service
{
	/// <summary>
	/// работа с устройствами. пока - U3.
	/// </summary>
	internal sealed class DeviceManager : IDeviceManager
	{
		#region Переменные и константы

        //  признак того, что сервер запущен
		bool isRunning;

        //  профиль по данным кассам
        Profile profile;

		//  сервер U3
		U3Server u3Server = new U3Server();

        //  фабрика COM-портов
		COMPortFactory comPortFactory;

        //  обновление подключения
        ConnectionUpdater connectionUpdater = new ConnectionUpdater();

        //  проверка входного буфера на наличие сообщений
        MessageChecker messageChecker = new MessageChecker();
		#endregion

		#region Конструкторы

		/// <summary>
		/// The factory gets the very U3Server instance that Start and Stop drive.
		/// </summary>
		public DeviceManager()
		{
			this.comPortFactory = new COMPortFactory(u3Server);
		}
		#endregion

		#region Реализация интерфейса IDeviceManager
		
        /// <summary>
        /// Запускает сервер
        /// </summary>
        /// <param name="u3Port">порт TCP/UDP</param>
        /// <param name="u3PingTime">частота PING-ов</param>
        /// <param name="u3DataBlockTime">время блокировки данных (не используется)</param>
        /// <param name="sendTimeout">таймаут отправки</param>
        /// <param name="profile">профиль</param>
        /// <param name="deviceEventsConsumer">объект для отправки событий</param>
		public void Start(int u3Port, byte u3PingTime, int u3DataBlockTime, int sendTimeout, 
            Profile profile, IDeviceEventsConsumer deviceEventsConsumer)
		{
            if (IsRunning)
            {
				throw new TSException(CultureStrings.DeviceManagerAlreadyRunning);
            }
            try
            {
                this.profile = profile;
                // The order matters: the U3 server starts first, then repository Init runs before
                // Reload. The updater and the message checker start only once devices are loaded,
                // since the checker walks VirtualDevices on every pass.
                u3Server.Start(u3Port, u3PingTime, 0, sendTimeout);
                DeviceRepository.Instance.Init(comPortFactory, deviceEventsConsumer, profile);
                DeviceRepository.Instance.Reload();
                connectionUpdater.Start();
                messageChecker.Start();
                // Set only after every step has succeeded, so a start that throws midway leaves
                // IsRunning false.
                isRunning = true;
            }
            catch(Exception exception)
            {
                Log.Write(exception);
                // Stop undoes whichever parts had started, and MessageChecker.Stop returns at once
                // if its thread was never created. The caught exception is then rethrown
                // unchanged.
                Stop();
                throw;
            }
		}

        /// <summary>
        /// Останавливает сервер
        /// </summary>
		public void Stop()
		{
            // The checker goes first and Stop blocks until its thread ends, so nothing walks
            // VirtualDevices while the repository is cleared.
            messageChecker.Stop();
            connectionUpdater.Stop();
			DeviceRepository.Instance.Clear();
			u3Server.Stop();			
            isRunning = false;
        }

        /// <summary>
        /// Признак запуска
        /// </summary>
        public bool IsRunning
        {
            get {return isRunning;}
        }

        /// <summary>
        /// Перезагружает физическое устройство
        /// </summary>
        /// <param name="deviceID"></param>
        public void ReloadDevice(int deviceID)
        {
            CheckIsRunning();
            // deviceID names a physical device; every virtual device built on it shows
            // OutOfService as both default and current text before the update. The Safe calls
            // return false instead of throwing, so a dead display cannot stop the update.
            VirtualDevice[] dependentVirtuals = DeviceRepository.Instance.GetDependentVirtualDevices(deviceID);
            foreach (VirtualDevice virtualDevice in dependentVirtuals)
            {
                virtualDevice.OutputDevice.SafeSetDefaultMessage(CultureStrings.OutOfService);
                virtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
            }
            DeviceRepository.Instance.UpdateDevice(deviceID);
        }

        /// <summary>
        /// Удаляет физическое устройство
        /// </summary>
        /// <param name="deviceID"></param>
        public void DeleteDevice(int deviceID)
        {
            CheckIsRunning();
            DeviceRepository.Instance.DeleteDevice(deviceID);
        }

        /// <summary>
        /// Перезагружает виртуальное устройство
        /// </summary>
        /// <param name="deviceID"></param>
        public void ReloadVirtualDevice(int deviceID)
        {
            CheckIsRunning();
            // Null for an unknown id; then only the display step is skipped and the repository
            // reload still runs.
            VirtualDevice virtualDevice = DeviceRepository.Instance.TryGetVirtualDevice(deviceID);
            if (virtualDevice != null)
            {
                virtualDevice.OutputDevice.SafeSetDefaultMessage(CultureStrings.OutOfService);
                virtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
            }
            DeviceRepository.Instance.ReloadVirtualDevice(deviceID);
        }

        /// <summary>
        /// Удаляет виртуальное устройство
        /// </summary>
        /// <param name="deviceID"></param>
        public void DeleteVirtualDevice(int deviceID)
        {
            CheckIsRunning();
            VirtualDevice virtualDevice = DeviceRepository.Instance.TryGetVirtualDevice(deviceID);
            if(virtualDevice != null)
            {
                virtualDevice.OutputDevice.SafeSetDefaultMessage(CultureStrings.OutOfService);
                virtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
            }
            DeviceRepository.Instance.DeleteVirtualDevice(deviceID);
        }

        /// <summary>
        /// Возвращает состояниие устройств для терминала
        /// </summary>
        /// <param name="deviceID"></param>
        public VirtualDeviceState GetVirtualDeviceState(int deviceID)
        {
            CheckIsRunning();
            // Unlike the reload and delete paths, no null check is made on the result.
            VirtualDevice virtualDevice = DeviceRepository.Instance.GetVirtualDevice(deviceID);
            return virtualDevice.CreateVirtualDeviceState();
        }

        /// <summary>
        /// Возвращает состояние всех устройств
        /// </summary>
        public VirtualDeviceState[] GetAllVirtualDeviceState()
        {
            CheckIsRunning();
            // The array is read once, giving one state per device in that snapshot and in the same
            // order; no devices yields an empty array.
            VirtualDevice[] virtualDevices = DeviceRepository.Instance.VirtualDevices;
            VirtualDeviceState[] states = new VirtualDeviceState[virtualDevices.Length];
            for (int i = 0; i < virtualDevices.Length; ++i)
            {
                states[i] = virtualDevices[i].CreateVirtualDeviceState();
            }
            return states;
        }
        #endregion

		#region Приватные методы

        /// <summary>
        /// Guard used by every repository operation here; Start, Stop and IsRunning skip it.
        /// </summary>
        private void CheckIsRunning()
        {
            if (!IsRunning)
            {
                throw new TSException(CultureStrings.DeviceManagerNotRunning);
            }
       }

		#endregion
	}
}   
