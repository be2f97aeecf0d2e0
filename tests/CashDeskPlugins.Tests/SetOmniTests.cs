/*
 * Pays part of a receipt through two terminal drivers served by a local SetOmniServer. One driver
 * takes a gift card entered at a prompt; the other writes off the bonuses of the card on the
 * receipt's discount. The server's URLs are placed in XML configurations stored as binary profile
 * parameters under BonusCheckVisible and SlipCheckErrorMessage, together with a regex that
 * separates gift-card codes from other input. Each test seeds the server, opens a session with a
 * cash receipt for one cake at 25000, and sells two cakes for 50000. It then pays part by
 * terminal, cancels that payment, and closes the receipt in cash.
 */
using System;
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using SetOmniServices;
using Xunit;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// 046: a SetRetail gift card scanned at the till, or the bonuses of the receipt's card, pay part
	/// of a receipt through 046's terminals and the payment is cancelled, on the SOAP services' stand-in; the terminals'
	/// configurations are binary parameters of the profile (CASHPROFILEBPVG).
	/// </summary>
	public class SetOmniTests
	{
		const string Cake = "4600000000062";
		const string Card = "770001";
		const string BonusCard = "2770000000042";
		static readonly TransactionInfoParameter[] NoExt = new TransactionInfoParameter[0];

		/// <summary>
		/// Built with 0; its Port is read into the configuration URLs, and the tests read its
		/// balances back.
		/// </summary>
		static readonly SetOmniServer Service = new SetOmniServer(0);

		/// <summary>
		/// Gift-card codes must match ^77[0-9]{4}$: 770001 matches, 123456 does not, so the
		/// terminal refuses the first code and asks again.
		/// </summary>
		static readonly Lazy<CashDeskDatabase> Database = new Lazy<CashDeskDatabase>(() => new CashDeskDatabase("qr_pay_setomni", Till.Rows(
			"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.BonusCheckVisible
				+ ", '<Configuration><Item Type=\"UrlSetPresentCards\" Value=\"http://127.0.0.1:" + Service.Port + "/SetProcessing\" />"
				+ "<Item Type=\"RegexPresentCards\" Value=\"^77[0-9]{4}$\" /></Configuration>')",
			"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.SlipCheckErrorMessage
				+ ", '<Configuration><Item Type=\"UrlSetOmni\" Value=\"http://127.0.0.1:" + Service.Port + "/SetOmni\" />"
				+ "<Item Type=\"UrlSetDiscountCards\" Value=\"http://127.0.0.1:" + Service.Port + "/SetCards\" /></Configuration>')",
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Торт', 'Торт', 1, NULL)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'шт.', 1, 1)",
			"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Cake + "', 10)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 25000, 0)")));

		[Fact]
		public void AGiftCardPaysPartOfTheReceiptAndThePaymentIsCancelled()
		{
			// The gift card starts with 30000.
			Service.SetGiftCard(Card, 30000, null);
			Till till = Till.Start(Database.Value);
			try
			{
				Receipt first = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Assert.True(first.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				Assert.True(first.Payment(new Money(25000), null, null, null));

				IBankTerminal driver = (IBankTerminal)DeviceInfo.GetDriver(DeviceType.BankTerminal, "{7A8730A6-0014-40A9-8CE7-058C586D9E44}");
				// The driver comes from DeviceInfo already open; the test does not call Open.
				Assert.True(driver.IsOpened);
				driver.StatusMessage += delegate(object sender, MessageEventArgs e)
				{
					// first a code that is no gift card, then the card (the terminal asks again)
					if (e.Message == "Введите подарочный сертификат!")
						driver.VirtualPort("123456");
					else if (e.Message.StartsWith("Введенный код не является подарочным сертификатом!"))
						ThreadPool.QueueUserWorkItem(delegate { Thread.Sleep(200); driver.VirtualPort(Card); });
				};

				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Assert.True(receipt.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				Assert.True(receipt.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				// 40000 exceeds the 30000 on the card and is refused.
				Assert.StartsWith("Недостаточно средств!",
					Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(40000), null, TransactionType.Guarantee, NoExt, 400m, 933, 2)).Message);
				// 20000 is accepted and leaves 10000 on the card.
				PaymentParameters paid = driver.ExecuteTransaction(new Money(20000), null, TransactionType.Guarantee, NoExt, 200m, 933, 2);
				Assert.Equal(Card, paid.CardNumber);
				Assert.Equal(10000L, Service.Balance(Card));

				// only the whole payment is cancelled
				Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(10000), paid, TransactionType.Cancellation, NoExt, 100m, 933, 2));
				// Cancelling the whole 20000 restores the card to 30000.
				driver.ExecuteTransaction(paid.Summa, paid, TransactionType.Cancellation, NoExt, 200m, 933, 2);
				Assert.Equal(30000L, Service.Balance(Card));

				// With the card payment cancelled, cash pays the full 50000.
				Assert.True(receipt.Payment(new Money(50000), null, null, null));
				Assert.True(receipt.IsClosed);
			}
			finally
			{
				till.Stop();
			}
		}

		[Fact]
		public void BonusesPayPartOfTheReceiptAndThePendingWriteOffIsRolledBack()
		{
			// 150.75 bonuses are reported as Money 15075, at two decimals.
			Service.SetBonuses(BonusCard, 150.75m);
			Till till = Till.Start(Database.Value);
			try
			{
				Receipt first = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Assert.True(first.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				Assert.True(first.Payment(new Money(25000), null, null, null));

				IBankTerminal driver = (IBankTerminal)DeviceInfo.GetDriver(DeviceType.BankTerminal, "{73FF5245-E5E3-4980-BDF3-86109DA48215}");
				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Assert.True(receipt.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				Assert.True(receipt.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				// the card the discount module found for the receipt
				receipt.ReceiptDiscount = new DiscValues(0, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false) { Client = new Client { CardCode = BonusCard } };
				// The driver finds the card through the receipt's discount client, so the client
				// is set before any bonus call.
				Assert.Equal(new Money(15075), driver.GetAccountsInfo(BonusCard)[0].AccountSumma);

				// 20000 exceeds 15075 and is refused; the 10000 that follows leaves 5075.
				Assert.StartsWith("Недостаточно бонусов",
					Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(20000), null, TransactionType.Purchase, NoExt, 200m, 933, 2)).Message);
				PaymentParameters paid = driver.ExecuteTransaction(new Money(10000), null, TransactionType.Purchase, NoExt, 100m, 933, 2);
				// The payment's ACode is the transaction id the receipt keeps as
				// ExtDiscountTransId.
				Assert.Equal(receipt.ExtDiscountTransId, paid.ACode);
				// The whole 10000 is assigned to the first receipt item.
				Assert.Equal(new Money(10000), paid.BonusSumItems[receipt.ReceiptItems[0].ItemId]);
				Assert.Equal(5075L, Service.Balance(BonusCard));
				// a second bonus payment on the same receipt waits for the first to end
				Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(1000), null, TransactionType.Purchase, NoExt, 10m, 933, 2));

				// Refunding clears ExtDiscountTransId and returns the balance to 15075.
				driver.ExecuteTransaction(paid.Summa, paid, TransactionType.Refund, NoExt, 100m, 933, 2);
				Assert.Null(receipt.ExtDiscountTransId);
				Assert.Equal(15075L, Service.Balance(BonusCard));

				Assert.True(receipt.Payment(new Money(50000), null, null, null));
				Assert.True(receipt.IsClosed);
			}
			finally
			{
				till.Stop();
			}
		}
	}
}
