using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.Exceptions
{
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
