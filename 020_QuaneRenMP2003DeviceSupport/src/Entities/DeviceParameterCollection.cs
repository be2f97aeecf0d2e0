using System;
using System.Collections.Generic;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DeviceSupport.Entities {
	/// <summary>
	/// Коллекция параметров устройства
	/// </summary>
	[Serializable]
	public class DeviceParameterCollection : IEnumerable<Parameter>, ICloneable {
		/// <summary>
		/// Внутреняя коллекция параметров
		/// </summary>
		private List<Parameter> parameters;

		/// <summary>
		/// Создает экземпляр класса DeviceParameterCollection.
		/// </summary>
		private DeviceParameterCollection() {
			this.parameters = new List<Parameter>();
		}

		///<summary>
		///Создает экземпляр класса DeviceParameterCollection.
		///</summary>
		public DeviceParameterCollection(IEnumerable<Parameter> parameters) {
			// The name passed to the exception is capitalised unlike the parameter.
			if (parameters == null) throw new ArgumentNullException("Parameters");
			this.parameters = new List<Parameter>(parameters);
		}

		public Parameter this[int index] {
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
		public Parameter FindByKey(int key) {
			// Returns the first match when keys repeat, or null when none match.
			foreach (var param in parameters) {
				if (param.Key == key) return param;
			}
			return null;
		}
		
		/// <summary>
		/// Проверяет объект по содержимому
		/// </summary>
		public bool EqualsByContent(DeviceParameterCollection target) {
			if (target == null) throw new ArgumentNullException("target");
			
			// Equal counts are required, then each parameter is matched by key in the target; with
			// repeated keys each always matches the target's first such entry.
			if (target.parameters.Count != this.parameters.Count) return false;

			Parameter result;
			foreach (Parameter parameter in this.parameters) {
				result = target.parameters.Find(
				  delegate(Parameter parameterToCompare) {
					  return parameterToCompare.Key == parameter.Key;
				  }
				);
				if (result == null) return false;
				// Only the value field belonging to the type is compared; a type outside the
				// listed ones counts as equal once the types match.
				if (result.Type != parameter.Type) return false;
				if (result.Type == QuaneRen.Globals.Parameter.ParametrType.Boolean) {
					if (result.BoolVal != parameter.BoolVal) return false;
					continue;
				}
				if (result.Type == QuaneRen.Globals.Parameter.ParametrType.Enumerator) {
					if (result.IntValue != parameter.IntValue) return false;
					continue;
				}
				if (result.Type == QuaneRen.Globals.Parameter.ParametrType.DeviceType) {
					if (result.IntValue != parameter.IntValue) return false;
					continue;
				}
				if( result.Type == QuaneRen.Globals.Parameter.ParametrType.MultiString) {
					if (result.StringValue != parameter.StringValue) return false;
					continue;
				}
				if( result.Type == QuaneRen.Globals.Parameter.ParametrType.String) {
					if (result.StringValue != parameter.StringValue) return false;
					continue;
				}
			}

			return true;
		}

		///<summary>
		///Создает новый объект, который является копией текущего экземпляра.
		///</summary>
		///<returns>
		///Новый объект, который является копией этого экземпляра.
		///</returns>
		public object Clone() {
			DeviceParameterCollection parameterCollection = new DeviceParameterCollection();
			CloneTo(parameterCollection);
			return parameterCollection;
		}

		///<summary>
		///Клонирует в указанный объект
		///</summary>
		///<exception cref="System.ArgumentNullException"><paramref name="target"/> has a null value.</exception>
		public void CloneTo(DeviceParameterCollection target) {
			if (target == null) throw new ArgumentNullException("target");
			if (object.ReferenceEquals(this, target)) return;

			// The target's old contents are dropped and every parameter is cloned, so the two
			// collections share no Parameter instances.
			target.parameters.Clear();
			foreach (Parameter currentParameter in this.parameters) {
				target.parameters.Add((Parameter)currentParameter.Clone());
			}
		}

		#region Реализация интерфейса IEnumerable<Parameter>


		/// <summary>
		/// Получает энумератор для итерации по коллекции
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Member")]
		public IEnumerator<Parameter> GetEnumerator() {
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

		#endregion
	}
}
