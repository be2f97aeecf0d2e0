#region Using namespaces

using System.Text.RegularExpressions;
using System.Xml.Serialization;

using QuaneRen.Globals.Units;

#endregion

namespace QuaneRen.MP2003.CashDesk.Discount
{
	#region Structs

	/// <summary>
	/// Форматы для хранения даты и времени в строке
	/// </summary>

	public struct DiscountFormats
	{
		/// <summary>
		/// Время включая секунды
		/// </summary>
		public const string Time = "HHmmss";

		/// <summary>
		/// Время, не включая секунды
		/// </summary>
		public const string TimeNotSecond = "HHmm";

		/// <summary>
		/// Дата
		/// </summary>
		public const string Date = "yyyyMMdd";
	}

	#endregion

	#region Enumerations
	namespace DiscParser
	{
		/// <summary>
		/// Значения логических операторов
		/// </summary>
		public enum LogicalOperators { OR = 0, AND }

		/// <summary>
		/// Тип значения условия даты
		/// </summary>
		public enum DiscDateType { Period = 0, DaysOfWeek = 1 }

		/// <summary>
		/// Типы значения
		/// </summary>
		public enum DiscValueType
		{
			/// <summary>
			/// Денежное значение
			/// </summary>
			Money = 0,

			/// <summary>
			/// Значение в процентах
			/// </summary>
			Percent,
			
			/// <summary>
			/// Уровень ценовой категории
			/// </summary>
			PrcLevel,

			/// <summary>
			/// Фиксированная сумма
			/// </summary>
			AbsSumma,
			
			/// <summary>
			/// Разрешенное значение скидки 
			/// </summary>
			SalePermit,

			/// <summary>
			/// Фиксированная цена
			/// </summary>
			Price,

			/// <summary>
			/// Абсолютная сумма начисляемых бонусов
			/// </summary>
			BonusAbsSumma,

			/// <summary>
			/// Процент начисляемых бонусов
			/// </summary>
			BonusPercent
		}
	}
	namespace DiscParser.ConditionNode
	{
		/// <summary>
		/// Типы множеств товарных групп и артикулов
		/// </summary>
		public enum ArticleSetType { Full = 0, Partial }

		/// <summary>
		/// Типы подмножеств товарных групп и артикулов
		/// (соответствующие XML теги)
		/// </summary>
		public enum ArticleSubSetType { Article = 0, Group = 1 }
		
		/// <summary>
		/// Member values are positional: BarcExtData is 0 and DateNow is 1, so adding members in
		/// the middle changes stored numbers.
		/// </summary>
		public enum StringDataConditionTag { BarcExtData = 0, DateNow }
	}
	#endregion
}
