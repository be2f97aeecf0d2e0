/*
 * Parses a request item's string Value into an int or a DateTime after trimming surrounding
 * whitespace; each Can... check tells whether the matching Convert... call will succeed.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Entities.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.RequestEntities
{
	/// <summary>
	/// Преобразование строкового значения параметра запроса: числа — в инвариантной культуре,
	/// даты — в формате журнала (yyyyMMddHHmmss).
	/// </summary>
	public static class SAMRequestItemHelper
	{
		public static bool CanBeConvertedToInt(SAMRequestItem item)
		{
			int value;
			// A null Value gives false instead of throwing. For example, " 42 " passes because of
			// the Trim, while "4,2" or "1e3" fail under NumberStyles.Integer.
			return item.Value != null && int.TryParse(item.Value.Trim(), System.Globalization.NumberStyles.Integer,
				System.Globalization.CultureInfo.InvariantCulture, out value);
		}

		/// <summary>
		/// Call CanBeConvertedToInt first: a null Value throws at Trim, and malformed text throws
		/// from int.Parse.
		/// </summary>
		public static int ConvertToInt(SAMRequestItem item)
		{
			return int.Parse(item.Value.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static bool CanBeConvertedToDateTime(SAMRequestItem item)
		{
			return item.Value != null && DateTimeHelper.IsFormatCorrect(item.Value.Trim());
		}

		public static DateTime ConvertToDateTime(SAMRequestItem item)
		{
			return DateTimeHelper.LogToDate(item.Value.Trim());
		}
	}
}
