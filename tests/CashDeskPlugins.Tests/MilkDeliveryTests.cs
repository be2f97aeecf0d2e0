/*
 * Runs a till whose profile names MilkDeliveryDiscount and points its OLEStorage setting at a
 * local MilkDeliveryService, then checks the discount's round trip with that service. The service
 * is built with 0 and its Port is then read into the profile row, so the till and the test use the
 * same listener. The first test seeds purchases for client "5", scans milk twice, pays, and
 * inspects what the service received. The second clears the domain's cached discount module by
 * reflection, points a fresh till at its own service, and disposes that service while a receipt is
 * open.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using MilkDeliveryServer;
using CustomDiscount.MilkDelivery;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;
using Client = QuaneRen.MP2003.Entities.Client;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// 015's MilkDelivery: with a client on the receipt the discount takes the client's earlier
	/// purchases per goods group from the previous-purchases stand-in (the profile's OLEStorage) before the chain
	/// calculates, and the closed receipt's lines are sent back to it.
	/// </summary>
	public class MilkDeliveryTests
	{
		const string Milk = "4600000000017";
		/// <summary>
		/// Key under which the receipt's ReceiptTmpEnvironment holds the client's earlier
		/// purchases, as a Hashtable of goods group to amount.
		/// </summary>
		static readonly Guid OldItems = new Guid("{06354F8B-7542-42AF-BD75-8CB84A81E907}");

		/// <summary>
		/// Both the Database rows and the first test use this instance, so the port written into
		/// OLEStorage is the one whose RequestedClients and Receipts the test reads.
		/// </summary>
		static readonly MilkDeliveryService Service = new MilkDeliveryService(0);

		/// <summary>
		/// Lazy, so the database is built once on first use and reused by every test of the class.
		/// The article is in goods group 4, with pack 10 at price 5000.
		/// </summary>
		static readonly Lazy<CashDeskDatabase> Database = new Lazy<CashDeskDatabase>(() => new CashDeskDatabase("qr_plug_milk", Till.Rows(
			"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", 'MilkDeliveryDiscount')",
			"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.ChildDiscountName + ", 'Стандартная скидка')",
			"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.OLEStorage + ", '127.0.0.1:" + Service.Port + "')",
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Молоко', 'Молоко', 4, NULL)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1)",
			"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 5000, 0)")));

		[Fact]
		public void TheClientsPurchasesAreLoadedAndTheReceiptSentBack()
		{
			// Cleared first so that the closing check for leftover .rec files covers only this
			// run.
			if (Directory.Exists("MilkDeliveryReceiptItem"))
			{
				Directory.Delete("MilkDeliveryReceiptItem", true);
			}
			// Client "5" has 2000 in group 4 and 1000 in group 9. Both must come back in the
			// receipt's Hashtable, even though only group 4 is sold.
			Service.AddPurchase("5", 4, 2000);
			Service.AddPurchase("5", 9, 1000);
			Till till = Till.Start(Database.Value);
			try
			{
				Assert.IsType<MilkDeliveryDiscount>(till.DiscountLib);
				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				// Putting client 5 on the receipt discount is what makes the next scan ask the
				// service for that client's purchases.
				receipt.ReceiptDiscount = new DiscValues(0, "Клиент", string.Empty, string.Empty, string.Empty, string.Empty, false) { Client = new Client(5, 1, null) };
				Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true));
				Hashtable old = (Hashtable)receipt.ReceiptTmpEnvironment[OldItems];
				Assert.Equal(2000, old[4]);
				Assert.Equal(1000, old[9]);
				// the same client is not asked again
				Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true));
				// Two scans cause one request: the loaded purchases are reused while the receipt's
				// client stays the same.
				Assert.Equal(new[] { "5" }, Service.RequestedClients);

				receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
				// Two bottles at 5000 come to 10000, so cash of 10000 closes the receipt, and
				// closing sends its lines.
				Assert.True(receipt.Payment(new Money(10000), null, null, null));
				Assert.True(receipt.IsClosed);
			}
			finally
			{
				till.Stop();
			}

			// Checked after Stop, so the send on close has already happened; exactly one receipt
			// must have reached the service.
			var sent = Assert.Single(Service.Receipts);
			Assert.Equal("5", sent["ClientId"]);
			Assert.Equal("0", sent["SalesType"]);
			// "3" matches the CASHDESKID that Till.Rows writes into the local profile.
			Assert.Equal("3", sent["CashDeskId"]);
			// group, pack, quantity in steps (no step given: 1000 a piece), a line each
			Assert.Equal("4,10,1000|4,10,1000", sent["Articles"]);
			Assert.Empty(Directory.GetFiles("MilkDeliveryReceiptItem", "*.rec"));
		}

		[Fact]
		public void CountsOfTheFormerClientAreNotKeptWhenTheNewClientsRequestFails()
		{
			MilkDeliveryService own = new MilkDeliveryService(0);
			own.AddPurchase("5", 4, 2000);
			// a till started afresh on its own previous-purchases server: the domain's discount module is made anew
			FieldInfo libName = typeof(CashDeskDomainService).GetField("discountLibName", BindingFlags.NonPublic | BindingFlags.Instance);
			// Clearing discountLibName on the singleton domain makes the next Till.Start load the
			// discount module again with this database's OLEStorage, instead of reusing the one
			// bound to the shared Service.
			libName.SetValue(CashDeskDomainService.GetUniqueInstance(), null);
			Till till = Till.Start(new CashDeskDatabase("qr_plug_milk_failed", Till.Rows(
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", 'MilkDeliveryDiscount')",
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.ChildDiscountName + ", 'Стандартная скидка')",
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.OLEStorage + ", '127.0.0.1:" + own.Port + "')",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Молоко', 'Молоко', 4, NULL)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1)",
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10)",
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 5000, 0)")));
			try
			{
				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				receipt.ReceiptDiscount = new DiscValues(0, "Клиент", string.Empty, string.Empty, string.Empty, string.Empty, false) { Client = new Client(5, 1, null) };
				Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true));
				// The first scan brings client 5's group 4 amount, 2000, from the test's own
				// service.
				Assert.Equal(2000, ((Hashtable)receipt.ReceiptTmpEnvironment[OldItems])[4]);

				// the server is gone when another client comes onto the receipt
				own.Dispose();
				// Client 6 differs from the client whose purchases are held, so the next scan asks
				// again, now against a disposed service.
				receipt.ReceiptDiscount = new DiscValues(0, "Клиент", string.Empty, string.Empty, string.Empty, string.Empty, false) { Client = new Client(6, 1, null) };
				Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true));
				// The failed request leaves no key at all, so client 5's 2000 is never counted for
				// client 6.
				Assert.False(receipt.ReceiptTmpEnvironment.ContainsKey(OldItems));
			}
			finally
			{
				till.Stop();
				// Cleared again so that a later test does not get the module tied to the disposed
				// service.
				libName.SetValue(CashDeskDomainService.GetUniqueInstance(), null);
			}
		}
	}
}
