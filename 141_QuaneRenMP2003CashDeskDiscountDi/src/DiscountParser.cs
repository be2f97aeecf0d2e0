/*
 * Turns the text fields of a discount record into a list of parsed entries. DiscountParser splits
 * each field on ';' and pairs the pieces by position, making one DiscInfo per non-blank value.
 * Each DiscInfo holds a DiscValue read from a short prefix/suffix syntax, a DiscCondition whose
 * text goes to ExpessionParser with a DiscConditionNode root, a DiscTime range and a DiscDate that
 * is either a period or a set of weekdays. Malformed amounts, dates and times raise
 * MPDiscountException while the parser is being built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser
{
	/// <summary>
	/// Узел дерева условия скидки: объект условия или вложенная (в скобках) цепочка, следующий узел
	/// цепочки и логический оператор к нему.
	/// </summary>
	public abstract class ExpressionNode
	{
		public ExpressionNode ChildNode { get; set; }
		public ExpressionNode ParentNode { get; set; }
		public ExpressionNode NextNode { get; set; }
		public ExpressionNode PreviousNode { get; set; }
		public ExpressionObject ExpressionObject { get; set; }
		public LogicalOperators LogicalOperator { get; set; }

		/// <summary>
		/// Subclasses create nodes of their own type; DiscCondition hands a DiscConditionNode to
		/// ExpessionParser as the root.
		/// </summary>
		public abstract ExpressionNode CreateChildNode();
		public abstract ExpressionNode CreateNextNode();
		public abstract void CreateExpressionObject(string expression);
	}

	/// <summary>
	/// Поля строки DISC (или бонуса, разрешения продажи) текстом.
	/// </summary>
	public class DiscountDBData
	{
		public bool IsManualInput { get; set; }
		/// <summary>
		/// Value, Condition, Time and Date are each ';'-separated lists whose items are matched by
		/// position.
		/// </summary>
		public string Value { get; set; }
		public string Condition { get; set; }
		public string Time { get; set; }
		public string Date { get; set; }
	}

	/// <summary>
	/// Значение скидки. Текст: "10%" - процент, "5.00" - деньги с единицы, "=90.00" - конечная цена,
	/// "S50.00" - абсолютная сумма на чек, "L2" - уровень цен, "P" - разрешение продажи, "B5%"/"B10.00" -
	/// бонус процентом или суммой; "*" вместо числа - ручной ввод без предела.
	/// </summary>
	public class DiscValue
	{
		public DiscValue(Money money, DiscValueType type)
		{
			MoneyValue = money;
			Type = type;
		}

		public DiscValue(Percent percent)
		{
			PercentValue = percent;
			Type = DiscValueType.Percent;
		}

		public DiscValue(int prcLevel)
		{
			PrcLevel = prcLevel;
			Type = DiscValueType.PrcLevel;
		}

		/// <summary>
		/// Used only by Parse, which sets Type and the matching value property itself.
		/// </summary>
		private DiscValue()
		{
		}

		public DiscValueType Type { get; set; }
		public Money MoneyValue { get; set; }
		public Percent PercentValue { get; set; }
		public int PrcLevel { get; set; }
		/// <summary>
		/// Set only by Parse when the number is "*"; the numeric property then keeps its default.
		/// </summary>
		public bool IsUnlimited { get; private set; }
		public bool IsArticleSet { get; set; }
		public Quantity ArticleSetQuantity { get; set; }

		/// <summary>
		/// True for every type except the two bonus types and the sale permit.
		/// </summary>
		public bool IsReceiptDiscountValue
		{
			get { return Type == DiscValueType.Money || Type == DiscValueType.Percent || Type == DiscValueType.PrcLevel || Type == DiscValueType.AbsSumma || Type == DiscValueType.Price; }
		}

		public bool IsReceiptBonusValue
		{
			get { return Type == DiscValueType.BonusAbsSumma || Type == DiscValueType.BonusPercent; }
		}

		public bool IsClosedLoopBonusValue
		{
			get { return IsReceiptBonusValue; }
		}

		public bool IsSalePermitValue
		{
			get { return Type == DiscValueType.SalePermit; }
		}

		/// <summary>Копия значения: отметки набора ставятся на неё, а не на значение разобранного правила.</summary>
		public DiscValue Clone()
		{
			return (DiscValue)MemberwiseClone();
		}

		public static DiscValue Parse(string text)
		{
			// Null and blank text are both rejected; upper-casing makes "b5%" and "B5%" equal.
			string s = (text ?? string.Empty).Trim().ToUpperInvariant();
			if (s.Length == 0)
				throw new MPDiscountException(CultureStrings.MoneyValueCorrupt);
			DiscValue v = new DiscValue();
			if (s == "P")
			{
				v.Type = DiscValueType.SalePermit;
				return v;
			}
			// The bonus prefix is removed before the other checks, so "B10%" is handled by the
			// percent branch below.
			bool bonus = s[0] == 'B';
			if (bonus)
				s = s.Substring(1);
			if (s.StartsWith("L"))
			{
				v.Type = DiscValueType.PrcLevel;
				s = s.Substring(1);
				if (s == "*")
					v.IsUnlimited = true;
				else
					v.PrcLevel = int.Parse(s, CultureInfo.InvariantCulture);
				return v;
			}
			if (s.EndsWith("%"))
			{
				v.Type = bonus ? DiscValueType.BonusPercent : DiscValueType.Percent;
				s = s.Substring(0, s.Length - 1);
				if (s == "*")
					v.IsUnlimited = true;
				else
					v.PercentValue = new Percent((uint)Math.Round(ParseNumber(s) * 100));
				return v;
			}
			// The bonus flag is checked first, so a bonus amount is always BonusAbsSumma whatever
			// follows the "B".
			if (bonus)
				v.Type = DiscValueType.BonusAbsSumma;
			else if (s.StartsWith("="))
				v.Type = DiscValueType.Price;
			else if (s.StartsWith("S"))
				v.Type = DiscValueType.AbsSumma;
			else
				v.Type = DiscValueType.Money;
			// The "=" or "S" marker is dropped for bonus amounts too, so "BS5.00" reads as a bonus
			// of 500.
			if (s.StartsWith("=") || s.StartsWith("S"))
				s = s.Substring(1);
			if (s == "*")
				v.IsUnlimited = true;
			else
				v.MoneyValue = new Money(ParseNumber(s) * 100);
			return v;
		}

		private static decimal ParseNumber(string s)
		{
			decimal value;
			// A comma is accepted as the decimal point, so "12,5" reads as 12.5; negative numbers
			// are rejected.
			if (!decimal.TryParse(s.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out value) || value < 0)
				throw new MPDiscountException(CultureStrings.MoneyValueCorrupt);
			return value;
		}
	}

	/// <summary>
	/// Дата скидки: период "ггггММдд-ггггММдд" (любой конец может быть пуст) или дни недели "D135" (1 - понедельник).
	/// </summary>
	public class DiscDate
	{
		/// <summary>
		/// Filled only for the weekday form.
		/// </summary>
		private readonly List<DayOfWeek> days = new List<DayOfWeek>();

		public DiscDate()
		{
		}

		public DiscDate(string text)
		{
			string s = (text ?? string.Empty).Trim().ToUpperInvariant();
			if (s.Length == 0)
				return;
			if (s[0] == 'D')
			{
				Type = DiscDateType.DaysOfWeek;
				foreach (char c in s.Substring(1))
				{
					if (c < '1' || c > '7')
						throw new MPDiscountException(DiscountStrings.GetString("mesIncorrectDateOrTimeDiscountFormat"));
					// DayOfWeek counts Sunday as 0, so "7" maps to 7 % 7 = 0 (Sunday) and "1" to
					// Monday; "D135" gives Monday, Wednesday and Friday.
					days.Add((DayOfWeek)((c - '0') % 7));
				}
				return;
			}
			Type = DiscDateType.Period;
			string[] ends = s.Split('-');
			BeginPeriod = ParseDate(ends[0]);
			// Without '-' the single date is both ends, i.e. one day; an empty side gives an open
			// end, and parts after a second '-' are ignored.
			EndPeriod = ends.Length > 1 ? ParseDate(ends[1]) : BeginPeriod;
		}

		private static DateTime? ParseDate(string s)
		{
			s = s.Trim();
			if (s.Length == 0)
				return null;
			DateTime d;
			if (!DateTime.TryParseExact(s, DiscountFormats.Date, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
				throw new MPDiscountException(DiscountStrings.GetString("mesIncorrectDateOrTimeDiscountFormat"));
			return d;
		}

		public bool IsEmpty
		{
			get { return Type == DiscDateType.Period ? !BeginPeriod.HasValue && !EndPeriod.HasValue : days.Count == 0; }
		}

		public DiscDateType Type { get; private set; }
		public DateTime? BeginPeriod { get; private set; }
		public DateTime? EndPeriod { get; private set; }

		/// <summary>
		/// Only the weekday form fills the list, so a period date always answers false.
		/// </summary>
		public bool CheckDayOfWeek(DayOfWeek day)
		{
			return days.Contains(day);
		}
	}

	/// <summary>
	/// Время скидки: "ЧЧмм-ЧЧмм" (или с секундами); пусто - весь день.
	/// </summary>
	public class DiscTime
	{
		public DiscTime()
		{
		}

		public DiscTime(string text)
		{
			string s = (text ?? string.Empty).Trim();
			if (s.Length == 0)
				return;
			string[] ends = s.Split('-');
			// Both ends are required: "0900" alone throws, while "0900-1800" is accepted.
			if (ends.Length != 2)
				throw new MPDiscountException(DiscountStrings.GetString("mesIncorrectDateOrTimeDiscountFormat"));
			BeginTime = ParseTime(ends[0]);
			EndTime = ParseTime(ends[1]);
			IsEmpty = false;
		}

		private static TimeSpan ParseTime(string s)
		{
			s = s.Trim();
			DateTime t;
			// Text longer than four characters is read with the seconds format; only the time of
			// day is kept.
			if (!DateTime.TryParseExact(s, s.Length > 4 ? DiscountFormats.Time : DiscountFormats.TimeNotSecond, CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
				throw new MPDiscountException(DiscountStrings.GetString("mesIncorrectDateOrTimeDiscountFormat"));
			return t.TimeOfDay;
		}

		/// <summary>
		/// While empty, BeginTime and EndTime stay zero.
		/// </summary>
		public bool IsEmpty { get; private set; } = true;
		public TimeSpan BeginTime { get; private set; }
		public TimeSpan EndTime { get; private set; }
	}

	/// <summary>
	/// Условие скидки: дерево узлов DiscConditionNode, разобранное ExpessionParser.
	/// </summary>
	public class DiscCondition
	{
		public DiscCondition(string text)
		{
			// Null condition text is treated as empty.
			ExpessionParser = new ExpessionParser(new DiscConditionNode(), text ?? string.Empty);
		}

		public ExpessionParser ExpessionParser { get; private set; }

		public override string ToString()
		{
			return ExpessionParser.ToString();
		}
	}

	/// <summary>
	/// Одна запись скидки: значение, условие, дата и время.
	/// </summary>
	public class DiscInfo
	{
		public DiscValue Value { get; set; }
		public DiscCondition Condition { get; set; }
		public DiscDate Date { get; set; }
		public DiscTime Time { get; set; }
	}

	/// <summary>
	/// Разбор строки скидки: записи в полях значения, условия, времени и даты разделены ';' и идут
	/// по порядку (запись без условия, даты или времени - без ограничения).
	/// </summary>
	public class DiscountParser
	{
		private readonly List<DiscInfo> discountList = new List<DiscInfo>();

		public DiscountParser(DiscountDBData data)
		{
			IsManualInput = data.IsManualInput;
			string[] values = Split(data.Value);
			string[] conditions = Split(data.Condition);
			string[] times = Split(data.Time);
			string[] dates = Split(data.Date);
			// The index still advances past a blank value, so later items stay aligned with their
			// conditions: values "10%;;5.00" with conditions "A;B;C" give the pairs (10%, A) and
			// (5.00, C).
			for (int i = 0; i < values.Length; i++)
			{
				if (values[i].Trim().Length == 0)
					continue;
				DiscInfo info = new DiscInfo();
				info.Value = DiscValue.Parse(values[i]);
				// Conditions, times and dates missing at this position count as empty, meaning no
				// restriction; items beyond the last value are ignored.
				info.Condition = new DiscCondition(i < conditions.Length ? conditions[i] : string.Empty);
				info.Time = new DiscTime(i < times.Length ? times[i] : string.Empty);
				info.Date = new DiscDate(i < dates.Length ? dates[i] : string.Empty);
				discountList.Add(info);
			}
		}

		private static string[] Split(string text)
		{
			// Null or empty text splits into one empty item, so an empty Value field produces an
			// empty DiscountList.
			return (text ?? string.Empty).Split(';');
		}

		public bool IsManualInput { get; private set; }

		public List<DiscInfo> DiscountList
		{
			get { return discountList; }
		}
	}
}
