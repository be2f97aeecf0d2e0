using System;
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;
using SetOmniServices;
using Xunit;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// Issue 21, job 5 (046): a SetRetail gift card scanned at the till pays part of a receipt through the gift-card
	/// terminal and the payment is cancelled, on the SOAP services' stand-in; the terminal's configuration is the
	/// profile's binary parameter (CASHPROFILEBPVG).
	/// </summary>
	public class SetOmniGiftCardTests
	{
		const string Cake = "4600000000062";
		const string Card = "770001";
		static readonly TransactionInfoParameter[] NoExt = new TransactionInfoParameter[0];

		static readonly SetOmniServer Service = new SetOmniServer(0);

		static readonly Lazy<CashDeskDatabase> Database = new Lazy<CashDeskDatabase>(() => new CashDeskDatabase("qr_pay_setomni", Till.Rows(
			"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.BonusCheckVisible
				+ ", '<Configuration><Item Type=\"UrlSetPresentCards\" Value=\"http://127.0.0.1:" + Service.Port + "/SetProcessing\" />"
				+ "<Item Type=\"RegexPresentCards\" Value=\"^77[0-9]{4}$\" /></Configuration>')",
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Торт', 'Торт', 1, NULL)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'шт.', 1, 1)",
			"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Cake + "', 10)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 250.00, 0)")));

		[Fact]
		public void AGiftCardPaysPartOfTheReceiptAndThePaymentIsCancelled()
		{
			Service.SetGiftCard(Card, 30000, null);
			Till till = Till.Start(Database.Value);
			try
			{
				Receipt first = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Assert.True(first.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				Assert.True(first.Payment(new Money(25000), null, null, null));

				IBankTerminal driver = (IBankTerminal)DeviceInfo.GetDriver(DeviceType.BankTerminal, "{7A8730A6-0014-40A9-8CE7-058C586D9E44}");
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
				Assert.StartsWith("Недостаточно средств!",
					Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(40000), null, TransactionType.Guarantee, NoExt, 400m, 933, 2)).Message);
				PaymentParameters paid = driver.ExecuteTransaction(new Money(20000), null, TransactionType.Guarantee, NoExt, 200m, 933, 2);
				Assert.Equal(Card, paid.CardNumber);
				Assert.Equal(10000L, Service.Balance(Card));

				// only the whole payment is cancelled
				Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(10000), paid, TransactionType.Cancellation, NoExt, 100m, 933, 2));
				driver.ExecuteTransaction(paid.Summa, paid, TransactionType.Cancellation, NoExt, 200m, 933, 2);
				Assert.Equal(30000L, Service.Balance(Card));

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
