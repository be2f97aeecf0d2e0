namespace QuaneRen.MP2003.CashDesk.Globals
{
	/// <summary>
	/// Кассир, вошедший на кассу, как его видит профиль: код и имя.
	/// </summary>
	public interface ICashier
	{
		int CashierId { get; }

		string CashierName { get; }
	}

	public partial class CashProfile
	{
		/// <summary>
		/// Кассир, вошедший на кассу (null - никто не вошёл); задаёт домен при входе и выходе кассира.
		/// </summary>
		public ICashier Cashier { get; set; }

		/// <summary>
		/// Запись этой кассы в журнал событий (SYSLOG) запрещена. Запрет и выбор событий (NeedSysLogEvent)
		/// задаёт профиль журналирования менеджера (CASHPROFILE.SYSLOGPROFILEID), таблиц которого в БД
		/// кассы нет: касса пишет в журнал все события.
		/// </summary>
		public bool IgnoreSarea
		{
			get { return false; }
		}

		/// <summary>
		/// Пишется ли событие eventCode (CashDeskEvents) в журнал событий.
		/// </summary>
		public bool NeedSysLogEvent(int eventCode)
		{
			return !IgnoreSarea;
		}
	}
}
