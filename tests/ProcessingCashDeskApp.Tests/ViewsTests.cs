using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ProcessingCashDesk.Tests;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.App;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Accounts;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.CashierLogin;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.WorkDayManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;
using Xunit;

namespace ProcessingCashDeskApp.Tests
{
	/// <summary>
	/// 096's views for the screens that had none, in the running till: the accounts section of the main form and the
	/// cashier menu's cash in, which the till writes to CASHIO.
	/// </summary>
	public class ViewsTests
	{
		[Fact]
		public void TheAccountsSectionShowsAndTheCashierMenusCashInIsWrittenToCashIO()
		{
			// Accounts section only (28); rights: accounts (1), exit (5), the extended menu (135), the cashier menu (267).
			TillDatabase till = new TillDatabase("app_views" + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX"),
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (7, 'Счета')",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 28, 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 123, 2)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 182, 30)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 447, 30)",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, DATASERVERPATH, CASHPROFILEID) VALUES (2, 'Основной', 1, 2, 3, 'Касса 3', '', 7)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 101, 4)",
				"INSERT INTO CASHIERGRP (CASHIERGRPDISABLED, CASHIERGRPID, CASHIERGRPNAME) VALUES (0, 1, 'Кассиры')",
				"INSERT INTO CASHIER (CASHIERDISABLED, CASHIERGRPID, CASHIERID, CASHIERKEY, CASHIERNAME, CASHIERSAREACONTROL) VALUES (0, 1, 1, '111', 'Петрова', 0)",
				"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, 1, 1)",
				"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, 5, 1)",
				"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, 135, 1)",
				"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, 267, 1)",
				"INSERT INTO WORKDAY (SAREAID, SYSTEMID, WORKDAYID, WORKDAYSTART) VALUES (2, 3, 1, '" + DateTime.Now.AddHours(-1).ToString("yyyyMMddHHmmss") + "')");
			string file = Path.Combine(Path.GetTempPath(), "qr_pcd_app_views.xml");
			File.Delete(file);
			FileSettings.Init(file);
			foreach (System.Collections.DictionaryEntry e in till.ConParam())
			{
				FileSettings.SetParameter((string)e.Key, (string)e.Value);
			}
			FileSettings.SetParameter(DBConst.waitBeforeConnect, "1");

			Hands hands = new Hands("111");
			MainFormView main = null;
			// Windows an earlier test's till left on screen (the test process is shared) would stand above this till's.
			foreach (Form left in new List<Form>(Application.OpenForms.Cast<Form>()))
			{
				left.Hide();
			}
			try
			{
				hands.Start();
				main = Program.Start();

				// The accounts section: its window with no client yet and the account operations closed to it.
				AccountsController accounts = Assert.IsType<AccountsController>(Assert.Single(main.Sections));
				Assert.Equal("Счета", accounts.ControllerInfo.Name);
				Click(main, "Счета");
				AccountsView view = Assert.IsType<AccountsPresenter>(accounts.Presenter).View;
				Assert.True(view.Visible);
				Assert.NotNull(Hands.Find(view, "Клиент не выбран"));
				Assert.False(Hands.Find(view, "Открыть счёт").Enabled, "open");
				Assert.False(Hands.Find(view, "Пополнить").Enabled, "charge");
				// Neither a currency nor a loyalty club in the profile: the section warns of its limited mode.
				Assert.Contains(hands.Messages, delegate(string m) { return m.Contains("Валюта") || m.Contains("валют"); });
				Click(view, "Назад");
				Assert.False(view.Visible, "accounts after back: " + string.Join("|", hands.Messages.ToArray()));

				// Меню -> Кассир -> Внесение/изъятие: 150 in, written to CASHIO for the cashier in kopecks.
				Click(main, "Меню");
				Click(Top, "Кассир");
				Click(Top, "Внесение/изъятие");
				CashIOView cashIO = Assert.IsType<CashIOView>(Wait(delegate { return Top() as CashIOView; }));
				Hands.Find(cashIO, "sumBox").Text = "150";
				Click(cashIO, "Внесение");
				Assert.False(cashIO.Visible, "cashIO: " + string.Join("|", hands.Messages.ToArray()));
				Assert.Equal(new object[] { 15000m }, till.Column("SELECT CASHIOSUM FROM CASHIO WHERE SAREAID = 2 AND SYSTEMID = 3 AND CASHIERID = 1").ToArray());
			}
			finally
			{
				hands.Stop();
				Program.Stop();
				if (main != null && !main.IsDisposed)
				{
					main.Close();
				}
			}
		}

		/// <summary>
		/// Presses the button with that text in the window and lets the window it opens load.
		/// </summary>
		internal static void Click(Control window, string text)
		{
			Button button = VisibleButton(window, text);
			Assert.True(button != null, text + " not found in " + window.GetType().Name);
			button.PerformClick();
			Application.DoEvents();
		}

		/// <summary>
		/// Presses the button with that text in the window the till shows next (a loaded machine shows it late).
		/// </summary>
		internal static void Click(Func<Control> window, string text)
		{
			Button button = Wait(delegate { Control w = window(); return w == null ? null : VisibleButton(w, text); });
			Assert.True(button != null, text + " not found in " + (window() == null ? "no window" : window().GetType().Name));
			button.PerformClick();
			Application.DoEvents();
		}

		internal static T Wait<T>(Func<T> find) where T : class
		{
			DateTime end = DateTime.Now.AddSeconds(15);
			T found = find();
			while (found == null && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
				found = find();
			}
			return found;
		}

		internal static Button VisibleButton(Control parent, string text)
		{
			foreach (Control c in parent.Controls)
			{
				Button button = c as Button;
				if (button != null && button.Visible && button.Text == text)
				{
					return button;
				}
				Button found = VisibleButton(c, text);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The deepest visible child window of the till.
		/// </summary>
		internal static Form Top()
		{
			Form top = null;
			foreach (Form form in Application.OpenForms)
			{
				if (form.Visible && form is BaseView && !(form is MainFormView) && !OfAClosedTill(form) && (top == null || form.Owner == top))
				{
					top = form;
				}
			}
			return top;
		}

		/// <summary>
		/// A window an earlier test's till left behind: its owners end in a closed main form.
		/// </summary>
		static bool OfAClosedTill(Form form)
		{
			while (form.Owner != null)
			{
				form = form.Owner;
			}
			return form.IsDisposed || (form is MainFormView && !form.Visible);
		}

		/// <summary>
		/// The cashier at the screen: answers message boxes yes (keeping their texts) and logs in with the password.
		/// </summary>
		internal class Hands
		{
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
				foreach (Form form in new List<Form>(OpenForms()))
				{
					if (!form.Visible)
					{
						continue;
					}
					if (form is MessageForm)
					{
						foreach (Control c in form.Controls)
						{
							if (c is Label)
							{
								Messages.Add(c.Text);
							}
						}
						form.DialogResult = DialogResult.Yes;
					}
					else if (form is CashierLoginView && passwords.Count > 0)
					{
						Find(form, "passwordBox").Text = passwords.Dequeue();
						Button login = (Button)Find(form, "Войти");
						form.BeginInvoke(new MethodInvoker(delegate { login.PerformClick(); }));
					}
				}
			}

			static IEnumerable<Form> OpenForms()
			{
				foreach (Form form in Application.OpenForms)
				{
					yield return form;
				}
			}

			public static Control Find(Control parent, string nameOrText)
			{
				foreach (Control c in parent.Controls)
				{
					if (c.Name == nameOrText || ((c is Button || c is Label) && c.Text == nameOrText))
					{
						return c;
					}
					Control found = Find(c, nameOrText);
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
