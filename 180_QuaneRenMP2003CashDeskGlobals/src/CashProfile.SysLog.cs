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
		private ICashier cashier;

		/// <summary>
		/// Кассир, вошедший на кассу; задаёт домен при входе и выходе кассира. Пока никто не вошёл (и на
		/// сервере без кассиров) - кассир с кодом 0 и пустым именем: журнал событий 027 пишет его код.
		/// </summary>
		public ICashier Cashier
		{
			get { return cashier ?? NoCashier.Instance; }
			set { cashier = value; }
		}

		private sealed class NoCashier : ICashier
		{
			public static readonly NoCashier Instance = new NoCashier();

			public int CashierId
			{
				get { return 0; }
			}

			public string CashierName
			{
				get { return string.Empty; }
			}
		}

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
