using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using ProcessingCashDesk.Tests;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.App;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.CashierLogin;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using Xunit;

namespace ProcessingCashDeskApp.Tests
{
	/// <summary>
	/// The till starts as its Main starts it (settings file, main form, guest session,
	/// MainFormController.Run) on a till's database with a profile: the profile with its devices (038's emulator),
	/// the open work day, the cashier's login (a wrong password first), the main form with the profile's sections.
	/// The cashier's hands are a timer: it answers message boxes and types at the login window.
	/// </summary>
	public class StartTests
	{
		/// <summary>
		/// The cash slot of an interrupted deposit opening (097's SlotNumbers.OpenDeposit).
		/// </summary>
		const int OpenDepositSlot = 5;

		/// <summary>
		/// The profile (sections: closed loop, clients and refunds; accounts off), its local profile with the emulator as printer and authorization device,
		/// a cashier group with its rights, the cashier (password 111), two clients and a work day opened an hour ago.
		/// </summary>
		static TillDatabase Till(string name, params string[] more)
		{
			List<string> rows = new List<string>(new string[] {
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (7, 'Счета')",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 481, 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 121, 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 348, 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 123, 2)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 182, 30)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 447, 30)",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, DATASERVERPATH, CASHPROFILEID) VALUES (2, 'Основной', 1, 2, 3, 'Касса 3', '', 7)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)",
				"INSERT INTO CASHIERGRP (CASHIERGRPDISABLED, CASHIERGRPID, CASHIERGRPNAME) VALUES (0, 1, 'Кассиры')",
				"INSERT INTO CASHIER (CASHIERDISABLED, CASHIERGRPID, CASHIERID, CASHIERKEY, CASHIERNAME, CASHIERSAREACONTROL) VALUES (0, 1, 1, '111', 'Петрова', 0)",
				"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, 5, 1)",
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (103, 40, 'Kuznetsov', 0)",
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (104, 40, 'Ivanov', 0)",
				"INSERT INTO WORKDAY (SAREAID, SYSTEMID, WORKDAYID, WORKDAYSTART) VALUES (2, 3, 1, '" + DateTime.Now.AddHours(-1).ToString("yyyyMMddHHmmss") + "')" });
			rows.AddRange(more);
			return new TillDatabase(name, rows.ToArray());
		}

		/// <summary>
		/// The settings file Main reads (FileSettingsService), pointing at the till's database.
		/// </summary>
		static void Settings(TillDatabase till)
		{
			string file = Path.Combine(Path.GetTempPath(), "qr_pcd_app_start.xml");
			File.Delete(file);
			FileSettings.Init(file);
			foreach (System.Collections.DictionaryEntry e in till.ConParam())
			{
				FileSettings.SetParameter((string)e.Key, (string)e.Value);
			}
			FileSettings.SetParameter(DBConst.waitBeforeConnect, "1");
		}

		[Fact]
		public void TheTillStartsWithItsProfileDevicesWorkDayCashierAndSections()
		{
			TillDatabase till = Till("app_start", "INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 101, 4)");
			Settings(till);
			Cashier cashier = new Cashier("999", "111");
			MainFormView main = null;
			try
			{
				cashier.Start();
				main = Program.Start();

				// The wrong password was refused, the right one let the cashier in.
				Assert.Equal(CashDeskStings.GetString(CashDeskStings.CashierNotFound), Assert.Single(cashier.Messages));
				Assert.Equal(2, cashier.Typed.Count);
				PCashSession session = SessionManager.Instance.CurrentSession;
				Assert.Equal("Петрова", session.Cashier.CashierName);
				Assert.Equal(1, session.Cashier.CashierID);
				Assert.True(session.PermissionChecker.Check(QuaneRen.MP2003.CommonUnits.Permissions.CashDeskPermissions.GetPermission(QuaneRen.MP2003.Globals.CashDesk.CashierPermissions.ApplicationExit)));
				Assert.Same(session, MainFormController.Instance.Session);
				Assert.Contains("Петрова", main.CashierText);

				// Profile, devices and the open work day.
				Assert.Equal("Счета", MainFormController.Instance.Profile.ProfileName);
				Assert.NotNull(DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter);
				Assert.True(WorkDayManager.GetUniqueInstance().IsWorkDayOpen);
				Assert.StartsWith("До конца рабочего дня: 22:", main.WorkDayText);

				// The main form with the profile's three sections, on the cashier's session.
				Assert.True(main.Visible);
				Assert.Equal(3, main.Sections.Length);
				ClosedLoopController closedLoop = Assert.IsType<ClosedLoopController>(main.Sections[0]);
				ClientController clients = Assert.IsType<ClientController>(main.Sections[1]);
				Assert.IsType<RefundReceiptController>(main.Sections[2]);
				Assert.Equal("Замкнутый контур", closedLoop.ControllerInfo.Name);
				Assert.Equal("Клиенты", clients.ControllerInfo.Name);
				Assert.Same(session, clients.Session);

				// The clients' section: the cashier finds a client by the start of his name and picks him.
				clients.Show();
				clients.FindClient();
				FindClientView find = Assert.IsType<FindClientPresenter>(FindClientPresenter()).View;
				Application.DoEvents();
				Assert.Equal(2, ((ListBox)Cashier.Find(find, "clients")).Items.Count);
				Cashier.Find(find, "searchBox").Text = "Kuz";
				Assert.Single(((ListBox)Cashier.Find(find, "clients")).Items);
				((Button)Cashier.Find(find, "Выбрать")).PerformClick();
				Application.DoEvents();
				Assert.Equal("Kuznetsov", clients.CurrentClient.ClientName);
				Assert.False(find.Visible);
				Assert.NotNull(Cashier.Find(((ClientPresenter)clients.Presenter).View, "Kuznetsov"));

				// Restart from the exit window closes the main form and asks Main to start again.
				MainFormController.Instance.Restart(false);
				Application.DoEvents();
				Assert.True(LocalCompManagment.RestartApplication);
				Assert.False(main.Visible);
			}
			finally
			{
				cashier.Stop();
				Program.Stop();
				if (main != null && !main.IsDisposed)
				{
					main.Close();
				}
			}
		}

		[Fact]
		public void AnInterruptedOpeningIsOfferedAfterTheLoginAndClearedWhenRefused()
		{
			TillDatabase till = Till("app_restore", "INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 101, 4)");
			Settings(till);
			// A deposit opening interrupted before the last stop, in its cash slot.
			SessionManager.Instance.ContextManager = till.ContextManager();
			ICashSlotGateway slots = SessionManager.Instance.OpenGuestSession().GetGateway<ICashSlotGateway>();
			OpenDepositActionDocument document = new OpenDepositActionDocument();
			document.Client = new QuaneRen.MP2003.Entities.Client(103, 40, null, "Kuznetsov", null, false, 0, "", "", null);
			document.Summa = new Money(500m);
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, document);
			slots.Save(new CashSlot(OpenDepositSlot, stream.ToArray()));
			SessionManager.Instance.CloseSession();

			Cashier cashier = new Cashier("111");
			// Not resumed, and the clearing confirmed.
			cashier.Answers.Enqueue(false);
			cashier.Answers.Enqueue(true);
			MainFormView main = null;
			try
			{
				cashier.Start();
				main = Program.Start();

				Assert.Equal(new string[] { "Открытие депозитного счёта было прервано. Продолжить?", "Удалить прерванную операцию?" },
					cashier.Messages.ToArray());
				Assert.Null(SessionManager.Instance.CurrentSession.GetGateway<ICashSlotGateway>().Load(OpenDepositSlot));
				Assert.Null(ActionDocumentService.UniqueInstance.OpenDepositActionDocument.CurrentDocument);
			}
			finally
			{
				cashier.Stop();
				Program.Stop();
				if (main != null && !main.IsDisposed)
				{
					main.Close();
				}
			}
		}

		[Fact]
		public void WithoutAnAuthorizationDeviceTheCashierWhoDoesNotEditTheProfileStopsTheStart()
		{
			TillDatabase till = Till("app_nodevice");
			Settings(till);
			Cashier cashier = new Cashier();
			cashier.Answer = false;
			try
			{
				cashier.Start();
				Assert.Throws<QuaneRen.MP2003.CashDesk.Globals.Exceptions.MPCashDeskAbortException>(delegate { Program.Start(); });
				// The profile's error and the offer to edit it, refused: no login, no main form.
				Assert.Contains("В подсистеме авторизации нет устройств", Assert.Single(cashier.Messages));
				Assert.Empty(cashier.Typed);
			}
			finally
			{
				cashier.Stop();
				Program.Stop();
			}
		}

		/// <summary>
		/// The clients' section's search window, open over the section.
		/// </summary>
		static object FindClientPresenter()
		{
			foreach (Form form in Application.OpenForms)
			{
				FindClientView view = form as FindClientView;
				if (view != null && view.Visible)
				{
					return view.Controller.Presenter;
				}
			}
			return null;
		}

		/// <summary>
		/// The cashier at the screen: answers each message box (and keeps its text), types the passwords in turn at
		/// the login window and presses «Войти».
		/// </summary>
		class Cashier
		{
			readonly Queue<string> passwords;
			readonly Timer timer = new Timer();
			bool busy;
			public bool Answer = true;
			/// <summary>Answers to the message boxes in turn; then Answer.</summary>
			public readonly Queue<bool> Answers = new Queue<bool>();
			public readonly List<string> Messages = new List<string>();
			public readonly List<string> Typed = new List<string>();

			public Cashier(params string[] passwords)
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
						form.DialogResult = (Answers.Count > 0 ? Answers.Dequeue() : Answer) ? DialogResult.Yes : DialogResult.No;
						busy = false;
					}
					else if (form is CashierLoginView && !busy && passwords.Count > 0)
					{
						string password = passwords.Dequeue();
						Control box = Find(form, "passwordBox");
						box.Text = password;
						Typed.Add(password);
						Button login = (Button)Find(form, "Войти");
						busy = true;
						// The click runs after this tick: a refused password opens a message box of its own.
						form.BeginInvoke(new MethodInvoker(delegate { login.PerformClick(); busy = false; }));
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

			/// <summary>
			/// The control named so, or the button or label with that text.
			/// </summary>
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
