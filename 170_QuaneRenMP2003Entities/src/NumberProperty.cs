/*
 * Serializable numeric property with an ID, an integer value and a name, all fixed by the
 * constructor and read-only afterwards.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Числовое свойство (запись таблицы NUMBERS).
	/// </summary>
	[Serializable]
	public class NumberProperty
	{
		public NumberProperty(int id, int value, string name)
		{
			Id = id;
			Value = value;
			Name = name;
		}

		public int Id { get; private set; }

		public int Value { get; private set; }

		public string Name { get; private set; }
	}
}
