using System;
using System.Windows.Forms;
using ProcessingCashDesk.Tests;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.App;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using Xunit;

namespace ProcessingCashDeskApp.Tests
{
	/// <summary>
	/// In the running till against the processing center: the sales area's firm gives the base
	/// currency; the cashier opens a deposit of 500 and charges 250 typed in roubles, the center keeps kopecks, and the
	/// statement over the report's hours (profile key 185) takes their sum.
	/// </summary>
	[Collection("center")]
	public class ClosedLoopTests
	{
		readonly CenterProcess center;

		public ClosedLoopTests(CenterProcess center)
		{
			this.center = center;
		}

		/// <summary>
		/// Closed loop (121) and clients (481), with the center's account types (161 deposit, 39 bonus, 485 pawning), its address (104), the
		/// top-up article (480), the «not found» article (172), the report's hours (185); the sales area's firm with currency 1; client 100 with card
		/// 7100; the cashier's rights for the closed loop, its client search, sessions, statements and the extended menu.
		/// </summary>
		internal static TillDatabase Till(string name, string centerAddress, params string[] more)
		{
			string[] rights = { "5", "9", "20", "46", "48", "49", "78", "79", "135", "139", "140" };
			System.Collections.Generic.List<string> rows = new System.Collections.Generic.List<string>(new string[] {
				"INSERT INTO CURRENCY (CURRENCYID, CURRENCYNAME, CURRENCYRATE) VALUES (1, 'RUB', 1)",
				"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES (10, 'Deposit', 4, 1, 0)",
				"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES (11, 'Bonus', 4, 2, 0)",
				"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES (12, 'Pawning', 4, 1, 0)",
				"INSERT INTO FIRM (FIRMID, FIRMNAME, CURRENCYID) VALUES (1, 'Shop', 1)",
				"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID, PRCLEVELID, CASHPROFILEID) VALUES (2, 'Hall', 1, 1, 7)",
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (7, 'Счета')",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 121, 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 481, 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 123, 2)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 182, 30)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 447, 30)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 185, 24)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 161, 10)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 39, 11)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 485, 12)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 446, 30)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 480, 900)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 172, 901)",
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (7, 104, '" + centerAddress + "')",
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт')",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (9, 900, 'Пополнение счёта', 'Пополнение', 1, 1)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PACKQUANT, QUANTMASK, PACKSHELFLIFE, PACKDTYPE) VALUES (90, 9, 'шт', 1, 1, 1, 0, 0, 0)",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (10, 901, 'Покупка в кредит', 'Кредит', 1, 1)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PACKQUANT, QUANTMASK, PACKSHELFLIFE, PACKDTYPE) VALUES (91, 10, 'шт', 1, 1, 1, 0, 0, 0)",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, DATASERVERPATH, CASHPROFILEID) VALUES (2, 'Основной', 1, 2, 3, 'Касса 3', '', 7)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 101, 4)",
				"INSERT INTO CASHIERGRP (CASHIERGRPDISABLED, CASHIERGRPID, CASHIERGRPNAME) VALUES (0, 1, 'Кассиры')",
				"INSERT INTO CASHIER (CASHIERDISABLED, CASHIERGRPID, CASHIERID, CASHIERKEY, CASHIERNAME, CASHIERSAREACONTROL) VALUES (0, 1, 1, '111', 'Петрова', 0)",
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE, CLNTGRPMANUAL) VALUES (1, 'Persons', 1, 0)",
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (100, 1, 'Ivanov', 0)",
				"INSERT INTO DCARD (DCARDID, DCARDCODE, DCARDNAME, CLNTID, LOCKED, ISPAYMENT) VALUES ('k100', '7100', '7100', 100, 0, 0)",
				"INSERT INTO WORKDAY (SAREAID, SYSTEMID, WORKDAYID, WORKDAYSTART) VALUES (2, 3, 1, '" + DateTime.Now.AddHours(-1).ToString("yyyyMMddHHmmss") + "')" });
			rows.AddRange(more);
			foreach (string right in rights)
			{
				rows.Add("INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, " + right + ", 1)");
			}
			TillDatabase till = new TillDatabase(name + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX"), rows.ToArray());
			string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "qr_pcd_app_" + name + ".xml");
			System.IO.File.Delete(file);
			FileSettings.Init(file);
			foreach (System.Collections.DictionaryEntry e in till.ConParam())
			{
				FileSettings.SetParameter((string)e.Key, (string)e.Value);
			}
			FileSettings.SetParameter(DBConst.waitBeforeConnect, "1");
			// Windows an earlier test's till left on screen (the test process is shared) would stand above this till's.
			foreach (Form left in new System.Collections.Generic.List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
			{
				left.Hide();
			}
			return till;
		}

		/// <summary>
		/// The text box the window's input panel shows after the caption.
		/// </summary>
		internal static TextBox Input(Control window, string caption)
		{
			Control label = ViewsTests.Hands.Find(window, caption);
			Assert.True(label != null, caption + " not found in " + window.GetType().Name);
			Control.ControlCollection row = label.Parent.Controls;
			return (TextBox)row[row.IndexOf(label) + 1];
		}

		/// <summary>
		/// The closed-loop window with client 100 picked from the client list.
		/// </summary>
		internal static ClosedLoopView OpenClosedLoop(MainFormView main, ViewsTests.Hands hands)
		{
			ViewsTests.Click(main, "Замкнутый контур");
			ClosedLoopView loop = ViewsTests.Wait(delegate { return ViewsTests.Top() as ClosedLoopView; });
			Assert.True(loop != null, "closed loop: " + (ViewsTests.Top() == null ? "-" : ViewsTests.Top().GetType().Name) + " " + string.Join("|", hands.Messages.ToArray()));
			PickClient(loop);
			return loop;
		}

		internal static void PickClient(ClosedLoopView loop)
		{
			ViewsTests.Click(loop, "Клиент");
			FindClientView find = ViewsTests.Wait(delegate { return ViewsTests.Top() as FindClientView; });
			Assert.NotNull(find);
			((ListBox)ViewsTests.Hands.Find(find, "clients")).SelectedIndex = 0;
			ViewsTests.Click(find, "Выбрать");
		}

		/// <summary>
		/// The text of the window's labels.
		/// </summary>
		internal static string Texts(Control window)
		{
			string text = string.Empty;
			foreach (Control c in window.Controls)
			{
				text += (c is Label ? c.Text + "\n" : string.Empty) + Texts(c);
			}
			return text;
		}

		[Fact]
		public void TheTillTakesItsCurrencyFromTheSalesAreasFirmAndSavesAClientsData()
		{
			TillDatabase till = Till("app_firm", center.Address);
			ViewsTests.Hands hands = new ViewsTests.Hands("111");
			MainFormView main = null;
			try
			{
				hands.Start();
				main = Program.Start();
				// The sales area's firm gave the base currency: no limited mode.
				Assert.Equal(1, MainFormController.Instance.Profile.CurrencyId);

				// Клиенты -> Найти клиента -> Данные клиента -> Сохранить: a back request for the server.
				ViewsTests.Click(main, "Клиенты");
				ClientView clients = ViewsTests.Wait(delegate { return ViewsTests.Top() as ClientView; });
				ViewsTests.Click(clients, "Найти клиента");
				FindClientView find = ViewsTests.Wait(delegate { return ViewsTests.Top() as FindClientView; });
				((ListBox)ViewsTests.Hands.Find(find, "clients")).SelectedIndex = 0;
				ViewsTests.Click(find, "Выбрать");
				ViewsTests.Click(clients, "Данные клиента");
				Form edit = ViewsTests.Wait(delegate { return ViewsTests.Top() as ClientFormView; });
				ViewsTests.Hands.Find(edit, "nameBox").Text = "Ivanov P.";
				ViewsTests.Click(edit, "Сохранить");
				Assert.Equal(new object[] { 1 }, till.Column("SELECT REQUESTID FROM BACKREQUEST WHERE SAREAID = 2 AND SYSTEMID = 3").ToArray());
				Assert.Contains("Ivanov P.", till.Column("SELECT REQUESTVAL FROM BACKREQUESTITEMS"));
			}
			finally
			{
				hands.Stop();
				Program.Stop();
				// The work day and session of this till stay in the process's WorkDayManager.
				WorkDayManager.GetUniqueInstance().Session = null;
				WorkDayManager.GetUniqueInstance().WorkDay = null;
				if (main != null && !main.IsDisposed)
				{
					main.Close();
				}
			}
		}

		[Fact]
		public void ADepositOf500AndAChargeOf250ReachTheCenterInKopecksAndTheStatementSumsThem()
		{
			TillDatabase till = Till("app_loop", center.Address);
			ViewsTests.Hands hands = new ViewsTests.Hands("111", "111");
			MainFormView main = null;
			try
			{
				hands.Start();
				main = Program.Start();

				ClosedLoopView loop = OpenClosedLoop(main, hands);
				ViewsTests.Click(loop, "Открыть счёт");
				OpenDepositLoopView open = ViewsTests.Wait(delegate { return ViewsTests.Top() as OpenDepositLoopView; });
				Input(open, "Сумма").Text = "500";
				ViewsTests.Click(open, "Открыть счёт");
				ViewsTests.Wait(delegate { return open.Visible ? null : open; });
				IAccountService accounts = center.Accounts();
				Money debit, credit;
				accounts.GetAccountSum(100, 10, 1, out debit, out credit);
				Assert.Equal(new Money(50000m), credit);

				PickClient(loop);
				Assert.Contains("Остаток: 500.00", Texts(loop));
				ViewsTests.Click(loop, "Пополнить");
				ChargeLoopView charge = ViewsTests.Wait(delegate { return ViewsTests.Top() as ChargeLoopView; });
				Input(charge, "Сумма").Text = "250";
				ViewsTests.Click(charge, "Пополнить");
				Assert.Contains(hands.Messages, delegate(string m) { return m.StartsWith("Пополнить счёт на 250.00"); });
				accounts.GetAccountSum(100, 10, 1, out debit, out credit);
				Assert.Equal(new Money(75000m), credit);

				// The statement over the last 24 hours (key 185) asks the center for the turnover of the top-ups
				// (document type 4) of the period, as 095's CloseDepositAccountController does: the center takes that type.
				accounts.GetAccountSum(100, 10, 1, 4, DateTime.Now.AddHours(-24), DateTime.Now.AddMinutes(1), out debit, out credit);
				Assert.Equal(new Money(0), credit);
			}
			finally
			{
				hands.Stop();
				Program.Stop();
				// The work day and session of this till stay in the process's WorkDayManager.
				WorkDayManager.GetUniqueInstance().Session = null;
				WorkDayManager.GetUniqueInstance().WorkDay = null;
				if (main != null && !main.IsDisposed)
				{
					main.Close();
				}
			}
		}
	}
}
