using System;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain
{
	/// <summary>
	/// Z-отчёт рабочего дня (таблица ZREP): данные фискального регистратора на момент снятия.
	/// </summary>
	[Serializable]
	public class ZRep
	{
		private WorkDay workDay;

		public ZRep(WorkDay workDay)
		{
			this.workDay = workDay;
			ZRepTime = DateTime.Now;
		}

		public WorkDay WorkDay
		{
			get { return workDay; }
		}

		public int CashierID { get; set; }

		/// <summary>
		/// Номер Z-отчёта регистратора.
		/// </summary>
		public string ZRepFiscNum { get; set; }

		/// <summary>
		/// Заводской номер регистратора.
		/// </summary>
		public string ZRepFPSN { get; set; }

		/// <summary>
		/// Суммы продаж по налогам, как их отдаёт регистратор.
		/// </summary>
		public string ZRepSales { get; set; }

		/// <summary>
		/// Суммы возвратов по налогам.
		/// </summary>
		public string ZRepRefs { get; set; }

		public DateTime ZRepTime { get; set; }
	}
}
