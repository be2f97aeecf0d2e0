using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Devices.Tests;
using ProcessingCashDesk.Tests;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.CashierLogin;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using ScaleStandIn;
using Program = QuaneRen.MP2003.ProcessingCashDesk.App.Program;
using Xunit;

namespace ProcessingCashDeskApp.Tests
{
	/// <summary>
	/// The till's first-commit device manager (097) opens 031's Integral reader and 041's MAS scale
	/// from its profile (LOCALDEVICE on the stand-ins' pseudo-terminals) as the till starts; under Mono the device layer
	/// (168 DeviceInfo) raises their ports' DataReceived. Needs stubs/PtyShim preloaded (LD_PRELOAD), else skipped.
	/// </summary>
	public class SerialDeviceTests
	{
		public sealed class PtyFactAttribute : FactAttribute
		{
			public PtyFactAttribute()
			{
				if (!File.Exists("/proc/self/maps") || !File.ReadAllText("/proc/self/maps").Contains("libptyshim"))
				{
					Skip = "needs stubs/PtyShim/bin/libptyshim.so preloaded (LD_PRELOAD) for the test run";
				}
			}
		}

		/// <summary>
		/// The profile with the emulator as printer (device 4) and the device under test (device 5, serial, on path)
		/// in the subsystems given; the cashier Петрова (key keyOfCashier) and an open work day.
		/// </summary>
		static void Start(string name, string path, int deviceType, string driver, string keyOfCashier, params int[] subsystems)
		{
			List<string> rows = new List<string>(new string[] {
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (7, 'Счета')",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 481, 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 123, 2)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 182, 30)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 447, 30)",
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, DATASERVERPATH, CASHPROFILEID) VALUES (2, 'Основной', 1, 2, 3, 'Касса 3', '', 7)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (2, 5, " + deviceType + ", '" + driver + "', 1, 0, '" + path + "')",
				"INSERT INTO CASHIERGRP (CASHIERGRPDISABLED, CASHIERGRPID, CASHIERGRPNAME) VALUES (0, 1, 'Кассиры')",
				"INSERT INTO CASHIER (CASHIERDISABLED, CASHIERGRPID, CASHIERID, CASHIERKEY, CASHIERNAME, CASHIERSAREACONTROL) VALUES (0, 1, 1, '" + keyOfCashier + "', 'Петрова', 0)",
				"INSERT INTO WORKDAY (SAREAID, SYSTEMID, WORKDAYID, WORKDAYSTART) VALUES (2, 3, 1, '" + DateTime.Now.AddHours(-1).ToString("yyyyMMddHHmmss") + "')" });
			foreach (int subsystem in subsystems)
			{
				rows.Add("INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, " + subsystem + ", 5)");
			}
			TillDatabase till = new TillDatabase(name, rows.ToArray());
			string file = Path.Combine(Path.GetTempPath(), "qr_pcd_app_" + name + ".xml");
			File.Delete(file);
			FileSettings.Init(file);
			foreach (System.Collections.DictionaryEntry e in till.ConParam())
			{
				FileSettings.SetParameter((string)e.Key, (string)e.Value);
			}
			FileSettings.SetParameter(DBConst.waitBeforeConnect, "1");
		}

		/// <summary>
		/// A card held to the Z2 stand-in at the login window reaches the login (097 routes the reader of the cashier
		/// subsystem to the window's AutorizationMessage): its number, as 031 gives it, is the cashier's key.
		/// </summary>
		[PtyFact]
		public void TheCardOfTheIntegralReaderLogsTheCashierIn()
		{
			using (StandInProcess reader = new StandInProcess("Z2CardReader.exe"))
			{
				// the reader of 095's authorization check and of 097's cashier routing (101); 13: proximity reader
				Start("ts35_card", reader.PortPath(), 13, "IntegralZ2Reader", "DAsK", 101);
				Timer hands = Hands(delegate { reader.Send("mifare 0A0B0C"); });
				try
				{
					MainFormView main = Program.Start();
					Assert.Equal("Петрова", SessionManager.Instance.CurrentSession.Cashier.CashierName);
					main.Close();
				}
				finally
				{
					hands.Stop();
					Program.Stop();
				}
			}
		}

		/// <summary>
		/// The weight the MAS stand-in sends reaches the till's device manager (097's scale_WeightInputed) and goes on
		/// in kilograms to its ScaleMessage, where the till's forms (096 PCashDeskBaseForm) take it.
		/// </summary>
		[PtyFact]
		public void TheWeightOfTheMasScaleReachesTheTillsForms()
		{
			MasProtocol scale = new MasProtocol();
			scale.Weight = 3075;
			using (StandIn standIn = StandIn.Serial(scale))
			{
				// 2: scale, in the scale subsystem (103); the cashier types 111
				Start("ts35_scale", standIn.PortName, 2, "mas_ms10_scale", "111", 103, 101);
				Timer hands = Hands(null);
				try
				{
					MainFormView main = Program.Start();
					string weight = null;
					DeviceManager.GetUniqueInstance().ScaleMessage += delegate(object sender, StringMessageEventArgs e) { weight = e.Message; };
					for (int i = 0; i < 100 && weight == null; i++)
					{
						Application.DoEvents();
						System.Threading.Thread.Sleep(50);
					}
					Assert.Equal(3.075m.ToString("F3"), weight);
					main.Close();
				}
				finally
				{
					hands.Stop();
					Program.Stop();
				}
			}
		}

		/// <summary>
		/// The cashier at the screen: says yes to message boxes; at the login window holds the card once (card), or
		/// types 111 and presses «Войти».
		/// </summary>
		static Timer Hands(MethodInvoker card)
		{
			Timer timer = new Timer();
			timer.Interval = 200;
			bool done = false;
			timer.Tick += delegate
			{
				foreach (Form form in new List<Form>(OpenForms()))
				{
					if (form.Visible && form is MessageForm)
					{
						form.DialogResult = DialogResult.Yes;
					}
					else if (form.Visible && form is CashierLoginView && !done)
					{
						done = true;
						if (card != null)
						{
							card();
						}
						else
						{
							Find(form, "passwordBox").Text = "111";
							Button login = (Button)Find(form, "Войти");
							form.BeginInvoke(new MethodInvoker(delegate { login.PerformClick(); }));
						}
					}
				}
			};
			timer.Start();
			return timer;
		}

		static IEnumerable<Form> OpenForms()
		{
			foreach (Form form in Application.OpenForms)
			{
				yield return form;
			}
		}

		static Control Find(Control parent, string nameOrText)
		{
			foreach (Control c in parent.Controls)
			{
				if (c.Name == nameOrText || (c is Button && c.Text == nameOrText))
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
