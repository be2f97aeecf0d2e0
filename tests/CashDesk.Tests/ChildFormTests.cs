using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using QuaneRen.Devices;
using QuaneRen.Globals.Print;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.UserInterface;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// The Simple GUI's child forms on their keys (under Xvfb): 100's printer reports (F7) print the
	/// goods report for a period on 038, 009's terminal commands (F8) show the short report of 002's BPC terminal on
	/// stubs/TrposHost, 001's second screen (F6) shows the receipt.
	/// </summary>
	public class ChildFormTests
	{
		/// <summary>The GUI as 033 starts it on a till whose profile adds rows (the README's sample and more).</summary>
		internal static SaleForm StartGui(string name, params string[] rows)
		{
			CashDeskDatabase till = TillDatabase.Create(name, rows);
			TillDatabase.UseSettings(till);
			IMPDataBase db = till.Open();
			CashProfile.GetUniqueInstance().LoadSettings(db);
			db.Close();
			IUserInterface gui = new SimpleUserInterface();
			gui.InitGUI();
			gui.Start();
			SaleForm form = (SaleForm)gui.MainGUIForm;
			form.Show();
			form.InputText = "1";
			Assert.True(form.ExecuteKey(Keys.Enter));
			return form;
		}

		internal static void Stop(SaleForm form)
		{
			CashDeskDomainService.GetUniqueInstance().Logout();
			DeviceManager.GetUniqueInstance().Close();
			form.Dispose();
		}

		static T Shown<T>() where T : Form
		{
			Application.DoEvents();
			return Application.OpenForms.OfType<T>().Last(f => f.Visible);
		}

		/// <summary>Pumps the window messages until done or 15 s.</summary>
		static void WaitFor(Func<bool> done)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(15);
			while (!done() && DateTime.UtcNow < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			Assert.True(done());
		}

		[Fact]
		public void F7OpensThePrinterReportsAndTheGoodsReportForAPeriodPrintsOn038()
		{
			SaleForm form = StartGui("qr_till_forms_reports");
			try
			{
				using (MessageCatcher messages = new MessageCatcher())
				{
					ChildBaseForm reports = form.OpenPrinterReports();
					Assert.Equal("PrinterUserRepotrsForm", reports.Name);
					Assert.True(reports.Visible);
					// 038 reads no receipt copies and is not IMLabKassa: no receipt view, no reprint
					Assert.DoesNotContain(reports.CurrentFastKeys, k => k.Key == Keys.D4 || k.Key == Keys.D6);
					Assert.Equal("Перепечатка чеков", reports.Controls.Find("_btnReportReprint", true)[0].Text);   // its own caption, not the refund button's

					Assert.True(reports.PressFastKey(Keys.D1));
					ExtReportParamForm period = Shown<ExtReportParamForm>();
					Assert.Equal(ExtReportType.ReportGoods, period.ReportType);
					// an end before the start is refused, the form stays
					period.BeginDate = DateTime.Today;
					period.EndDate = DateTime.Today.AddDays(-1);
					Assert.True(period.PressFastKey(Keys.Enter));
					WaitFor(() => messages.Texts.Count == 1);
					Assert.True(period.Visible);

					period.EndDate = DateTime.Today.AddHours(20);
					Assert.True(period.PressFastKey(Keys.Enter));
					Application.DoEvents();
					Assert.False(period.Visible);
					Assert.Single(messages.Texts);

					Assert.True(reports.PressFastKey(Keys.Left));
					Assert.False(reports.Visible);
				}
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void F8OpensTheTerminalCommandsAndD1ShowsTheCardTerminalsShortReport()
		{
			using (StandInProcess host = new StandInProcess("TrposHost.exe", "0"))
			{
				string port = host.WaitFor("PORT ").Substring(5);
				SaleForm form = StartGui("qr_till_forms_terminal",
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 2, "
						+ (int)DeviceType.BankTerminal + ", 'BPC', " + (int)PortType.TCPIPPort + ", " + port + ", '127.0.0.1')",
					"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Pinpad + ", 2)");
				try
				{
					Assert.Equal("BPC", CashDeskDomainService.GetUniqueInstance().GetBankTerminal().Device.DeviceName);
					using (MessageCatcher messages = new MessageCatcher())
					{
						ChildBaseForm terminal = form.OpenBankTerminalForm();
						Assert.Equal("BankTerminalUserForm", terminal.Name);
						// two columns side by side: 1, 3, 5 on the left of 2, 4, 6, none laid over another
						Control left = terminal.Controls.Find("btnReport1", true)[0], right = terminal.Controls.Find("btnReport2", true)[0];
						Assert.True(left.RectangleToScreen(left.ClientRectangle).Right <= right.RectangleToScreen(right.ClientRectangle).Left);
						Assert.True(terminal.PressFastKey(Keys.D1));
						WaitFor(() => messages.Texts.Count > 0);
						Assert.Equal("REPORT 0 0", host.WaitFor("REPORT"));
						// the slip's 0x1A line ends reach the cashier as line breaks
						string report = Assert.Single(messages.Texts);
						Assert.StartsWith("КРАТКИЙ ОТЧЕТ" + Environment.NewLine + "ТЕРМИНАЛ ", report);
						Assert.DoesNotContain("\x1A", report);
						// a register of twice the lines, as after a few operations, is shown whole
						form.ShowDomainMessage(MessageType.Info, report + Environment.NewLine + report);
						Assert.Empty(messages.Cut);
						Assert.True(terminal.PressFastKey(Keys.Left));
						Assert.False(terminal.Visible);
					}
				}
				finally
				{
					Stop(form);
				}
			}
		}

		[Fact]
		public void F6ShowsTheReceiptOnTheSecondScreen()
		{
			SaleForm form = StartGui("qr_till_forms_screen");
			try
			{
				Assert.True(form.ExecuteKey(Keys.F6));
				AdditionalScreen.AdditionalForm screen = form.AdditionalScreen;
				Assert.True(screen.Visible);
				// 2 pieces: the second screen shows the count as typed
				form.InputText = "2";
				Assert.True(form.ExecuteKey(Keys.F3));
				form.InputText = TillDatabase.Barcode;
				Assert.True(form.ExecuteKey(Keys.Enter));
				Application.DoEvents();
				string shown = string.Join("\n", screen.Controls.Find("tbReceiptInfo", true).Concat(screen.Controls.Find("tbReceiptTotals", true)).Select(c => c.Text));
				Assert.Contains("Молоко", shown);
				Assert.Contains("2 x " + new QuaneRen.Globals.Units.Money(4500), shown);
				Assert.Contains(form.Receipt.ReceiptSum.ToString(), shown);
				form.Receipt.CancelReceipt();
			}
			finally
			{
				Stop(form);
			}
		}

		/// <summary>The message configured for the till reaches the payment line once the receipt passes its sum.</summary>
		[Fact]
		public void TheReceiptSumMessageConfiguredInTheTillsDatabaseShowsWhenThePaymentStarts()
		{
			SaleForm form = StartGui("wt_till_forms_messages",
				"INSERT INTO MSGSUBCOND (MSGSUBCONDID, MSGSUBCONDNAME) VALUES (1, 'Сумма')",
				"INSERT INTO MSGSUBCONDITEM (MSGSUBCONDID, ITEMORDER, ITEMNAME, MSGCOND, MSGTEXT) VALUES (1, 1, 'от 80', '8000', 'Сумма чека {Sum}')",
				"INSERT INTO MSGSUB (MSGSUBID, MSGSUBNAME, MSGCLIENTID, MSGSUBSYSTEM, MSGSUBCONDID) VALUES (1, 'Окно оплаты', 'bfc1aa53-2820-4e44-a185-d8834093db7f', 'PaymentWindow', 1)");
			try
			{
				form.InputText = "2";
				Assert.True(form.ExecuteKey(Keys.F3));
				form.InputText = TillDatabase.Barcode;
				Assert.True(form.ExecuteKey(Keys.Enter));
				Assert.Equal("", form.MessageText);
				form.InputText = "10";
				Assert.True(form.ExecuteKey(Keys.F5));
				Application.DoEvents();
				Assert.Equal("Сумма чека " + new QuaneRen.Globals.Units.Money(9000), form.MessageText);
				form.Receipt.CancelReceipt();
			}
			finally
			{
				Stop(form);
			}
		}

		/// <summary>
		/// A sale paid part by card on the BPC terminal (F4) and the rest in cash (F5): the terminal gets
		/// the sum in the till's currency, the payment and SALES keep the card's data; a declined card leaves the receipt
		/// open and unpaid; F11 cancels a card payment at the terminal.
		/// </summary>
		[Fact]
		public void F4PaysPartByCardOnTheTerminalAndF5TheRestInCash()
		{
			using (StandInProcess host = new StandInProcess("TrposHost.exe", "0"))
			{
				string port = host.WaitFor("PORT ").Substring(5);
				SaleForm form = StartGui("wt_till_forms_card",
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 2, "
						+ (int)DeviceType.BankTerminal + ", 'BPC', " + (int)PortType.TCPIPPort + ", " + port + ", '127.0.0.1')",
					"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Pinpad + ", 2)",
					"INSERT INTO SAREA (SAREAID, SAREANAME, CURRENCYID) VALUES (1, 'Магазин', 933)");
				try
				{
					form.InputText = "2";
					Assert.True(form.ExecuteKey(Keys.F3));
					form.InputText = TillDatabase.Barcode;
					Assert.True(form.ExecuteKey(Keys.Enter));
					Receipt receipt = form.Receipt;
					PaymentData card;
					using (MessageCatcher messages = new MessageCatcher())
					{
						host.Send("decline 51");
						host.WaitFor("OK decline");
						form.InputText = "50";
						Assert.True(form.ExecuteKey(Keys.F4));
						Assert.Contains("51", Assert.Single(messages.Texts));
						Assert.True(receipt.IsOpen);
						Assert.Empty(receipt.Payments);

						// a card payment cancelled with F11 is cancelled at the terminal
						form.InputText = "10";
						Assert.True(form.ExecuteKey(Keys.F4));
						string[] first = host.WaitFor("SALE ").Split(' ');
						Assert.True(form.ExecuteKey(Keys.F11));
						Assert.Equal("CANCEL " + first[1] + " 1000", host.WaitFor("CANCEL"));
						Assert.Empty(receipt.Payments);

						form.InputText = "50";
						Assert.True(form.ExecuteKey(Keys.F4));
						string[] sale = host.WaitFor("SALE ").Split(' ');
						Assert.Equal("5000", sale[2]);
						card = Assert.Single(receipt.Payments);
						Assert.Equal(CashDeskPaymentType.Card, card.PaymentType);
						Assert.Equal(sale[1], ((QuaneRen.Devices.BankTerminals.PaymentParameters)card.CardPaymentParameters).RCode);
						// 002 ends its slip's lines with 0x1A; they reach the printer one by one
						string[] printed = ((QuaneRen.Devices.Printers.FiscalEmu.FiscalPrinterEmu)DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter).PrintedTextLines;
						Assert.Contains(printed, l => l.Trim() == "КОПИЯ КЛИЕНТА");
						Assert.Contains(printed, l => l.Trim() == "ЧЕК " + sale[1]);
						Assert.DoesNotContain(printed, l => l.IndexOf('\x1A') >= 0);
						Assert.True(receipt.IsOpen);

						form.InputText = "";
						Assert.True(form.ExecuteKey(Keys.F5));
						Assert.True(receipt.IsClosed);
						Assert.Single(messages.Texts);
					}
					DataTable rows = form.DataHolder.LocalDB.GetDir(new PrepQuery("SELECT SALESTYPE, SALESSUM, SALESBARC FROM SALES WHERE SALESTAG = 1 AND SALESNUM = "
						+ receipt.SystemNumber + " ORDER BY SALESPOS", new QueryParamCollection()), false);
					Assert.Equal(2, rows.Rows.Count);
					Assert.Equal(2, Convert.ToInt32(rows.Rows[0]["SALESTYPE"]));
					Assert.Equal(5000m, Convert.ToDecimal(rows.Rows[0]["SALESSUM"]));
					Assert.Equal(card.CardPaymentParameters.CardNumber, Convert.ToString(rows.Rows[0]["SALESBARC"]));
					Assert.Equal(1, Convert.ToInt32(rows.Rows[1]["SALESTYPE"]));
					Assert.Equal(4000m, Convert.ToDecimal(rows.Rows[1]["SALESSUM"]));
				}
				finally
				{
					Stop(form);
				}
			}
		}

		/// <summary>F2 asks the profile's discount module for the typed card; F12 cancels the receipt.</summary>
		[Fact]
		public void F2LooksTheDiscountCardUpAndF12CancelsTheReceipt()
		{
			SaleForm form = StartGui("wt_till_forms_dcard");
			try
			{
				form.InputText = TillDatabase.Barcode;
				Assert.True(form.ExecuteKey(Keys.Enter));
				Receipt receipt = form.Receipt;
				using (MessageCatcher messages = new MessageCatcher())
				{
					form.InputText = "2770000000999";
					Assert.True(form.ExecuteKey(Keys.F2));
					Assert.Equal("Дисконтная карта 2770000000999 не найдена.", Assert.Single(messages.Texts));
				}
				Assert.True(form.ExecuteKey(Keys.F12));
				Assert.False(receipt.IsOpen);
				Assert.Null(form.Receipt);
			}
			finally
			{
				Stop(form);
			}
		}
	}
}
