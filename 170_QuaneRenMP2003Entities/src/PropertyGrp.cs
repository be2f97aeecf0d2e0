/*
 * Serializable property group with a fixed ID. Its constructor creates empty string, number and
 * binary dictionaries, so they are never null unless a caller assigns null through their setters.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Группа свойств: строковые, числовые и двоичные значения по ключам.
	/// </summary>
	[Serializable]
	public class PropertyGrp
	{
		public PropertyGrp(int id)
		{
			Id = id;
			StringProperties = new StringPropertyDictionary();
			NumberProperties = new NumberPropertyDictionary();
			BinaryProperties = new BinaryPropertyDictionary();
		}

		public int Id { get; private set; }

		public string Name { get; set; }

		public StringPropertyDictionary StringProperties { get; set; }

		public NumberPropertyDictionary NumberProperties { get; set; }

		public BinaryPropertyDictionary BinaryProperties { get; set; }
	}
}
