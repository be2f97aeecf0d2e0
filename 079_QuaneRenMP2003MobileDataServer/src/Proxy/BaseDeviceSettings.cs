/*
 * Base for per-device-type settings. It holds the device type, a blocked flag, a status text that
 * starts as the localized ConnectionStoped string, and a name-to-value parameter dictionary.
 * Subclasses supply the display name, the caption and a factory for a DeviceServer. Parameters are
 * written and read by string key through SetDeviceParameter and GetDeviceParameter.
 */
using System;
using System.Net.Sockets;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.IrDADevice;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;
using static QuaneRen.MP2003.MobileDataServer.Devices.IO.Device.DeviceClient;
using System.Collections.Generic;
using QuaneRen.MP2003.MobileDataServer.Consts;

namespace QuaneRen.MP2003.MobileDataServer.Proxy {
	public abstract class BaseDeviceSettings {
		private Devices.IO.Device.DeviceClient.DeviceTypeEnum deviceType;
		private Dictionary<string, string> deviceParameters;
		private bool blocked;
		private string deviceStatus;

		protected BaseDeviceSettings(Devices.IO.Device.DeviceClient.DeviceTypeEnum deviceType) {
			this.deviceType = deviceType;
			this.deviceParameters = new Dictionary<string, string>();
			DeviceStatus = CultureStrings.ConnectionStoped;
		}

		/// <summary>
		/// Exposes the same dictionary instance, so subclasses can change it directly and skip the
		/// null checks of SetDeviceParameter.
		/// </summary>
		protected IDictionary<string, string> DeviceParameters {
			get { return deviceParameters; }
		}

		public Devices.IO.Device.DeviceClient.DeviceTypeEnum DeviceType {
			get { return deviceType; }
			set {
				if (deviceType == value) {
					return;
				}

				deviceType = value;
			}
		}

		public bool IsBlocked {
			get { return blocked; }
			set {
				if (blocked == value) {
					return;
				}

				blocked = value;
			}
		}

		public string DeviceStatus {
			get { return deviceStatus; }
			set {
				// String == compares by value, so assigning equal text does nothing.
				if (deviceStatus == value) {
					return;
				}

				deviceStatus = value;
			}
		}

		public abstract string DeviceTypeName { get; }

		internal string GetDeviceParameter(string parameterName) {
			if (parameterName == null) {
				throw new ArgumentNullException("parameterName");
			}

			// A name that was never set throws rather than returning a default, so callers must
			// set every parameter they later read.
			if (!deviceParameters.ContainsKey(parameterName)) {
				throw new ArgumentOutOfRangeException("parameterName");
			}

			return deviceParameters[parameterName];
		}

		internal void SetDeviceParameter(string parameterName, string parameterValue) {
			if (parameterName == null) {
				throw new ArgumentNullException("parameterName");
			}

			if (parameterValue == null) {
				throw new ArgumentNullException("parameterValue");
			}

			// Adds a new entry or overwrites an existing one, so repeated calls with one name keep
			// only the last value.
			if (!deviceParameters.ContainsKey(parameterName)) {
				deviceParameters.Add(parameterName, parameterValue);
			} else {
				deviceParameters[parameterName] = parameterValue;
			}
		}

		internal abstract DeviceServer CreateDeviceServer();

		public abstract string DeviceCaptionString { get; }
	}
}
