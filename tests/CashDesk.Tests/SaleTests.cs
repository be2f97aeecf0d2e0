/*
 * Drives the till's receipt domain directly, without the GUI, against a till database built per
 * DBMS from the insert script in NewTill. Each test calls Start, which connects the shared data
 * holder, loads the cash profile from it, opens the devices and logs the cashier in, and gets back
 * a TestDomain that records each message the domain shows instead of displaying it. The tests then
 * build a Receipt, add lines by barcode or article code, pay or recalculate, and check sums,
 * offers, the printer, the SALES rows and the message centre. Each test ends in a finally that
 * logs out and, where devices are still open, closes the device manager, since the domain service,
 * data holder and device manager are singletons shared by all tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuaneRen.Devices;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.MP2003.CashDesk.DrataTor;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// A sale through the receipt domain and a test IDomainCommon, on a till database made by
	/// the script: the cashier logs in, an article is added by barcode at its PACKPRC price, 141's standard discount
	/// applies the article's DISC row, cash above the sum closes the receipt (printed on 038, written to SALES) and
	/// leaves the change; an unknown barcode is reported as an error and leaves the receipt as it was.
	/// </summary>
	public class SaleTests
	{
		/// <summary>
		/// Written as the DEVICENAME of device 1, the device the script binds to the Printer
		/// subsystem.
		/// </summary>
		const string Emulator = "BDA1C227-3FE0-4156-8929-00B5AF8CC025";
		/// <summary>
		/// Milk's barcode (pack 10, price 5000); the same value as TillDatabase.Barcode.
		/// </summary>
		const string Barcode = "4600000000017";
		/// <summary>
		/// Kefir's barcode (pack 20, price 3000), whose offer needs at least two pieces.
		/// </summary>
		const string Pair = "4600000000024";

		/// <summary>
		/// One database per DBMS, made on first use and reused by every later test on that DBMS.
		/// </summary>
		static readonly Dictionary<Dbms, CashDeskDatabase> Tills = new Dictionary<Dbms, CashDeskDatabase>();

		/// <summary>
		/// Looks the DBMS up in Tills and creates its database only when it is missing.
		/// </summary>
		static CashDeskDatabase Till(Dbms dbms)
		{
			CashDeskDatabase till;
			if (!Tills.TryGetValue(dbms, out till))
			{
				Tills[dbms] = till = NewTill(dbms);
			}
			return till;
		}

		static CashDeskDatabase NewTill(Dbms dbms)
		{
			// Firebird's database gets a different name from the other DBMSs'. The script makes
			// profile 1 current with device 1 as its printer, cashier 10 with key 111 (the one
			// Start logs in), and three articles: milk (barcode, price 5000, coefficient 6 through
			// property group 1), kefir (barcode, price 3000) and cheese (no barcode, code 300,
			// price 10000). DISC rows 5, 6 and 7 carry those articles' OFFERIDs: 10% plain, 10%
			// under Q(2,), and 20% limited to a past date range.
			return new CashDeskDatabase(dbms, dbms == Dbms.Firebird ? "qr_tillsale_cashdesk_sale" : "qr_till_sale",
			"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Касса зала')",
			"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", 'Стандартная скидка')",
			"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID, GUINAME) "
				+ "VALUES (1, 'Основной', 1, 7, 3, 'Касса 3', 1, 'Simple')",
			"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) "
				+ "VALUES (1, 1, " + (int)DeviceType.Printer + ", '" + Emulator + "', " + (int)PortType.COM + ", 1, '')",
			"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Printer + ", 1)",
			"INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Кассиры', 0)",
			"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERNAME, CASHIERKEY, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (10, 1, 'Иванова', '111', 0, 0)",
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Молоко', 'Молоко', 1, 5)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PROPERTYGRPID) VALUES (10, 1, 'бут.', 1, 1, 1)",
			"INSERT INTO NUMBERS (NUMBERID, NUMBERNAME, NUMBERVALUE) VALUES (1, 'Коэффициент', 6)",
			"INSERT INTO NUMPROPERTY (PROPERTYGRPID, NUMPROPERTYKEY, NUMBERID) VALUES (1, " + (int)QuaneRen.MP2003.Globals.SyncConst.NumProperty.PropertyKey.ARTB_COEFF + ", 1)",
			"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Barcode + "', 10)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 5000, 0)",
			"INSERT INTO DISC (DISCID, DISCNAME, DISCVAL, DISCCOND, DISCTIME, DISCDATE, DISCMANUALINP) VALUES (5, 'Молоко -10%', '10%', '', '', '', 0)",
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (2, 200, 'Кефир', 'Кефир', 1, 6)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (20, 2, 'бут.', 1, 1)",
			"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (2, '" + Pair + "', 20)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (20, 1, 3000, 0)",
			"INSERT INTO DISC (DISCID, DISCNAME, DISCVAL, DISCCOND, DISCTIME, DISCDATE, DISCMANUALINP) VALUES (6, 'Кефир от двух', '10%', 'Q(2,)', '', '', 0)",
			"INSERT INTO DISC (DISCID, DISCNAME, DISCVAL, DISCCOND, DISCTIME, DISCDATE, DISCMANUALINP) VALUES (7, 'Прошедшая', '20%', '', '', '20200101-20201231', 0)",
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (3, 300, 'Сыр', 'Сыр', 1, 7)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (30, 3, 'шт.', 1, 1)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (30, 1, 10000, 0)");
		}

		/// <summary>The interface the domain runs in: it keeps the messages it is shown.</summary>
		class TestDomain : IDomainCommon
		{
			/// <summary>
			/// Each message the domain shows, its kind and text, in the order shown; tests assert
			/// on it for an error or for silence.
			/// </summary>
			public readonly List<KeyValuePair<MessageType, string>> Messages = new List<KeyValuePair<MessageType, string>>();
			/// <summary>
			/// The connected data holder Start passes in; DataHolder returns it as is.
			/// </summary>
			readonly DataBaseGateway.DataHolder holder;

			public TestDomain(DataBaseGateway.DataHolder holder)
			{
				this.holder = holder;
			}

			/// <summary>
			/// The members that read Domain go to the live singletons, so they reflect whoever is
			/// logged in at the time of the call.
			/// </summary>
			CashDeskDomainService Domain { get { return CashDeskDomainService.GetUniqueInstance(); } }
			public int CurrentCashierId { get { return Domain.CurrentCashier.CashierId; } }
			public string CurrentCashierName { get { return Domain.CurrentCashier.CashierName; } }
			public bool CheckPermission(CashierPermissions pvg) { return Domain.CheckPermission(pvg); }
			/// <summary>
			/// Goes to the same domain check as CheckPermission; there is no separate path here.
			/// </summary>
			public bool CheckPermissionNotRisePermissions(CashierPermissions pvg) { return Domain.CheckPermission(pvg); }
			/// <summary>
			/// Records the message and answers false without showing anything; the overload below
			/// ignores useStackMsg.
			/// </summary>
			public bool ShowDomainMessage(MessageType msgType, string message) { Messages.Add(new KeyValuePair<MessageType, string>(msgType, message)); return false; }
			public bool ShowDomainMessage(MessageType msgType, bool useStackMsg, string message) { return ShowDomainMessage(msgType, message); }
			/// <summary>
			/// Dialogs, domain actions and the wait screen do nothing here; the data overload of
			/// RunDomainAction returns null.
			/// </summary>
			public void CloseAllMessageForm() { }
			public void RunDomainAction(DomainActions action) { }
			public object[] RunDomainAction(DomainActions action, object extData) { return null; }
			public void ShowWait(string message) { }
			public void HideWait() { }
			public SessionInfo SessionInfo { get { return Domain.SessionInfo; } }
			public IDiscount DiscountLib { get { return Domain.DiscountLib; } }
			public DataBaseGateway.DataHolder DataHolder { get { return holder; } }
			public DeviceManager DeviceManager { get { return DeviceManager.GetUniqueInstance(); } }
			public CashProfile CurrentCashProfile { get { return Domain.CurrentCashProfile; } }
		}

		/// <summary>
		/// The DBMS used by the tests that are not run per DBMS.
		/// </summary>
		static TestDomain Start()
		{
			return Start(Dbms.Firebird);
		}

		/// <summary>
		/// Order matters: LoadSettings reads holder.LocalDB, so the connection comes first; the
		/// device manager is initialised from the profile only after its settings are loaded; Login
		/// then takes key 111, cashier 10's CASHIERKEY in the script.
		/// </summary>
		static TestDomain Start(Dbms dbms)
		{
			DataBaseGateway.DataHolder holder = DataBaseGateway.DataHolder.GetUniqueInstance();
			holder.Connect(Till(dbms).ConParam());
			CashProfile profile = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
			profile.LoadSettings(holder.LocalDB);
			DeviceManager.GetUniqueInstance().Init(profile);
			CashDeskDomainService.GetUniqueInstance().Login("111", null);
			return new TestDomain(holder);
		}

		[Theory]
		[InlineData(Dbms.Firebird)]
		[InlineData(Dbms.PostgreSQL)]
		[InlineData(Dbms.MySql)]
		public void ASaleByBarcodeGetsItsOfferDiscountAndClosesWithChangePrintedAndWritten(Dbms dbms)
		{
			TestDomain ui = Start(dbms);
			try
			{
				// A new receipt becomes the current one in the domain's slots, as the next line
				// checks.
				Receipt receipt = new Receipt(ui, Receipt.ReceiptType.Sale, 0);
				Assert.Same(receipt, CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt);
				Assert.True(receipt.AddReceiptItem(Barcode, null, ArticleInputType.Scanner, false, true));
				Receipt.ReceiptItem item = Assert.Single(receipt.ReceiptItems);
				// Pack 10's PACKPRC price, 5000.
				Assert.Equal(new Money(5000), item.Price);
				// Property key ARTB_COEFF in pack 10's group 1 points at NUMBERS row 1, whose
				// value is 6.
				Assert.Equal(6m, item.CurrentPackage.GetNumberProperty(QuaneRen.MP2003.Globals.SyncConst.NumProperty.PropertyKey.ARTB_COEFF));
				// 141 applies the article's DISC row (10%)
				Assert.Equal(new Money(500), item.OfferSum);
				Assert.Equal("Молоко -10%", item.OfferDescription);
				// 5000 − 500 = 4500.
				Assert.Equal(new Money(4500), receipt.ReceiptSum);

				receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
				// the session is open from the first payment on
				Assert.True(receipt.Payment(new Money(1000), null, null, null));
				// The first 1000 leaves the receipt open with 3500 still due.
				Assert.True(receipt.IsOpen);
				Assert.NotNull(receipt.Session);
				Assert.Equal(receipt.Session.SessionId, CashDeskDomainService.GetUniqueInstance().SessionInfo.SessionId);
				// 1000 + 9000 = 10000 paid against 4500 closes the receipt, leaves 5500 change in
				// RestSum and empties the current slot.
				Assert.True(receipt.Payment(new Money(9000), null, null, null));
				Assert.Empty(ui.Messages);
				Assert.True(receipt.IsClosed);
				Assert.Equal(new Money(5500), receipt.RestSum);
				Assert.Null(CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt);
				// printed on 038: the emulator keeps the receipt it was last given
				QuaneRen.Devices.Printers.IFiscalPrinter printer = DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter;
				// FindReceipt returns the barcode of the last sale receipt and, through
				// printedNumber, the number printed with it; both must match this receipt's
				// barcode, system number and fiscal number.
				string printedNumber;
				Assert.Equal(receipt.ReceiptBarcode, printer.FindReceipt(QuaneRen.Devices.Printers.ReceiptType.Sale, null, out printedNumber));
				Assert.Equal(receipt.SystemNumber.ToString(), printedNumber);
				Assert.Equal(printedNumber, receipt.FiscalNumber);

				IMPDataBase db = ui.DataHolder.LocalDB;
				// Only rows with SALESTAG 0 for this receipt number are taken; one is expected:
				// article code 100, 4500 net and 500 discount, tied to the session the first
				// payment opened.
				DataTable sales = db.GetDir(new PrepQuery("SELECT * FROM SALES WHERE SALESTAG = 0 AND SALESNUM = " + receipt.SystemNumber, new QueryParamCollection()), false);
				DataRow row = Assert.Single(sales.Rows.Cast<DataRow>());
				Assert.Equal(100, Convert.ToInt32(row["SALESCODE"]));
				Assert.Equal(4500m, Convert.ToDecimal(row["SALESSUM"]));
				Assert.Equal(500m, Convert.ToDecimal(row["SALESDISC"]));
				Assert.Equal(receipt.Session.SessionId, Convert.ToInt32(row["SESSID"]));
				// A single session row is expected in SESS.
				Assert.Equal(1, db.GetDir(new PrepQuery("SELECT * FROM SESS", new QueryParamCollection()), false).Rows.Count);
				// At least one SALESEXT row is written for the receipt's number.
				Assert.True(db.GetDir(new PrepQuery("SELECT * FROM SALESEXT WHERE SALESNUM = " + receipt.SystemNumber, new QueryParamCollection()), false).Rows.Count > 0);
				// the refund of that receipt by its fiscal number: its line at 50.00, its payments in cash net of the change
				Assert.True(CashDeskDomainService.GetUniqueInstance().FindRefundSco(new CashDeskDomainService.RefundReceiptFindData { FiscalNumber = receipt.FiscalNumber, ReceiptDate = DateTime.Now.AddMinutes(1) }));
				Receipt refund = CashDeskDomainService.GetUniqueInstance().Slots.RefundReceipt;
				Assert.Equal(new Money(5000), Assert.Single(refund.OfflineReceiptItems).Price);
				// The 5500 change comes off the second payment, 9000 − 5500 = 3500, while the
				// first 1000 stays as paid.
				Assert.Equal(new[] { 1000m, 3500m }, refund.RefundPayments.Select(p => p.Summa.DecimalAmount).ToArray());
				Assert.All(refund.RefundPayments, p => Assert.Equal(CashDeskPaymentType.Cash, p.PaymentType));
				// The refund is cancelled rather than paid.
				refund.CancelReceipt();
			}
			finally
			{
				// Logging out and closing the devices leave the singletons ready for the next
				// test's Start.
				CashDeskDomainService.GetUniqueInstance().Logout();
				DeviceManager.GetUniqueInstance().Close();
			}
		}

		[Fact]
		public void AnUnknownBarcodeIsReportedAsAnErrorAndLeavesTheReceiptUnchanged()
		{
			TestDomain ui = Start();
			try
			{
				Receipt receipt = new Receipt(ui, Receipt.ReceiptType.Sale, 1);
				Assert.True(receipt.AddReceiptItem(Barcode, null, ArticleInputType.Scanner, false, true));
				// The sum with milk alone, compared again after the failed add.
				Money sum = receipt.ReceiptSum;

				// No EXBARC row holds this barcode, so the add fails and a single Error message
				// naming the barcode is recorded.
				Assert.False(receipt.AddReceiptItem("2999999999990", null, ArticleInputType.Scanner, false, true));
				KeyValuePair<MessageType, string> message = Assert.Single(ui.Messages);
				Assert.Equal(MessageType.Error, message.Key);
				Assert.Contains("2999999999990", message.Value);
				Assert.Single(receipt.ReceiptItems);
				Assert.Equal(sum, receipt.ReceiptSum);
				receipt.CancelReceipt();
			}
			finally
			{
				CashDeskDomainService.GetUniqueInstance().Logout();
				DeviceManager.GetUniqueInstance().Close();
			}
		}
			[Fact]
		public void AQuantityConditionGivesTheOfferFromTheSecondPieceAndAPastPeriodNone()
		{
			TestDomain ui = Start();
			try
			{
				Receipt receipt = new Receipt(ui, Receipt.ReceiptType.Sale, 3);
				// Q(2,): one piece gets nothing
				Assert.True(receipt.AddReceiptItem(Pair, null, ArticleInputType.Scanner, false, true));
				Assert.Equal(new Money(0), receipt.ReceiptItems[0].OfferSum);
				// two pieces: 10% off each line
				Assert.True(receipt.AddReceiptItem(Pair, null, ArticleInputType.Scanner, false, true));
				// 10% of 3000 is 300 on each of the two lines; 2 × (3000 − 300) = 5400.
				Assert.All(receipt.ReceiptItems, i => Assert.Equal(new Money(300), i.OfferSum));
				Assert.Equal(new Money(5400), receipt.ReceiptSum);
				// the article code finds the default pack; its offer's period is over
				Assert.True(receipt.AddReceiptItem("300", null, ArticleInputType.Keyboard, false, true));
				Assert.Equal(new Money(0), receipt.ReceiptItems[2].OfferSum);
				// 5400 + 10000 = 15400: the cheese stays at full price, its DISC row 7 range being
				// past.
				Assert.Equal(new Money(15400), receipt.ReceiptSum);
				// None of the three adds showed a message.
				Assert.Empty(ui.Messages);
				receipt.CancelReceipt();
			}
			finally
			{
				CashDeskDomainService.GetUniqueInstance().Logout();
				DeviceManager.GetUniqueInstance().Close();
			}
		}

		[Fact]
		public void WithoutAPrinterThePaymentIsRefusedAndTheReceiptStaysOpenAndUnwritten()
		{
			TestDomain ui = Start();
			// Closing the device manager right after Start leaves the receipt with no printer.
			DeviceManager.GetUniqueInstance().Close();
			try
			{
				Receipt receipt = new Receipt(ui, Receipt.ReceiptType.Sale, 4);
				Assert.True(receipt.AddReceiptItem(Barcode, null, ArticleInputType.Scanner, false, true));
				// Payment is refused with an Error message; nothing is paid, the whole 4500 is
				// still due and no SALES row exists for the receipt number.
				Assert.False(receipt.Payment(new Money(5000), null, null, null));
				Assert.Equal(MessageType.Error, Assert.Single(ui.Messages).Key);
				Assert.True(receipt.IsOpen);
				Assert.True(receipt.NeedPayment);
				Assert.Equal(new Money(4500), receipt.RestSum);
				Assert.Empty(receipt.Payments);
				Assert.Equal(0, ui.DataHolder.LocalDB.GetDir(new PrepQuery("SELECT * FROM SALES WHERE SALESNUM = " + receipt.SystemNumber, new QueryParamCollection()), false).Rows.Count);
				receipt.CancelReceipt();
			}
			finally
			{
				// The devices are already closed, so only the logout is needed.
				CashDeskDomainService.GetUniqueInstance().Logout();
			}
		}

		/// <summary>The message clients' parameters a test gives: one message for one subsystem.</summary>
		class OneMessage : ICashDeskMessageClientParamLoader
		{
			/// <summary>
			/// The subsystem name this loader answers for.
			/// </summary>
			readonly string subsystem;
			readonly CashDeskMessageClientParam parameter;

			public OneMessage(string subsystem, string condition, string text)
			{
				this.subsystem = subsystem;
				parameter = new CashDeskMessageClientParam(condition, text);
			}

			public CashDeskMessageClientParam[] LoadParameters(Guid clientId, string inputSubsystem)
			{
				// One parameter for its own subsystem and an empty array for any other, so the
				// client gets exactly one message, on that subsystem alone.
				return inputSubsystem == subsystem ? new CashDeskMessageClientParam[] { parameter } : new CashDeskMessageClientParam[0];
			}
		}

		[Fact]
		public void TheReceiptSumClientGivesItsMessageOnceTheReceiptPassesItsThreshold()
		{
			TestDomain ui = Start();
			List<MessageInfo> shown = new List<MessageInfo>();
			// Collects every message BottomLine sends; removed in finally so later tests do not
			// feed this list.
			EventHandler<MessagesSentEventArgs> show = (sender, e) => shown.AddRange(e.Messages);
			MessageCenter.BottomLine.MessagesSent += show;
			// 80.00: the second bottle (2 x 45.00) passes it
			MessageCenter.AddClient(new ReceiptSumMessageCenterClient(), new OneMessage(Subsystems.BottomLine, "8000", "Сумма чека {Sum}"));
			try
			{
				// One bottle: 4500, below the 8000 threshold, so nothing is sent.
				Receipt receipt = new Receipt(ui, Receipt.ReceiptType.Sale, 2);
				Assert.True(receipt.AddReceiptItem(Barcode, null, ArticleInputType.Scanner, false, true));
				Assert.Empty(shown);
				// Two bottles: 2 × 4500 = 9000 passes 8000; the text keeps its {Sum} mask and the
				// Sum tag carries 9000.
				Assert.True(receipt.AddReceiptItem(Barcode, null, ArticleInputType.Scanner, false, true));
				MessageInfo message = Assert.Single(shown);
				Assert.Equal("Сумма чека {Sum}", message.Text);
				Assert.Equal(new Money(9000).ToString(), message.MaskTags["Sum"]);
				// shown once: a third bottle gives nothing more
				Assert.True(receipt.AddReceiptItem(Barcode, null, ArticleInputType.Scanner, false, true));
				Assert.Single(shown);
				receipt.CancelReceipt();
			}
			finally
			{
				// Detached so the shared BottomLine no longer adds to this test's list.
				MessageCenter.BottomLine.MessagesSent -= show;
				MessageCenter.Stop();
				CashDeskDomainService.GetUniqueInstance().Logout();
				DeviceManager.GetUniqueInstance().Close();
			}
		}

		/// <summary>
		/// The card's receipt discount (rule, condition) on a cheese (100.00) and two kefirs; the receipt is
		/// recalculated and gives each line its receipt discount.
		/// </summary>
		static Receipt CardReceipt(TestDomain ui, string value, string condition, DateTime time, DateTime? birthday)
		{
			// Lines in a fixed order: index 0 is the cheese at 10000, indexes 1 and 2 the kefirs
			// at 3000 each.
			Receipt receipt = new Receipt(ui, Receipt.ReceiptType.Sale, 3);
			Assert.True(receipt.AddReceiptItem("300", null, ArticleInputType.Keyboard, false, true));
			Assert.True(receipt.AddReceiptItem(Pair, null, ArticleInputType.Scanner, false, true));
			Assert.True(receipt.AddReceiptItem(Pair, null, ArticleInputType.Scanner, false, true));
			// Discount 9 with the given value and condition, held by a client whose birthday is
			// the one given (null for none).
			receipt.ReceiptDiscount = new DiscValues(9, "Карта", value, condition, "", "", false)
			{
				Client = new QuaneRen.MP2003.Entities.Client(1, 1, null, "Петров", birthday, false, 0, null, null, null)
			};
			// The condition is judged at this time rather than the clock; Recalc then spreads the
			// discount over the lines.
			receipt.DiscountDateTime = time;
			receipt.Recalc();
			return receipt;
		}

		[Fact]
		public void ACardDiscountFollowsItsConditionAcrossTheNewYearAndItsLines()
		{
			TestDomain ui = Start();
			try
			{
				// a birthday on 30 December with 5 days around it: 2 January is in the window
				Receipt receipt = CardReceipt(ui, "10%", "H(5)", new DateTime(2027, 1, 2, 12, 0, 0), new DateTime(1990, 12, 30));
				// 10% of the cheese's 10000 is 1000.
				Assert.Equal(new Money(1000), receipt.ReceiptItems[0].ReceiptDiscountSum);
				receipt.CancelReceipt();
				// 10.00 off the receipt, shared only by the kefirs (two of them); the cheese gets none
				receipt = CardReceipt(ui, "S10", "Q(2,)", DateTime.Now, null);
				Assert.Equal(new Money(0), receipt.ReceiptItems[0].ReceiptDiscountSum);
				// The two kefir shares add up to the whole 10.00, that is 1000.
				Assert.Equal(new Money(1000), receipt.ReceiptItems[1].ReceiptDiscountSum + receipt.ReceiptItems[2].ReceiptDiscountSum);
				receipt.CancelReceipt();
				// a stray ')' refuses the condition rather than keeping its first part (Q(1,) takes the cheese)
				receipt = CardReceipt(ui, "10%", "Q(1,))&Q(2,)", DateTime.Now, null);
				Assert.Equal(new Money(0), receipt.ReceiptItems[0].ReceiptDiscountSum);
				receipt.CancelReceipt();
				// the set (one kefir) is met on the kefir's line; the two cheeses after it pass by D(): 10% of both
				receipt = new Receipt(ui, Receipt.ReceiptType.Sale, 3);
				Assert.True(receipt.AddReceiptItem(Pair, null, ArticleInputType.Scanner, false, true));
				// The last argument adds the cheese as two pieces, 2 × 10000 = 20000.
				Assert.True(receipt.AddReceiptItem("300", null, ArticleInputType.Keyboard, false, true, 2m));
				receipt.ReceiptDiscount = new DiscValues(9, "Карта", "10%", "N(1,{W,1:200})|D()", "", "", false);
				receipt.Recalc();
				// 10% of the kefir's 3000.
				Assert.Equal(new Money(300), receipt.ReceiptItems[0].ReceiptDiscountSum);
				// 10% of the cheese line's 20000.
				Assert.Equal(new Money(2000), receipt.ReceiptItems[1].ReceiptDiscountSum);
				receipt.CancelReceipt();
			}
			finally
			{
				CashDeskDomainService.GetUniqueInstance().Logout();
				DeviceManager.GetUniqueInstance().Close();
			}
		}
	}
}
