using System;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class Receipt
	{
		/// <summary>Незавершённая транзакция внешней системы лояльности по чеку (пусто - нет).</summary>
		public string ExtDiscountTransId { get; set; }
	}
}
