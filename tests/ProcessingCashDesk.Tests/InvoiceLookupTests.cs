/*
 * Checks the closed-loop client's invoice lookup against a running processing center; the second
 * test also uses a running data server process. Each test first seeds the center's client group
 * and client. It then opens the till with extra rows for its own database (profile settings, data
 * server address, client and card) and resets the work-day singletons. Next it initialises devices
 * and online services from the loaded profile, finds the card through ClosedLoopController, and
 * calls ShowInvoices. InvoicesWindow records whether an invoices window was created, and devices
 * and session are closed in finally.
 */
using System;
using QuaneRen.MP2003.CommonUnits.ImplementationManagment;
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

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// The client's invoice (095 ClosedLoopController.ShowInvoices): the account's documents come from the running
	/// processing center, their sales from the data server's refund service - which answers nowhere here, so the lookup
	/// stops with the online service's error and no invoices window opens; a deposit whose documents paid no sales on
	/// the running data server has no invoice receipt.
	/// </summary>
	[Collection("center")]
	public class InvoiceLookupTests : IClassFixture<DataServerProcess>
	{
		readonly ProcessingCenter center;
		readonly DataServerProcess dataServer;

		public InvoiceLookupTests(ProcessingCenter center, DataServerProcess dataServer)
		{
			this.center = center;
			this.dataServer = dataServer;
			// Registers this assembly so that its headless windows, InvoicesWindow among them, are
			// used by the controllers.
			ImplementationManager.RegisterAssembly(typeof(InvoiceLookupTests).Assembly);
		}

		[Fact]
		public void AnInvoiceWithTheDataServerUnreachableStopsWithTheServiceErrorAndOpensNoInvoices()
		{
			// ON CONFLICT DO NOTHING lets every test and every run insert the same group and
			// client rows on the shared center without a duplicate-key failure.
			ProcessingCenter.Execute(
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE) VALUES (40, 'Local', 4) ON CONFLICT DO NOTHING;" +
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (121, 40, 'Client 121', 0) ON CONFLICT DO NOTHING;");
			OpenDepositTests till = new OpenDepositTests(center);
			// The data server path points at port 1 of the local host, where no service is
			// expected to answer, so the online lookup fails. The device and subsystem rows make
			// the emulator the primary printer, as in the menu tests.
			PCashSession session = till.OpenTill("invoices",
				"UPDATE CASHPROFILEPVG SET CASHPROFILEPVGVALUE = 13 WHERE CASHPROFILEID = 7 AND CASHPROFILEPVGKEY = 161",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 172, 901)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.CP_Loop_RefundTimeDeviation + ", 48)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.OnlineCheckTimeout + ", 2)",
				"UPDATE LOCALPROFILE SET DATASERVERPATH = '127.0.0.1:1' WHERE PROFILEID = 2",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)",
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE, CLNTGRPMANUAL) VALUES (40, 'Group', 4, 0)",
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (121, 40, 'Client 121', 0)",
				"INSERT INTO DCARD (DCARDID, DCARDCODE, DCARDNAME, CLNTID, LOCKED, ISPAYMENT) VALUES ('k121', '7121', '7121', 121, 0, 0)");
			DataBaseService.GetUniqueInstance().Execute(till.Till.ConParam(), 1);
			// The work-day manager is a singleton; clearing its session and work day keeps state
			// left by an earlier test out of this one.
			WorkDayManager.GetUniqueInstance().Session = null;
			WorkDayManager.GetUniqueInstance().WorkDay = null;
			ControllerEnvironment.ApplicationController = new TillApplication();
			// Devices and online services read PCashProfile.UniqueInstance, so they are
			// initialised only after OpenTill has loaded the profile with the rows above.
			DeviceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			OnlineServiceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			CashierAnswers.Current.Reset(true);
			try
			{
				IAccountService accounts = AccountFactory.CreateRemoteService(center.Address, 30);
				// A credit account with a limit of 1000 for client 121, followed by a sub-document
				// of 120 on it, gives the account a document for the lookup to follow.
				Guid accountID = accounts.OpenCreditAccount(13, 1, 121, 1000m, "", false);
				accounts.ProcessDocument(new SubDocument(AccountDocSource.CashDesk, Guid.NewGuid(), accountID, 120m), false);

				ClosedLoopController loop = new ClosedLoopController(session);
				loop.Show();
				// SearchCard finds the client by the card code seeded in the till's DCARD row.
				Assert.True(loop.SearchCard("7121"));
				// Last is cleared after the card search, so it can become non-null again only if
				// ShowInvoices creates a window.
				InvoicesWindow.Last = null;

				// The online service's exception leaves ShowInvoices instead of being turned into
				// a message box.
				Assert.Throws<MPOnlineServiceException>(delegate { loop.ShowInvoices(); });
				Assert.Null(InvoicesWindow.Last);
			}
			finally
			{
				DeviceManager.GetUniqueInstance().CloseDevices();
				SessionManager.Instance.CloseSession();
			}
		}

		[Fact]
		public void ADepositWithATopUpAndNoSalesHasNoInvoiceReceipt()
		{
			ProcessingCenter.Execute(
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE) VALUES (40, 'Local', 4) ON CONFLICT DO NOTHING;" +
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (171, 40, 'Client 171', 0) ON CONFLICT DO NOTHING;");
			// Three accounts are opened for client 171 in the center, and the first is topped up
			// with 30000, all before the till opens.
			IAccountService accounts = AccountFactory.CreateRemoteService(center.Address, 30);
			Guid basic = accounts.OpenAccount(10, 1, 171, "", false);
			accounts.OpenAccount(11, 1, 171, "", false);
			accounts.OpenAccount(12, 1, 171, "", false);
			accounts.ProcessDocument(new AddDocument(AccountDocSource.CashDeskService, Guid.NewGuid(), basic, 30000m), false);
			OpenDepositTests till = new OpenDepositTests(center);
			// This till points at the fixture's running data server. Its card row differs from the
			// first test's in the ISPAYMENT value.
			PCashSession session = till.OpenTill("invoices_none",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.CP_Loop_RefundTimeDeviation + ", 48)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.OnlineCheckTimeout + ", 20)",
				"UPDATE LOCALPROFILE SET DATASERVERPATH = '" + dataServer.Address + "' WHERE PROFILEID = 2",
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE, CLNTGRPMANUAL) VALUES (40, 'Group', 4, 0)",
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (171, 40, 'Client 171', 0)",
				"INSERT INTO DCARD (DCARDID, DCARDCODE, DCARDNAME, CLNTID, LOCKED, ISPAYMENT) VALUES ('k171', '7171', '7171', 171, 0, 1)");
			DataBaseService.GetUniqueInstance().Execute(till.Till.ConParam(), 1);
			WorkDayManager.GetUniqueInstance().Session = null;
			WorkDayManager.GetUniqueInstance().WorkDay = null;
			ControllerEnvironment.ApplicationController = new TillApplication();
			DeviceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			OnlineServiceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			CashierAnswers.Current.Reset(true);
			try
			{
				ClosedLoopController loop = new ClosedLoopController(session);
				loop.Show();
				Assert.True(loop.SearchCard("7171"));
				InvoicesWindow.Last = null;

				// Here the lookup completes: the missing invoice receipt is reported as one error
				// message, and no window opens.
				loop.ShowInvoices();
				Assert.Equal(new string[] { "Чек накладной не найден" }, CashierAnswers.Current.Errors.ToArray());
				Assert.Null(InvoicesWindow.Last);
			}
			finally
			{
				DeviceManager.GetUniqueInstance().CloseDevices();
				SessionManager.Instance.CloseSession();
			}
		}
	}

	public class InvoicesWindow : HeadlessPresenter, IInvoicesPresenter
	{
		public static InvoicesWindow Last;

		public InvoicesWindow(object mainForm, InvoicesController controller)
		{
			Last = this;
		}
	}
}
