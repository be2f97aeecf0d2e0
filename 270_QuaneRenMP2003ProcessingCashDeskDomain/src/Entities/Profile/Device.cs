/*
 * Keeps the saved parameter values of a local-profile device as strings keyed by parameter key,
 * along with the subsystems the device serves, and turns them back into typed driver parameters.
 * GetDeviceParameters overlays the saved values on the driver's parameter list. SetParameters
 * writes values back as strings. Device.Clone and DevicesProfile.Clone copy a whole profile under
 * a new id.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile
{
	/// <summary>
	/// Устройство локального профиля (LOCALDEVICE, LOCALDEVICEPARAM) — устройство кассы 180 — и подсистемы,
	/// которые оно обслуживает (LOCALSUBSYSTEM).
	/// </summary>
	[Serializable]
	public class Device : QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device
	{
		private readonly List<DeviceSubsystems> subsystems = new List<DeviceSubsystems>();

		public Device(int idDevice, DeviceType deviceType, string deviceName, Port devicePort)
			: base(idDevice, deviceType, deviceName, devicePort)
		{
		}

		/// <summary>
		/// Подсистемы устройства.
		/// </summary>
		public List<DeviceSubsystems> Sybsystems
		{
			get { return subsystems; }
		}

		/// <summary>
		/// Параметры драйвера driverParameters (копии) со значениями, сохранёнными для устройства.
		/// </summary>
		public Parameter[] GetDeviceParameters(Parameter[] driverParameters)
		{
			if (driverParameters == null)
			{
				return new Parameter[0];
			}
			Parameter[] result = new Parameter[driverParameters.Length];
			for (int i = 0; i < driverParameters.Length; i++)
			{
				// Each result element comes from Copy() on the driver parameter before any saved
				// value is applied. A key with no saved value keeps what Copy returned.
				result[i] = driverParameters[i].Copy();
				string value;
				if (ParameterValues.TryGetValue(result[i].Key, out value))
				{
					SetValue(result[i], value);
				}
			}
			return result;
		}

		/// <summary>
		/// Запоминает значения параметров parameters.
		/// </summary>
		public void SetParameters(Parameter[] parameters)
		{
			if (parameters == null)
			{
				return;
			}
			foreach (Parameter parameter in parameters)
			{
				// A later entry with the same key overwrites an earlier one. Saved keys that are
				// not in the array keep their values.
				ParameterValues[parameter.Key] = parameter.ToString();
			}
		}

		public Device Clone()
		{
			// The clone gets a new Port built from the same type, number and address. It also gets
			// its own parameter dictionary and its own subsystem list with the same entries.
			Device copy = new Device(IdDevice, DeviceType, DeviceName,
				new Port(DevicePort.Type, DevicePort.Number, DevicePort.IPAddress));
			foreach (KeyValuePair<int, string> value in ParameterValues)
			{
				copy.ParameterValues[value.Key] = value.Value;
			}
			copy.subsystems.AddRange(subsystems);
			return copy;
		}

		private static void SetValue(Parameter parameter, string value)
		{
			switch (parameter.Type)
			{
				case Parameter.ParametrType.Integer:
				case Parameter.ParametrType.Enumerator:
					int i;
					// An unparsable number leaves the value from the copied driver parameter
					// unchanged.
					if (int.TryParse(value, out i))
					{
						parameter.IntValue = i;
					}
					break;
				case Parameter.ParametrType.Boolean:
					// Only "1" or "true" in any case gives true; "0", "yes" or an empty string all
					// give false.
					parameter.BoolVal = value == "1" || string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);
					break;
				default:
					parameter.StringValue = value;
					break;
			}
		}
	}

	/// <summary>
	/// Устройства локального профиля.
	/// </summary>
	[Serializable]
	public class DevicesProfile
	{
		private readonly int profileId;
		private readonly List<Device> devices;

		public DevicesProfile(int profileId, Device[] devices)
		{
			this.profileId = profileId;
			// The array is copied into a new list, and null becomes an empty list.
			this.devices = new List<Device>(devices ?? new Device[0]);
		}

		public int ProfileId
		{
			get { return profileId; }
		}

		public List<Device> Devices
		{
			get { return devices; }
		}

		/// <summary>
		/// Устройства, обслуживающие подсистему subsystem.
		/// </summary>
		public Device[] GetDevices(DeviceSubsystems subsystem)
		{
			return devices.FindAll(delegate(Device d) { return d.Sybsystems.Contains(subsystem); }).ToArray();
		}

		public DevicesProfile Clone(int newProfileId)
		{
			List<Device> copies = new List<Device>();
			foreach (Device device in devices)
			{
				copies.Add(device.Clone());
			}
			return new DevicesProfile(newProfileId, copies.ToArray());
		}
	}
}
