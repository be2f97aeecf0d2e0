using System;
using System.Globalization;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Дата и время в формате журнала и базы данных: строка из 14 цифр "ггггММддччммсс"
	/// (например, "20240501134500"). Такие строки сравниваются как числа и как строки одинаково.
	/// </summary>
	public static class DateTimeHelper
	{
		/// <summary>
		/// Формат даты журнала для DateTime.ToString/ParseExact.
		/// </summary>
		public const string DateFormat = "yyyyMMddHHmmss";

		/// <summary>
		/// Дата в формате журнала (миллисекунды отбрасываются); вызывается и как date.ToLogDate().
		/// </summary>
		public static string ToLogDate(this DateTime dateTime)
		{
			return dateTime.ToString(DateFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Дата из строки формата журнала. Строка в другом формате - FormatException.
		/// </summary>
		public static DateTime LogToDate(string logDate)
		{
			if (logDate == null)
			{
				throw new ArgumentNullException("logDate");
			}
			return DateTime.ParseExact(logDate.Trim(), DateFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Строка - правильная дата в формате журнала.
		/// </summary>
		public static bool IsFormatCorrect(string logDate)
		{
			if (logDate == null)
			{
				return false;
			}
			DateTime result;
			return DateTime.TryParseExact(logDate.Trim(), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
		}

		/// <summary>
		/// Дата журнала в виде для человека (в текущих региональных настройках).
		/// Строку не в формате журнала возвращает как есть.
		/// </summary>
		public static string LogDateToReadable(string logDate)
		{
			if (!IsFormatCorrect(logDate))
			{
				return logDate;
			}
			return LogToDate(logDate).ToString(CultureInfo.CurrentCulture);
		}
	}
}
