using System;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DeviceSupport.Entities {
	///<summary>
	///Сохраненный параметр устройства
	///</summary>
	[Serializable]
	public sealed class StoredParameter : ICloneable {
		/// <summary>
		/// ID устройства
		/// </summary>
		private int deviceId = -1;

		/// <summary>
		/// ID параметра
		/// </summary>
		private int key = -1;

		/// <summary>
		/// Значение
		/// </summary>
		private String value;

		/// <summary>
		/// Создает пустой экземпляр класса StoredParameter.
		/// </summary>
		private StoredParameter() { }

		/// <summary>
		/// Создает экземпляр класса StoredParameter.
		/// </summary>
		/// <param name="deviceId">ID устройства</param>
		/// <param name="key">ID параметр</param>
		/// <param name="value">Значение параметра</param>
		public StoredParameter(Int32 deviceId, Int32 key, String value) {
			// Only the value is checked; deviceId and key are taken as given, and the defaults of
			// -1 apply only to the private clone constructor.
			if (value == null) throw new ArgumentNullException("value");

			this.deviceId = deviceId;
			this.key = key;
			this.value = value;
		}

		/// <summary>
		/// ID устройства;
		/// </summary>
		public Int32 DeviceId {
			get { return deviceId; }
		}

		/// <summary>
		/// ID параметра
		/// </summary>
		public Int32 Key {
			get { return key; }
		}

		/// <summary>
		/// Значение
		/// </summary>
		public String Value {
			get { return this.value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Проверяет, является ли параметр, этим параметром
		/// </summary>
		public override bool Equals(object obj) {
			StoredParameter param = obj as StoredParameter;
			if (param == null) return false;
			// Identity is device id plus key; the value is not part of it, which lets a collection
			// find the entry for a key whatever its value.
			return param.deviceId == this.deviceId && param.key == this.key;
		}

		///<summary>
		///Хэш-код объекта
		///</summary>
		public override int GetHashCode() {
			// OR-combined, so pairs such as (1,2) and (3,0) or (2,1) all hash to 3; Equals still
			// tells them apart.
			return deviceId.GetHashCode() | key.GetHashCode();
		}

		/// <summary>
		/// Проверяет объект по содержимому
		/// </summary>
		public bool EqualsByContent(StoredParameter target) {
			if (target == null) throw new ArgumentNullException("target");
			// Identity plus value; the string comparison is ordinal.
			return target.deviceId == this.deviceId && target.key == this.key && target.value == this.value;
		}

		///<summary>
		///Создает новый объект, который является копией текущего экземпляра.
		///</summary>
		///<returns>
		///Новый объект, который является копией этого экземпляра.
		///</returns>
		public object Clone() {
			StoredParameter parameter = new StoredParameter();
			CloneTo(parameter);
			return parameter;
		}

		///<summary>
		///Клонирует в указанный объект
		///</summary>
		///<exception cref="System.ArgumentNullException"><paramref name="target"/> has a null value.</exception>
		public void CloneTo(StoredParameter target) {
			if (target == null) throw new ArgumentNullException("target");
			if (object.ReferenceEquals(this, target)) return;

			target.deviceId = this.deviceId;
			target.key = this.key;
			target.value = this.value;
		}

	}
}
