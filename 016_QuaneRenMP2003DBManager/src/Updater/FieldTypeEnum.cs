using System;

namespace QuaneRen.MP2003.Mask
{
	/// <summary>
	/// Тип поля маски (MaskDataset: FrontFields.FieldType, BackFields.FieldType).
	/// </summary>
	public enum FieldTypeEnum
	{
		/// <summary>Строка</summary>
		String = 0,
		/// <summary>Целое</summary>
		SingleInt = 1,
		/// <summary>Число с дробной частью</summary>
		Numeric = 2,
		/// <summary>Дата и время</summary>
		DateTime = 3,
		/// <summary>Логическое</summary>
		Boolean = 4,
		/// <summary>Двоичные данные</summary>
		Binary = 5,
	}
}
