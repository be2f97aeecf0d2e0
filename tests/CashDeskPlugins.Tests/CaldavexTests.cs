/*
 * Drives the two ClientSDK bank-terminal drivers, the bonus one and the gift-card one, against an
 * in-process processing server whose balances the tests set and read. A shared database puts both
 * terminals' XML settings, with the server's port filled in, into the profile's binary parameters,
 * sets the card masks and adds one article priced 25000. Each test sets a balance, starts the
 * till, gets the driver by its terminal id and runs payment, refusal and cancel or rollback
 * transactions, checking the server's balance after every step. The receipt of two cakes is then
 * paid in full and closed, and the till is always stopped in finally.
 */
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// 070 on 071's ClientSDK: the bonuses of the receipt's card pay part of a receipt through 070's
	/// bonus terminal, or a gift card scanned at its gift-card terminal, and the payment is cancelled, on the Caldavex
	/// processing stand-in; the terminals' ClientSDK settings (Url, Auth of the cash desk's login) are binary parameters
	/// of the profile (DefaultBankTerminalPort, ClientGiftCardTerminal_XmlConfig_Caldavex), the gift cards' mask is the
	/// profile's DiscountMask prefixed "G".
	/// </summary>
	public class CaldavexTests
	{
		/// <summary>
		/// The article's barcode, bound to the PACK and price rows the database inserts.
		/// </summary>
		const string Cake = "4600000000079";
		/// <summary>
		/// The bonus card; at 13 digits starting with 299 it fits the first pattern of the
		/// DiscountMask below.
		/// </summary>
		const string Card = "2990000000015";
		/// <summary>
		/// The gift card; 2991 followed by nine digits fits the pattern prefixed with G.
		/// </summary>
		const string GiftCard = "2991000000028";
		const string Terminal = "{BB73F1E3-E8E7-4934-9C70-C8B6FEBBB958}";
		const string GiftTerminal = "{911A2BDA-FDE0-460F-B81D-F954FF630D9A}";
		/// <summary>
		/// A format string: {0} is replaced with the server's port, so both terminals reach the
		/// same in-process server.
		/// </summary>
		const string Settings = "<CaldavexDeviceApiClientSettings><Url>http://127.0.0.1:{0}/</Url><Auth Login=\"3\" Password=\"kassa3\" />"
			+ "<Timeout>10000</Timeout></CaldavexDeviceApiClientSettings>";
		/// <summary>
		/// An empty set of extra transaction parameters, shared by every call.
		/// </summary>
		static readonly TransactionInfoParameter[] NoExt = new TransactionInfoParameter[0];

		// the cash desk (LOCALPROFILE.CASHDESKID 3) is the ClientSDK's login
		static readonly CaldavexServer.CaldavexServer Service = new CaldavexServer.CaldavexServer(0, "3", "kassa3");

		/// <summary>
		/// Lazy, so the database is built on first use, after the static server has its port to
		/// write into the settings.
		/// </summary>
		static readonly System.Lazy<CashDeskDatabase> Database = new System.Lazy<CashDeskDatabase>(() => new CashDeskDatabase("qr_cal_bonus", Till.Rows(
			"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.DefaultBankTerminalPort
				+ ", '" + string.Format(Settings, Service.Port) + "')",
			"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.ClientGiftCardTerminal_XmlConfig_Caldavex
				+ ", '" + string.Format(Settings, Service.Port) + "')",
			"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountMask + ", 'D^299[0-9]{10}$;G^2991[0-9]{9}$')",
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Торт', 'Торт', 1, NULL)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'шт.', 1, 1)",
			"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Cake + "', 10)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 25000, 0)")));

		[Fact]
		public void BonusesPayPartOfTheReceiptAndThePaymentIsCancelled()
		{
			// 150 bonuses on the card; the refused payment of 200 and the accepted one of 100 are
			// measured against this.
			Service.SetBonuses(Card, 150m);
			Till till = Till.Start(Database.Value);
			try
			{
				IBankTerminal driver = (IBankTerminal)DeviceInfo.GetDriver(DeviceType.BankTerminal, Terminal);
				Assert.True(driver.IsOpened);

				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Assert.True(receipt.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				Assert.True(receipt.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				// the card and the purchase the discount module got for the receipt
				receipt.ReceiptDiscount = new DiscValues(0, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false) { Client = new Client { CardCode = Card } };
				receipt.ReceiptEnvironment[Caldavex.CaldavexHelper.CaldavexPurchaseIdKey] = "purchase-1";

				// more than the card holds: refused, the cashier is told what it can pay
				string refused = Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(20000), null, TransactionType.Payment, NoExt, 200m, 933, 2)).Message;
				Assert.StartsWith("Недостаточно средств!", refused);
				Assert.Contains("150", refused);
				Assert.Equal(150m, Service.Balance(Card));

				// 100 of 150 is paid, leaving 50; the whole Money(10000) is booked against the
				// first receipt line's ItemId.
				PaymentParameters paid = driver.ExecuteTransaction(new Money(10000), null, TransactionType.Payment, NoExt, 100m, 933, 2);
				Assert.Equal(Card, paid.CardNumber);
				Assert.Equal(new Money(10000), paid.BonusSumItems[receipt.ReceiptItems[0].ItemId]);
				Assert.True(paid.PaymentEnvironment.ContainsKey(Caldavex.CaldavexHelper.CaldavexBonusPayment));
				Assert.Equal(50m, Service.Balance(Card));

				// Cancelling with the returned PaymentParameters restores the full 150.
				driver.ExecuteTransaction(paid.Summa, paid, TransactionType.CancelPayment, NoExt, 100m, 933, 2);
				Assert.Equal(150m, Service.Balance(Card));
				// a payment is given back once
				Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(paid.Summa, paid, TransactionType.CancelPayment, NoExt, 100m, 933, 2));
				Assert.Equal(150m, Service.Balance(Card));

				// Two cakes at 25000 make 50000, so this payment covers the receipt exactly and
				// closes it.
				Assert.True(receipt.Payment(new Money(50000), null, null, null));
				Assert.True(receipt.IsClosed);
			}
			finally
			{
				till.Stop();
			}
		}

		[Fact]
		public void AGiftCardPaysPartOfTheReceiptAndThePaymentIsRolledBack()
		{
			// 300 on the gift card: 400 is refused, 200 is paid leaving 100, and the rollback
			// restores 300.
			Service.SetBonuses(GiftCard, 300m);
			Till till = Till.Start(Database.Value);
			try
			{
				IBankTerminal driver = (IBankTerminal)DeviceInfo.GetDriver(DeviceType.BankTerminal, GiftTerminal);
				Assert.True(driver.IsOpened);
				// The gift-card terminal asks for the card through StatusMessage and reads the
				// answer from VirtualPort; the first answer is a code that fails the mask, so the
				// terminal asks again.
				driver.StatusMessage += delegate(object sender, MessageEventArgs e)
				{
					// first a code that is no gift card, then the card (the terminal asks again)
					if (e.Message == "Введите подарочный сертификат!")
						driver.VirtualPort("123456");
					else if (e.Message.StartsWith("Введенный код не является подарочным сертификатом!"))
						ThreadPool.QueueUserWorkItem(delegate { Thread.Sleep(100); driver.VirtualPort(GiftCard); });
				};

				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Assert.True(receipt.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				Assert.True(receipt.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				receipt.ReceiptEnvironment[Caldavex.CaldavexHelper.CaldavexPurchaseIdKey] = "purchase-2";

				Assert.StartsWith("Недостаточно средств!",
					Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(40000), null, TransactionType.Payment, NoExt, 400m, 933, 2)).Message);
				PaymentParameters paid = driver.ExecuteTransaction(new Money(20000), null, TransactionType.Payment, NoExt, 200m, 933, 2);
				Assert.Equal(GiftCard, paid.CardNumber);
				Assert.True(paid.PaymentEnvironment.ContainsKey(Caldavex.CaldavexHelper.CaldavexGiftCardPayment));
				Assert.Equal(100m, Service.Balance(GiftCard));

				// PaymentRollback, not CancelPayment, is the gift card's undo; afterwards the
				// balance is back at 300.
				driver.ExecuteTransaction(paid.Summa, paid, TransactionType.PaymentRollback, NoExt, 200m, 933, 2);
				Assert.Equal(300m, Service.Balance(GiftCard));

				Assert.True(receipt.Payment(new Money(50000), null, null, null));
				Assert.True(receipt.IsClosed);
			}
			finally
			{
				till.Stop();
			}
		}

		[Fact]
		public void TheGiftCardTerminalPaysAgainAfterItIsClosedAndOpened()
		{
			Service.SetBonuses(GiftCard, 300m);
			Till till = Till.Start(Database.Value);
			try
			{
				IBankTerminal driver = (IBankTerminal)DeviceInfo.GetDriver(DeviceType.BankTerminal, GiftTerminal);
				// Closing and reopening on its default port must leave the driver able to pay
				// again, which the payment and rollback below prove.
				IDevice device = (IDevice)driver;
				device.Close();
				device.Open(device.DefaultPort);
				driver.StatusMessage += delegate(object sender, MessageEventArgs e)
				{
					// Here the card is given at the first request, with no invalid code before it.
					if (e.Message == "Введите подарочный сертификат!")
						driver.VirtualPort(GiftCard);
				};

				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Assert.True(receipt.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				Assert.True(receipt.AddReceiptItem(Cake, null, ArticleInputType.Scanner, false, true));
				receipt.ReceiptEnvironment[Caldavex.CaldavexHelper.CaldavexPurchaseIdKey] = "purchase-3";

				PaymentParameters paid = driver.ExecuteTransaction(new Money(20000), null, TransactionType.Payment, NoExt, 200m, 933, 2);
				Assert.Equal(100m, Service.Balance(GiftCard));
				driver.ExecuteTransaction(paid.Summa, paid, TransactionType.PaymentRollback, NoExt, 200m, 933, 2);
				Assert.Equal(300m, Service.Balance(GiftCard));

				Assert.True(receipt.Payment(new Money(50000), null, null, null));
			}
			finally
			{
				till.Stop();
			}
		}
	}
}
