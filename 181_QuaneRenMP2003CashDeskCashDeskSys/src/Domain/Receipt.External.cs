using System;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class Receipt
	{
		/// <summary>Время открытия чека.</summary>
		public DateTime OpenTime { get; private set; } = DateTime.Now;

		/// <summary>Незавершённая транзакция внешней системы лояльности по чеку (пусто - нет).</summary>
		public string ExtDiscountTransId { get; set; }
	}
}
