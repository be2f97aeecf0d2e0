/*
 * Defines the device manager's exception, a subtype for a profile device that failed to connect,
 * and InputDeviceInfo, which pairs an input device driver with its Device record from the profile.
 * Both exceptions offer the usual four constructors and forward them unchanged to their base.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.Devices;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;

namespace QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement
{
	/// <summary>
	/// Ошибка менеджера устройств: устройство не открылось, драйвер не найден.
	/// </summary>
	[Serializable]
	public class DeviceManagementException : MPException
	{
		/// <summary>
		/// Needed so a serialized exception can be rebuilt, for example when it crosses an
		/// application domain or remoting boundary.
		/// </summary>
		public DeviceManagementException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) { }
		public DeviceManagementException() : base() { }
		public DeviceManagementException(string message) : base(message) { }
		public DeviceManagementException(string message, Exception innerException) : base(message, innerException) { }
	}

	/// <summary>
	/// Устройство профиля не подключилось.
	/// </summary>
	[Serializable]
	public class DeviceManagementNotConnectException : DeviceManagementException
	{
		public DeviceManagementNotConnectException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) { }
		public DeviceManagementNotConnectException() : base() { }
		public DeviceManagementNotConnectException(string message) : base(message) { }
		public DeviceManagementNotConnectException(string message, Exception innerException) : base(message, innerException) { }
	}

	/// <summary>
	/// Устройство ввода: драйвер и его запись в профиле.
	/// </summary>
	internal class InputDeviceInfo
	{
		private readonly IDeviceMessage driver;
		private readonly Device device;

		/// <summary>
		/// Both references are stored as given, without null checks, and cannot be changed
		/// afterwards.
		/// </summary>
		public InputDeviceInfo(IDeviceMessage driver, Device device)
		{
			this.driver = driver;
			this.device = device;
		}

		public IDeviceMessage Driver
		{
			get { return driver; }
		}

		public Device Device
		{
			get { return device; }
		}
	}
}
