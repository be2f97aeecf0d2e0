/*
 * Turns a discount's value, condition, date and time fields into an editable list of records, and
 * writes the list back as the same four fields. DiscountParser splits each field on ';' and
 * matches the pieces by position, so the i-th piece of every field belongs to the i-th record.
 * Each piece goes to DiscValue.Parse, DiscCondition, DiscDate or DiscTime, and each of these
 * throws DiscountFormatException on text it cannot read. The editor changes records in the
 * DiscountList. The field getters then rebuild the strings from each record's ToDBData or
 * ConditionString. The isBonus flag given to the parser selects the 'B' forms both when reading
 * and when writing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode;

namespace QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling
{
	// Изменяемая модель скидки для редактора (DISC, DISCOFFER и бонусы): записи (значение, условие,
	// дата, время) разбираются из полей таблицы и собираются обратно в тех форматах, которые читает
	// DiscountParser кассы (141): значения "10%", "5.00", "S50.00", "L2", бонусы "B5%", "B10.00";
	// даты "ггггММдд-ггггММдд" или "D135"; время "ЧЧмм-ЧЧмм"; записи разделены ';'.

	/// <summary>Тип значения скидки в редакторе.</summary>
	public enum DiscValueType
	{
		/// <summary>Сумма на чек ("S50.00"; у бонуса — "B10.00").</summary>
		AmountMoney = 0,
		/// <summary>Скидка деньгами с единицы товара ("5.00").</summary>
		DecreasingMoney,
		/// <summary>Наценка суммой на чек (касса не читает).</summary>
		IncreasingAmountMoney,
		/// <summary>Наценка деньгами с единицы (касса не читает).</summary>
		IncreasingMoney,
		/// <summary>Процент ("10%"; у бонуса — "B5%").</summary>
		AmountPercent,
		/// <summary>Процент превышения цены (касса не читает).</summary>
		PriceExceedingPercent,
		/// <summary>Уровень цен ("L2").</summary>
		PriceLevel
	}

	/// <summary>Вид ограничения даты.</summary>
	public enum DiscDateType
	{
		DayRange = 0,
		DaysOfWeek
	}

	/// <summary>Связка новой части условия с уже набранными.</summary>
	public enum LogicalOperators
	{
		And = 0,
		Or
	}

	/// <summary>Ошибка формата поля скидки.</summary>
	public class DiscountFormatException : Exception
	{
		public DiscountFormatException(string message)
			: base(message)
		{
		}
	}

	/// <summary>Тип значения в списке выбора: описание и тип.</summary>
	public class DiscValueTypeInfo
	{
		public DiscValueTypeInfo(DiscValueType discValueType, string description)
		{
			DiscValueType = discValueType;
			Description = description;
		}

		public DiscValueType DiscValueType { get; private set; }
		public string Description { get; private set; }

		public override string ToString()
		{
			return Description;
		}
	}

	/// <summary>Скидка, которую открывает редактор.</summary>
	public interface IDiscount
	{
		string Name { get; set; }

		/// <summary>Типы значений, которые можно выбрать.</summary>
		DiscValueTypeInfo[] ValueTypes { get; }

		/// <summary>Показывать ли признак ручного ввода.</summary>
		bool ShowManualInput { get; }

		/// <summary>Записи скидки.</summary>
		DiscountParser DiscountParser { get; }
	}

	/// <summary>Значение записи.</summary>
	public class DiscValue
	{
		/// <summary>
		/// Both amounts start at zero. The setters run here but leave IsUnlimited false, because a
		/// zero amount never changes it.
		/// </summary>
		public DiscValue(DiscValueType type)
		{
			Type = type;
			MoneyValue = new Money(0);
			PercentValue = new Percent(0);
		}

		/// <summary>
		/// Money and percent are kept in hundredths: 5.00 is stored as 500 and 10.5% as 1050.
		/// Parsing multiplies by 100 and ToDBData divides by 100.
		/// </summary>
		private Money moneyValue;
		private Percent percentValue;

		public DiscValueType Type { get; set; }

		/// <summary>Ручной ввод без предела ("*" вместо числа); ненулевое значение его снимает.</summary>
		public bool IsUnlimited { get; set; }

		public Money MoneyValue
		{
			get { return moneyValue; }
			set
			{
				moneyValue = value;
				// Only a non-zero amount clears the unlimited flag. Assigning zero keeps "*",
				// which is why Parse can set IsUnlimited after the zero amount is stored.
				if (value.Amount != 0)
					IsUnlimited = false;
			}
		}

		public Percent PercentValue
		{
			get { return percentValue; }
			set
			{
				percentValue = value;
				if (value.Amount != 0)
					IsUnlimited = false;
			}
		}

		public int PrcLevel { get; set; }

		/// <summary>
		/// Any '*' in the text marks the value unlimited, except for a price level. For example,
		/// "S*" becomes AmountMoney with amount 0, because Number reads "*" as 0, and IsUnlimited
		/// is then set true.
		/// </summary>
		internal static DiscValue Parse(string text, bool isBonus)
		{
			DiscValue value = ParseValue(text, isBonus);
			value.IsUnlimited = (text ?? string.Empty).Contains("*") && value.Type != DiscValueType.PriceLevel;
			return value;
		}

		private static DiscValue ParseValue(string text, bool isBonus)
		{
			// Case and surrounding spaces are dropped first, so "s50.00" reads like "S50.00".
			string s = (text ?? string.Empty).Trim().ToUpperInvariant();
			// A bonus must start with 'B' and may only be a percent or a per-check amount. "B5%"
			// gives AmountPercent 500, "B10.00" gives AmountMoney 1000, and anything else throws.
			if (isBonus)
			{
				if (!s.StartsWith("B"))
					throw Unsupported(text);
				s = s.Substring(1);
				if (s.EndsWith("%"))
					return ParsePercent(s.Substring(0, s.Length - 1), text);
				DiscValue bonus = new DiscValue(DiscValueType.AmountMoney);
				bonus.MoneyValue = new Money(Number(s, text) * 100);
				return bonus;
			}
			if (s.StartsWith("L"))
			{
				DiscValue level = new DiscValue(DiscValueType.PriceLevel);
				int prcLevel;
				// NumberStyles.None accepts digits only, so a sign or a decimal point after 'L'
				// throws.
				if (!int.TryParse(s.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out prcLevel))
					throw Unsupported(text);
				level.PrcLevel = prcLevel;
				return level;
			}
			if (s.EndsWith("%"))
				return ParsePercent(s.Substring(0, s.Length - 1), text);
			// Without a prefix the text is a per-unit amount ("5.00" gives DecreasingMoney 500). A
			// leading 'S' makes it a per-check amount ("S50.00" gives AmountMoney 5000).
			DiscValue money = new DiscValue(s.StartsWith("S") ? DiscValueType.AmountMoney : DiscValueType.DecreasingMoney);
			money.MoneyValue = new Money(Number(s.StartsWith("S") ? s.Substring(1) : s, text) * 100);
			return money;
		}

		private static DiscValue ParsePercent(string number, string text)
		{
			DiscValue v = new DiscValue(DiscValueType.AmountPercent);
			// The percent is rounded to hundredths, so "10.555%" becomes 1056. No sign is
			// accepted, so the uint cast always gets a non-negative number.
			v.PercentValue = new Percent((uint)Math.Round(Number(number, text) * 100));
			return v;
		}

		/// <summary>
		/// A lone "*" reads as 0. Otherwise a comma counts as a decimal point, so "5,5" gives 5.5,
		/// while "-5" or "1 000" throw.
		/// </summary>
		private static decimal Number(string s, string text)
		{
			if (s.Trim() == "*")
				return 0;
			decimal value;
			if (!decimal.TryParse(s.Replace(',', '.'), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
				throw Unsupported(text);
			return value;
		}

		private static DiscountFormatException Unsupported(string text)
		{
			return new DiscountFormatException(string.Format("Значение скидки \"{0}\" в редакторе не изменяется.", text));
		}

		/// <summary>
		/// Builds both the money and the percent text first, and the switch then picks one. Money
		/// always keeps two decimals and percent drops trailing zeros, so 500 gives "5.00" and 1050
		/// gives "10.5%". An unlimited value writes "*" in place of the number, as in "S*" or
		/// "B*%".
		/// </summary>
		internal string ToDBData(bool isBonus)
		{
			string money = IsUnlimited ? "*" : ((decimal)MoneyValue.Amount / 100).ToString("0.00", CultureInfo.InvariantCulture);
			string percent = (IsUnlimited ? "*" : ((decimal)PercentValue.Amount / 100).ToString("0.##", CultureInfo.InvariantCulture)) + "%";
			switch (Type)
			{
				case DiscValueType.AmountMoney:
					return (isBonus ? "B" : "S") + money;
				case DiscValueType.AmountPercent:
					return (isBonus ? "B" : string.Empty) + percent;
				case DiscValueType.DecreasingMoney:
					// DecreasingMoney and PriceLevel have no bonus form, so for a bonus they fall
					// through to the exception. The increasing and price-exceeding types reach it
					// in every case.
					if (!isBonus)
						return money;
					break;
				case DiscValueType.PriceLevel:
					if (!isBonus)
						return "L" + PrcLevel.ToString(CultureInfo.InvariantCulture);
					break;
			}
			throw new DiscountFormatException(string.Format("Тип значения {0} касса не читает.", Type));
		}
	}

	/// <summary>Ограничение по датам: период или дни недели.</summary>
	public class DiscDate
	{
		/// <summary>
		/// Indexed from Sunday (0) to Saturday (6), matching the properties below. The field text
		/// numbers Monday as 1 and Sunday as 7, and day % 7 maps between the two.
		/// </summary>
		private readonly bool[] days = new bool[7];

		public DiscDate()
		{
			IsEmpty = true;
		}

		internal DiscDate(string text)
			: this()
		{
			// Blank text leaves the date empty. Any other text makes it non-empty before it is
			// checked.
			string s = (text ?? string.Empty).Trim().ToUpperInvariant();
			if (s.Length == 0)
				return;
			IsEmpty = false;
			if (s[0] == 'D')
			{
				Type = DiscDateType.DaysOfWeek;
				foreach (char c in s.Substring(1))
				{
					if (c < '1' || c > '7')
						throw new DiscountFormatException(string.Format("Неверная дата скидки: {0}.", text));
					// For example, "D17" sets days[1] (Monday) and days[0] (Sunday). A repeated
					// digit just sets the same day again.
					days[(c - '0') % 7] = true;
				}
				return;
			}
			Type = DiscDateType.DayRange;
			// Either end may be blank: "-B" leaves BeginPeriod null. A single date with no '-'
			// becomes both begin and end. Pieces after a second '-' are ignored.
			string[] ends = s.Split('-');
			BeginPeriod = ParseDate(ends[0], text);
			EndPeriod = ends.Length > 1 ? ParseDate(ends[1], text) : BeginPeriod;
		}

		private static DateTime? ParseDate(string s, string text)
		{
			s = s.Trim();
			if (s.Length == 0)
				return null;
			DateTime d;
			if (!DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
				throw new DiscountFormatException(string.Format("Неверная дата скидки: {0}.", text));
			return d;
		}

		/// <summary>Без ограничения (прочие поля хранятся, но не пишутся).</summary>
		public bool IsEmpty { get; set; }
		public DiscDateType Type { get; set; }
		public DateTime? BeginPeriod { get; set; }
		public DateTime? EndPeriod { get; set; }

		public bool Sunday { get { return days[0]; } set { days[0] = value; } }
		public bool Monday { get { return days[1]; } set { days[1] = value; } }
		public bool Tuesday { get { return days[2]; } set { days[2] = value; } }
		public bool Wednesday { get { return days[3]; } set { days[3] = value; } }
		public bool Thursday { get { return days[4]; } set { days[4] = value; } }
		public bool Friday { get { return days[5]; } set { days[5] = value; } }
		public bool Saturday { get { return days[6]; } set { days[6] = value; } }

		/// <summary>Поле даты: пусто без ограничения, "D" и дни (1 — понедельник) или период.</summary>
		public string ToDBData()
		{
			if (IsEmpty)
				return string.Empty;
			if (Type == DiscDateType.DaysOfWeek)
			{
				StringBuilder sb = new StringBuilder();
				// Days are always written Monday to Sunday, so "D71" comes back as "D17". If no
				// day is ticked, the field is written empty, which means no limit.
				for (int day = 1; day <= 7; day++)
				{
					if (days[day % 7])
						sb.Append(day);
				}
				return sb.Length == 0 ? string.Empty : "D" + sb;
			}
			// With only one end set, the output is "-B" or "A-". A single date read as "A" is
			// written back as "A-A".
			if (!BeginPeriod.HasValue && !EndPeriod.HasValue)
				return string.Empty;
			return Date(BeginPeriod) + "-" + Date(EndPeriod);
		}

		private static string Date(DateTime? date)
		{
			return date.HasValue ? date.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture) : string.Empty;
		}
	}

	/// <summary>Ограничение по времени суток.</summary>
	public class DiscTime
	{
		public DiscTime()
		{
			IsEmpty = true;
		}

		internal DiscTime(string text)
			: this()
		{
			// Blank text means all day. Otherwise exactly one '-' must split two times:
			// "0900-1800" reads, while "0900" throws. IsEmpty is cleared only after both ends
			// parse.
			string s = (text ?? string.Empty).Trim();
			if (s.Length == 0)
				return;
			string[] ends = s.Split('-');
			if (ends.Length != 2)
				throw new DiscountFormatException(string.Format("Неверное время скидки: {0}.", text));
			BeginTime = ParseTime(ends[0], text);
			EndTime = ParseTime(ends[1], text);
			IsEmpty = false;
		}

		private static TimeSpan ParseTime(string s, string text)
		{
			s = s.Trim();
			DateTime t;
			// Up to four characters are read as HHmm and longer text as HHmmss, so "0930" and
			// "093015" both work.
			if (!DateTime.TryParseExact(s, s.Length > 4 ? "HHmmss" : "HHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
				throw new DiscountFormatException(string.Format("Неверное время скидки: {0}.", text));
			return t.TimeOfDay;
		}

		public bool IsEmpty { get; set; }
		public TimeSpan BeginTime { get; set; }
		public TimeSpan EndTime { get; set; }

		/// <summary>Поле времени: пусто весь день, иначе "ЧЧмм-ЧЧмм" (с секундами, если они есть).</summary>
		public string ToDBData()
		{
			if (IsEmpty)
				return string.Empty;
			return Time(BeginTime) + "-" + Time(EndTime);
		}

		private static string Time(TimeSpan time)
		{
			// Today's date is used only for formatting. Seconds are written only when non-zero, so
			// 09:30:00 gives "0930" and 09:30:15 gives "093015".
			DateTime t = DateTime.Today.Add(time);
			return t.ToString(time.Seconds == 0 ? "HHmm" : "HHmmss", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>Условие записи: дерево узлов условий кассы (141).</summary>
	public class DiscCondition
	{
		/// <summary>
		/// ConditionString reads the text back through this object's ToString.
		/// </summary>
		private ExpessionParser parser;

		public DiscCondition()
			: this(string.Empty)
		{
		}

		internal DiscCondition(string text)
		{
			ConditionString = text;
		}

		/// <summary>Корень дерева; у условия из одной части — сама часть.</summary>
		public ExpressionNode RootNode { get; private set; }

		/// <summary>Текст условия; присвоение разбирает его (ошибка — исключение, условие прежнее).</summary>
		public string ConditionString
		{
			get { return parser.ToString(); }
			set
			{
				// A new root and parser are built first, and the fields change only after the
				// parser constructor returns. If it throws, RootNode and the previous text stay.
				// Null is taken as empty.
				DiscConditionNode root = new DiscConditionNode();
				ExpessionParser newParser = new ExpessionParser(root, value ?? string.Empty);
				RootNode = root;
				parser = newParser;
			}
		}
	}

	/// <summary>Запись скидки.</summary>
	public class DiscInfo
	{
		public DiscInfo(DiscValue value, DiscCondition condition, DiscDate date, DiscTime time)
		{
			Value = value;
			Condition = condition;
			Date = date;
			Time = time;
		}

		public DiscValue Value { get; private set; }
		public DiscCondition Condition { get; private set; }
		public DiscDate Date { get; private set; }
		public DiscTime Time { get; private set; }

		/// <summary>Строка в списке записей: значение и условие.</summary>
		public string Name
		{
			get
			{
				string condition;
				// A failing ToString is caught so that the list can still show the value alone.
				try
				{
					condition = Condition.ConditionString;
				}
				catch (Exception)
				{
					condition = string.Empty;
				}
				// Shows "*" for unlimited, "L" with the level, the percent with '%' for percent
				// types, or the money amount. The condition is added after " : " only when it is
				// not empty.
				string value = Value.IsUnlimited ? "*"
					: Value.Type == DiscValueType.PriceLevel ? "L" + Value.PrcLevel
					: Value.Type == DiscValueType.AmountPercent || Value.Type == DiscValueType.PriceExceedingPercent ? Value.PercentValue + "%"
					: Value.MoneyValue.ToString();
				return condition.Length == 0 ? value : value + " : " + condition;
			}
		}
	}

	/// <summary>Записи скидки по порядку.</summary>
	public class DiscountList : List<DiscInfo>
	{
		/// <summary>Новая запись в конце: значение выбранного типа, без условия и ограничений.</summary>
		public DiscInfo AddNewEmptyDiscInfo(DiscValueType valueType)
		{
			DiscInfo info = new DiscInfo(new DiscValue(valueType), new DiscCondition(), new DiscDate(), new DiscTime());
			Add(info);
			return info;
		}

		public void MoveUp(DiscInfo info)
		{
			// A record not in the list (index -1), or one already first, stays where it is.
			// Otherwise it swaps with the record above.
			int i = IndexOf(info);
			if (i > 0)
			{
				RemoveAt(i);
				Insert(i - 1, info);
			}
		}

		public void MoveDown(DiscInfo info)
		{
			// Does nothing for a record that is absent or already last.
			int i = IndexOf(info);
			if (i >= 0 && i < Count - 1)
			{
				RemoveAt(i);
				Insert(i + 1, info);
			}
		}
	}

	/// <summary>
	/// Записи скидки из полей значения, условия, даты и времени (по записи на ';') и сборка полей
	/// обратно. Бонусы пишут значения с "B".
	/// </summary>
	public class DiscountParser
	{
		private const char Separator = ';';
		/// <summary>
		/// Created once and exposed through DiscountList, so the editor's changes to it are exactly
		/// what the field getters write.
		/// </summary>
		private readonly DiscountList discountList = new DiscountList();
		private readonly bool isBonus;

		public DiscountParser(string valueField, string conditionField, string dateField, string timeField, bool isManualInput, bool isBonus)
		{
			this.isBonus = isBonus;
			IsManualInput = isManualInput;
			// Records follow the value field. A condition, date or time missing at that position
			// counts as empty, and extra pieces in the other fields are ignored.
			string[] values = Split(valueField);
			string[] conditions = Split(conditionField);
			string[] dates = Split(dateField);
			string[] times = Split(timeField);
			for (int i = 0; i < values.Length; i++)
			{
				// A blank value drops the whole position, including its condition, date and time.
				// For example, values "10%;;5.00" give two records that take the first and third
				// pieces of the other fields, and on writing they become the first and second
				// pieces.
				if (values[i].Trim().Length == 0)
					continue;
				discountList.Add(new DiscInfo(DiscValue.Parse(values[i], isBonus),
					new DiscCondition(i < conditions.Length ? conditions[i] : string.Empty),
					new DiscDate(i < dates.Length ? dates[i] : string.Empty),
					new DiscTime(i < times.Length ? times[i] : string.Empty)));
			}
		}

		private static string[] Split(string field)
		{
			// Null reads as empty, which Split turns into one empty piece and therefore no
			// records.
			return (field ?? string.Empty).Split(Separator);
		}

		public bool IsManualInput { get; set; }

		public DiscountList DiscountList
		{
			get { return discountList; }
		}

		public string ValueField
		{
			// Always joins every record, so a value that cannot be written throws
			// DiscountFormatException. An empty list gives an empty string.
			get { return Join(delegate(DiscInfo di) { return di.Value.ToDBData(isBonus); }); }
		}

		public string ConditionField
		{
			get { return JoinOrEmpty(delegate(DiscInfo di) { return di.Condition.ConditionString; }); }
		}

		public string DateField
		{
			get { return JoinOrEmpty(delegate(DiscInfo di) { return di.Date.ToDBData(); }); }
		}

		public string TimeField
		{
			get { return JoinOrEmpty(delegate(DiscInfo di) { return di.Time.ToDBData(); }); }
		}

		private string Join(Converter<DiscInfo, string> field)
		{
			return string.Join(Separator.ToString(), discountList.ConvertAll(field).ToArray());
		}

		// Поле, где ни у одной записи нет ограничения, пишется пустым.
		private string JoinOrEmpty(Converter<DiscInfo, string> field)
		{
			// For example, dates "" and "D1" give ";D1", but two records with no date give ""
			// instead of ";".
			List<string> parts = discountList.ConvertAll(field);
			foreach (string part in parts)
			{
				if (part.Length != 0)
					return string.Join(Separator.ToString(), parts.ToArray());
			}
			return string.Empty;
		}
	}
}
