/*
 * An immutable record of an id, a value and a name. All three are set once in the constructor.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Строковое свойство (запись таблицы STRINGS).
	/// </summary>
	[Serializable]
	public class StringProperty
	{
		public StringProperty(int id, string value, string name)
		{
			Id = id;
			Value = value;
			Name = name;
		}

		public int Id { get; private set; }

		public string Value { get; private set; }

		public string Name { get; private set; }
	}
}
