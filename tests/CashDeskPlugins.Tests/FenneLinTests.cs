using System;
using CustomDiscount.FenneLin;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// 015's FenneLin: the profile names FenneLinDiscount, chained down to 141's StdDiscount; a card
	/// "ExpDate" (an expired passport) is refused before the chain is asked.
	/// </summary>
	public class FenneLinTests
	{
		static readonly Lazy<CashDeskDatabase> Database = new Lazy<CashDeskDatabase>(() => new CashDeskDatabase("qr_plug_fennelin", Till.Rows(
			"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", 'FenneLinDiscount')",
			"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.ChildDiscountName + ", 'Стандартная скидка')")));

		[Fact]
		public void AnExpiredPassportCardIsRefused()
		{
			Till till = Till.Start(Database.Value);
			try
			{
				Assert.IsType<FenneLinDiscount>(till.DiscountLib);
				new Receipt(till, Receipt.ReceiptType.Sale, 0);
				MPDomainException refused = Assert.Throws<MPDomainException>(() => till.DiscountLib.GetClient("ExpDate", "", 0));
				Assert.Equal("Срок действия паспорта истек!", refused.Message);
				// another card goes down the chain: the standard discount knows no online coupons here
				Assert.Null(till.DiscountLib.GetClient("2770000000011", "", 0));
			}
			finally
			{
				till.Stop();
			}
		}
	}
}
