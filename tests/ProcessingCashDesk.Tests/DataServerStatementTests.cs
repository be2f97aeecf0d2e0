/*
 * Follows one client's deposit through the center's account service, the data server and the
 * till's closed-loop screen. The basic account is funded with 33000, then till 9 pays 25000 and
 * 8000 from it. Only the first receipt carrying those payment document IDs is stored on the data
 * server; the second is held back. With one receipt missing, the invoices warn and forbid a
 * refund. Once the second receipt is added, the statement prints every goods line and the invoices
 * list one caption per line. The invoice window's layout and text are checked, and refunding one
 * line returns its sum to the account.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CommonUnits.ImplementationManagment;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.OnlineServices;
using QuaneRen.MP2003.ProcessingCashDesk.Services;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;
using Xunit;
using CashProfile = QuaneRen.MP2003.CashDesk.Globals.CashProfile;
using DeviceManager = QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement.DeviceManager;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// Two till receipts paid by 053 from a client's local deposit account at the running center reached
	/// the data server (230's RefundService); the closed loop's «Выписка» (095 CloseDepositAccountController's statement)
	/// prints both receipts' lines, «Счета-фактуры» (ClosedLoopController.ShowInvoices) gets both receipts.
	/// </summary>
	[Collection("center")]
	public class DataServerStatementTests : IClassFixture<DataServerProcess>
	{
		readonly ProcessingCenter center;
		readonly DataServerProcess dataServer;

		public DataServerStatementTests(ProcessingCenter center, DataServerProcess dataServer)
		{
			this.center = center;
			this.dataServer = dataServer;
			ImplementationManager.RegisterAssembly(typeof(DataServerStatementTests).Assembly);
		}

		[Fact]
		public void TwoReceiptsPaidFromTheDepositArePrintedLineByLineInTheStatementAndMakeTheInvoices()
		{
			// client 144 of a local group: his deposit with 330.00 on it, two payments from it as 053 makes them (card 7144)
			ProcessingCenter.Execute(
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE) VALUES (40, 'Local', 4) ON CONFLICT DO NOTHING;" +
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (144, 40, 'Client 144', 0);" +
				"INSERT INTO DCARD (DCARDID, CLNTID, DCARDCODE, ISPAYMENT, LOCKED) VALUES ('P144', 144, '7144', 1, 0);" +
				"INSERT INTO PAYMENTSCHEME (PAYMENTSCHEMEID, ITEMORDER, ACCOUNTTYPEID, CURRENCYID) VALUES (44, 1, 10, 1);");
			// Accounts of types 10, 11 and 12 are opened for client 144 in currency 1; only the
			// type 10 one, kept as basic, is funded and checked.
			IAccountService accounts = AccountFactory.CreateRemoteService(center.Address, 30);
			Guid basic = accounts.OpenAccount(10, 1, 144, "", false);
			accounts.OpenAccount(11, 1, 144, "", false);
			accounts.OpenAccount(12, 1, 144, "", false);
			// 33000 is exactly the sum of the two payments, so the basic account ends at 0 before
			// the refund.
			accounts.ProcessDocument(new AddDocument(AccountDocSource.CashDeskService, Guid.NewGuid(), basic, 33000m), false);
			Guid[] paid = new Guid[2];
			decimal[] sums = { 25000m, 8000m };
			for (int i = 0; i < 2; i++)
			{
				// 44 is the scheme inserted above, whose single item is account type 10 in
				// currency 1; SAreaID 2 and SystemID 9 match the SALES rows written to the data
				// server.
				PaymentDocument payment = new PaymentDocument(AccountDocSource.CreditCardPlus, Guid.NewGuid(), 44, 1, "7144", sums[i]);
				payment.SAreaID = 2;
				payment.SystemID = 9;
				accounts.ProcessDocument(payment, false);
				// These document IDs are written below into the payment rows' SALESBARC.
				paid[i] = payment.DocID;
			}
			// Both payments must be among the basic account's documents before any receipt is
			// looked for.
			Guid[] documents = accounts.GetAccountDocID(144, 10, 1);
			Assert.Contains(paid[0], documents);
			Assert.Contains(paid[1], documents);

			// till 9's receipts 11 (two articles) and 12, each paid by one of them, as 181 writes them (kopecks)
			dataServer.Execute(
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, TAXGRPID) VALUES (4411, 4411, 'Чайник', 1), (4412, 4412, 'Чашки', 1), (4413, 4413, 'Сахар', 1);" +
				"INSERT INTO SALES (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG, SALESPOS, SALESCODE, PACKID, SALESCOUNT, SALESPRICE, " +
				"SALESSUM, SALESDISC, SALESCANC, SALESREFUND, CASHIERID, SALESBARC, PACKCOUNT, SALESTYPE, SALESTIME, FRECNUM, SRECNUM) VALUES " +
				"(2, 9, 1, 1, 0, 1, 4411, 4411, 1, 20000, 20000, 0, 0, 0, 1, '4810000000011', 1, 1, '20260105101500', '911', 11)," +
				"(2, 9, 1, 1, 0, 2, 4412, 4412, 2, 2500, 5000, 0, 0, 0, 1, '4810000000028', 1, 1, '20260105101500', '911', 11)," +
				"(2, 9, 1, 1, 1, 1, 0, 0, 0, 0, 25000, 0, 0, 0, 1, '" + paid[0] + "', 1, 2, '20260105101500', '911', 11)," +
				"(2, 9, 1, 1, 2, 0, 0, 0, 0, 0, 25000, 0, 0, 0, 1, '', 1, 0, '20260105101500', '911', 11)");
			// Kept back until after the first invoices check, so the server at first lacks the
			// receipt that carries paid[1].
			string receipt12 =
				"INSERT INTO SALES (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG, SALESPOS, SALESCODE, PACKID, SALESCOUNT, SALESPRICE, " +
				"SALESSUM, SALESDISC, SALESCANC, SALESREFUND, CASHIERID, SALESBARC, PACKCOUNT, SALESTYPE, SALESTIME, FRECNUM, SRECNUM) VALUES " +
				"(2, 9, 1, 2, 0, 1, 4413, 4413, 1, 8000, 8000, 0, 0, 0, 1, '4810000000035', 1, 1, '20260105103000', '912', 12)," +
				"(2, 9, 1, 2, 1, 1, 0, 0, 0, 0, 8000, 0, 0, 0, 1, '" + paid[1] + "', 1, 2, '20260105103000', '912', 12)," +
				"(2, 9, 1, 2, 2, 0, 0, 0, 0, 0, 8000, 0, 0, 0, 1, '', 1, 0, '20260105103000', '912', 12)";

			OpenDepositTests till = new OpenDepositTests(center);
			// Till-side rows: the closed-loop settings, DATASERVERPATH set to the fixture, device
			// 4 bound to subsystem 105, and the same client, card 7144 and group that the center
			// holds, plus cashier 1.
			PCashSession session = till.OpenTill("statement",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.CP_Loop_RefundTimeDeviation + ", 48)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.OpenLoopReport + ", 24)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.OnlineCheckTimeout + ", 20)",
				"UPDATE LOCALPROFILE SET DATASERVERPATH = '" + dataServer.Address + "' WHERE PROFILEID = 2",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)",
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE, CLNTGRPMANUAL) VALUES (40, 'Group', 4, 0)",
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (144, 40, 'Client 144', 0)",
				"INSERT INTO DCARD (DCARDID, DCARDCODE, DCARDNAME, CLNTID, LOCKED, ISPAYMENT) VALUES ('k144', '7144', '7144', 144, 0, 1)",
				"INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Кассиры', 0)",
				"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERNAME, CASHIERKEY, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (1, 1, 'Петрова', '111', 0, 0)");
			DataBaseService.GetUniqueInstance().Execute(till.Till.ConParam(), 1);
			// the till core's database and profile, as MainFormController.InitCashDeskComponents connects them (invoices' receipts)
			DataBaseGateway.DataHolder holder = DataBaseGateway.DataHolder.GetUniqueInstance();
			holder.Connect(till.Till.ConParam());
			CashProfile.GetUniqueInstance().LoadSettings(holder.LocalDB);
			CashProfile.GetUniqueInstance().Cashier = new Cashier(holder, 1, 2);
			// The work day manager is a singleton; clearing its session and work day keeps values
			// set by earlier tests out of this one.
			WorkDayManager.GetUniqueInstance().Session = null;
			WorkDayManager.GetUniqueInstance().WorkDay = null;
			ControllerEnvironment.ApplicationController = new TillApplication();
			// The printer read after PrintInvoice is this DeviceManager's primary printer, so
			// devices must be set up before the loop screen prints.
			DeviceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			OnlineServiceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			CashierAnswers.Current.Reset(true);
			try
			{
				ClosedLoopController loop = new ClosedLoopController(session);
				loop.Show();
				// Card 7144 must resolve to client 144, and the basic account it yields must be
				// the local one.
				Assert.True(loop.SearchCard("7144"));
				Assert.True(loop.BasicAccount.IsLocal);

				// receipt 12 has not reached the data server - the invoices warn, no refund
				CashierAnswers.Current.Reset(true);
				loop.ShowInvoices();
				// Read once by reflection; the later checks rely on the second ShowInvoices
				// filling this same instance.
				InvoicesController invoices = (InvoicesController)typeof(ClosedLoopController)
					.GetField("invoicesController", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loop);
				// Exactly one warning, because the account holds two payments but the server has
				// only receipt 11; refund stays forbidden.
				Assert.Equal(new string[] { "Получены не все продажи для накладной" }, CashierAnswers.Current.Warnings.ToArray());
				Assert.False(invoices.RefundAllowed);
				dataServer.Execute(receipt12);
				CashierAnswers.Current.Reset(true);

				// «Выписка»: each receipt's lines, not one total line
				loop.PrintInvoice();
				string[] printed = ((QuaneRen.Devices.Printers.FiscalEmu.FiscalPrinterEmu)DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter).PrintedTextLines;
				// Three lines contain " x ", one per goods line across both receipts (two in 11,
				// one in 12), not one per receipt; 20000, 5000 and 8000 kopecks print as 200.00,
				// 50.00 and 80.00.
				Assert.Equal(3, Array.FindAll(printed, delegate(string l) { return l.Contains(" x "); }).Length);
				Assert.Contains(printed, delegate(string l) { return l.StartsWith("Чайник") && l.EndsWith(" 200.00"); });
				Assert.Contains(printed, delegate(string l) { return l.StartsWith("Чашки") && l.EndsWith(" 50.00"); });
				Assert.Contains(printed, delegate(string l) { return l.StartsWith("Сахар") && l.EndsWith(" 80.00"); });

				// «Счета-фактуры»: a caption per goods row (first commit), each with its line's refund receipt; the sums
				// agree with the account's - no warning
				loop.ShowInvoices();
				// One caption per goods line in receipt order, each with that line's sum; 20000 +
				// 5000 + 8000 = 33000 equals the payments, which is why no warning is expected.
				Assert.Equal(new decimal[] { 20000m, 5000m, 8000m }, Array.ConvertAll(invoices.Receipts,
					delegate(RefundReceiptCaption r) { return r.Receipt.OriginalReceiptSum.DecimalAmount; }));
				Assert.Empty(CashierAnswers.Current.Warnings);
				Assert.Empty(CashierAnswers.Current.Errors);
				Assert.True(invoices.RefundAllowed);

				// the invoice's window (096) under Xvfb: the chosen receipt's line beside the receipts, with its text
				invoices.SelectReceipt(invoices.Receipts[1]);
				using (InvoicesView view = new InvoicesView())
				{
					view.Controller = invoices;
					view.Show();
					// Lets the form lay out its controls before their bounds are compared.
					System.Windows.Forms.Application.DoEvents();
					ListBox receiptList = null;
					CheckedListBox lines = null;
					// CheckedListBox derives from ListBox, so it is tested first; otherwise both
					// list controls would land in receiptList.
					foreach (Control control in view.Controls)
					{
						if (control is CheckedListBox)
							lines = (CheckedListBox)control;
						else if (control is ListBox)
							receiptList = (ListBox)control;
					}
					Assert.False(lines.Bounds.IntersectsWith(receiptList.Bounds));
					Assert.Equal(1, lines.Items.Count);
					Assert.StartsWith("4412 Чашки ", lines.GetItemText(lines.Items[0]));
					Assert.EndsWith(" = " + new Money(5000m), lines.GetItemText(lines.Items[0]));
				}

				// «Вернуть»: the refund receipt's line in the till's SALES, its sum back on the account that paid it
				Assert.True(invoices.Refund());
				Assert.Empty(CashierAnswers.Current.Errors);
				DataTable refunded = holder.LocalDB.GetDir(new PrepQuery("SELECT SALESCODE FROM SALES WHERE SALESTAG = 0 AND SALESREFUND = 1", new QueryParamCollection()), false);
				Assert.Equal(1, refunded.Rows.Count);
				Assert.Equal(4412, Convert.ToInt32(refunded.Rows[0][0]));
				Assert.Equal(5000m, accounts.GetAccountData(basic).AccountSum.DecimalAmount);
			}
			finally
			{
				CashProfile.GetUniqueInstance().Cashier = null;
				// Devices are closed and the session ended even when an assertion fails, since
				// DeviceManager and SessionManager are shared singletons.
				DeviceManager.GetUniqueInstance().CloseDevices();
				SessionManager.Instance.CloseSession();
			}
		}
	}
}
