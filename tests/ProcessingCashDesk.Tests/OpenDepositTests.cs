/*
 * Tests that drive the till's deposit controllers against the live processing center from the
 * "center" collection fixture, checking each result on both sides: on the center through a remote
 * account service, and in the till's own tables. OpenTill has to run first. It builds the till
 * database, points the process-wide session manager at it, opens a cashier session, and installs
 * the loaded profile and the action document service as singletons. Later calls such as
 * DeviceManager.Init read those singletons. Every test closes the shared session when it ends,
 * because the next test opens its own on the same session manager.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;
using IFiscalPrinter = QuaneRen.Devices.Printers.IFiscalPrinter;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// Through 095's CommonOpenLoopController as the deposit opening runs it: the client's basic, bonus and
	/// pawning accounts open in the running processing center, the basic one with its first deposit.
	/// </summary>
	[Collection("center")]
	public class OpenDepositTests
	{
		/// <summary>
		/// xUnit hands in the one shared fixture through the "center" collection, so every test
		/// talks to the same running center and its clients 100, 101 and 102.
		/// </summary>
		readonly ProcessingCenter center;
		/// <summary>
		/// Holds the database of the latest OpenTill call, so tests can query its tables with
		/// Column; WorkDayControllerTests reaches it through an instance of this class.
		/// </summary>
		internal TillDatabase Till;

		public OpenDepositTests(ProcessingCenter center)
		{
			this.center = center;
		}

		/// <summary>
		/// The till's database with its profile (account types 10/11/12, the center's address) and a session on it.
		/// </summary>
		internal PCashSession OpenTill(string name, params string[] more)
		{
			// The base rows hold one currency and four account types, cash profile 7 with its
			// integer and string parameters, and the current local profile 2 that links sales area
			// 2 and cash desk 3 to profile 7. String parameter 104 carries the fixture's address.
			System.Collections.Generic.List<string> rows = new System.Collections.Generic.List<string>(new string[] {
				"INSERT INTO CURRENCY (CURRENCYID, CURRENCYNAME, CURRENCYRATE) VALUES (1, 'RUB', 1)",
				"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES (10, 'Deposit', 4, 1, 0)",
				"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES (11, 'Bonus', 4, 2, 0)",
				"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES (12, 'Pawning', 4, 1, 0)",
				"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES (13, 'Credit', 3, 1, 1000)",
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (7, 'Счета')",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 161, 10)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 39, 11)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 485, 12)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 446, 30)",
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (7, 104, '" + center.Address + "')",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, DATASERVERPATH, CASHPROFILEID) VALUES (2, 'Основной', 1, 2, 3, 'Касса 3', '', 7)" });
			// Extra rows go in after the base ones, so they can refer to cash profile 7 and local
			// profile 2.
			rows.AddRange(more);
			// Each test passes its own name, so each gets its own till database.
			TillDatabase db = new TillDatabase(name, rows.ToArray());
			Till = db;
			// Set before OpenSession so that the session opens on this till's database.
			SessionManager.Instance.ContextManager = db.ContextManager();
			// The cashier's ID is 1; the top-up test asserts the same 1 in the CASHIERID column of
			// SALES.
			PCashSession session = SessionManager.Instance.OpenSession(new QuaneRen.MP2003.Entities.Cashier(1, "Петрова", false, false, "111", 1),
				new QuaneRen.MP2003.CommonUnits.Permissions.AllowAllPermissionChecker());
			LocalProfile[] locals = session.GetGateway<ILocalProfileGateway>().LoadProfiles();
			// Loads cash profile 7 for local profile 2, out of the local profiles just read.
			PCashProfile profile = session.GetGateway<IPCashProfileGateway>().Load(7, locals, 2);
			profile.SetExtParameters(1, null, null, null);
			// Installs the profile process-wide; the controllers and DeviceManager.Init read
			// PCashProfile.UniqueInstance, not the session.
			PCashProfile.InitUniqueInstance(profile);
			// Binds the slot service to this session's cash slot gateway; the open-deposit
			// document is later saved, loaded and deleted through it.
			ActionDocumentService.Init(session.GetGateway<ICashSlotGateway>());
			return session;
		}

		[Fact]
		public void ADepositOpenedAtTheTillReachesTheProcessingCenter()
		{
			PCashSession session = OpenTill("deposit");
			OpenDepositActionDocument document = new OpenDepositActionDocument();
			// Client 100 is one of the clients the fixture seeds on the center.
			document.Client = new Client(100, 1, null, "Ivanov", null, false, 0, "", "", null);
			document.Summa = new Money(500m);
			document.BonusSum = new Money(20m);

			// This is the only call under test; the assertions below read back what it left on the
			// center and in the till's slot.
			new CommonOpenLoopController(session).OpenAccounts(document);

			// A separate remote service on the fixture's address reads the center's own records,
			// independent of the controller's connection.
			IAccountService center = AccountFactory.CreateRemoteService(this.center.Address, 30);
			Money debit, credit;
			// For the basic type 10 the credit side equals the opening sum of 500.
			center.GetAccountSum(100, 10, 1, out debit, out credit);
			Assert.Equal(new Money(500m), credit);
			// The bonus type 11 is credited with the bonus sum of 20.
			center.GetAccountSum(100, 11, 1, out debit, out credit);
			Assert.Equal(new Money(20m), credit);
			// A pawning account of a center's client opens empty.
			Assert.Equal(3, center.LoadAccounts(100, false).Length);
			center.GetAccountSum(100, 12, 1, out debit, out credit);
			Assert.Equal(new Money(0), credit);

			// Each step was kept in the till's slot, so a restart would not open the accounts twice.
			Assert.True(document.BasicAccountOpened && document.BonusAccountOpened && document.PawningAccountOpened);
			// Once the accounts are opened, the document can no longer be cancelled.
			Assert.False(document.IsCanCancel);
			// Reloading from the slot proves the flags were stored, not just set on the object in
			// memory.
			OpenDepositActionDocument kept = ActionDocumentService.UniqueInstance.OpenDepositActionDocument.Load(null);
			Assert.True(kept.PawningAccountOpened);
			Assert.Equal("Ivanov", kept.Client.ClientName);
			// Nothing went into the cashier's error list during the opening.
			Assert.Empty(CashierAnswers.Current.Errors);
			SessionManager.Instance.CloseSession();
		}

		[Fact]
		public void TheTopUpReceiptPrintsAndIsKeptInSales()
		{
			// Key 480 is set to 900, the ARTCODE of article 9, which gets a unit and a default
			// pack. Device 4 is bound to subsystem 105 on local profile 2, the subsystem that
			// profile loading returns as the primary printer.
			PCashSession session = OpenTill("topup",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 480, 900)",
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт')",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (9, 900, 'Пополнение счёта', 'Пополнение', 1, 1)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PACKQUANT, QUANTMASK, PACKSHELFLIFE, PACKDTYPE) VALUES (90, 9, 'шт', 1, 1, 1, 0, 0, 0)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)");
			// Has to come after OpenTill, since it reads the profile that OpenTill installed.
			DeviceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			try
			{
				new CommonOpenLoopController(session).PrintChargeAccountDocument(new Money(500m),
					new PaymentInfo(PaymentType.Cash, new Money(500m)), true);

				// 038's emulator keeps the receipt it was last given: a fiscal sale under the document's number.
				IFiscalPrinter printer = DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter;
				string printedNumber;
				// FindReceipt returns a string and gives the number of the last sale receipt
				// through the out parameter.
				string unc = printer.FindReceipt(QuaneRen.Devices.Printers.ReceiptType.Sale, null, out printedNumber);
				// The printed number matches the SALESNUM of the one row in SALES.
				Assert.Equal(Till.Column("SELECT SALESNUM FROM SALES")[0].ToString(), printedNumber);
				Assert.StartsWith("00020003", unc);
				// The sale row carries code 900, the article that key 480 names, for the full 500.
				Assert.Equal(500.00m, Convert.ToDecimal(Till.Column("SELECT SALESSUM FROM SALES WHERE SALESCODE = 900")[0]));
				Assert.Equal(1, Convert.ToInt32(Till.Column("SELECT CASHIERID FROM SALES")[0]));
				// The printer's line for the top-up article took the first system article number.
				Assert.Equal(1, Convert.ToInt32(Till.Column("SELECT ARTNUM FROM RPARTDIR")[0]));
			}
			finally
			{
				// Devices close first, then the session, even when an assertion fails, so the next
				// test finds the printer free.
				DeviceManager.GetUniqueInstance().CloseDevices();
				SessionManager.Instance.CloseSession();
			}
		}

		/// <summary>
		/// Returns the first of the client's center accounts with that type, or the default value
		/// when none matches, since Array.Find returns default(T) when nothing is found.
		/// </summary>
		static Account AccountOfType(IAccountService center, int clientID, int accountTypeID)
		{
			return Array.Find(center.LoadAccounts(clientID, false), delegate(Account a) { return a.AccountTypeID == accountTypeID; });
		}

		/// <summary>
		/// The deposit is charged through 095's MovementAccountController, then closed through its
		/// CloseDepositAccountController: the center's sums follow and the money paid back prints as a refund document.
		/// </summary>
		[Fact]
		public void ADepositIsChargedThenClosedAndTheSumsFollow()
		{
			// Same extra rows as the top-up test: article 900 behind key 480 and a printer on
			// subsystem 105, which the refund document needs.
			PCashSession session = OpenTill("close",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 480, 900)",
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт')",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (9, 900, 'Пополнение счёта', 'Пополнение', 1, 1)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PACKQUANT, QUANTMASK, PACKSHELFLIFE, PACKDTYPE) VALUES (90, 9, 'шт', 1, 1, 1, 0, 0, 0)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)");
			DeviceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			try
			{
				// Starts from a reset CashierAnswers, so the final checks see only this run's
				// errors and warnings.
				CashierAnswers.Current.Reset(true);
				Client client = new Client(101, 1, null, "Petrov", null, false, 0, "", "", null);
				OpenDepositActionDocument opening = new OpenDepositActionDocument();
				opening.Client = client;
				opening.Summa = new Money(500m);
				opening.BonusSum = new Money(20m);
				// Opens client 101's accounts with 500 on the basic one and 20 on the bonus one,
				// as in the first test.
				new CommonOpenLoopController(session).OpenAccounts(opening);
				// Empties the open-deposit slot so that no opening is left pending while the
				// charge and close run.
				ActionDocumentService.UniqueInstance.OpenDepositActionDocument.Delete();
				IAccountService center = AccountFactory.CreateRemoteService(this.center.Address, 30);

				MovementAccountController charge = new MovementAccountController(session);
				charge.Show(AccountOfType(center, 101, 10), client, MovementType.Charge);
				// Charges 200 onto the basic account: 500 + 200 = 700 on the credit side.
				charge.ExecuteOperation(new Money(200m), null);

				Money debit, credit;
				center.GetAccountSum(101, 10, 1, out debit, out credit);
				Assert.Equal(new Money(700m), credit);
				// A freshly loaded Account shows the same 700 as its AccountSum.
				Assert.Equal(new Money(700m), AccountOfType(center, 101, 10).AccountSum);

				CloseDepositAccountController close = new CloseDepositAccountController(session);
				// Each account is loaded fresh from the center, so the close starts from the 700
				// after the charge.
				close.BasicAccount = AccountOfType(center, 101, 10);
				close.BonusAccount = AccountOfType(center, 101, 11);
				close.PawningAccount = AccountOfType(center, 101, 12);
				close.Show();
				// A center's account pays the client its whole basic sum back.
				Assert.Equal(new Money(700m), close.ChangeSum);
				// Moves the money on the center and prints the refund.
				close.CloseAccounts();

				Assert.Equal(FormResult.Ok, close.FormResult);
				// Both sums reach 0: the basic one by debiting its 700, the bonus one by its own
				// movement.
				Assert.Equal(new Money(0), AccountOfType(center, 101, 10).AccountSum);
				Assert.Equal(new Money(0), AccountOfType(center, 101, 11).AccountSum);
				center.GetAccountSum(101, 10, 1, out debit, out credit);
				// The debit side now equals the 700 credit, which is why the sum above reads 0.
				Assert.Equal(new Money(700m), debit);
				// The money paid back printed as a refund and is kept in SALES; nothing is left to resume.
				string printedNumber;
				// The last refund receipt has to carry the SALES row that is flagged SALESREFUND =
				// 1.
				DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter.FindReceipt(QuaneRen.Devices.Printers.ReceiptType.Refund, null, out printedNumber);
				Assert.Equal(Till.Column("SELECT SALESNUM FROM SALES WHERE SALESREFUND = 1")[0].ToString(), printedNumber);
				Assert.Equal(700.00m, Convert.ToDecimal(Till.Column("SELECT SALESSUM FROM SALES WHERE SALESREFUND = 1")[0]));
				// A null load means the close finished, so no close-deposit document is waiting to
				// resume.
				Assert.Null(ActionDocumentService.UniqueInstance.CloseDepositActionDocument.Load(null));
				Assert.Empty(CashierAnswers.Current.Errors);
				Assert.Empty(CashierAnswers.Current.Warnings);
			}
			finally
			{
				DeviceManager.GetUniqueInstance().CloseDevices();
				SessionManager.Instance.CloseSession();
			}
		}

		/// <summary>
		/// A restart: an opening interrupted after the basic account is found again in the till's slot and,
		/// run again, opens only what is still missing.
		/// </summary>
		[Fact]
		public void AnInterruptedOpeningResumesWithoutOpeningTwice()
		{
			// Only the base rows are used; no printer is needed to open accounts.
			PCashSession session = OpenTill("resume");
			try
			{
				IAccountService center = AccountFactory.CreateRemoteService(this.center.Address, 30);
				// Client 102's basic account is already there (opened in the run the restart cut short).
				center.OpenAccount(10, 1, 102, "before the restart", false);
				// Counts what exists now, so the check below measures only what the resumed run
				// adds.
				int before = center.LoadAccounts(102, false).Length;
				OpenDepositActionDocument interrupted = new OpenDepositActionDocument();
				interrupted.Client = new Client(102, 1, null, "Sidorov", null, false, 0, "", "", null);
				interrupted.Summa = new Money(300m);
				// The basic-opened flag is the only thing that tells the resumed run to skip type
				// 10; the client's basic account exists on the center only through the direct call
				// above.
				interrupted.BasicAccountOpened = true;
				interrupted.IsCanCancel = false;
				// Stores the half-done document in the slot exactly as the interrupted run would
				// have left it.
				ActionDocumentService.UniqueInstance.OpenDepositActionDocument.Save(interrupted);

				// The restart: the service reads its slots again.
				ActionDocumentService.Init(session.GetGateway<ICashSlotGateway>());
				OpenDepositActionDocument offered = ActionDocumentService.UniqueInstance.OpenDepositActionDocument.Load(null);
				Assert.NotNull(offered);
				Assert.True(offered.BasicAccountOpened);
				new CommonOpenLoopController(session).OpenAccounts(offered);

				// Bonus and pawning accounts only: the basic one is not opened a second time.
				Assert.Equal(before + 2, center.LoadAccounts(102, false).Length);
				Assert.True(ActionDocumentService.UniqueInstance.OpenDepositActionDocument.Load(null).PawningAccountOpened);
			}
			finally
			{
				// The session closes in finally so that a failed assertion doesn't leave it open
				// for the next test.
				SessionManager.Instance.CloseSession();
			}
		}
	}
}
