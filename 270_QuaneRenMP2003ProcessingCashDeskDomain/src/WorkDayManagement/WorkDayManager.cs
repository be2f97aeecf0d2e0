using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;

namespace QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement
{
	/// <summary>
	/// Текущие рабочий день и смена кассы (одни на приложение).
	/// </summary>
	public class WorkDayManager
	{
		private static readonly WorkDayManager uniqueInstance = new WorkDayManager();

		private WorkDay workDay;
		private Sess session;

		private WorkDayManager()
		{
		}

		public static WorkDayManager GetUniqueInstance()
		{
			return uniqueInstance;
		}

		/// <summary>
		/// Открытый рабочий день; null, если дня нет.
		/// </summary>
		public WorkDay WorkDay
		{
			get { return workDay; }
			set { workDay = value; }
		}

		/// <summary>
		/// Открытая смена; null, если смены нет.
		/// </summary>
		public Sess Session
		{
			get { return session; }
			set { session = value; }
		}

		public bool IsWorkDayOpen
		{
			get { return workDay != null && !workDay.IsClosed; }
		}

		public bool IsSessionOpen
		{
			get { return IsWorkDayOpen && session != null && !session.IsClosed; }
		}
	}
}
