/*
 * Describes one tariffication device in the profile: its number, the driver chosen by name, the
 * user's name for it, its port, the driver parameters and the channels that bind driver channel
 * names to places. Setting DeviceName resolves a driver instance through TRProfile. Channels are
 * watched through their ChannelNameChanging event so names stay unique within one device.
 */
using System;
using System.Collections.Generic;

using QuaneRen.Devices;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	/// <summary>
	/// Устройство тарификации профиля: драйвер (по имени), порт, параметры драйвера и каналы мест.
	/// </summary>
	public class TRDevice
	{
		private readonly int deviceId;
		private string deviceName = String.Empty;
		private string deviceUserName = String.Empty;
		private Port devicePort = new Port();
		private Parameter[] deviceParameters = new Parameter[0];
		private ITarifficationDevice device;
		private readonly List<TRChannel> channels = new List<TRChannel>();

		public TRDevice(int deviceId)
		{
			this.deviceId = deviceId;
		}

		/// <summary>Номер устройства в профиле; по нему сессия находит свой канал.</summary>
		public int DeviceId
		{
			get { return deviceId; }
		}

		/// <summary>Имя драйвера (IDevice.DeviceName); драйвер с этим именем должен быть среди найденных.</summary>
		public string DeviceName
		{
			get { return deviceName; }
			set
			{
				// The driver is resolved before anything is stored, so an unknown name throws
				// DeviceException and leaves the old name and instance in place.
				ITarifficationDevice driver = TRProfile.CreateDriver(value);
				if (driver == null)
					throw new DeviceException(String.Format(CultureStrings.TRDriverNotPresent, value));
				deviceName = value;
				device = driver;
			}
		}

		public string DeviceUserName
		{
			get { return deviceUserName; }
			// Null is stored as an empty string, as with the port and parameters below, so readers
			// never get null.
			set { deviceUserName = value == null ? String.Empty : value; }
		}

		public Port DevicePort
		{
			get { return devicePort; }
			set { devicePort = value == null ? new Port() : value; }
		}

		public Parameter[] DeviceParameters
		{
			get { return deviceParameters; }
			set { deviceParameters = value == null ? new Parameter[0] : value; }
		}

		/// <summary>Экземпляр драйвера; null, пока драйвер не выбран.</summary>
		public ITarifficationDevice Device
		{
			get
			{
				// device is assigned only together with deviceName, so Device stays null until
				// DeviceName has been set once.
				if (device == null && deviceName.Length > 0)
					DeviceName = deviceName;
				return device;
			}
		}

		public TRChannel[] Channels
		{
			// Returning a copy means callers can change the list only through AddChannel and
			// RemoveChannel.
			get { return channels.ToArray(); }
		}

		public void AddChannel(TRChannel channel)
		{
			// Adding the same instance again does nothing, which also keeps the event from being
			// subscribed twice.
			if (channels.Contains(channel))
				return;
			// Names are compared ordinally and case-sensitively, so "a" and "A" can coexist on one
			// device.
			foreach (TRChannel other in channels)
				if (other.ChannelName == channel.ChannelName)
					throw new QuaneRen.MP2003.Globals.MPOnlineException(String.Format(CultureStrings.СhannelNameAlreadyPresents, channel.ChannelName));
			channels.Add(channel);
			channel.ChannelNameChanging += OnChannelNameChanging;
		}

		public void RemoveChannel(TRChannel channel)
		{
			if (channels.Remove(channel))
				channel.ChannelNameChanging -= OnChannelNameChanging;
		}

		/// <summary>Имя, занятое другим каналом устройства, не даётся.</summary>
		private void OnChannelNameChanging(object sender, ChannelNameChangingEventArgs e)
		{
			// For example, with channels "1" and "2", renaming "2" to "1" sets Cancel. Renaming
			// "1" to "1" does not, because e.DeviceChannel itself is skipped.
			foreach (TRChannel other in channels)
				if (other != e.DeviceChannel && other.ChannelName == e.ChannelName)
					e.Cancel = true;
		}
	}
}
