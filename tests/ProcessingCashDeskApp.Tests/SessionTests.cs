/*
 * Builds a till database with a profile, a cashier with the rights listed and a work day opened an
 * hour ago, points the settings file at it, and starts the application while a timer-driven Hands
 * helper logs in. The test then opens a session through WorkDayController, which asks for a second
 * login, and checks that SessionManager holds a new session and that SESS has the cashier's row.
 * Ending the session must close it in WorkDayManager and add a SESSEND row. The finally block
 * stops the helper's timer and the program even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ProcessingCashDesk.Tests;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.App;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.CashierLogin;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using Xunit;

namespace ProcessingCashDeskApp.Tests
{
	/// <summary>
	/// In the running till: a session opened by hand logs the cashier in again (a new session in
	/// SessionManager) and is then written to SESS on the new session; closing it writes SESSEND.
	/// </summary>
	public class SessionTests
	{
		[Fact]
		public void ASessionOpenedAfterTheLoginIsSavedAndClosed()
		{
			// Clients section (481); rights: exit (5), begin session (9), end session (66); a work day open an hour ago.
			TillDatabase till = new TillDatabase("app_sess" + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX"),
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (7, 'Счета')",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 481, 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 123, 2)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 182, 30)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 447, 30)",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, DATASERVERPATH, CASHPROFILEID) VALUES (2, 'Основной', 1, 2, 3, 'Касса 3', '', 7)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 101, 4)",
				"INSERT INTO CASHIERGRP (CASHIERGRPDISABLED, CASHIERGRPID, CASHIERGRPNAME) VALUES (0, 1, 'Кассиры')",
				"INSERT INTO CASHIER (CASHIERDISABLED, CASHIERGRPID, CASHIERID, CASHIERKEY, CASHIERNAME, CASHIERSAREACONTROL) VALUES (0, 1, 1, '111', 'Петрова', 0)",
				"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, 5, 1)",
				"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, 9, 1)",
				"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, 66, 1)",
				"INSERT INTO WORKDAY (SAREAID, SYSTEMID, WORKDAYID, WORKDAYSTART) VALUES (2, 3, 1, '" + DateTime.Now.AddHours(-1).ToString("yyyyMMddHHmmss") + "')");
			// The settings file is deleted first so no parameters from an earlier run are left in
			// it.
			string file = Path.Combine(Path.GetTempPath(), "qr_pcd_app_sess.xml");
			File.Delete(file);
			FileSettings.Init(file);
			foreach (System.Collections.DictionaryEntry e in till.ConParam())
			{
				FileSettings.SetParameter((string)e.Key, (string)e.Value);
			}
			FileSettings.SetParameter(DBConst.waitBeforeConnect, "1");

			// Two logins: the start, then the one BeginSession asks for.
			Hands hands = new Hands("111", "111");
			// If Program.Start throws, main stays null and the finally block skips closing it.
			MainFormView main = null;
			try
			{
				hands.Start();
				main = Program.Start();
				// The session from the first login is kept so the assertion below can show that
				// BeginSession's second login replaced it.
				PCashSession before = SessionManager.Instance.CurrentSession;

				// The controller is built on the main controller's session, which is the one from
				// the first login.
				WorkDayController workDay = new WorkDayController(MainFormController.Instance.Session);
				workDay.BeginSession();

				Assert.NotSame(before, SessionManager.Instance.CurrentSession);
				// The message texts that Hands collected become the failure text, so any refusal
				// the till showed appears in the report.
				Assert.True(WorkDayManager.GetUniqueInstance().IsSessionOpen, string.Join("|", hands.Messages.ToArray()));
				// The filter matches the WORKDAY row inserted above (SAREAID 2, SYSTEMID 3,
				// WORKDAYID 1); exactly one row with CASHIERID 1 is expected.
				Assert.Equal(new object[] { 1 }, till.Column("SELECT CASHIERID FROM SESS WHERE SAREAID = 2 AND SYSTEMID = 3 AND WORKDAYID = 1").ToArray());

				workDay.EndSession();

				Assert.False(WorkDayManager.GetUniqueInstance().IsSessionOpen);
				Assert.Equal(new object[] { 1 }, till.Column("SELECT CASHIERID FROM SESSEND WHERE SAREAID = 2 AND SYSTEMID = 3").ToArray());
			}
			finally
			{
				// This runs even when an assertion fails, so this test's timer and program do not
				// carry over into later tests in the process.
				hands.Stop();
				Program.Stop();
				if (main != null && !main.IsDisposed)
				{
					main.Close();
				}
			}
		}

		/// <summary>
		/// The cashier at the screen: answers message boxes yes (keeping their texts) and logs in with the passwords in turn.
		/// </summary>
		class Hands
		{
			/// <summary>
			/// One password is used for each login window the timer finds; once the queue is empty,
			/// further login windows are left alone.
			/// </summary>
			readonly Queue<string> passwords;
			readonly Timer timer = new Timer();
			public readonly List<string> Messages = new List<string>();

			public Hands(params string[] passwords)
			{
				this.passwords = new Queue<string>(passwords);
				timer.Interval = 200;
				timer.Tick += Tick;
			}

			public void Start() { timer.Start(); }

			public void Stop() { timer.Stop(); }

			void Tick(object sender, EventArgs e)
			{
				// The open forms are copied into a list first, because answering a box or clicking
				// login can close forms and change Application.OpenForms during the loop.
				foreach (Form form in new List<Form>(Forms()))
				{
					if (!form.Visible)
					{
						continue;
					}
					if (form is MessageForm)
					{
						// Only labels placed directly on the form are read; labels nested in
						// panels are not collected.
						foreach (Control c in form.Controls)
						{
							if (c is Label)
							{
								Messages.Add(c.Text);
							}
						}
						// Setting DialogResult on a modal form closes it and returns control to
						// the code that showed the box.
						form.DialogResult = DialogResult.Yes;
					}
					else if (form is CashierLoginView && passwords.Count > 0)
					{
						Find(form, "passwordBox").Text = passwords.Dequeue();
						Button login = (Button)Find(form, "Войти");
						// The click is posted with BeginInvoke so it runs after this tick returns;
						// a message box the login shows is answered by a later tick.
						form.BeginInvoke(new MethodInvoker(delegate { login.PerformClick(); }));
					}
				}
			}

			static IEnumerable<Form> Forms()
			{
				foreach (Form form in Application.OpenForms)
				{
					yield return form;
				}
			}

			/// <summary>
			/// This is a depth-first search: a control matches by its Name, or a button by its
			/// Text, so "Войти" finds the button by its caption. It returns null when nothing
			/// matches.
			/// </summary>
			static Control Find(Control parent, string name)
			{
				foreach (Control c in parent.Controls)
				{
					if (c.Name == name || (c is Button && c.Text == name))
					{
						return c;
					}
					Control found = Find(c, name);
					if (found != null)
					{
						return found;
					}
				}
				return null;
			}
		}
	}
}
