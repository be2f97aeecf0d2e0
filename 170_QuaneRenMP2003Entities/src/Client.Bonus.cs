using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Entities
{
	public partial class Client
	{
		/// <summary>Бонусы на счёте клиента (для оплаты бонусами).</summary>
		public Money ClientBonusSumma { get; set; }

		/// <summary>Дисконтная карта клиента - платёжная (DCARD.ISPAYMENT).</summary>
		public bool DCardIsPayment { get; set; }
	}
}
