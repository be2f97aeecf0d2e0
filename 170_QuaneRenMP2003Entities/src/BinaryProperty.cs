using System;
using System.Drawing;
using System.IO;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Двоичное свойство (запись таблицы BINARYDATA), например картинка упаковки.
	/// </summary>
	[Serializable]
	public class BinaryProperty
	{
		public BinaryProperty(int id, byte[] value, string name)
		{
			Id = id;
			Value = value;
			Name = name;
		}

		public int Id { get; private set; }

		public byte[] Value { get; private set; }

		public string Name { get; private set; }

		/// <summary>
		/// Значение как картинка; null, если значения нет.
		/// </summary>
		public Image Image
		{
			get
			{
				if (Value == null)
				{
					return null;
				}
				return Image.FromStream(new MemoryStream(Value));
			}
		}
	}
}
