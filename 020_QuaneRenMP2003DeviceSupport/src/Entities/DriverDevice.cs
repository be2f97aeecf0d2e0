using System;
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DeviceSupport.Entities {
	/// <summary>
	/// Сущность драйвер-устройства. Используется из UI.
	/// </summary>
	[Serializable]
	public class DriverDevice:ICloneable {
		/// <summary>
		/// Уникальный GUID, по которому добавляется эта библиотека в ОС
		/// </summary>
		private string guid;

		/// <summary>
		/// Название, которое отображается в списке
		/// </summary>
		private string friendlyName;

		/// <summary>
		/// Тип устройства, к которому относится этот драйвер
		/// </summary>
		private DeviceType deviceType;

		/// <summary>
		/// Какие группы типов поддерживает драйвер - нужно для поддержки полиморфизма
		/// </summary>
		private IEnumerable<DeviceGroupType> supportedGroupTypes;

		/// <summary>
		/// Конструктор для клонирования
		/// </summary>
		private DriverDevice() { }

		/// <summary>
		/// Создает инициализированный экземпляр класса DriverDevice.
		/// </summary>
		public DriverDevice(string guid, string friendlyName, DeviceType deviceType, IEnumerable<DeviceGroupType> supportedGroupTypes) {
			// Only the arguments are checked; the supported types sequence is kept by reference
			// and enumerated later, not copied.
			if (guid == null) throw new ArgumentNullException("guid");
			if (friendlyName == null) throw new ArgumentNullException("friendlyName");
			if (supportedGroupTypes == null) throw new ArgumentNullException("supportedGroupTypes");

			this.guid = guid;
			this.friendlyName = friendlyName;
			this.deviceType = deviceType;
			this.supportedGroupTypes = supportedGroupTypes;
		}

		/// <summary>
		/// Уникальный GUID, по которому добавляется эта библиотека в ОС
		/// </summary>
		public string Guid {
			get { return guid; }
		}

		/// <summary>
		/// Название, которое отображается в списке
		/// </summary>
		public string FriendlyName {
			get { return friendlyName; }
		}

		/// <summary>
		/// Тип устройства, к которому относится этот драйвер
		/// </summary>
		public DeviceType DeviceType {
			get { return deviceType; }
		}

		/// <summary>
		/// Какие группы типов поддерживает драйвер - нужно для поддержки полиморфизма
		/// </summary>
		public IEnumerable<DeviceGroupType> SupportedGroupTypes {
			get { return supportedGroupTypes; }
		}
	
		/// <summary>
		/// Поддерживается ли текущим драйвером указанная группа типов
		/// </summary>
		public Boolean IsGroupTypeSupported(DeviceGroupType groupType) {
			// Enumerates the stored sequence each call, so a lazy source is evaluated again every
			// time.
			foreach (var current in supportedGroupTypes) {
				if (current == groupType) return true;
			}
			return false;
		}

		/// <summary>
		/// Проверяет по имени, GUID и типу устройства
		/// </summary>
		public override bool Equals(object obj) {
			if (obj == null) return false;
			DriverDevice dd = obj as DriverDevice;
			if (dd == null) return false;
			// supportedGroupTypes is not part of equality.
			return dd.friendlyName == this.friendlyName && dd.guid == this.guid && dd.deviceType == this.deviceType;
		}

		///<summary>
		///Хэш-код объекта
		///</summary>
		public override int GetHashCode() {
			// Combining hashes with OR sets more bits as fields are added, so many drivers may
			// share a hash; equal objects still get equal hashes.
			return friendlyName.GetHashCode() | guid.GetHashCode() | deviceType.GetHashCode();
		}

		/// <summary>
		/// Клонирует в указанный объект
		/// </summary>
		public void CloneTo(DriverDevice target) {
			if (target == null) throw new ArgumentNullException("target");
			if (object.ReferenceEquals(this, target)) return;

			target.guid = this.guid;
			target.friendlyName = this.friendlyName;
			target.deviceType = this.deviceType;
			// The group type sequence is shared between source and copy, not duplicated.
			target.supportedGroupTypes = this.supportedGroupTypes;
		}

		///<summary>
		///Создает новый объект, который является копией текущего экземпляра.
		///</summary>
		///<returns>
		///Новый объект, который является копией этого экземпляра.
		///</returns>
		public object Clone() {
			DriverDevice device = new DriverDevice();
			CloneTo(device);
			return device;
		}
	}
}
