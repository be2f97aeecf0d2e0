using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Чек ресторана: чек кассы, оплачивающий заказ с номером OrderNumber.
	/// </summary>
	public partial class RestaurantReceipt : Receipt
	{
		public RestaurantReceipt(IDomainCommon domainCommon, ReceiptType receiptType, int slot)
			: base(domainCommon, receiptType, slot, false, SystemType.Restaurant)
		{
		}

		/// <summary>Номер заказа.</summary>
		public int OrderNumber { get; set; }
	}

	/// <summary>
	/// Ресторан кассы: текущий чек заказа (null - заказа нет).
	/// </summary>
	public class RestaurantService
	{
		public RestaurantReceipt CurrentReceipt { get; set; }
	}
}
