using System;
using System.Collections.Generic;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DeviceSupport.Entities {
	/// <summary>
	/// Коллекция сохраняемых параметров
	/// </summary>
	[Serializable]
	public sealed class StoredParameterCollection : IEnumerable<StoredParameter>, ICloneable {
		/// <summary>
		/// ID устройства		
		/// </summary>
		private int deviceId;

		/// <summary>
		/// Внутреняя коллекция параметров
		/// </summary>
		private List<StoredParameter> parameters;

		/// <summary>
		/// Создает экземпляр класса StoredParameterCollection.
		/// </summary>
		private StoredParameterCollection() {
			this.parameters = new List<StoredParameter>();
		}

		///<summary>
		///Создает экземпляр класса StoredParameterCollection.
		///</summary>
		public StoredParameterCollection(int deviceId, IEnumerable<StoredParameter> storedParameters) {			
			// The list is copied, but the parameter objects and their own deviceId values are not
			// adjusted to this collection's device id.
			if (storedParameters == null) throw new ArgumentNullException("storedParameters");           
			this.deviceId = deviceId;
			this.parameters = new List<StoredParameter>(storedParameters);
		}

		public StoredParameter this[int index] {
			get { return parameters[index]; }
		}

		/// <summary>
		/// Возвращает количество
		/// </summary>
		public int Count {
			get { return parameters.Count; }
		}

		/// <summary>
		/// Ишет параметр по ID
		/// </summary>
		public StoredParameter FindByKey(int key) {
			// First entry with the key wins; null when there is none.
			foreach (var param in parameters) {
				if (param.Key == key) return param;
			}
			return null;
		}
		
		/// <summary>
		/// Получает энумератор для итерации по коллекции
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Member")]
		public IEnumerator<StoredParameter> GetEnumerator() {
			return parameters.GetEnumerator();
		}

		///<summary>
		///Returns an enumerator that iterates through a collection.
		///</summary>
		///
		///<returns>
		///An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
		///</returns>
		///<filterpriority>2</filterpriority>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return parameters.GetEnumerator();
		}

		///<summary>
		///Создает новый объект, который является копией текущего экземпляра.
		///</summary>
		///<returns>
		///Новый объект, который является копией этого экземпляра.
		///</returns>
		public object Clone() {
			StoredParameterCollection parameterCollection = new StoredParameterCollection();
			CloneTo(parameterCollection);
			return parameterCollection;
		}

		///<summary>
		///Клонирует в указанный объект
		///</summary>
		///<exception cref="System.ArgumentNullException"><paramref name="target"/> has a null value.</exception>
		public void CloneTo(StoredParameterCollection target) {
			if (target == null) throw new ArgumentNullException("target");
			if (object.ReferenceEquals(this, target)) return;

			// Device id is copied along with deep clones of the parameters, so editing a clone's
			// values never touches the source.
			target.deviceId = this.deviceId;
			target.parameters.Clear();
			foreach (StoredParameter currentParameter in this.parameters) {
				target.parameters.Add((StoredParameter)currentParameter.Clone());
			}
		}

		/// <summary>
		/// Проверяет объект по содержимому
		/// </summary>
		public bool EqualsByContent(StoredParameterCollection target) {
			if (target == null) throw new ArgumentNullException("target");
			// Collections of different devices never count as equal, even with identical parameter
			// lists.
			if (deviceId != target.deviceId) return false;
			if (target.parameters.Count != parameters.Count) return false;
			Int32 index;
			foreach (StoredParameter parameter in parameters) {
				// IndexOf uses StoredParameter.Equals (device id and key), then the value is
				// compared separately.
				index = target.parameters.IndexOf(parameter);
				if (index < 0) return false;
				if (parameter.EqualsByContent(target.parameters[index]) == false) return false;
			}
			return true;
		}
	}
}
