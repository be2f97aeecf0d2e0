/*
 * Drives the till's closed-loop screens through their controllers against the processing center
 * shared by the "center" collection, with headless windows in place of forms. OpenTill seeds a
 * till database through OpenDepositTests and adds the client on the center. It also resets the
 * singletons the till keeps between tests: work day, application controller, devices and cashier
 * answers. Every test closes devices and session in finally. The window classes at the end record
 * their last instance and controller, which is how tests reach controllers the closed loop creates
 * itself.
 */
using System;
using System.Reflection;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CommonUnits.ImplementationManagment;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Services;
using QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// Through 095's ClosedLoopController as the till's closed-loop window drives it: the client by his card,
	/// a credit account opened from the window, the client's accounts, his statement over the report period, the
	/// client found again by the account's comment - against the running processing center.
	/// </summary>
	[Collection("center")]
	public class ClosedLoopTests
	{
		readonly ProcessingCenter center;
		/// <summary>
		/// The till is kept so that tests can query its database, such as SALES, after OpenTill.
		/// </summary>
		OpenDepositTests till;

		public ClosedLoopTests(ProcessingCenter center)
		{
			this.center = center;
			// The closed loop's windows are this assembly's headless ones (096 has real ones for the same interfaces).
			ImplementationManager.RegisterAssembly(typeof(ClosedLoopTests).Assembly);
		}

		/// <summary>
		/// The till with credit (13) as its basic account type, the credit payment article, client clientID with his card,
		/// the printer's emulator, a fresh work day.
		/// </summary>
		PCashSession OpenTill(string name, int clientID, int groupID, params string[] more)
		{
			// Besides the profile rows, these add the credit article 901 and its pack, the printer
			// emulator as a local device, the client's group, the client and a card. The card code
			// is "7" followed by the client id, so client 105 gets card 7105, which SearchCard
			// looks up. Group 40 gets type 4 like the center's Local group. The group-40 tests
			// work on local accounts, while the group-1 test asserts its account is not local.
			System.Collections.Generic.List<string> rows = new System.Collections.Generic.List<string>(new string[] {
				"UPDATE CASHPROFILEPVG SET CASHPROFILEPVGVALUE = 13 WHERE CASHPROFILEID = 7 AND CASHPROFILEPVGKEY = 161",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 172, 901)",
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт')",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (9, 901, 'Покупка в кредит', 'Кредит', 1, 1)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PACKQUANT, QUANTMASK, PACKSHELFLIFE, PACKDTYPE) VALUES (90, 9, 'шт', 1, 1, 1, 0, 0, 0)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)",
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE, CLNTGRPMANUAL) VALUES (" + groupID + ", 'Group', " + (groupID == 40 ? 4 : 1) + ", 0)",
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (" + clientID + ", " + groupID + ", 'Client " + clientID + "', 0)",
				"INSERT INTO DCARD (DCARDID, DCARDCODE, DCARDNAME, CLNTID, LOCKED, ISPAYMENT) VALUES ('k" + clientID + "', '7" + clientID + "', '7" + clientID + "', " + clientID + ", 0, 0)" });
			rows.AddRange(more);
			// The center needs the client too. ON CONFLICT DO NOTHING lets a center that outlives
			// one test take the same ids again.
			ProcessingCenter.Execute(
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE) VALUES (40, 'Local', 4) ON CONFLICT DO NOTHING;" +
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (" + clientID + ", " + groupID + ", 'Client " + clientID + "', 0) ON CONFLICT DO NOTHING;");
			till = new OpenDepositTests(center);
			PCashSession session = till.OpenTill(name, rows.ToArray());
			DataBaseService.GetUniqueInstance().Execute(till.Till.ConParam(), 1);
			// These process-wide singletons are cleared so a previous test's work day, errors or
			// warnings cannot leak in. Devices are set up from the profile OpenTill just loaded,
			// which brings in the emulator from LOCALDEVICE.
			WorkDayManager.GetUniqueInstance().Session = null;
			WorkDayManager.GetUniqueInstance().WorkDay = null;
			ControllerEnvironment.ApplicationController = new TillApplication();
			DeviceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			CashierAnswers.Current.Reset(true);
			return session;
		}

		/// <summary>
		/// Every test calls this in finally, so the next one starts with no open devices or
		/// session.
		/// </summary>
		static void Close()
		{
			DeviceManager.GetUniqueInstance().CloseDevices();
			SessionManager.Instance.CloseSession();
		}

		[Fact]
		public void ACreditAccountOpensFromTheClosedLoopAndTheClientIsFoundByItsComment()
		{
			// Client 105 is in local group 40 and uses card 7105.
			PCashSession session = OpenTill("closedloop_credit", 105, 40);
			try
			{
				ClosedLoopController loop = new ClosedLoopController(session);
				int closed = 0;
				// Only windows closed with Ok are counted, so one completed opening gives 1.
				loop.ChildFormClosed += delegate(object sender, FormResultEventArgs e) { if (e.FormResult == FormResult.Ok) closed++; };

				// The window opens the cashier's session first.
				loop.Show();
				Assert.True(WorkDayManager.GetUniqueInstance().IsSessionOpen);
				Assert.True(ClosedLoopWindow.Last.Shown);
				Assert.True(loop.SearchCard("7105"));
				Assert.Null(loop.BasicAccount);
				// Before the opening, the client has no basic account and opening is offered.
				Assert.True(loop.IsOpenAccountsAccessible());

				// The basic type is a credit one: the credit opening window, its limit from the type.
				string comment = "closed loop " + Guid.NewGuid().ToString("N").Substring(0, 8);
				// The closed loop creates the credit-opening controller itself, and the headless
				// window captures it in Last.
				loop.ShowOpenLoopForm();
				OpenCreditLoopController open = OpenCreditLoopWindow.Last.Controller;
				Assert.Equal(105, open.Client.ClientID);
				Assert.True(open.OpenAccounts(comment));
				Assert.Equal(1, closed);
				// After a completed opening, no interrupted document is left in the slot to be
				// offered again.
				Assert.Null(ActionDocumentService.UniqueInstance.OpenCreditActionDocument.Load(null));

				// The client's accounts, as the window lists them.
				loop.ResetState();
				Assert.True(loop.SearchCard("7105"));
				Assert.Equal(13, loop.BasicAccount.AccountTypeID);
				Assert.Equal(new Money(1000m), loop.BasicAccount.MaxCredit);
				Assert.Equal(comment, loop.BasicAccount.Comment);
				Assert.Equal(11, loop.BonusAccount.AccountTypeID);
				Assert.Equal(12, loop.PawningAccount.AccountTypeID);
				Assert.True(loop.IsCreditBasicAccount());
				Assert.False(loop.IsOpenAccountsAccessible());

				// A purchase on credit elsewhere: the client's statement shows it.
				IAccountService accounts = AccountFactory.CreateRemoteService(center.Address, 30);
				// The purchase of 300 is posted straight to the center, not through the till. The
				// on-screen statement must still show it as the receipt sum.
				SubDocument purchase = new SubDocument(AccountDocSource.CashDesk, Guid.NewGuid(), loop.BasicAccount.AccountID, 300m);
				accounts.ProcessDocument(purchase, false);
				DocumentForPrint statement = loop.PrintInvoiceToScreen();
				Assert.Equal(PrintDocType.Invoice, statement.Type);
				Assert.Equal(new Money(300m), statement.ReceiptSum);
				Assert.True(loop.IsInvoiceToScreenAccessible());

				// Found again by the account's comment in the client list.
				Guid basicID = loop.BasicAccount.AccountID;
				loop.ResetState();
				loop.ShowClientList();
				// The client-search controller is read from the private field findClientController
				// by reflection, so renaming that field breaks this test.
				FindClientController find = (FindClientController)typeof(ClosedLoopController)
					.GetField("findClientController", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loop);
				// The comment carries a random suffix, so exactly client 105 must be found.
				// Selecting him sets the loop's current client and the same basic account.
				Client[] found = find.FindClientByComment(comment);
				Assert.Equal(new[] { 105 }, Array.ConvertAll(found, delegate(Client c) { return c.ClientID; }));
				find.SetSelectedClient(found[0]);
				Assert.Equal(105, loop.CurrentClient.ClientID);
				Assert.Equal(basicID, loop.BasicAccount.AccountID);
				Assert.Empty(CashierAnswers.Current.Errors);
				Assert.Empty(CashierAnswers.Current.Warnings);
			}
			finally
			{
				Close();
			}
		}

		/// <summary>
		/// Movement between dates: a center's (not local) account's statement covers only the profile's report period
		/// (OpenLoopReport hours); a purchase three days old stays out.
		/// </summary>
		[Fact]
		public void ACentersAccountsStatementCoversOnlyTheReportPeriod()
		{
			// Client 106 is in group 1, so his account is the center's. The extra profile row
			// gives the report period as 24 (hours, per the summary).
			PCashSession session = OpenTill("closedloop_period", 106, 1,
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 185, 24)");
			try
			{
				IAccountService accounts = AccountFactory.CreateRemoteService(center.Address, 30);
				Guid accountID = accounts.OpenCreditAccount(13, 1, 106, 1000m, "", false);
				accounts.ProcessDocument(new SubDocument(AccountDocSource.CashDesk, Guid.NewGuid(), accountID, 211.11m), false);
				accounts.ProcessDocument(new SubDocument(AccountDocSource.CashDesk, Guid.NewGuid(), accountID, 300m), false);
				// The 211.11 purchase is moved 3 days back, which is 72 hours and outside the
				// 24-hour period. The row is found by that sum.
				ProcessingCenter.Execute("UPDATE ACCOUNTDOC SET ACCOUNTDOCTIME = '" + DateTime.Now.AddDays(-3).ToLogDate() +
					"' WHERE DOCSUM = 211.11");

				ClosedLoopController loop = new ClosedLoopController(session);
				loop.Show();
				Assert.True(loop.SearchCard("7106"));
				Assert.False(loop.BasicAccount.IsLocal);
				Assert.Equal(new Money(300m), loop.PrintInvoiceToScreen().ReceiptSum);
				// The whole history holds both purchases.
				Money debit, credit;
				accounts.GetAccountSum(106, 13, 1, out debit, out credit);
				// The whole history holds both purchases: 211.11 + 300 = 511.11 debit.
				Assert.Equal(new Money(511.11m), debit);
			}
			finally
			{
				Close();
			}
		}

		/// <summary>
		/// The closing of a local credit account from the closed loop: the client pays his debt, the account closes in
		/// the center, the repayment prints as a fiscal receipt and is kept in SALES.
		/// </summary>
		[Fact]
		public void ALocalCreditAccountClosesWhenItsDebtIsPaid()
		{
			PCashSession session = OpenTill("closedloop_close", 107, 40);
			try
			{
				IAccountService accounts = AccountFactory.CreateRemoteService(center.Address, 30);
				// A credit account of type 13 with limit 1000 and one purchase of 300 gives the
				// debt the close window must show.
				Guid accountID = accounts.OpenCreditAccount(13, 1, 107, 1000m, "", false);
				accounts.ProcessDocument(new SubDocument(AccountDocSource.CashDesk, Guid.NewGuid(), accountID, 300m), false);

				ClosedLoopController loop = new ClosedLoopController(session);
				loop.Show();
				Assert.True(loop.SearchCard("7107"));
				Assert.True(loop.IsCloseAccountsAccessible());
				loop.ShowCloseLoopForm();
				CloseCreditAccountController close = CloseCreditAccountWindow.Last.Controller;
				Assert.Equal(new Money(300m), close.Debt);
				close.CloseAccount();

				Assert.Equal(FormResult.Ok, close.FormResult);
				Account closed = accounts.GetAccountData(accountID);
				Assert.True(closed.IsClosed);
				Assert.Equal(new Money(0), closed.AccountSum);
				string printedNumber;
				// The emulator reports its last sale receipt number through the out parameter. It
				// must equal the number the till stored in SALES, and the repayment of 300 must be
				// stored under article code 901.
				DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter.FindReceipt(QuaneRen.Devices.Printers.ReceiptType.Sale, null, out printedNumber);
				Assert.Equal(till.Till.Column("SELECT SALESNUM FROM SALES")[0].ToString(), printedNumber);
				Assert.Equal(300.00m, Convert.ToDecimal(till.Till.Column("SELECT SALESSUM FROM SALES WHERE SALESCODE = 901")[0]));
				Assert.Null(ActionDocumentService.UniqueInstance.CloseCreditActionDocument.Load(null));
				Assert.Empty(CashierAnswers.Current.Errors);
			}
			finally
			{
				Close();
			}
		}

		/// <summary>
		/// A restart for a charge from the closed loop: a charge interrupted after the center took it is offered
		/// again from the till's slot and, resumed, only prints its receipt - the account is not charged twice.
		/// </summary>
		[Fact]
		public void AnInterruptedChargeResumesWithoutChargingTwice()
		{
			// This test skips OpenTill: its profile row points at the charge article (value 900,
			// the article code below), and it seeds no card or group.
			till = new OpenDepositTests(center);
			PCashSession session = till.OpenTill("closedloop_charge",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 480, 900)",
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт')",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (9, 900, 'Пополнение счёта', 'Пополнение', 1, 1)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PACKQUANT, QUANTMASK, PACKSHELFLIFE, PACKDTYPE) VALUES (90, 9, 'шт', 1, 1, 1, 0, 0, 0)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)");
			// Devices are set up by hand because OpenTill's resets are skipped here.
			DeviceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			try
			{
				CashierAnswers.Current.Reset(true);
				ProcessingCenter.Execute("INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (108, 1, 'Client 108', 0) ON CONFLICT DO NOTHING;");
				IAccountService accounts = AccountFactory.CreateRemoteService(center.Address, 30);
				// The account is opened with type 10 and no limit. The charge of 50 is posted
				// once, directly on the center.
				Guid accountID = accounts.OpenAccount(10, 1, 108, "", false);
				// The center took the charge of 50 before the restart cut the till short.
				accounts.ProcessDocument(new AddDocument(AccountDocSource.ActionDocument, Guid.NewGuid(), accountID, 50m), false);
				QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument.ChargeAccountActionDocument interrupted =
					new QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument.ChargeAccountActionDocument();
				interrupted.Client = new Client(108, 1, null, "Client 108", null, false, 0, "", "", null);
				interrupted.Account = accounts.GetAccountData(accountID);
				interrupted.Summa = new Money(50m);
				interrupted.Payment = new PaymentInfo(PaymentType.Cash, new Money(50m));
				// These flags record that the center already took the charge and the document was
				// saved. The document is then put in its slot.
				interrupted.AccountCharged = true;
				interrupted.DocumentSaved = true;
				ActionDocumentService.UniqueInstance.ChargeAccountActionDocument.Save(interrupted);

				// The service is re-initialised on the session's cash slot gateway, as after a
				// restart, so Load finds the saved document.
				ActionDocumentService.Init(session.GetGateway<QuaneRen.MP2003.ProcessingCashDesk.Gateways.ICashSlotGateway>());
				QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument.ChargeAccountActionDocument offered =
					ActionDocumentService.UniqueInstance.ChargeAccountActionDocument.Load(null);
				Assert.NotNull(offered);
				new ChargeLoopController(session).RestoreActionDocument(offered);

				// Resuming must not post again: the sum stays 50 rather than 100. The till still
				// records the sale of 50 under code 900, and the slot is emptied.
				Assert.Equal(new Money(50m), accounts.GetAccountData(accountID).AccountSum);
				Assert.Equal(50.00m, Convert.ToDecimal(till.Till.Column("SELECT SALESSUM FROM SALES WHERE SALESCODE = 900")[0]));
				Assert.Null(ActionDocumentService.UniqueInstance.ChargeAccountActionDocument.Load(null));
				Assert.Empty(CashierAnswers.Current.Errors);
			}
			finally
			{
				Close();
			}
		}
	}

	/// <summary>
	/// Last keeps the most recent instance, which the test reads to check that the window was
	/// shown.
	/// </summary>
	public class ClosedLoopWindow : HeadlessPresenter, IClosedLoopPresenter
	{
		public static ClosedLoopWindow Last;

		public ClosedLoopWindow(object mainForm, ClosedLoopController controller)
		{
			Last = this;
		}
	}

	/// <summary>
	/// The kept controller is the test's only handle on the credit-opening controller that the
	/// closed loop creates.
	/// </summary>
	public class OpenCreditLoopWindow : HeadlessPresenter, IOpenCreditLoopPresenter
	{
		public static OpenCreditLoopWindow Last;
		public readonly OpenCreditLoopController Controller;

		public OpenCreditLoopWindow(object mainForm, OpenCreditLoopController controller)
		{
			Controller = controller;
			Last = this;
		}
	}

	/// <summary>
	/// The kept controller gives the test the close controller's debt, its CloseAccount call and
	/// its form result.
	/// </summary>
	public class CloseCreditAccountWindow : HeadlessPresenter, ICloseCreditAccountPresenter
	{
		public static CloseCreditAccountWindow Last;
		public readonly CloseCreditAccountController Controller;

		public CloseCreditAccountWindow(object mainForm, CloseCreditAccountController controller)
		{
			Controller = controller;
			Last = this;
		}
	}

	/// <summary>
	/// The charge test builds ChargeLoopController itself, so this presenter keeps nothing.
	/// </summary>
	public class ChargeLoopWindow : HeadlessPresenter, IChargeLoopPresenter
	{
		public ChargeLoopWindow(object mainForm, ChargeLoopController controller)
		{
		}
	}
}
