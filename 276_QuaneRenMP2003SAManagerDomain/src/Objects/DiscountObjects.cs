/*
 * Models three discount record kinds behind one base that implements IDiscount. A row arrives as
 * raw value, condition, date and time strings plus a manual-input flag. The editor works on these
 * through a DiscountParser built lazily from those strings; once it exists, every field getter
 * reads from the parser, so what is written back reflects the edits. The date and time strings are
 * also turned into short display text for the list. Subclasses only choose whether the record is a
 * bonus and which value types it offers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Скидка в списке окна и в редакторе: строка таблицы скидок (наименование, поля значения,
	/// условия, даты, времени, ручной ввод). Записи для редактора разбираются из полей при первом
	/// обращении; поля для записи в базу берутся из разобранных записей, если они были.
	/// </summary>
	[Serializable]
	public abstract class DiscountObject : IDiscount
	{
		/// <summary>
		/// Not serialized, so a deserialized copy has no parser and builds one from the data fields
		/// on first access.
		/// </summary>
		[NonSerialized]
		private DiscountParser discountParser;

		protected DiscountObject()
		{
			Name = string.Empty;
		}

		/// <summary>
		/// Reads the source through its field getters, so edits already made in the source's parser
		/// are carried into this record's raw data; the copy later gets a parser of its own.
		/// </summary>
		protected DiscountObject(DiscountObject source)
		{
			Id = source.Id;
			Name = source.Name;
			IsDeleted = source.IsDeleted;
			ValueData = source.ValueField;
			ConditionData = source.ConditionField;
			DateData = source.DateField;
			TimeData = source.TimeField;
			ManualInputData = source.IsManualInput;
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public bool IsDeleted { get; set; }

		// Поля, прочитанные из базы.
		internal string ValueData { get; set; }
		internal string ConditionData { get; set; }
		internal string DateData { get; set; }
		internal string TimeData { get; set; }
		internal bool ManualInputData { get; set; }

		/// <summary>Бонус: значения пишутся с "B".</summary>
		protected abstract bool IsBonus { get; }

		public abstract DiscValueTypeInfo[] ValueTypes { get; }

		public virtual bool ShowManualInput
		{
			get { return !IsBonus; }
		}

		public DiscountParser DiscountParser
		{
			get
			{
				// Created once per instance; later calls return the same parser, so all editor
				// changes collect in one place.
				if (discountParser == null)
					discountParser = new DiscountParser(ValueData, ConditionData, DateData, TimeData, ManualInputData, IsBonus);
				return discountParser;
			}
		}

		/// <summary>
		/// These read the backing field, not the DiscountParser property, so reading them never
		/// creates the parser. Before the editor has been opened they return the stored data, with
		/// null text given as an empty string.
		/// </summary>
		public string ValueField { get { return discountParser != null ? discountParser.ValueField : ValueData ?? string.Empty; } }
		public string ConditionField { get { return discountParser != null ? discountParser.ConditionField : ConditionData ?? string.Empty; } }
		public string DateField { get { return discountParser != null ? discountParser.DateField : DateData ?? string.Empty; } }
		public string TimeField { get { return discountParser != null ? discountParser.TimeField : TimeData ?? string.Empty; } }
		public bool IsManualInput { get { return discountParser != null ? discountParser.IsManualInput : ManualInputData; } }

		/// <summary>Дни действия записей для списка.</summary>
		public string DateString
		{
			get { return Describe(DateField, DescribeDate); }
		}

		/// <summary>Время действия записей для списка.</summary>
		public string TimeString
		{
			get { return Describe(TimeField, DescribeTime); }
		}

		/// <summary>
		/// Splits on ';', then trims and converts each clause. If every converted clause is empty
		/// the result is empty; otherwise all clauses are joined with "; ", keeping empty ones in
		/// their places.
		/// </summary>
		private static string Describe(string field, Converter<string, string> clause)
		{
			List<string> parts = new List<string>();
			foreach (string part in (field ?? string.Empty).Split(';'))
				parts.Add(clause(part.Trim()));
			bool any = false;
			foreach (string part in parts)
				any |= part.Length != 0;
			return any ? string.Join("; ", parts.ToArray()) : string.Empty;
		}

		private static string DescribeDate(string clause)
		{
			if (clause.Length == 0)
				return string.Empty;
			// A leading D lists weekday digits. 1 to 7 map to Monday to Sunday because 7 % 7 is 0,
			// which is Sunday, so "D167" gives the current culture's short names for Monday,
			// Saturday and Sunday; any other characters are skipped.
			if (clause[0] == 'D' || clause[0] == 'd')
			{
				List<string> days = new List<string>();
				foreach (char c in clause.Substring(1))
				{
					if (c >= '1' && c <= '7')
						days.Add(CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName((DayOfWeek)((c - '0') % 7)));
				}
				return string.Join(",", days.ToArray());
			}
			// Otherwise the clause is a range of yyyyMMdd values. A single value is shown as the
			// same day at both ends, and text that does not parse is shown trimmed, as it is.
			string[] ends = clause.Split('-');
			string begin = DescribeDay(ends[0]);
			string end = ends.Length > 1 ? DescribeDay(ends[1]) : begin;
			return begin + " - " + end;
		}

		private static string DescribeDay(string text)
		{
			DateTime d;
			return DateTime.TryParseExact(text.Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
				? d.ToShortDateString() : text.Trim();
		}

		private static string DescribeTime(string clause)
		{
			if (clause.Length == 0)
				return string.Empty;
			string[] ends = clause.Split('-');
			List<string> times = new List<string>();
			foreach (string end in ends)
			{
				string t = end.Trim();
				// An end with at least four characters is shown as HH:mm from its first four, so
				// "0900-1800" becomes "09:00 - 18:00"; shorter ends are shown unchanged.
				times.Add(t.Length >= 4 ? t.Substring(0, 2) + ":" + t.Substring(2, 2) : t);
			}
			return string.Join(" - ", times.ToArray());
		}

		/// <summary>
		/// These arrays are shared by every instance, and ValueTypes returns them directly, so
		/// changing an element changes it for all records.
		/// </summary>
		protected static readonly DiscValueTypeInfo[] DiscountValueTypes = new DiscValueTypeInfo[]
		{
			new DiscValueTypeInfo(DiscValueType.AmountPercent, "Процент"),
			new DiscValueTypeInfo(DiscValueType.DecreasingMoney, "Сумма с единицы товара"),
			new DiscValueTypeInfo(DiscValueType.AmountMoney, "Сумма на чек"),
			new DiscValueTypeInfo(DiscValueType.PriceLevel, "Уровень цен")
		};

		/// <summary>
		/// Bonuses offer only a percentage or a fixed amount, without the per-item amount or the
		/// price-level choice.
		/// </summary>
		protected static readonly DiscValueTypeInfo[] BonusValueTypes = new DiscValueTypeInfo[]
		{
			new DiscValueTypeInfo(DiscValueType.AmountPercent, "Процент бонусов"),
			new DiscValueTypeInfo(DiscValueType.AmountMoney, "Сумма бонусов")
		};
	}

	/// <summary>Скидка клиента (DISC).</summary>
	[Serializable]
	public class Disc : DiscountObject
	{
		public Disc() { }
		public Disc(Disc source) : base(source) { }
		protected override bool IsBonus { get { return false; } }
		public override DiscValueTypeInfo[] ValueTypes { get { return DiscountValueTypes; } }
	}

	/// <summary>Скидка товара, акция (DISCOFFER).</summary>
	[Serializable]
	public class DiscOffer : DiscountObject
	{
		public DiscOffer() { }
		public DiscOffer(DiscOffer source) : base(source) { }
		protected override bool IsBonus { get { return false; } }
		public override DiscValueTypeInfo[] ValueTypes { get { return DiscountValueTypes; } }
	}

	/// <summary>Бонус клиента (BONUS).</summary>
	[Serializable]
	public class Bonus : DiscountObject
	{
		public Bonus() { }
		public Bonus(Bonus source) : base(source) { }
		/// <summary>
		/// Marking this kind as a bonus also hides manual input through ShowManualInput.
		/// </summary>
		protected override bool IsBonus { get { return true; } }
		public override DiscValueTypeInfo[] ValueTypes { get { return BonusValueTypes; } }
	}
}
