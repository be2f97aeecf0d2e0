using System;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BksCertificateService;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Print;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// The Simple GUI in its message loop (as 033's Main runs it), keys typed into its window as the X server
	/// of Xvfb delivers them: Mono hands each to the control that holds its keyboard focus, through the form's own
	/// handling (ProcessCmdKey, KeyDown), not through ExecuteKey.
	/// </summary>
	public class WindowKeysTests
	{
		[StructLayout(LayoutKind.Sequential, Size = 192)]
		struct XKeyEvent
		{
			public int type;
			public IntPtr serial;
			public int send_event;
			public IntPtr display, window, root, subwindow, time;
			public int x, y, x_root, y_root;
			public uint state, keycode;
			public int same_screen;
		}

		[DllImport("libX11")]
		static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11")]
		static extern int XCloseDisplay(IntPtr display);
		[DllImport("libX11")]
		static extern IntPtr XStringToKeysym(string name);
		[DllImport("libX11")]
		static extern uint XKeysymToKeycode(IntPtr display, IntPtr keysym);
		[DllImport("libX11")]
		static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XKeyEvent e);
		[DllImport("libX11")]
		static extern int XFlush(IntPtr display);

		/// <summary>The cashier at the keyboard (a thread of its own while the GUI's loop runs).</summary>
		sealed class Cashier
		{
			readonly IntPtr display = XOpenDisplay(IntPtr.Zero);
			readonly IntPtr window;
			readonly SaleForm form;

			public Cashier(SaleForm form, IntPtr window)
			{
				this.form = form;
				this.window = window;
			}

			/// <summary>Keys by their X names (Return, Escape, F4, 1 ...), pressed and released.</summary>
			public void Press(params string[] keys)
			{
				foreach (string key in keys)
				{
					XKeyEvent e = new XKeyEvent();
					e.type = 2;
					e.display = display;
					e.window = window;
					e.same_screen = 1;
					e.keycode = XKeysymToKeycode(display, XStringToKeysym(key));
					XSendEvent(display, window, true, (IntPtr)1, ref e);
					e.type = 3;
					XSendEvent(display, window, true, (IntPtr)2, ref e);
					XFlush(display);
					Thread.Sleep(100);
				}
			}

			/// <summary>Digits typed, then Enter.</summary>
			public void Enter(string digits)
			{
				Press(digits.Select(c => c.ToString()).Concat(new[] { "Return" }).ToArray());
			}

			/// <summary>Waits (15 s) until the GUI's thread sees the condition.</summary>
			public void Until(Func<bool> done, string what)
			{
				DateTime end = DateTime.UtcNow.AddSeconds(15);
				while (!(bool)form.Invoke(done))
				{
					Assert.True(DateTime.UtcNow < end, "not reached: " + what);
					Thread.Sleep(100);
				}
			}

			public void Close()
			{
				XCloseDisplay(display);
			}
		}

		/// <summary>
		/// Runs the GUI's loop while the script types; then a terminal left running is stopped and the loop ends.
		/// </summary>
		static void Run(SaleForm form, Action<Cashier> script)
		{
			Cashier cashier = new Cashier(form, form.Handle);
			ApplicationContext loop = new ApplicationContext();
			Exception error = null;
			Thread keyboard = new Thread(delegate()
			{
				try
				{
					Thread.Sleep(500);
					script(cashier);
				}
				catch (Exception ex)
				{
					error = ex;
				}
				finally
				{
					cashier.Close();
					// a terminal left running is stopped, its message answered; then the loop ends
					Func<bool> idle = () => form.Receipt == null || !form.Receipt.IsTerminalRunning;
					form.BeginInvoke((MethodInvoker)delegate { if (!idle()) form.Receipt.StopTerminal(); });
					for (int i = 0; i < 100 && !(bool)form.Invoke(idle); i++)
					{
						Thread.Sleep(100);
					}
					Thread.Sleep(1000);
					form.BeginInvoke((MethodInvoker)loop.ExitThread);
				}
			});
			keyboard.IsBackground = true;
			keyboard.Start();
			Application.Run(loop);
			Assert.True(keyboard.Join(30000));
			if (error != null)
			{
				throw new Xunit.Sdk.XunitException(error.Message);
			}
		}

		/// <summary>
		/// 029 in its default mode waits for the buyer's QR while F4's key handler runs; Esc typed then stops it
		/// (the receipt stays open, unpaid), a QR typed and Enter hand it to the terminal and the receipt is paid.
		/// </summary>
		[Fact]
		public void AtA029PromptEscStopsTheTerminalAndATypedQrWithEnterPays()
		{
			const string Scan = "Отсканируйте QR-код на телефоне покупателя!";
			using (StandInProcess service = new StandInProcess("OplatiService.exe", "0", "KASSA-5"))
			{
				string port = service.WaitFor("PORT ").Substring(5);
				SaleForm form = ChildFormTests.StartGui("wt_till_keys_oplati",
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 2, "
						+ (int)DeviceType.BankTerminal + ", 'Oplati', " + (int)PortType.Virtual + ", 1, '')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 2, '"
						+ BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.CommunicatesWithOpenRegistr) + "')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 3, '127.0.0.1:" + port + "/ms-pay/')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 4, 'KASSA-5')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 7, '1')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 13, 'Нет')",
					"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Pinpad + ", 2)",
					"INSERT INTO SAREA (SAREAID, SAREANAME, CURRENCYID) VALUES (1, 'Магазин', 933)");
				try
				{
					using (MessageCatcher messages = new MessageCatcher())
					{
						Run(form, delegate(Cashier cashier)
						{
							cashier.Enter(TillDatabase.Barcode);
							cashier.Until(() => form.Receipt != null && form.Receipt.ReceiptItems.Length == 1, "the article");
							cashier.Press("F4");
							cashier.Until(() => form.PromptText == Scan, "029's prompt");
							cashier.Press("Escape");
							cashier.Until(() => messages.Texts.Count == 1, "029 stopped by Esc");
							Assert.Equal("Операция прервана", messages.Texts[0]);
							Assert.True(form.Receipt.IsOpen);
							Assert.Empty(form.Receipt.Payments);

							Task<string> paid = Task.Run(delegate
							{
								string payment = service.WaitFor("PAYMENT ");
								service.Send("confirm");
								return payment;
							});
							cashier.Press("F4");
							cashier.Until(() => form.PromptText == Scan, "029's prompt again");
							cashier.Enter("4500123");
							cashier.Until(() => form.Receipt.IsClosed, "the receipt paid by QR");
							Assert.EndsWith(" 4500123", paid.Result);
							Assert.Equal(CashDeskPaymentType.Card, Assert.Single(form.Receipt.Payments).PaymentType);
						});
					}
				}
				finally
				{
					ChildFormTests.Stop(form);
				}
			}
		}

		/// <summary>
		/// F7 → 1 and Enter print the goods report, then 2 reaches the menu and Enter prints the cashiers' report;
		/// after a message box closed with Enter, and after F6's second screen, the next code typed reaches the sale
		/// window's field.
		/// </summary>
		[Fact]
		public void AfterAReportAndAfterAMessageBoxTheNextKeysReachTheWindowThatShouldHaveThem()
		{
			SaleForm form = ChildFormTests.StartGui("wt_till_keys_focus");
			try
			{
				Run(form, delegate(Cashier cashier)
				{
					Func<ExtReportType, bool> shown = type => Application.OpenForms.OfType<ExtReportParamForm>().Any(f => f.Visible && f.ReportType == type);
					cashier.Press("F7");
					cashier.Until(() => Application.OpenForms.OfType<ChildBaseForm>().Any(f => f.Visible && f.Name == "PrinterUserRepotrsForm"), "the reports menu");
					cashier.Press("1");
					cashier.Until(() => shown(ExtReportType.ReportGoods), "the goods report's period");
					cashier.Press("Return");
					cashier.Until(() => !shown(ExtReportType.ReportGoods), "the goods report printed");
					cashier.Press("2");
					cashier.Until(() => shown(ExtReportType.ReportCashiers), "the cashiers' report's period");
					cashier.Press("Return");
					cashier.Until(() => !shown(ExtReportType.ReportCashiers), "the cashiers' report printed");
					cashier.Press("Left");
					cashier.Until(() => !Application.OpenForms.OfType<ChildBaseForm>().Any(f => f.Visible), "the menu closed");

					cashier.Enter("999");
					cashier.Until(() => Application.OpenForms.OfType<MessageForm>().Any(f => f.Visible), "the message box");
					cashier.Press("Return");
					cashier.Until(() => !Application.OpenForms.OfType<MessageForm>().Any(f => f.Visible), "the message box closed");
					cashier.Enter(TillDatabase.Barcode);
					cashier.Until(() => form.Receipt != null && form.Receipt.ReceiptItems.Length == 1, "the article after the message box");
					// the second screen takes the focus as it opens and hands it back
					cashier.Press("F6");
					cashier.Until(() => form.AdditionalScreen != null && form.AdditionalScreen.Visible, "the second screen");
					cashier.Enter(TillDatabase.Barcode);
					cashier.Until(() => form.Receipt.ReceiptItems.Length == 2, "the article after the second screen");
					form.Invoke((MethodInvoker)delegate { form.Receipt.CancelReceipt(); });
				});
			}
			finally
			{
				ChildFormTests.Stop(form);
			}
		}

		/// <summary>
		/// 047's closing step fails after the receipt is written (its certificate storage needs a SAREA row): the
		/// cashier is told the receipt is closed along with the error, the receipt keeps its payment, SALES holds it.
		/// </summary>
		[Fact]
		public void AReceiptWhoseClosingStepFailsAfterItsWriteIsShownClosedAsSalesHoldsIt()
		{
			using (BksCertificateServer service = new BksCertificateServer(0, "key-050"))
			{
				service.AddCertificate("5050", 20000, false);
				SaleForm form = ChildFormTests.StartGui("wt_till_keys_close",
					"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (3, 300, 'Сертификат', 'Сертификат', 1)",
					"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PROPERTYGRPID) VALUES (30, 3, 'шт.', 1, 1, 5)",
					"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (3, '2000000000015', 30)",
					"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (30, 1, 10000, 0)",
					"INSERT INTO STRINGS (STRINGID, STRINGVALUE) VALUES (1, 'OnlineCertificateIxteren')",
					"INSERT INTO STRINGS (STRINGID, STRINGVALUE) VALUES (2, 'ActivateOnlineCertificateIxteren')",
					"INSERT INTO STRPROPERTY (PROPERTYGRPID, STRINGID, STRPROPERTYKEY) VALUES (5, 1, 41)",
					"INSERT INTO STRPROPERTY (PROPERTYGRPID, STRINGID, STRPROPERTYKEY) VALUES (5, 2, 42)",
					"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", '" + DorsaLor.IxterenDiscount.Name + "')",
					"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.ChildDiscountName + ", 'Стандартная скидка')",
					"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.CustomServerIP + ", 'http://127.0.0.1:" + service.Port + "')",
					"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountCardSystemUserName + ", 'key-050')");
				OnlineArticleTests.FreshModules();
				try
				{
					using (MessageCatcher messages = new MessageCatcher())
					{
						Run(form, delegate(Cashier cashier)
						{
							cashier.Enter("2000000000015");
							cashier.Enter("5050");
							cashier.Until(() => form.Receipt != null && form.Receipt.ReceiptItems.Length == 1, "the certificate's line");
							cashier.Press("F5");
							cashier.Until(() => messages.Texts.Count == 1, "the closing step's error");
						});
						Assert.StartsWith(CashDeskStings.GetString(CashDeskStings.ReceiptIsClosed) + " ", messages.Texts[0]);
					}
					Receipt receipt = form.Receipt;
					Assert.True(receipt.IsClosed);
					Assert.Single(receipt.Payments);
					Assert.StartsWith("Сдача", form.ChangeText);
					DataTable sales = form.DataHolder.LocalDB.GetDir(new PrepQuery("SELECT SALESTAG FROM SALES WHERE SALESNUM = " + receipt.SystemNumber, new QueryParamCollection()), false);
					Assert.Equal(3, sales.Rows.Count);
				}
				finally
				{
					OnlineArticleTests.FreshModules();
					ChildFormTests.Stop(form);
				}
			}
		}
	}
}
