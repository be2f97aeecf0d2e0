using System;
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DeviceSupport.Entities {
	/// <summary>
	/// Устройство
	/// </summary>
	[Serializable]
	public class Device : StoredDevice, ICloneable {
		/// <summary>
		/// Имя устройства
		/// </summary>
		private string friendlyName;

		/// <summary>
		/// Информация о парамертах
		/// </summary>
		private DeviceParameterCollection parameters;

		/// <summary>
		/// Порт, на котором крутится устройство по умолчанию
		/// </summary>
		private Port defaultPort;

		/// <summary>
		/// Массив индесов которые соответствуют типу параметра
		/// </summary>
		private Dictionary<PortType, List<int>> parametersByPortTypes;

		/// <summary>
		/// Null when built from a StoredDevice only, or when a clone was taken of a device whose
		/// driver was not loaded.
		/// </summary>
		private List<PortType> supportedPorts;

		/// <summary>
		/// Была ли загружена в памяти DLL драйвера
		/// </summary>
		private Boolean wasDriverLoaded;

		/// <summary>
		/// Создает экземпляр класса Device, для того, чтобы клонировать device
		/// </summary>
		private Device(Device device)
			: base(device) {
			// Placeholder values from this clone-only constructor; Clone overwrites or nulls them
			// through CloneTo straight after.
			this.friendlyName = String.Empty;
			this.parameters = new DeviceParameterCollection(new Parameter[0]);
			this.defaultPort = new Port();
			this.parametersByPortTypes = new Dictionary<PortType, List<int>>();
			this.wasDriverLoaded = false;
		}

		/// <summary>
		/// Создает экземпляр класса Device.
		/// </summary>
		/// <param name="storedDevice">Данные о сохраненном устройстве</param>
		public Device(StoredDevice storedDevice)
			: base(storedDevice) {
			// Only the stored data is set; friendly name, parameters, ports and index map stay
			// null until a driver-backed constructor is used.
			this.wasDriverLoaded = false;
		}


		/// <summary>
		/// Создает экземпляр класса Device.
		/// </summary>
		/// <param name="storedDevice">Данные о сохраненном устройстве</param>
		public Device(
			StoredDevice storedDevice, string friendlyName, IEnumerable<Parameter> parametersCollection,
			Port defaultPort, Dictionary<PortType, List<Int32>> parametersByPortTypes, IEnumerable<PortType> supportedPorts)
			: base(storedDevice) {
			// Reached only after the base constructor has already read storedDevice, so a null
			// argument fails there first with a different exception.
			if (storedDevice == null) throw new ArgumentNullException("storedDevice");
			if (friendlyName == null) throw new ArgumentNullException("friendlyName");
			if (parametersCollection == null) throw new ArgumentNullException("parametersCollection");
			if (parametersByPortTypes == null) throw new ArgumentNullException("parametersByPortTypes");
			if (supportedPorts == null) throw new ArgumentNullException("supportedPorts");

			this.friendlyName = friendlyName;
			this.parameters = new DeviceParameterCollection(parametersCollection);
			this.defaultPort = defaultPort;
			// Copies the dictionary but not its lists, so index lists are still shared with the
			// caller.
			this.parametersByPortTypes = new Dictionary<PortType, List<int>>(parametersByPortTypes);
			this.supportedPorts = new List<PortType>();
			foreach (var current in supportedPorts) {
				this.supportedPorts.Add(current);
			}

			// Marks that friendly name, parameters and port data are filled; EqualsByContent and
			// CloneTo branch on this flag.
			this.wasDriverLoaded = true;
		}



		/// <summary>
		/// Имя устройства
		/// </summary>
		public string FriendlyName {
			get { return friendlyName; }
		}

		/// <summary>
		/// Информация о парамертах
		/// </summary>
		public DeviceParameterCollection Parameters {
			get { return parameters; }
		}

		/// <summary>
		/// Порт, на котором крутится устройство по умолчанию
		/// </summary>
		public Port DefaultPort {
			get { return defaultPort; }
		}

		/// <summary>
		/// Массив индесов которые соответствуют типу параметра
		/// </summary>
		public Dictionary<PortType, List<Int32>> ParametersByPortTypes {
			get { return parametersByPortTypes; }
		}

		/// <summary>
		/// Поддерживаемые порты
		/// </summary>
		public IEnumerable<PortType> SupportedPorts {
			get { return supportedPorts; }
		}
		
		/// <summary>
		/// Была ли загружена в памяти DLL драйвера
		/// </summary>
		public Boolean WasDriverLoaded {
			get { return wasDriverLoaded; }
		}

		/// <summary>
		/// Проверяет объект по содержимому. Объект не проверяет, является ли driver одинаковыми.
		/// </summary>
		public bool EqualsByContent(Device target) {
			if (target == null) throw new ArgumentNullException("target");
			if (base.EqualsByContent(target) == false) return false;

			// Without a loaded driver the driver-side fields may be null, so only the flag of the
			// other device is compared.
			if (wasDriverLoaded == false || target.wasDriverLoaded == false) {
				return wasDriverLoaded == target.wasDriverLoaded;
			}

			// Checks only that the same port types are present; the index lists under each key are
			// not compared.
			if (parametersByPortTypes.Count != target.parametersByPortTypes.Count) return false;
			List<PortType> targetkeys = new List<PortType>(target.parametersByPortTypes.Keys);
			foreach (PortType currentKey in parametersByPortTypes.Keys) {
				if (targetkeys.Contains(currentKey) == false) return false;
			}

			// defaultPort uses the != operator of Port, whose meaning is not defined here.
			if (
				friendlyName != target.friendlyName ||
				defaultPort != target.defaultPort ||
				wasDriverLoaded != target.wasDriverLoaded
			) return false;
			return parameters.EqualsByContent(target.parameters);
		}

		/// <summary>
		/// Создает новый объект, который является копией текущего экземпляра.
		/// </summary>
		/// <returns>
		/// Новый объект, который является копией этого экземпляра.
		/// </returns>
		public override object Clone() {
			Device device = new Device(this);
			CloneTo(device);
			return device;
		}

		/// <summary>
		/// Клонирует в указанный объект
		/// </summary>
		public void CloneTo(Device device) {
			if (device == null) throw new ArgumentNullException("device");
			if (object.ReferenceEquals(this, device)) return;

			// Stored fields and parameters are copied first; the driver-side fields follow and
			// depend on the loaded flag.
			base.CloneTo(device);
			device.friendlyName = this.friendlyName;
			device.defaultPort = this.defaultPort;
			device.wasDriverLoaded = wasDriverLoaded;
			if (this.wasDriverLoaded) {
				if (device.parametersByPortTypes == null) device.parametersByPortTypes = new Dictionary<PortType, List<Int32>>();
				device.parametersByPortTypes.Clear();
				foreach (var keyType in this.parametersByPortTypes.Keys) {
					List<Int32> newIndexes = new List<int>(this.parametersByPortTypes[keyType]);
					device.parametersByPortTypes.Add(keyType, newIndexes);
				}

				if (device.supportedPorts == null) device.supportedPorts = new List<PortType>();
				device.supportedPorts.Clear();
				foreach (var port in this.supportedPorts) {
					device.supportedPorts.Add(port);
				}

				if (device.parameters == null) device.parameters = new DeviceParameterCollection(new Parameter[0]);
				this.parameters.CloneTo(device.parameters);
			} else {
				// Matches the state of a device built without a driver, so the clone cannot keep
				// stale driver data.
				device.parametersByPortTypes = null;
				device.supportedPorts = null;
				device.parameters = null;
			}
		}
	}
}
