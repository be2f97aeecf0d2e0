using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class Receipt
	{
		/// <summary>
		/// Сумма чека-основания возврата: строки, загруженные из его продаж (LoadOfflineData), полностью,
		/// сколько бы из них ни было выбрано к возврату.
		/// </summary>
		public Money OriginalReceiptSum
		{
			get
			{
				Money sum = new Money(0);
				foreach (OfflineReceiptItem item in offlineReceiptItems)
				{
					sum += item.Price * item.Count;
				}
				return sum;
			}
		}
	}
}
