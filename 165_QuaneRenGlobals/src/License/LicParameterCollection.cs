using System;
using System.Collections.Generic;

namespace QuaneRen.Globals.License
{
	/// <summary>
	/// Параметры лицензии провайдера (целые значения по ключу параметра провайдера,
	/// например DataServerLicProvider.ParamKey).
	/// </summary>
	public sealed class LicParameterCollection
	{
		private readonly List<Parameter> parameters = new List<Parameter>();

		internal LicParameterCollection()
		{
		}

		/// <summary>Добавляет целый параметр; значение ключа должно быть уникальным.</summary>
		internal void Add(int key, int value)
		{
			if (Exists(key))
				throw new ArgumentException("Duplicate licence parameter key " + key, "key");
			parameters.Add(new Parameter(key, value, Int32.MinValue, Int32.MaxValue, String.Empty, false));
		}

		/// <summary>Есть ли параметр с ключом key.</summary>
		public bool Exists(int key)
		{
			return Find(key) != null;
		}

		/// <summary>Параметр с ключом key; исключение, если его нет (проверяйте Exists).</summary>
		public Parameter GetByKey(int key)
		{
			Parameter parameter = Find(key);
			if (parameter == null)
				throw new KeyNotFoundException("Licence parameter " + key + " not found");
			return parameter;
		}

		private Parameter Find(int key)
		{
			foreach (Parameter parameter in parameters)
			{
				if (parameter.Key == key)
					return parameter;
			}
			return null;
		}
	}
}
