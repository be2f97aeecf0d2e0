using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class Receipt
	{
		/// <summary>
		/// Сумма основания возврата: строка продажи заголовка, загруженная LoadOfflineData, полностью,
		/// сколько бы из неё ни было выбрано к возврату.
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
