using System;
using System.Collections.Generic;

using QuaneRen.Globals;
using QuaneRen.MP2003.DeviceSupport.Entities;

namespace QuaneRen.MP2003.TSServer.DeviceSupport
{
	/// <summary>
	/// Устройство, доступное для выбора в виртуальном устройстве.
	/// </summary>
	[Serializable]
	public class ServedDevice : Device
	{
		#region Поля

		/// <summary>
		/// Виртуальное устройство, использующее данное устройство.
		/// </summary>
		private VirtualDevice virtualDeviceUsedDevice;

		#endregion

		#region Конструкторы

		/// <summary>
		/// This constructor copies only the base device state. Clone then fills in the owning
		/// virtual device through CloneTo.
		/// </summary>
		private ServedDevice(ServedDevice servedDevice)
			: base((StoredDevice)servedDevice)
		{
		}

		/// <summary>
		/// This is used for drivers that are loaded, so that the name, the parameters and the port
		/// data are carried over along with the stored state.
		/// </summary>
		public ServedDevice(Device device, VirtualDevice virtualDeviceUsedDevice)
			: base((StoredDevice)device, device.FriendlyName, (IEnumerable<Parameter>)device.Parameters,
				device.DefaultPort, device.ParametersByPortTypes, device.SupportedPorts)
		{
			this.virtualDeviceUsedDevice = virtualDeviceUsedDevice;
		}

		/// <summary>
		/// This is used when no driver is loaded, so only the stored device data is available.
		/// </summary>
		public ServedDevice(StoredDevice device, VirtualDevice virtualDeviceUsedDevice)
			: base(device)
		{
			this.virtualDeviceUsedDevice = virtualDeviceUsedDevice;
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Виртуальное устройство, использующее данное устройство.
		/// </summary>
		public VirtualDevice VirtualDeviceUsedDevice
		{
			get
			{
				return virtualDeviceUsedDevice;
			}
		}

		/// <summary>
		/// Используется ли устройство виртуальным устройством.
		/// </summary>
		public bool IsDeviceInUse
		{
			get
			{
				// A device counts as in use exactly when an owning virtual device is attached.
				// When the owner is null, the device is free.
				return virtualDeviceUsedDevice != null;
			}
		}

		/// <summary>
		/// Имя виртуального устройства, использующего данное устройство.
		/// </summary>
		public string VirtualDeviceName
		{
			get
			{
				if (virtualDeviceUsedDevice == null)
				{
					return null;
				}

				return virtualDeviceUsedDevice.Name;
			}
		}

		#endregion

		#region Работа с данными и кодом

		/// <summary>
		/// Создать копию устройства.
		/// </summary>
		public override object Clone()
		{
			ServedDevice result = new ServedDevice(this);
			CloneTo(result);

			return result;
		}

		/// <summary>
		/// Сделать копию.
		/// </summary>
		/// <param name="device">Устройство, в которое выполняется копирование.</param>
		public void CloneTo(ServedDevice device)
		{
			if ((object)device == null)
			{
				throw new ArgumentNullException("device");
			}

			// The owner is deep-copied into an existing or a new VirtualDevice, not shared. A
			// clone therefore holds a separate snapshot of its owner.
			if (virtualDeviceUsedDevice != null)
			{
				if (device.virtualDeviceUsedDevice == null)
				{
					device.virtualDeviceUsedDevice = new VirtualDevice();
				}

				virtualDeviceUsedDevice.CloneTo(device.virtualDeviceUsedDevice);
			}
			else
			{
				// Clearing the target's owner keeps a free source from leaving a stale owner
				// behind on the target.
				device.virtualDeviceUsedDevice = null;
			}

			// The base state is copied last, after the owner has been set.
			base.CloneTo((Device)device);
		}

		#endregion
	}
}
