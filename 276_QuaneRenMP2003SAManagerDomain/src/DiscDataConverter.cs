/*
 * Converts the text fields of a discount row (value, condition, time and date) into small typed
 * objects or readable Russian strings, and back again. The value and condition fields split on ';'
 * into clauses that pair up by position. The time field splits into several intervals, while the
 * date field holds either one period or one set of weekdays. The Parse methods build
 * DiscCondition, DiscTime and DiscDate; TimeToTimeField, TimesToTimeField and DateToDateField
 * write them back; the InfoString methods mostly parse first and then format. Malformed input
 * always raises DiscDataConverterException, and only IsOverdue catches it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Дни недели условия даты скидки (набор).</summary>
	[Flags]
	public enum Days
	{
		/// <summary>
		/// Each day is a single bit, so a set of weekdays is an OR of them and NONE is the empty
		/// set. Sunday holds the lowest bit here, while the digits of a 'D' field start at Monday,
		/// so WeekDays maps between the two.
		/// </summary>
		NONE = 0,
		SUNDAY = 1,
		MONDAY = 2,
		TUESDAY = 4,
		WEDNESDAY = 8,
		THURSDAY = 16,
		FRIDAY = 32,
		SATURDAY = 64,
		/// <summary>
		/// The mixed-case names are aliases with the same values, so they compare equal to the
		/// upper-case members.
		/// </summary>
		Sunday = SUNDAY,
		Monday = MONDAY,
		Tuesday = TUESDAY,
		Wednesday = WEDNESDAY,
		Thursday = THURSDAY,
		Friday = FRIDAY,
		Saturday = SATURDAY
	}

	/// <summary>Вид даты скидки: без ограничения, период, дни недели.</summary>
	public enum DiscDateType
	{
		NonupDebarred = 0,
		DateRange,
		Days,
		Never = NonupDebarred,
		Ranges = DateRange,
		DaysOfWeak = Days
	}

	/// <summary>Вид времени скидки: нет ограничения или интервал.</summary>
	public enum DiscTimeType
	{
		Absent = 0,
		Range,
		AllDayLong = Absent
	}

	/// <summary>
	/// Вид условия скидки: нет условия, все части (&amp;), любая из частей (|); prvtInvalid — условие,
	/// которое не разобрать (его ставит окно изменения акции).
	/// </summary>
	public enum DiscConditionType
	{
		NONE = 0,
		CONJUNCTIVE,
		DISJUNCTIVE,
		prvtInvalid,
		None = NONE
	}

	/// <summary>Ошибка разбора полей скидки (DISCVAL, DISCCOND, DISCTIME, DISCDATE).</summary>
	[Serializable]
	public class DiscDataConverterException : Exception
	{
		public DiscDataConverterException(string message)
			: base(message)
		{
		}
	}

	/// <summary>Дата скидки: без ограничения, период (любой конец может быть открыт) или дни недели.</summary>
	public class DiscDate
	{
		/// <summary>
		/// Which fields matter depends on type: the dates only for DateRange and the days only for
		/// Days; the others keep their defaults.
		/// </summary>
		private readonly DiscDateType type;
		private readonly DateTime? startDate;
		private readonly DateTime? endDate;
		private readonly Days days;

		public DiscDate()
		{
			type = DiscDateType.NonupDebarred;
		}

		public DiscDate(DateTime? startDate, DateTime? endDate)
		{
			type = DiscDateType.DateRange;
			// Only the calendar day is kept, so a time of day never shifts a bound. A null bound
			// stays null and marks that end as open.
			this.startDate = startDate.HasValue ? startDate.Value.Date : (DateTime?)null;
			this.endDate = endDate.HasValue ? endDate.Value.Date : (DateTime?)null;
		}

		public DiscDate(Days days)
		{
			type = DiscDateType.Days;
			this.days = days;
		}

		public DiscDateType Type { get { return type; } }
		public DateTime? StartDate { get { return startDate; } }
		public DateTime? EndDate { get { return endDate; } }
		public Days Days { get { return days; } }
	}

	/// <summary>Интервал времени скидки в течение суток.</summary>
	public class DiscTime
	{
		/// <summary>
		/// Begin and end mean something only for Range; Absent leaves them at zero.
		/// </summary>
		private readonly DiscTimeType type;
		private readonly TimeSpan beginTime;
		private readonly TimeSpan endTime;

		public DiscTime()
		{
			type = DiscTimeType.Absent;
		}

		public DiscTime(TimeSpan beginTime, TimeSpan endTime)
		{
			type = DiscTimeType.Range;
			this.beginTime = beginTime;
			this.endTime = endTime;
		}

		public DiscTimeType Type { get { return type; } }
		public TimeSpan BeginTime { get { return beginTime; } }
		public TimeSpan EndTime { get { return endTime; } }
	}

	/// <summary>Условие скидки одной записи: текст выражения и его вид.</summary>
	public class DiscCondition
	{
		private readonly DiscConditionType type;
		private readonly string expression;

		public DiscCondition(DiscConditionType type, string expression)
		{
			this.type = type;
			this.expression = expression;
		}

		public DiscConditionType Type { get { return type; } }
		public string Expression { get { return expression; } }
	}

	/// <summary>
	/// Поля строки DISC текстом, как их читает скидка кассы: записи значений и условий разделены ';'
	/// (i-е условие — к i-му значению); значение "10%" — процент, "5.00" — сумма с единицы, "=90.00" —
	/// цена, "S50.00" — сумма на чек, "L2" — уровень цен, "P" — разрешение продажи, "B" впереди — бонус,
	/// "*" вместо числа — ручной ввод; условие — выражение вида "Q(2,)" с '&amp;', '|' и скобками; время —
	/// интервалы "ЧЧмм-ЧЧмм" через ';'; дата — период "ггггММдд-ггггММдд" (любой конец может быть пуст)
	/// или дни недели "D135" (1 — понедельник, 7 — воскресенье); пустое поле — без ограничения.
	/// </summary>
	public static class DiscDataConverter
	{
		/// <summary>
		/// Separates clauses in the value, condition and time fields; the date field never uses it.
		/// </summary>
		private const char ClauseSeparator = ';';
		private const string DateFormat = "yyyyMMdd";
		private const string TimeFormat = "HHmm";

		#region Values

		/// <summary>
		/// Trims each clause and drops blank ones, so ' 10% ;;5 ' gives ['10%', '5'], and a null or
		/// empty field gives an empty array.
		/// </summary>
		public static string[] SplitValueFieldToClauses(string valueField)
		{
			List<string> result = new List<string>();
			foreach (string clause in (valueField ?? string.Empty).Split(ClauseSeparator))
			{
				if (clause.Trim().Length != 0)
					result.Add(clause.Trim());
			}
			return result.ToArray();
		}

		public static string AssembleValueFieldFromClauses(string[] clauses)
		{
			// Joins the clauses as given, without trimming or dropping blanks; null gives an empty
			// string.
			return string.Join(ClauseSeparator.ToString(), clauses ?? new string[0]);
		}

		/// <summary>Значение словами ("Скидка 10%"); неверное значение — DiscDataConverterException.</summary>
		public static string ValueToInfoString(string value)
		{
			// Upper-casing first lets lower-case prefixes such as 'b10%' or 'l2' match.
			string s = (value ?? string.Empty).Trim().ToUpperInvariant();
			if (s.Length == 0)
				throw new DiscDataConverterException("Значение скидки не задано.");
			// 'P' is tested before the bonus prefix is stripped, so 'BP' falls through to Number
			// and throws.
			if (s == "P")
				return "Разрешение продажи";
			bool bonus = s[0] == 'B';
			if (bonus)
				s = s.Substring(1);
			string prefix = bonus ? "Бонус " : "Скидка ";
			// The price-level, price and per-receipt forms exist only without 'B': 'BL2' reaches
			// the last line, where Number rejects 'L2'.
			if (s.StartsWith("L") && !bonus)
				return "Уровень цен " + Number(s.Substring(1), true);
			// Trace: 'B10%' sets bonus, leaves s = '10%' and returns 'Бонус 10%'; '10,5%' returns
			// 'Скидка 10.5%'.
			if (s.EndsWith("%"))
				return prefix + Number(s.Substring(0, s.Length - 1), false) + "%";
			if (s.StartsWith("=") && !bonus)
				return "Цена " + Number(s.Substring(1), false);
			if (s.StartsWith("S") && !bonus)
				return "Скидка на чек " + Number(s.Substring(1), false);
			// Whatever is left is a plain amount: '5.00' becomes 'Скидка 5.00 с единицы', and a
			// bonus amount gets no suffix.
			return prefix + Number(s, false) + (bonus ? string.Empty : " с единицы");
		}

		/// <summary>
		/// Returns '(ручной ввод)' for '*', otherwise the parsed number in invariant form, with a
		/// comma accepted as the decimal point. Integer mode, used for the price level, allows
		/// digits only, so '2.5' or '-1' throws. Decimal mode allows a point but no sign. A decimal
		/// keeps the scale it was parsed with, so '5.00' stays '5.00'.
		/// </summary>
		private static string Number(string text, bool integer)
		{
			string s = text.Trim();
			if (s == "*")
				return "(ручной ввод)";
			decimal number;
			NumberStyles styles = integer ? NumberStyles.None : NumberStyles.AllowDecimalPoint;
			if (s.Length == 0 || !decimal.TryParse(s.Replace(',', '.'), styles, CultureInfo.InvariantCulture, out number))
				throw new DiscDataConverterException(string.Format("Неверное значение скидки: {0}.", text));
			return number.ToString(CultureInfo.InvariantCulture);
		}

		#endregion

		#region Conditions

		/// <summary>Условия записей; пустое поле — одно пустое условие (без условия).</summary>
		public static string[] SplitConditionFieldToClauses(string conditionField)
		{
			// Unlike values, blank clauses are kept, so the i-th condition still lines up with the
			// i-th value: ';Q(2,)' gives ['', 'Q(2,)'].
			string[] clauses = (conditionField ?? string.Empty).Split(ClauseSeparator);
			for (int i = 0; i < clauses.Length; i++)
				clauses[i] = clauses[i].Trim();
			return clauses;
		}

		/// <summary>Условия без единого непустого — пустое поле.</summary>
		public static string AssembleConditionaFieldFromClauses(string[] clauses)
		{
			if (clauses == null)
				return string.Empty;
			// As soon as one clause has text, all clauses are joined unchanged, blanks included,
			// which keeps their positions.
			foreach (string clause in clauses)
			{
				if (!string.IsNullOrEmpty(clause) && clause.Trim().Length != 0)
					return string.Join(ClauseSeparator.ToString(), clauses);
			}
			return string.Empty;
		}

		/// <summary>
		/// Проверяет выражение условия: части вида "X(...)", между ними '&amp;' или '|', скобки парные.
		/// Вид — CONJUNCTIVE, если на верхнем уровне есть '&amp;', иначе DISJUNCTIVE; пусто — NONE.
		/// </summary>
		public static DiscCondition ParseCondition(string condition)
		{
			string s = (condition ?? string.Empty).Trim();
			if (s.Length == 0)
				return new DiscCondition(DiscConditionType.NONE, string.Empty);

			// A single left-to-right scan. expectTerm says whether a term or '(' may come next, or
			// else an operator or ')'. depth counts the open grouping parentheses, and spaces are
			// skipped between tokens.
			int depth = 0;
			bool expectTerm = true;
			bool hasAnd = false;
			int i = 0;
			while (i < s.Length)
			{
				char c = s[i];
				if (c == ' ')
				{
					i++;
					continue;
				}
				if (expectTerm)
				{
					if (c == '(')
					{
						depth++;
						i++;
						continue;
					}
					// A term is one letter followed at once by '(': 'Q(2,)' passes, while 'Q (2,)'
					// and 'QT(1)' throw.
					if (!char.IsLetter(c) || i + 1 >= s.Length || s[i + 1] != '(')
						throw CorruptCondition(condition);
					// Тело части — до парной скобки.
					int level = 0;
					int j = i + 1;
					for (; j < s.Length; j++)
					{
						if (s[j] == '(')
							level++;
						else if (s[j] == ')' && --level == 0)
							break;
					}
					// With no matching ')' before the end, as in 'Q(2,', the condition is
					// rejected. Inside the body only bracket balance is followed; its content is
					// not checked.
					if (j >= s.Length)
						throw CorruptCondition(condition);
					i = j + 1;
					expectTerm = false;
				}
				else
				{
					if (c == ')')
					{
						// A ')' here closes a group opened in term position; one too many, as in
						// 'Q(1))', makes depth negative.
						if (--depth < 0)
							throw CorruptCondition(condition);
					}
					else if (c == '&' || c == '|')
					{
						// Only an '&' outside every group counts: '(A(1)&B(2))|C(3)' is
						// DISJUNCTIVE, and 'A(1)&(B(2)|C(3))' is CONJUNCTIVE.
						if (c == '&' && depth == 0)
							hasAnd = true;
						expectTerm = true;
					}
					else
						throw CorruptCondition(condition);
					i++;
				}
			}
			// Ending after an operator, as in 'A(1)&', or with a group still open fails. The
			// stored expression is the trimmed input.
			if (expectTerm || depth != 0)
				throw CorruptCondition(condition);
			return new DiscCondition(hasAnd ? DiscConditionType.CONJUNCTIVE : DiscConditionType.DISJUNCTIVE, s);
		}

		private static DiscDataConverterException CorruptCondition(string condition)
		{
			return new DiscDataConverterException(string.Format("Ошибка в условии скидки: {0}.", condition));
		}

		public static string ConditionToInfoString(string condition)
		{
			DiscCondition parsed = ParseCondition(condition);
			// Parse errors reach the caller as DiscDataConverterException; a valid expression is
			// shown as written.
			return parsed.Type == DiscConditionType.NONE ? "Без условия" : parsed.Expression;
		}

		#endregion

		#region Time

		/// <summary>Интервалы поля времени; пустое поле — пустой список (весь день).</summary>
		public static ArrayList ParseTimeField(string timeField)
		{
			// Every non-blank clause goes through ParseTime, so one bad interval fails the whole
			// field; '0900-1300;1400-1800' yields two DiscTime items.
			ArrayList result = new ArrayList();
			foreach (string clause in (timeField ?? string.Empty).Split(ClauseSeparator))
			{
				if (clause.Trim().Length != 0)
					result.Add(ParseTime(clause));
			}
			return result;
		}

		/// <summary>"ЧЧмм-ЧЧмм" (или с секундами); пусто — Absent.</summary>
		public static DiscTime ParseTime(string time)
		{
			string s = (time ?? string.Empty).Trim();
			if (s.Length == 0)
				return new DiscTime();
			// Exactly one '-' is required; a begin later than the end is accepted as is.
			string[] ends = s.Split('-');
			if (ends.Length != 2)
				throw new DiscDataConverterException(string.Format("Неверный интервал времени: {0}.", time));
			return new DiscTime(ParseTimeOfDay(ends[0], time), ParseTimeOfDay(ends[1], time));
		}

		private static TimeSpan ParseTimeOfDay(string text, string time)
		{
			string s = text.Trim();
			DateTime value;
			// More than four characters selects the format with seconds, so '093015' is 09:30:15.
			// Hours run from 00 to 23, so '2400' fails.
			if (!DateTime.TryParseExact(s, s.Length > 4 ? "HHmmss" : TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
				throw new DiscDataConverterException(string.Format("Неверный интервал времени: {0}.", time));
			return value.TimeOfDay;
		}

		public static string TimeToTimeField(DiscTime time)
		{
			if (time == null || time.Type == DiscTimeType.Absent)
				return string.Empty;
			// Only hours and minutes are written, so seconds read from a six-digit clause are lost
			// on write-back. Today only serves to format the TimeSpan.
			return DateTime.Today.Add(time.BeginTime).ToString(TimeFormat, CultureInfo.InvariantCulture) + "-" +
				DateTime.Today.Add(time.EndTime).ToString(TimeFormat, CultureInfo.InvariantCulture);
		}

		public static string TimesToTimeField(ArrayList times)
		{
			List<string> clauses = new List<string>();
			// Elements must be DiscTime or null; null and Absent entries produce no clause.
			foreach (DiscTime time in times)
			{
				string clause = TimeToTimeField(time);
				if (clause.Length != 0)
					clauses.Add(clause);
			}
			return string.Join(ClauseSeparator.ToString(), clauses.ToArray());
		}

		public static string TimeToInfoString(string time)
		{
			DiscTime parsed = ParseTime(time);
			if (parsed.Type == DiscTimeType.Absent)
				return "Круглосуточно";
			// Trace: '0930-1800' gives '09:30 - 18:00'.
			return string.Format("{0:hh\\:mm} - {1:hh\\:mm}", parsed.BeginTime, parsed.EndTime);
		}

		public static string TimesToInfoString(ArrayList times)
		{
			List<string> parts = new List<string>();
			foreach (DiscTime time in times)
			{
				if (time.Type != DiscTimeType.Absent)
					parts.Add(TimeToInfoString(TimeToTimeField(time)));
			}
			return parts.Count == 0 ? "Круглосуточно" : string.Join("; ", parts.ToArray());
		}

		#endregion

		#region Date

		/// <summary>
		/// Index i holds the day for digit '1' + i, Monday first; WeekDayNames runs parallel to it.
		/// </summary>
		private static readonly Days[] WeekDays =
		{
			Days.MONDAY, Days.TUESDAY, Days.WEDNESDAY, Days.THURSDAY, Days.FRIDAY, Days.SATURDAY, Days.SUNDAY
		};

		private static readonly string[] WeekDayNames = { "пн", "вт", "ср", "чт", "пт", "сб", "вс" };

		public static DiscDate ParseDateField(string dateField)
		{
			string s = (dateField ?? string.Empty).Trim().ToUpperInvariant();
			if (s.Length == 0)
				return new DiscDate();
			if (s[0] == 'D')
			{
				Days days = Days.NONE;
				// Trace: 'D135' ORs MONDAY, WEDNESDAY and FRIDAY into 42. Repeated digits change
				// nothing, and 'D' alone gives a Days date with NONE.
				foreach (char c in s.Substring(1))
				{
					if (c < '1' || c > '7')
						throw new DiscDataConverterException(string.Format("Неверные дни недели: {0}.", dateField));
					days |= WeekDays[c - '1'];
				}
				return new DiscDate(days);
			}
			// A field without '-' is a one-day period with equal ends. A value with a trailing '-'
			// or a leading '-' leaves one end open, and '-' alone leaves both open.
			string[] ends = s.Split('-');
			if (ends.Length > 2)
				throw new DiscDataConverterException(string.Format("Неверный период: {0}.", dateField));
			DateTime? start = ParseDate(ends[0], dateField);
			DateTime? end = ends.Length > 1 ? ParseDate(ends[1], dateField) : start;
			return new DiscDate(start, end);
		}

		private static DateTime? ParseDate(string text, string dateField)
		{
			string s = text.Trim();
			// An empty end is an open end, not an error.
			if (s.Length == 0)
				return null;
			DateTime value;
			if (!DateTime.TryParseExact(s, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
				throw new DiscDataConverterException(string.Format("Неверный период: {0}.", dateField));
			return value;
		}

		public static string DateToDateField(DiscDate date)
		{
			if (date == null)
				return string.Empty;
			switch (date.Type)
			{
				case DiscDateType.DateRange:
					// A period with both ends open is written as an empty field, the same as no
					// restriction.
					if (!date.StartDate.HasValue && !date.EndDate.HasValue)
						return string.Empty;
					return (date.StartDate.HasValue ? date.StartDate.Value.ToString(DateFormat, CultureInfo.InvariantCulture) : string.Empty) + "-" +
						(date.EndDate.HasValue ? date.EndDate.Value.ToString(DateFormat, CultureInfo.InvariantCulture) : string.Empty);
				case DiscDateType.Days:
					StringBuilder field = new StringBuilder("D");
					for (int i = 0; i < WeekDays.Length; i++)
					{
						// Walking WeekDays writes the digits Monday to Sunday whatever order they
						// were read in, so 'D531' comes back as 'D135'. An empty set gives an
						// empty field.
						if ((date.Days & WeekDays[i]) != Days.NONE)
							field.Append((char)('1' + i));
					}
					return field.Length == 1 ? string.Empty : field.ToString();
				default:
					return string.Empty;
			}
		}

		public static string DateToInfoString(DiscDate date)
		{
			switch (date.Type)
			{
				case DiscDateType.DateRange:
					if (!date.StartDate.HasValue && !date.EndDate.HasValue)
						return "Без ограничения";
					return (date.StartDate.HasValue ? "с " + date.StartDate.Value.ToString("dd.MM.yyyy") + " " : string.Empty) +
						(date.EndDate.HasValue ? "по " + date.EndDate.Value.ToString("dd.MM.yyyy") : string.Empty);
				case DiscDateType.Days:
					List<string> names = new List<string>();
					for (int i = 0; i < WeekDays.Length; i++)
					{
						if ((date.Days & WeekDays[i]) != Days.NONE)
							names.Add(WeekDayNames[i]);
					}
					// An empty day set gives an empty string.
					return string.Join(", ", names.ToArray());
				default:
					return "Без ограничения";
			}
		}

		/// <summary>Период скидки закончился до today.</summary>
		public static bool IsOverdue(string dateField, DateTime today)
		{
			DiscDate date;
			try
			{
				date = ParseDateField(dateField);
			}
			catch (DiscDataConverterException)
			{
				// A field that cannot be parsed counts as not overdue, so filtering a list never
				// throws and keeps such rows.
				return false;
			}
			// Only a period whose end lies before today's date is overdue. An end equal to today
			// still counts, and open ends and weekday sets never expire.
			return date.Type == DiscDateType.DateRange && date.EndDate.HasValue && date.EndDate.Value < today.Date;
		}

		#endregion
	}
}
