using System;
using System.Collections.Generic;
using QuaneRen.Devices;

namespace QuaneRen.MP2003.DeviceSupport.Entities {
	/// <summary>
	/// Сохраненное в БД устройство
	/// </summary>
	[Serializable]
	public class StoredDevice : ICloneable {
		/// <summary>
		/// Уникальный GUID
		/// </summary>
		private string guid;

		/// <summary>
		/// Описание
		/// </summary>
		private string description;

		/// <summary>
		/// Тип устройства
		/// </summary>
		private DeviceType deviceType;

		/// <summary>
		/// Маска для группы
		/// </summary>
		private int groupMask;

		/// <summary>
		/// Тип порта
		/// </summary>
		private PortType portType;

		/// <summary>
		/// Адрес порта
		/// </summary>
		private string portAddress;

		/// <summary>
		/// Коллекция сохраненных параметров устройства
		/// </summary>
		private StoredParameterCollection storedParameters;

		/// <summary>
		/// ID устройства
		/// </summary>
		private int dbId = -1;

		/// <summary>
		/// Номер порта
		/// </summary>
		private int portNumber = 1;

		/// <summary>
		/// Создает экземпляр класса StoredDevice.
		/// </summary>
		private StoredDevice() {
		}

		/// <summary>
		/// Создает экземпляр класса StoredDevice.
		/// </summary>
		public StoredDevice(StoredDevice device)
			:
			this(
				device.dbId, device.guid, device.description, device.deviceType, device.groupMask,
				device.portType, device.portNumber, device.portAddress, device.storedParameters) {
		}

		/// <summary>
		/// Создает экземпляр класса StoredDevice.
		/// </summary>
		public StoredDevice(
			int dbId, string guid, string description, DeviceType deviceType, int groupMask,
			PortType portType, int portNumber, string portAddress, IEnumerable<StoredParameter> storedParameters) {
			// Guid, description, port address and parameter list must be non-null here, but the
			// public setters below accept null afterwards.
			if (guid == null) throw new ArgumentNullException("guid");
			if (description == null) throw new ArgumentNullException("description");
			if (portAddress == null) throw new ArgumentNullException("portAddress");
			if (storedParameters == null) throw new ArgumentNullException("storedParameters");

			this.dbId = dbId;
			this.guid = guid;
			this.description = description;
			this.deviceType = deviceType;
			this.groupMask = groupMask;
			this.portType = portType;
			this.portNumber = portNumber;
			this.portAddress = portAddress;
			// The parameter collection is rebuilt with this device's dbId, so its own deviceId
			// follows the device even when the source collection was built for another id.
			this.storedParameters = new StoredParameterCollection(dbId, storedParameters);
		}

		/// <summary>
		/// ID устройства
		/// </summary>
		public int DbId {
			get { return dbId; }
		}

		/// <summary>
		/// Уникальный GUID
		/// </summary>
		public string Guid {
			get { return guid; }
			set { guid = value; }
		}

		/// <summary>
		/// Описание
		/// </summary>
		public string Description {
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// Тип устройства
		/// </summary>
		public DeviceType DeviceType {
			get { return deviceType; }
			set { deviceType = value; }
		}

		/// <summary>
		/// Маска для группы
		/// </summary>
		public int GroupMask {
			get { return groupMask; }
			set { groupMask = value; }
		}		

		/// <summary>
		/// Тип порта
		/// </summary>
		public PortType PortType {
			get { return portType; }
			set { portType = value; }
		}

		/// <summary>
		/// Номер порта
		/// </summary>
		public int PortNumber {
			get { return portNumber; }
			set {
				// Port numbers start at 1; the constructor does not apply this check, so a copied
				// device may carry a value below 1.
				if (value < 1) throw new ArgumentOutOfRangeException();
				portNumber = value;
			}
		}

		/// <summary>
		/// Адрес порта
		/// </summary>
		public string PortAddress {
			get { return portAddress; }
			set { portAddress = value; }
		}

		/// <summary>
		/// Коллекция сохраненных параметров устройства
		/// </summary>
		public StoredParameterCollection StoredParameters {
			get { return storedParameters; }
		}

		/// <summary>
		/// Проверяет является ли устройство равейным другому объекту
		/// </summary>
		public override bool Equals(object obj) {
			// Identity is the database id alone: two unsaved devices (dbId -1) are equal whatever
			// their other fields hold.
			StoredDevice device = obj as StoredDevice;
			if (device == null) return false;
			return device.dbId == this.dbId;
		}

		///<summary>
		///Хэш-код объекта
		///</summary>
		public override int GetHashCode() {
			// Kept in step with Equals, which also compares only dbId.
			return dbId.GetHashCode();
		}

		/// <summary>
		/// Поддерживаемые устройством группы типов
		/// </summary>
		public IEnumerable<DeviceGroupType> SupportedTypes {
			// Decoded fresh from groupMask on each access, so changing GroupMask changes the
			// result at once.
			get { return DeviceGroupHelper.GetSupportedTypes(groupMask); }
		}
		
		/// <summary>
		/// Проверка, является ли тип устройства поддерживаемым 
		/// </summary>
		public bool IsGroupTypeSupported(DeviceGroupType type) {
			foreach (var groupType in SupportedTypes) {
				if (groupType == type) return true;
			}
			return false;
		}

		/// <summary>
		/// Проверяет объект по содержимому
		/// </summary>
		public bool EqualsByContent(StoredDevice target) {
			if (target == null) throw new ArgumentNullException("target");
			// Compares scalar fields first and checks the parameter lists only when these all
			// match.
			Boolean equals =
				target.dbId == dbId &&
				target.guid == guid &&
				target.description == description &&
				target.deviceType == deviceType &&
				target.groupMask == groupMask &&
				target.portType == portType &&
				target.portNumber == portNumber &&
				target.portAddress == portAddress;
			if (equals == false) return false;
			return storedParameters.EqualsByContent(target.storedParameters);
		}

		///<summary>
		///Создает новый объект, который является копией текущего экземпляра.
		///</summary>
		///<returns>
		///Новый объект, который является копией этого экземпляра.
		///</returns>
		public virtual object Clone() {
			// Starts from the private constructor, whose parameter collection is null; CloneTo
			// creates it before copying into it.
			StoredDevice device = new StoredDevice();
			CloneTo(device);
			return device;
		}

		///<summary>
		///Клонирует в указанный объект
		///</summary>
		public void CloneTo(StoredDevice target) {
			if (target == null) throw new ArgumentNullException("target");
			// Copying onto itself would clear its own parameter list inside the collection's
			// CloneTo, so it returns early.
			if (object.ReferenceEquals(this, target)) return;

			target.dbId = dbId;
			target.guid = guid;
			target.description = description;
			target.deviceType = deviceType;
			target.groupMask = groupMask;
			target.portType = portType;
			target.portNumber = portNumber;
			target.portAddress = portAddress;
			// Parameters are deep-copied into the target's collection, so the clone shares no
			// StoredParameter instances with this device.
			if (target.storedParameters == null) target.storedParameters = new StoredParameterCollection(dbId, new StoredParameter[0]);
			this.storedParameters.CloneTo(target.storedParameters);
		}
	}
}
