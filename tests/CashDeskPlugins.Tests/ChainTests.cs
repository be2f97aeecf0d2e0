using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using CustomDiscount.SymeRen;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using SymeRenProxy;
using Xunit;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// The profile names 015's SymeRenDiscount, which chains down to 141's StdDiscount; a card of the
	/// online mask takes its coupons from the SymeRen proxy stand-in, they discount the line of their barcode, and
	/// closing the receipt sends them back as "redeem".
	/// </summary>
	public class ChainTests
	{
		const string Milk = "4600000000017";
		const string Kefir = "4600000000024";
		const string Card = "2770000000011";

		static readonly SymeRenProxyServer Proxy = new SymeRenProxyServer(0);

		/// <summary>
		/// The first test to read Database.Value builds the database and rewrites the plug-in
		/// settings; later tests reuse both, so the settings are in place before any till loads the
		/// plug-in.
		/// </summary>
		static readonly Lazy<CashDeskDatabase> Database = new Lazy<CashDeskDatabase>(() =>
		{
			// the plug-in reads its settings beside the program once: they name the stand-in's port
			string config = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SymeRenDiscount.dll.config"));
			File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SymeRenDiscount.dll.config"),
				Regex.Replace(config, "key=\"PortNumber\" value=\"[0-9]*\"", "key=\"PortNumber\" value=\"" + Proxy.Port + "\""));
			// Milk has no offer and costs 5000. Kefir costs 3000 and points to DISC row 6, which
			// is 10%, so the standard discount alone gives it 300.
			return new CashDeskDatabase("qr_tillplugin_chain", Till.Rows(
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", 'SymeRenDiscount')",
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.ChildDiscountName + ", 'Стандартная скидка')",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Молоко', 'Молоко', 1, NULL)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1)",
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10)",
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 5000, 0)",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (2, 200, 'Кефир', 'Кефир', 1, 6)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (20, 2, 'бут.', 1, 1)",
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (2, '" + Kefir + "', 20)",
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (20, 1, 3000, 0)",
				"INSERT INTO DISC (DISCID, DISCNAME, DISCVAL, DISCCOND, DISCTIME, DISCDATE, DISCMANUALINP) VALUES (6, 'Кефир -10%', '10%', '', '', '', 0)"));
		});

		[Fact]
		public void ACardsCouponsDiscountTheLineAndClosingRedeemsThem()
		{
			Proxy.SetClient(Card, new SymeRenProxyServer.Coupon { Type = 2, BarCode = Milk, Value = 700, Count = 1 });
			Till till = Till.Start(Database.Value);
			try
			{
				Assert.IsType<SymeRenDiscount>(till.DiscountLib);
				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				// The client is fetched before any item is added, so its coupons are already known
				// when each line is priced.
				Client client = till.DiscountLib.GetClient(Card, "", 0);
				Assert.Equal(Card, client.CardCode);

				Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true));
				Assert.True(receipt.AddReceiptItem(Kefir, null, ArticleInputType.Scanner, false, true));
				Receipt.ReceiptItem milk = receipt.ReceiptItems[0];
				// Milk's coupon for its barcode is worth 700, taken from the 5000 price.
				Assert.Equal(new Money(700), milk.OfferSum);
				Assert.Equal("Скидка по купону", milk.OfferDescription);
				// the chain's StdDiscount gives the kefir its DISC row
				Assert.Equal(new Money(300), receipt.ReceiptItems[1].OfferSum);
				// 5000 − 700 = 4300 for milk and 3000 − 300 = 2700 for kefir, 7000 in all.
				Assert.Equal(new Money(4300 + 2700), receipt.ReceiptSum);

				receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
				// 10000 in cash covers the 7000, so the receipt closes.
				Assert.True(receipt.Payment(new Money(10000), null, null, null));
				Assert.True(receipt.IsClosed);
				// a step after the write that threw (ReceiptClosing) shows «Чек уже закрыт.» with its error
				Assert.DoesNotContain(till.Messages, m => m.Key == MessageType.Error);

				// the stand-in records the redeem on its own thread
				for (int i = 0; i < 50 && !Proxy.Redeems.Any(r => r.Key == Card); i++) Thread.Sleep(100);
				// The poll waits up to 50 × 100 ms, and Assert.Single fails if this card has no
				// redeem or more than one.
				var redeem = Assert.Single(Proxy.Redeems.Where(r => r.Key == Card));
				Assert.Contains("<barCode>" + Milk + "</barCode>", redeem.Value);
				Assert.Contains("<count>1</count>", redeem.Value);
				Assert.Contains("<terminalId>3</terminalId>", redeem.Value);
			}
			finally
			{
				// Stopping in finally means a failed assert does not leave this till running into
				// the next test.
				till.Stop();
			}
		}

		[Fact]
		public void ACouponOfALineCancelledBeforeClosingIsNotRedeemed()
		{
			const string card = "2770000000028";
			// This card has coupons for both barcodes, one each.
			Proxy.SetClient(card, new SymeRenProxyServer.Coupon { Type = 2, BarCode = Milk, Value = 700, Count = 1 },
				new SymeRenProxyServer.Coupon { Type = 2, BarCode = Kefir, Value = 500, Count = 1 });
			Till till = Till.Start(Database.Value);
			try
			{
				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				till.DiscountLib.GetClient(card, "", 0);
				Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true));
				Assert.True(receipt.AddReceiptItem(Kefir, null, ArticleInputType.Scanner, false, true));
				// The 500 here is the kefir coupon's value, not the 300 that the kefir's DISC row
				// would give.
				Assert.Equal(new Money(500), receipt.ReceiptItems[1].OfferSum);
				// the kefir's line is cancelled: only the milk's coupon is redeemed
				receipt.CancelReceiptItem(receipt.ReceiptItems[1]);
				receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
				// The receipt is paid only after the cancel, so the redeem is built from the milk
				// line alone.
				Assert.True(receipt.Payment(new Money(10000), null, null, null));

				for (int i = 0; i < 50 && !Proxy.Redeems.Any(r => r.Key == card); i++) Thread.Sleep(100);
				var redeem = Assert.Single(Proxy.Redeems.Where(r => r.Key == card));
				Assert.Contains("<barCode>" + Milk + "</barCode>", redeem.Value);
				Assert.DoesNotContain("<barCode>" + Kefir + "</barCode>", redeem.Value);
			}
			finally
			{
				till.Stop();
			}
		}

		[Fact]
		public void TwoLinesOfOneBarcodeShareTheCouponsCount()
		{
			const string card = "2770000000035";
			// A single milk coupon entry worth 5000 with a count of 2.
			Proxy.SetClient(card, new SymeRenProxyServer.Coupon { Type = 2, BarCode = Milk, Value = 5000, Count = 2 });
			Till till = Till.Start(Database.Value);
			try
			{
				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				till.DiscountLib.GetClient(card, "", 0);
				Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true));
				// The second line has a quantity of 2, so the receipt holds three units of milk
				// under one barcode.
				Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true, 2m));
				// the first line took one of the two coupons: the second line gets the one left
				Assert.Equal(new Money(5000), receipt.ReceiptItems[0].OfferSum);
				Assert.Equal(new Money(5000), receipt.ReceiptItems[1].OfferSum);
				receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
				// (5000 + 10000) − 2 × 5000 = 5000 is left to pay, which 10000 covers.
				Assert.True(receipt.Payment(new Money(10000), null, null, null));

				// the redeem counts the coupons of both lines
				for (int i = 0; i < 50 && !Proxy.Redeems.Any(r => r.Key == card); i++) Thread.Sleep(100);
				var redeem = Assert.Single(Proxy.Redeems.Where(r => r.Key == card));
				Assert.Contains("<count>2</count>", redeem.Value);
				// The count is 2 coupons, one per line, while countInPosition is 1 + 2 = 3 units.
				Assert.Contains("<countInPosition>3</countInPosition>", redeem.Value);
			}
			finally
			{
				till.Stop();
			}
		}

		[Fact]
		public void ACardTheProxyDoesNotKnowIsRefusedAndNothingIsDiscounted()
		{
			Till till = Till.Start(Database.Value);
			try
			{
				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				MPDomainException ex = Assert.Throws<MPDomainException>(() => till.DiscountLib.GetClient("2770000000099", "", 0));
				Assert.StartsWith("Цифровые купоны не доступны", ex.Message);
				Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true));
				// With no client accepted, milk keeps its full price of 5000.
				Assert.Equal(new Money(5000), receipt.ReceiptSum);
				// The receipt is cancelled rather than paid, so no redeem is sent for it.
				receipt.CancelReceipt();
			}
			finally
			{
				till.Stop();
			}
		}
	}
}
