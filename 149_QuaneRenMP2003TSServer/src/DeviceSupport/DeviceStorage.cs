/*
 * Keeps the in-memory lists of devices, served devices (devices offered for selection, each
 * optionally linked to the virtual device using it), virtual devices and driver devices. Every
 * public member except Initialize, Clear and WasInitialized throws IntegrityException until
 * Initialize has run. Adding, saving and deleting a virtual device keep the served-device links in
 * step by marking the devices in its six slots as used or free. ApplyDeviceChanges edits devices
 * and their served copies and refuses to delete a used device. Lookups use IndexOf, Contains and
 * Remove, so they match by element equality, and stored entries are updated in place through
 * CloneTo.
 */
using System;
using System.Collections.Generic;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.TSServer.Globals;
using QuaneRen.MP2003.DeviceSupport.Entities;

namespace QuaneRen.MP2003.TSServer.DeviceSupport
{
	/// <summary>
	/// Хранилище устройств для TS.
	/// </summary>
	public sealed class DeviceStorage
	{
		#region Поля

		/// <summary>
		/// Устройства.
		/// </summary>
		private List<Device> devices;

		/// <summary>
		/// Доступные для выбора устройства.
		/// </summary>
		private List<ServedDevice> servedDevices;

		/// <summary>
		/// Виртуальные устройства.
		/// </summary>
		private List<VirtualDevice> virtualDevices;

		/// <summary>
		/// Все возможные внутренние устройства.
		/// </summary>
		private List<DriverDevice> driverDevices;

		/// <summary>
		/// Происходит ли инициализация.
		/// </summary>
		private volatile bool isInitialize;

		/// <summary>
		/// Локер. Вставлен для защиты потока при установке/возвращении переменной <see cref="isInitialize"/>.
		/// </summary>
		private object intitializeLocker = new object();
		#endregion

		#region Конструкторы

		/// <summary>
		/// Leaves all four lists null, so WasInitialized stays false until Initialize runs.
		/// </summary>
		public DeviceStorage()
		{ }

		#endregion

		#region Работа с данными и кодом

        /// <summary>
        /// Заполняет хранилище устройств с данными.
        /// </summary>
        /// <param name="devices">Устройства.</param>
        /// <param name="servedDevices">Доступные для выбора устройства.</param>
        /// <param name="virtualDevices">Виртуальные устройства.</param>
        /// <param name="driverDevices">Внутренние устройства.</param>
        public void Initialize(IEnumerable<Device> devices, IEnumerable<ServedDevice> servedDevices,
            IEnumerable<VirtualDevice> virtualDevices, IEnumerable<DriverDevice> driverDevices)
        {
            //Защита потока при установке переменной isInitialize
            lock (intitializeLocker)
            {
                // All arguments are checked before anything is assigned, so a null argument leaves
                // the previous state, initialized or not, untouched.
                if (devices == null)
                {
                    throw new ArgumentNullException("devices");
                }

                if (servedDevices == null)
                {
                    throw new ArgumentNullException("servedDevices");
                }

                if (virtualDevices == null)
                {
                    throw new ArgumentNullException("virtualDevices");
                }

                if (driverDevices == null)
                {
                    throw new ArgumentNullException("driverDevices");
                }

                // Each sequence is copied into a new list, so later changes to the caller's
                // collections do not reach the store, though the elements themselves are shared.
                this.devices = new List<Device>(devices);
                this.servedDevices = new List<ServedDevice>(servedDevices);
                this.virtualDevices = new List<VirtualDevice>(virtualDevices);
                this.driverDevices = new List<DriverDevice>(driverDevices);

                // The flag is set last and under the lock, so a concurrent WasInitialized call
                // waits until all four lists have been replaced.
                isInitialize = true;
            }
        }

        /// <summary>
        /// Очистить хранилище.
        /// </summary>
        public void Clear()
        {
            //Защита потока при установке переменной isInitialize
            lock (intitializeLocker)
            {
                // The list objects are emptied rather than replaced, and the flag is cleared
                // inside the same lock, so WasInitialized reports false afterwards.
                devices.Clear();
                servedDevices.Clear();
                virtualDevices.Clear();
                driverDevices.Clear();

                isInitialize = false;
            }
        }

        /// <summary>
        /// Получить все не используемые устройства, отсортированные по заданному типу.
        /// </summary>
        /// <param name="targetType">Тип, по которому выполняется сортировка.</param>
        public IEnumerable<ServedDevice> GetNotInUseDevices(DeviceGroupType targetType)
        {
            // Works in two passes. The first drops every served device that some virtual device
            // holds in any of its six slots; the second keeps those whose IsGroupTypeSupported
            // accepts targetType. Example: with served devices A, B and C, where B is used and
            // only C supports the type, the result is [C].
            if (!WasInitialized)
            {
                throw new IntegrityException(CultureStrings.DeviceStorageWasNotInitialized);
            }

            List<ServedDevice> notInUseDevices = new List<ServedDevice>();

            foreach (ServedDevice device in servedDevices)
            {
                if (!IsDeviceInUse(device))
                {
                    notInUseDevices.Add(device);
                }
            }

            List<ServedDevice> result = new List<ServedDevice>();

            foreach (ServedDevice device in notInUseDevices)
            {
                if (device.IsGroupTypeSupported(targetType))
                {
                    result.Add(device);
                }
            }

            // A new list is returned, so the caller may change it without affecting the store.
            return result;
        }

        /// <summary>
        /// Изменить существующие устройства.
        /// </summary>
        /// <param name="changedDevices">Измененные устройства.</param>
        /// <param name="addedDevices">Добавленные устройства.</param>
        /// <param name="deletedDevices">Удаленные устройства.</param>
        public void ApplyDeviceChanges(IEnumerable<Device> changedDevices,
            IEnumerable<Device> addedDevices, IEnumerable<Device> deletedDevices)
        {
            // The order matters. Deletions run first, so a device listed in both deletedDevices
            // and addedDevices is removed before AddDevices checks Contains. Running saves last
            // lets them find devices added in the same call. An IntegrityException part-way
            // through leaves the earlier steps applied.
            if (!WasInitialized)
            {
                throw new IntegrityException(CultureStrings.DeviceStorageWasNotInitialized);
            }

            // Удаляем удаленные устройства
            DeleteDevices(deletedDevices);

            // Добавляем добавленные устройства
            AddDevices(addedDevices);

            // Сохраняем измененные устройства
            SaveDevices(changedDevices);
        }

        /// <summary>
        /// Добавить виртуальное устройство.
        /// </summary>
        /// <param name="virtualDevice">Виртуальное устройство.</param>
        public void AddVirtualDevice(VirtualDevice virtualDevice)
        {
            if (!WasInitialized)
            {
                throw new IntegrityException(CultureStrings.DeviceStorageWasNotInitialized);
            }

            // A virtual device that is already present by equality is rejected before any served
            // device is marked.
            if (virtualDevices.Contains(virtualDevice))
            {
                throw new IntegrityException(CultureStrings.IntegrityFailure);
            }

            // Each of the six slots marks its served device as used by virtualDevice, and empty
            // slots are skipped. If a slot's device is not among the served devices, the call
            // throws after earlier slots were already marked, and the virtual device is not added.
            SetInUseServedDevice(virtualDevice.ActionDevice, virtualDevice);
            SetInUseServedDevice(virtualDevice.InputDevice, virtualDevice);
            SetInUseServedDevice(virtualDevice.OutputDevice, virtualDevice);
            SetInUseServedDevice(virtualDevice.PaymentDevice, virtualDevice);
            SetInUseServedDevice(virtualDevice.ReceiptPrinter, virtualDevice);
            SetInUseServedDevice(virtualDevice.TicketDevice, virtualDevice);
            
            virtualDevices.Add(virtualDevice);
        }

        /// <summary>
        /// Сохранить виртуальное устройство.
        /// </summary>
        /// <param name="virtualDevice">Виртуальное устройство.</param>
        public void SaveVirtualDevice(VirtualDevice virtualDevice)
        {
            if (!WasInitialized)
            {
                throw new IntegrityException(CultureStrings.DeviceStorageWasNotInitialized);
            }

            // IndexOf uses VirtualDevice equality to find the stored entry; if none is found,
            // IntegrityException is thrown.
            int virtualDeviceIndex = virtualDevices.IndexOf(virtualDevice);

            if (virtualDeviceIndex < 0)
            {
                throw new IntegrityException(CultureStrings.IntegrityFailure);
            }

            // Slots are re-marked against the old stored state before that state is overwritten.
            // The new state is then copied onto the stored object, so the list keeps the same
            // instance.
            SetVirtualDevice(virtualDevices[virtualDeviceIndex], virtualDevice);
            virtualDevice.CloneTo(virtualDevices[virtualDeviceIndex]);
        }

        /// <summary>
        /// Удалить виртуальное устройство.
        /// </summary>
        /// <param name="device">Устройство.</param>
        public void DeleteVirtualDevice(VirtualDevice device)
        {
            if (!WasInitialized)
            {
                throw new IntegrityException(CultureStrings.DeviceStorageWasNotInitialized);
            }

            int deviceIndex = virtualDevices.IndexOf(device);

            if (deviceIndex < 0)
            {
                throw new IntegrityException(CultureStrings.IntegrityFailure);
            }

            // The stored entry, not the argument, supplies the slots to free, because it holds the
            // devices that were actually marked.
            VirtualDevice storedDevice = virtualDevices[deviceIndex];
            SetNotInUseServedDevice(storedDevice.ActionDevice);
            SetNotInUseServedDevice(storedDevice.InputDevice);
            SetNotInUseServedDevice(storedDevice.OutputDevice);
            SetNotInUseServedDevice(storedDevice.PaymentDevice);
            SetNotInUseServedDevice(storedDevice.ReceiptPrinter);
            SetNotInUseServedDevice(storedDevice.TicketDevice);

            // Remove repeats the equality lookup; if it fails, IntegrityException is thrown with
            // the six slots already freed.
            if (!virtualDevices.Remove(device))
            {
                throw new IntegrityException(CultureStrings.IntegrityFailure);
            }
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Like the other list properties below, this returns the live internal list rather than a
        /// copy, so callers see later changes.
        /// </summary>
        public IEnumerable<Device> Devices
		{
			get
			{
				if (!WasInitialized)
				{
					throw new IntegrityException(CultureStrings.DeviceStorageWasNotInitialized);
				}

				return devices;
			}
		}

		public IEnumerable<ServedDevice> ServedDevices
		{
			get
			{
				if (!WasInitialized)
				{
					throw new IntegrityException(CultureStrings.DeviceStorageWasNotInitialized);
				}

				return servedDevices;
			}
		}

		public IEnumerable<VirtualDevice> VirtualDevices
		{
			get
			{
				if (!WasInitialized)
				{
					throw new IntegrityException(CultureStrings.DeviceStorageWasNotInitialized);
				}

				return virtualDevices;
			}
		}

		/// <summary>
		/// Checked like the lists, so it throws instead of returning 0 before initialization.
		/// </summary>
		public int VirtualDevicesCount
		{
			get
			{
				if (!WasInitialized)
				{
					throw new IntegrityException(CultureStrings.DeviceStorageWasNotInitialized);
				}

				return virtualDevices.Count;
			}
		}

		public IEnumerable<DriverDevice> DriverDevices
		{
			get
			{
				if (!WasInitialized)
				{
					throw new IntegrityException(CultureStrings.DeviceStorageWasNotInitialized);
				}

				return driverDevices;
			}
		}

		/// <summary>
		/// Было ли проинициализировано хранилище.
		/// </summary>
		public bool WasInitialized
		{
			// True only when the flag is set and all four lists exist. Reading under the lock
			// keeps the result consistent with Initialize and Clear running on other threads.
			get
			{
			    bool result;
                lock(intitializeLocker)
                {
                   result =  isInitialize && devices != null && servedDevices != null &&
                        virtualDevices != null && driverDevices != null;
                }
			    return result;
			}
		}

		#endregion

		#region Функции

        /// <summary>
        /// Является ли устройство используемым в системе.
        /// </summary>
        /// <param name="device">Проверяемое устройство.</param>
        private bool IsDeviceInUse(ServedDevice device)
		{
			// Scans the six slots of every virtual device. Static object.Equals returns false for
			// an empty slot instead of calling Equals on null. Each call costs six comparisons per
			// virtual device.
			foreach (VirtualDevice virtualDevice in virtualDevices)
			{
				if (Equals(virtualDevice.InputDevice, device))
				{
					return true;
				}

				if (Equals(virtualDevice.ActionDevice, device))
				{
					return true;
				}

				if (Equals(virtualDevice.OutputDevice, device))
				{
					return true;
				}

				if (Equals(virtualDevice.PaymentDevice, device))
				{
					return true;
				}

				if (Equals(virtualDevice.ReceiptPrinter, device))
				{
					return true;
				}

				if (Equals(virtualDevice.TicketDevice, device))
				{
					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Добавляет устройства.
        /// </summary>
        /// <param name="addedDevices">Добавленные устройства.</param>
        private void AddDevices(IEnumerable<Device> addedDevices)
        {
            // Each device is appended to devices before its served copy is checked, so a duplicate
            // in servedDevices throws with the device already added. The served copy is built with
            // no owner, so it starts out free.
            foreach (Device addedDevice in addedDevices)
            {
                if (devices.Contains(addedDevice))
                {
                    throw new IntegrityException(CultureStrings.IntegrityFailure);
                }

                devices.Add(addedDevice);

                ServedDevice servedDevice = new ServedDevice(addedDevice, null);

                if (servedDevices.Contains(servedDevice))
                {
                    throw new IntegrityException(CultureStrings.IntegrityFailure);
                }

                servedDevices.Add(servedDevice);
            }
        }

        /// <summary>
        /// Удаляет устройства.
        /// </summary>
        /// <param name="deletedDevices">Удаленные устройства.</param>
        private void DeleteDevices(IEnumerable<Device> deletedDevices)
        {
            foreach (Device deletedDevice in deletedDevices)
            {
                // A device used by any virtual device cannot be deleted. The probe is built
                // through the StoredDevice constructor when WasDriverLoaded is false. The
                // Device-based constructor reads FriendlyName, Parameters and the port settings,
                // while the StoredDevice one takes only the stored data.
                if (IsDeviceInUse(deletedDevice.WasDriverLoaded
                    ? new ServedDevice(deletedDevice, null)
                    : new ServedDevice((StoredDevice)deletedDevice, null)))
                {
                    throw new IntegrityException(CultureStrings.IntegrityFailure);
                }

                // Removal from devices happens before the served copy is removed, so a missing
                // served copy throws with the device already gone from devices.
                if (!devices.Remove(deletedDevice))
                {
                    throw new IntegrityException(CultureStrings.IntegrityFailure);
                }

                ServedDevice servedDevice;

                // The same driver-loaded rule picks the constructor for the served copy to remove.
                if (deletedDevice.WasDriverLoaded)
                {
                    servedDevice = new ServedDevice(deletedDevice, null);
                }
                else
                {
                    servedDevice = new ServedDevice((StoredDevice)deletedDevice, null);
                }

                if (!servedDevices.Remove(servedDevice))
                {
                    throw new IntegrityException(CultureStrings.IntegrityFailure);
                }
            }
        }

        /// <summary>
        /// Сохраняет устройства.
        /// </summary>
        /// <param name="changedDevices">Измененные устройства.</param>
        private void SaveDevices(IEnumerable<Device> changedDevices)
        {
            // Each changed device must already be present. Its values are copied onto the stored
            // object, so existing references to that object see the change.
            foreach (Device changedDevice in changedDevices)
            {
                // Сохраняем устройство
                int deviceIndex = devices.IndexOf(changedDevice);

                if (deviceIndex < 0)
                {
                    throw new IntegrityException(CultureStrings.IntegrityFailure);
                }

                changedDevice.CloneTo(devices[deviceIndex]);

                // Сохраняем его объект в ServedDevice
                ServedDevice servedDevice;

                if (changedDevice.WasDriverLoaded)
                {
                    servedDevice = new ServedDevice(changedDevice, null);
                }
                else
                {
                    servedDevice = new ServedDevice((StoredDevice)changedDevice, null);
                }

                deviceIndex = servedDevices.IndexOf(servedDevice);

                if (deviceIndex < 0)
                {
                    throw new IntegrityException(CultureStrings.IntegrityFailure);
                }

                // The cast selects Device's CloneTo, which cannot reach ServedDevice's private
                // owner field, so the in-use link survives the copy.
                changedDevice.CloneTo((Device)servedDevices[deviceIndex]);

                // Если устройство находится в виртуальном устройстве, то сохраняем его объект
                if (servedDevices[deviceIndex].IsDeviceInUse)
                {
                    // The owner is looked up in virtualDevices by equality. A miss means the
                    // served link and the virtual-device list disagree, and IntegrityException is
                    // thrown.
                    int virtualDeviceIndex = virtualDevices.IndexOf(servedDevices[deviceIndex].VirtualDeviceUsedDevice);

                    if (virtualDeviceIndex < 0)
                    {
                        throw new IntegrityException(CultureStrings.IntegrityFailure);
                    }

                    // The stored virtual device is read here, so its device objects are updated in
                    // place.
                    VirtualDevice virtualDevice = virtualDevices[virtualDeviceIndex];

                    // Every slot is checked, not just the first match, so a device that fills
                    // several slots is updated in each of them.
                    if (Equals(virtualDevice.InputDevice, changedDevice))
                    {
                        changedDevice.CloneTo(virtualDevice.InputDevice);
                    }

                    if (Equals(virtualDevice.ActionDevice, changedDevice))
                    {
                        changedDevice.CloneTo(virtualDevice.ActionDevice);
                    }

                    if (Equals(virtualDevice.OutputDevice, changedDevice))
                    {
                        changedDevice.CloneTo(virtualDevice.OutputDevice);
                    }

                    if (Equals(virtualDevice.PaymentDevice, changedDevice))
                    {
                        changedDevice.CloneTo(virtualDevice.PaymentDevice);
                    }

                    if (Equals(virtualDevice.ReceiptPrinter, changedDevice))
                    {
                        changedDevice.CloneTo(virtualDevice.ReceiptPrinter);
                    }

                    if (Equals(virtualDevice.TicketDevice, changedDevice))
                    {
                        changedDevice.CloneTo(virtualDevice.TicketDevice);
                    }
                }
            }
        }

        /// <summary>
        /// Устанавливает используемые виртуальным устройством устройства.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="virtualDevice">Виртуальное устройство.</param>
        private void SetInUseServedDevice(Device device, VirtualDevice virtualDevice)
        {
            // An empty slot (no device) has nothing to mark.
            if (device == null)
                return;

            // A probe with no owner is used only to locate the stored entry; the constructor
            // follows the same driver-loaded rule as in DeleteDevices.
            ServedDevice servedDevice;

            if (device.WasDriverLoaded)
            {
                servedDevice = new ServedDevice(device, null);
            }
            else
            {
                servedDevice = new ServedDevice((StoredDevice)device, null);
            }

            int deviceIndex = servedDevices.IndexOf(servedDevice);

            if (deviceIndex < 0)
            {
                throw new IntegrityException(CultureStrings.IntegrityFailure);
            }

            ServedDevice deviceFromList = servedDevices[deviceIndex];
            // A new ServedDevice is built with the owner and copied onto the stored entry, so the
            // list keeps the same object. Because CloneTo deep-copies, the stored owner is a copy
            // of the virtual device, not the same object.
            // A device whose driver isn't loaded has no friendly name: it is rebuilt from its stored data.
            ServedDevice newDevice = deviceFromList.WasDriverLoaded
                ? new ServedDevice((Device)deviceFromList, virtualDevice)
                : new ServedDevice((StoredDevice)deviceFromList, virtualDevice);
            newDevice.CloneTo(deviceFromList);
        }

        /// <summary>
        /// Устанавливает не используемое виртуальным устройством устройство.
        /// </summary>
        /// <param name="device">Устройство.</param>
        private void SetNotInUseServedDevice(Device device)
        {
            // An empty slot (no device) has nothing to mark.
            if (device == null)
                return;

            // Mirrors SetInUseServedDevice with a null owner. ServedDevice.CloneTo then sets the
            // stored entry's owner to null, which frees it.
            ServedDevice servedDevice;

            if (device.WasDriverLoaded)
            {
                servedDevice = new ServedDevice(device, null);
            }
            else
            {
                servedDevice = new ServedDevice((StoredDevice)device, null);
            }

            int deviceIndex = servedDevices.IndexOf(servedDevice);

            if (deviceIndex < 0)
            {
                throw new IntegrityException(CultureStrings.IntegrityFailure);
            }

            ServedDevice deviceFromList = servedDevices[deviceIndex];
            ServedDevice newDevice = deviceFromList.WasDriverLoaded
                ? new ServedDevice((Device)deviceFromList, null)
                : new ServedDevice((StoredDevice)deviceFromList, null);
            newDevice.CloneTo(deviceFromList);
        }

        /// <summary>
        /// Установить новое состояние виртуального устройства.
        /// </summary>
        /// <param name="oldState">Старое состояние</param>
        /// <param name="newState">Новое состояние</param>
        private void SetVirtualDevice(VirtualDevice oldState, VirtualDevice newState)
        {
            // All old slots are freed before any new slot is marked, so a device kept in the same
            // or another slot ends up in use rather than being freed after it was marked.
            SetNotInUseServedDevice(oldState.ActionDevice);
            SetNotInUseServedDevice(oldState.InputDevice);
            SetNotInUseServedDevice(oldState.OutputDevice);
            SetNotInUseServedDevice(oldState.PaymentDevice);
            SetNotInUseServedDevice(oldState.ReceiptPrinter);
            SetNotInUseServedDevice(oldState.TicketDevice);

            // newState, not the stored entry, becomes the owner copied into each served device.
            SetInUseServedDevice(newState.ActionDevice, newState);
            SetInUseServedDevice(newState.InputDevice, newState);
            SetInUseServedDevice(newState.OutputDevice, newState);
            SetInUseServedDevice(newState.PaymentDevice, newState);
            SetInUseServedDevice(newState.ReceiptPrinter, newState);
            SetInUseServedDevice(newState.TicketDevice, newState);
        }

		#endregion
	}
}
