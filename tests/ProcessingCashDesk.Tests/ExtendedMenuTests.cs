/*
 * Drives the till's extended menu controllers on a freshly opened till and checks what they report
 * through two shared recorders: CashierAnswers for every message box, and ReportEvents for the
 * begin, success and fail report events. Each test opens the till with OpenTill, adding the
 * emulator rows as primary printer when it needs one. It then finds the menu item it needs by type
 * with MenuItem, runs it, and closes devices and session in a finally block. The headless
 * presenters at the end stand in for the windows. The constructor clears the static recorders, so
 * each test starts with empty lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CommonUnits.ImplementationManagment;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Printer;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// The extended menu's jobs through 095's menu and report controllers as the menu buttons run them, on a till whose
	/// primary printer is 038's emulator: X report, Z reports by number and by date, the test receipt, the cash
	/// calculator, and the permissions that close a menu or a report.
	/// </summary>
	[Collection("center")]
	public class ExtendedMenuTests
	{
		/// <summary>
		/// The subsystem row refers to device 4, which the device row declares for the same
		/// profile, so OpenTill always receives the two rows together.
		/// </summary>
		const string EmulatorPrinter =
			"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)";
		const string PrimaryPrinterSubsystem = "INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)";

		/// <summary>
		/// This is the processing center fixture of the "center" collection. xUnit runs the tests
		/// of one collection one at a time, and the static recorders below depend on that.
		/// </summary>
		readonly ProcessingCenter center;

		public ExtendedMenuTests(ProcessingCenter center)
		{
			this.center = center;
			// The headless windows below stand for 096's (the test assembly's windows are looked up first).
			ImplementationManager.RegisterAssembly(typeof(ExtendedMenuTests).Assembly);
			// The recorders are static and shared by every test in the assembly, so they are
			// cleared for each test. Reset(true) also makes every question and confirmation answer
			// yes.
			CashierAnswers.Current.Reset(true);
			ReportEvents.Received.Clear();
		}

		/// <summary>
		/// The till on a fresh database, its devices open (the emulator as primary printer when printer is true).
		/// </summary>
		PCashSession OpenTill(string name, bool printer)
		{
			// OpenDepositTests opens the till and accepts extra SQL rows for the till's database.
			// The printer variant passes the two emulator rows.
			OpenDepositTests till = new OpenDepositTests(center);
			PCashSession session = printer
				? till.OpenTill(name, EmulatorPrinter, PrimaryPrinterSubsystem)
				: till.OpenTill(name);
			// Devices are initialised only after OpenTill, from PCashProfile.UniqueInstance as it
			// then stands, so the emulator rows are already part of the profile they read.
			DeviceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			return session;
		}

		static void CloseTill()
		{
			// Devices are closed before the session. Every test calls this from finally, so a
			// failing assertion still leaves the shared singletons closed for the next test.
			DeviceManager.GetUniqueInstance().CloseDevices();
			SessionManager.Instance.CloseSession();
		}

		static T MenuItem<T>(IGuiController[] controllers) where T : class
		{
			// Returns the first controller of type T in menu order, or null when the menu has
			// none. The callers use the result directly, so a menu without the item ends the test
			// with a NullReferenceException.
			foreach (IGuiController controller in controllers)
			{
				if (controller is T)
				{
					return (T)(object)controller;
				}
			}
			return null;
		}

		[Fact]
		public void TheXReportFromTheReportMenuPrintsOnTheEmulator()
		{
			PCashSession session = OpenTill("menux", true);
			try
			{
				ReportMenuController menu = new ReportMenuController(session);
				// The presenter runs wait actions synchronously, so the report has printed and its
				// events are recorded by the time Show returns.
				MenuItem<ReportPrintXController>(menu.MenuControllers).Show();

				Assert.Empty(CashierAnswers.Current.Errors);
				// Received[0] is the begin event and Received[1] is the success event, whose
				// parameter table carries the report type.
				Assert.Equal(new CashDeskEvents[] { CashDeskEvents.BeginPrintReport, CashDeskEvents.SuccessPrintReport }, ReportEvents.Codes);
				Assert.Equal(ReportType.X, ReportEvents.Received[1].Value[CashDeskEventInfo.ReportType]);
				Assert.Contains("Печать X-отчёта...", HeadlessReportX.Last.WaitTexts);
			}
			finally
			{
				CloseTill();
			}
		}

		[Fact]
		public void WithoutAPrinterTheXReportFailsAndTheCashierIsTold()
		{
			PCashSession session = OpenTill("menunoprinter", false);
			try
			{
				// Without the emulator rows there is no primary printer. Print returns false,
				// shows one error, and still raises the begin event before the fail event.
				Assert.False(new ReportPrintXController(session).Print());

				Assert.Equal(new string[] { "Принтер не подключен" }, CashierAnswers.Current.Errors.ToArray());
				Assert.Equal(new CashDeskEvents[] { CashDeskEvents.BeginPrintReport, CashDeskEvents.FailPrintReport }, ReportEvents.Codes);
			}
			finally
			{
				CloseTill();
			}
		}

		[Fact]
		public void ACashierWithoutTheXReportPermissionPrintsNothing()
		{
			PCashSession session = OpenTill("menudenied", false);
			try
			{
				// Without a printer a printed report would fail with an error: the refusal comes before it.
				Assert.False(new ReportPrintXController(new Denying(session, CashierPermissions.XReport)).Print());

				// The refusal shows no message box at all; its reason travels only in the fail
				// event's Message parameter.
				Assert.Empty(CashierAnswers.Current.Errors);
				Assert.Equal(new CashDeskEvents[] { CashDeskEvents.BeginPrintReport, CashDeskEvents.FailPrintReport }, ReportEvents.Codes);
				Assert.Equal("Нет прав на операцию", ReportEvents.Received[1].Value[CashDeskEventInfo.Message]);
			}
			finally
			{
				CloseTill();
			}
		}

		[Fact]
		public void ZReportsPrintByNumberAndAReversedRangeIsRefused()
		{
			PCashSession session = OpenTill("menuznum", true);
			try
			{
				ReportPrintZByNumberController byNumber = MenuItem<ReportPrintZByNumberController>(new ReportMenuController(session).MenuControllers);

				// A reversed range, from 3 to 1, is refused with one warning before any begin
				// event, so no report event is recorded.
				Assert.False(byNumber.Print(3, 1));
				Assert.Single(CashierAnswers.Current.Warnings);
				Assert.Empty(ReportEvents.Received);

				// With the range in order the events are begin then success, so index 1 holds the
				// success event and its report type.
				Assert.True(byNumber.Print(1, 3));
				Assert.Equal(ReportType.ZByNumber, ReportEvents.Received[1].Value[CashDeskEventInfo.ReportType]);
				Assert.Equal(CashDeskEvents.SuccessPrintReport, ReportEvents.Received[1].Key);

				ReportPrintZByDateController byDate = MenuItem<ReportPrintZByDateController>(new ReportMenuController(session).MenuControllers);
				Assert.False(byDate.Print(DateTime.Today, DateTime.Today.AddDays(-1)));
				// Warnings are not cleared between steps, so the date refusal is the second
				// warning, after the number refusal above.
				Assert.Equal(2, CashierAnswers.Current.Warnings.Count);
				Assert.True(byDate.Print(DateTime.Today.AddDays(-1), DateTime.Today));
				Assert.Empty(CashierAnswers.Current.Errors);
			}
			finally
			{
				CloseTill();
			}
		}

		[Fact]
		public void TheTestReceiptFromThePrinterMenuPrintsOnTheEmulator()
		{
			PCashSession session = OpenTill("menutest", true);
			try
			{
				TestReceiptController test = MenuItem<TestReceiptController>(new PrinterMenuController(session).MenuControllers);
				// The lines can be read before Show prints them. The first three are compared as
				// fixed texts that the till opened by OpenTill is expected to produce.
				Assert.Equal("ТЕСТОВЫЙ ЧЕК", test.Lines[0]);
				Assert.Equal("Касса 3", test.Lines[1]);
				Assert.Equal("Петрова", test.Lines[2]);

				test.Show();

				Assert.Empty(CashierAnswers.Current.Errors);
				Assert.Equal("Печать тестового чека...", HeadlessTestReceipt.Last.WaitText);
			}
			finally
			{
				CloseTill();
			}
		}

		[Fact]
		public void TheCashCalculatorCountsTheDrawerAgainstThePrinter()
		{
			PCashSession session = OpenTill("menucalc", true);
			try
			{
				CashCalculatorController calculator = MenuItem<CashCalculatorController>(new CashierMenuController(session).MenuControllers);
				// Each SetCount gives a denomination and how many of it were counted. The expected
				// 215200 equals 2152 in hundredths: 2×1000 + 3×50 + 4×0.5 = 2152. The count of −5
				// for 10 is expected to add nothing; counting it would give 2102.
				calculator.SetCount(1000m, 2);
				calculator.SetCount(50m, 3);
				calculator.SetCount(0.5m, 4);
				calculator.SetCount(10m, -5);

				Assert.Equal(new Money(215200L), calculator.CountedSum);
				// 038's drawer holds nothing: the whole count is a surplus.
				Assert.Equal(calculator.CountedSum, calculator.Difference);

				// Showing the calculator starts a new count, so the counted sum returns to zero.
				calculator.Show();
				Assert.Equal(new Money(0), calculator.CountedSum);
			}
			finally
			{
				CloseTill();
			}
		}

		[Fact]
		public void TheExtendedMenuOpensOnlyForACashierWithOperations()
		{
			PCashSession session = OpenTill("menuperm", false);
			try
			{
				// With OPERATION denied, Show creates no presenter, so the static Last is still
				// null afterwards.
				new ExtendedMenuController(new Denying(session, CashierPermissions.OPERATION)).Show();
				Assert.Null(HeadlessExtendedMenu.Last);

				new ExtendedMenuController(session).Show();
				Assert.True(HeadlessExtendedMenu.Last.Shown);
			}
			finally
			{
				// Last is static, and clearing it here keeps the null check above meaningful on
				// the next run.
				HeadlessExtendedMenu.Last = null;
				CloseTill();
			}
		}

		[Fact]
		public void TheArticleAndSavedSalesReportsPrintOnTheEmulator()
		{
			PCashSession session = OpenTill("menuart", true);
			try
			{
				IGuiController[] reports = new ReportMenuController(session).MenuControllers;
				ReportPrintXByArticleController byArticle = MenuItem<ReportPrintXByArticleController>(reports);
				byArticle.Show();
				// Saved sales are printed for the seven days up to today. Each report leaves a
				// begin/success pair, so indexes 1 and 3 hold the two success events.
				MenuItem<ReportPrintSavedSalesController>(reports).Print(DateTime.Today.AddDays(-7), DateTime.Today);

				Assert.Empty(CashierAnswers.Current.Errors);
				Assert.Equal(new CashDeskEvents[] { CashDeskEvents.BeginPrintReport, CashDeskEvents.SuccessPrintReport,
					CashDeskEvents.BeginPrintReport, CashDeskEvents.SuccessPrintReport }, ReportEvents.Codes);
				Assert.Equal(ReportType.XByArticle, ReportEvents.Received[1].Value[CashDeskEventInfo.ReportType]);
				Assert.Equal(ReportType.SavedSales, ReportEvents.Received[3].Value[CashDeskEventInfo.ReportType]);
			}
			finally
			{
				CloseTill();
			}
		}

		[Fact]
		public void TheReceiptCopyPrintsOnlyForACashierWhoMayReprint()
		{
			PCashSession session = OpenTill("menucopy", true);
			try
			{
				// Unlike the X report, a denied reprint answers with a warning message box, and
				// Print returns false.
				Assert.False(new ReceiptCopyController(new Denying(session, CashierPermissions.ReprintCheck)).Print(null));
				Assert.Equal(new string[] { "Нет прав на операцию" }, CashierAnswers.Current.Warnings.ToArray());

				MenuItem<ReceiptCopyController>(new CashierMenuController(session).MenuControllers).Show();
				Assert.Empty(CashierAnswers.Current.Errors);
				Assert.Equal("Печать копии чека...", HeadlessReceiptCopy.Last.WaitText);
			}
			finally
			{
				CloseTill();
			}
		}

		/// <summary>
		/// 096's report menu window opens over the main form with a button per report; the X report's button prints.
		/// </summary>
		[Fact]
		public void TheReportMenuWindowOpensOverTheMainFormAndItsXButtonPrints()
		{
			PCashSession session = OpenTill("menuview", true);
			// The real main form is used here, so the global MainForm is saved now and restored in
			// finally for the tests that follow.
			object mainBefore = ControllerEnvironment.MainForm;
			QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm.MainFormView main = new QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm.MainFormView();
			try
			{
				main.Show();
				ControllerEnvironment.MainForm = main;
				ReportMenuController menu = new ReportMenuController(session);

				menu.Show();

				System.Windows.Forms.Control view = (System.Windows.Forms.Control)main.ChildForm;
				Assert.IsType<QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu.ReportMenuView>(view);
				Assert.True(view.Visible);
				QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls.MenuPanel buttons = null;
				// Searches the window's whole control tree; if several MenuPanels exist, the last
				// one found is kept.
				foreach (System.Windows.Forms.Control control in AllControls(view))
				{
					if (control is QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls.MenuPanel)
					{
						buttons = (QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls.MenuPanel)control;
					}
				}
				// There is one button per report, and the first is expected to be the X report.
				Assert.Equal(6, buttons.Controls.Count);

				((System.Windows.Forms.Button)buttons.Controls[0]).PerformClick();

				Assert.Equal(new CashDeskEvents[] { CashDeskEvents.BeginPrintReport, CashDeskEvents.SuccessPrintReport }, ReportEvents.Codes);
				// Hide closes the window, and the main form then has no child form.
				menu.Hide();
				Assert.Null(main.ChildForm);
			}
			finally
			{
				ControllerEnvironment.MainForm = mainBefore;
				main.Close();
				CloseTill();
			}
		}

		/// <summary>
		/// Yields every descendant of parent depth first, each control before its own children. It
		/// is lazy, so the tree is walked only as the caller iterates.
		/// </summary>
		static IEnumerable<System.Windows.Forms.Control> AllControls(System.Windows.Forms.Control parent)
		{
			foreach (System.Windows.Forms.Control control in parent.Controls)
			{
				yield return control;
				foreach (System.Windows.Forms.Control child in AllControls(control))
				{
					yield return child;
				}
			}
		}
	}

	/// <summary>
	/// The till's session with one permission taken away.
	/// </summary>
	class Denying : ISession
	{
		/// <summary>
		/// Every member passes straight through to the wrapped session except PermissionChecker.
		/// </summary>
		readonly ISession session;
		readonly CashierPermissions denied;

		public Denying(ISession session, CashierPermissions denied)
		{
			this.session = session;
			this.denied = denied;
		}

		public T GetGateway<T>() where T : class { return session.GetGateway<T>(); }
		/// <summary>
		/// Returns a new Checker on each call, which refuses the one denied permission and allows
		/// every other.
		/// </summary>
		public IPermissionChecker PermissionChecker { get { return new Checker(denied); } }
		public IUser User { get { return session.User; } }
		public int SessID { get { return session.SessID; } }
		public bool IsClosed { get { return session.IsClosed; } }
		public void Close() { session.Close(); }

		class Checker : IPermissionChecker
		{
			readonly CashierPermissions denied;

			public Checker(CashierPermissions denied)
			{
				this.denied = denied;
			}

			public bool Check(object permission)
			{
				// The argument is expected to be a CashDeskPermission, because the cast throws for
				// any other type. Only the denied value makes the check fail.
				return ((CashDeskPermission)permission).Permission != denied;
			}
		}
	}

	/// <summary>
	/// The report events the till's event center hands to its clients (this assembly is one of them).
	/// </summary>
	public class ReportEvents : IEventCenterClient
	{
		/// <summary>
		/// Static and shared, so the tests read it without holding a reference to the client
		/// instance that received the events. It is cleared by the test class constructor.
		/// </summary>
		public static readonly List<KeyValuePair<CashDeskEvents, Hashtable>> Received = new List<KeyValuePair<CashDeskEvents, Hashtable>>();

		public static CashDeskEvents[] Codes
		{
			// Only the event codes, in arrival order, so whole sequences can be compared in one
			// assertion.
			get { return Received.ConvertAll(delegate(KeyValuePair<CashDeskEvents, Hashtable> e) { return e.Key; }).ToArray(); }
		}

		public string ClientName { get { return "tests"; } }

		public void OnEvent(CashDeskEvents eventCode, Hashtable parameters)
		{
			// Only the three report events are kept; everything else the till raises is ignored.
			if (eventCode == CashDeskEvents.BeginPrintReport || eventCode == CashDeskEvents.SuccessPrintReport || eventCode == CashDeskEvents.FailPrintReport)
			{
				// The table is cloned as a shallow copy, so later changes to the sender's table do
				// not change what the test reads.
				Received.Add(new KeyValuePair<CashDeskEvents, Hashtable>(eventCode, (Hashtable)parameters.Clone()));
			}
		}
	}

	public class HeadlessReportX : HeadlessPresenter, IReportPrintXPresenter
	{
		/// <summary>
		/// The constructor sets this to the newest presenter, so a test can inspect the window its
		/// controller created.
		/// </summary>
		public static HeadlessReportX Last;

		public HeadlessReportX(object mainForm, ReportPrintXController controller)
		{
			Last = this;
		}
	}

	public class HeadlessZByNumber : HeadlessPresenter, IReportPrintZByNumberPresenter
	{
		public HeadlessZByNumber(object mainForm, ReportPrintZByNumberController controller)
		{
		}
	}

	public class HeadlessZByDate : HeadlessPresenter, IReportPrintZByDatePresenter
	{
		public HeadlessZByDate(object mainForm, ReportPrintZByDateController controller)
		{
		}
	}

	public class HeadlessTestReceipt : HeadlessPresenter, ITestReceiptPresenter
	{
		public static HeadlessTestReceipt Last;

		public HeadlessTestReceipt(object mainForm, TestReceiptController controller)
		{
			Last = this;
		}
	}

	public class HeadlessCashCalculator : HeadlessPresenter, ICashCalculatorPresenter
	{
		public HeadlessCashCalculator(object mainForm, CashCalculatorController controller)
		{
		}
	}

	public class HeadlessExtendedMenu : HeadlessPresenter, IExtendedMenuPresenter
	{
		public static HeadlessExtendedMenu Last;

		public HeadlessExtendedMenu(object mainForm, ExtendedMenuController controller)
		{
			Last = this;
		}
	}

	public class HeadlessXByArticle : HeadlessPresenter, IReportPrintXByArticlePresenter
	{
		public HeadlessXByArticle(object mainForm, ReportPrintXByArticleController controller)
		{
		}
	}

	public class HeadlessSavedSales : HeadlessPresenter, IReportPrintSavedSalesPresenter
	{
		public HeadlessSavedSales(object mainForm, ReportPrintSavedSalesController controller)
		{
		}
	}

	public class HeadlessReceiptCopy : HeadlessPresenter, IReceiptCopyPresenter
	{
		public static HeadlessReceiptCopy Last;

		public HeadlessReceiptCopy(object mainForm, ReceiptCopyController controller)
		{
			Last = this;
		}
	}
}
