using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.Exceptions
{
	/// <summary>
	/// Фискальная смена регистратора длится более 24 часов: нужен Z-отчёт.
	/// </summary>
	public class Session24HoursException : MPException
	{
		public Session24HoursException(string message)
			: base(message)
		{
		}

		public Session24HoursException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Ошибка рабочего дня или смены (день уже открыт, не открыт ...).
	/// </summary>
	public class MPWorkDayException : MPException
	{
		public MPWorkDayException(string message)
			: base(message)
		{
		}
	}
}
