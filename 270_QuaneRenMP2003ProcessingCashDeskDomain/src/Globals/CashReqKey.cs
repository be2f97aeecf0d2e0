namespace QuaneRen.MP2003.Globals.CashDesk
{
	/// <summary>
	/// Счётчики номеров кассы (таблица CASHREQ, поле REQKEY).
	/// </summary>
	public enum CashReqKey
	{
		/// <summary>Системный номер чека.</summary>
		Receipt = 1,
		/// <summary>Номер рабочего дня.</summary>
		WorkDay = 2,
		/// <summary>Номер смены.</summary>
		Sess = 3
	}
}
