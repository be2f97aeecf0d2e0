using System;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain
{
	/// <summary>
	/// Рабочий день кассы (таблица WORKDAY); закрытый день имеет запись WORKDAYEND.
	/// </summary>
	[Serializable]
	public class WorkDay
	{
		private int sareaID;
		private int systemID;
		private int workDayID;
		private DateTime workDayStart;
		private DateTime? workDayEnd;

		public WorkDay(int sareaID, int systemID, int workDayID, DateTime workDayStart, DateTime? workDayEnd)
		{
			this.sareaID = sareaID;
			this.systemID = systemID;
			this.workDayID = workDayID;
			this.workDayStart = workDayStart;
			this.workDayEnd = workDayEnd;
		}

		public int SAreaID
		{
			get { return sareaID; }
		}

		public int SystemID
		{
			get { return systemID; }
		}

		public int WorkDayID
		{
			get { return workDayID; }
		}

		public DateTime WorkDayStart
		{
			get { return workDayStart; }
			set { workDayStart = value; }
		}

		/// <summary>
		/// Время закрытия дня; null, пока день открыт.
		/// </summary>
		public DateTime? WorkDayEnd
		{
			get { return workDayEnd; }
		}

		public bool IsClosed
		{
			get { return workDayEnd.HasValue; }
		}

		/// <summary>
		/// Закрывает день кассиром cashier; возвращает запись закрытия для сохранения.
		/// </summary>
		public WorkDayEnd Close(Cashier cashier)
		{
			if (IsClosed)
			{
				throw new InvalidOperationException("Рабочий день уже закрыт.");
			}
			workDayEnd = DateTime.Now;
			return new WorkDayEnd(this, workDayEnd.Value, cashier != null ? cashier.CashierID : 0);
		}
	}

	/// <summary>
	/// Закрытие рабочего дня (таблица WORKDAYEND).
	/// </summary>
	[Serializable]
	public class WorkDayEnd
	{
		private WorkDay workDay;
		private DateTime workDayEndTime;
		private int cashierID;

		public WorkDayEnd(WorkDay workDay, DateTime workDayEndTime, int cashierID)
		{
			this.workDay = workDay;
			this.workDayEndTime = workDayEndTime;
			this.cashierID = cashierID;
		}

		public WorkDay WorkDay
		{
			get { return workDay; }
		}

		public DateTime WorkDayEndTime
		{
			get { return workDayEndTime; }
		}

		public int CashierID
		{
			get { return cashierID; }
		}
	}
}
