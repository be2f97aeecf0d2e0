using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// The till's terminal in subsystem 7 is 029 (Oplati) on stubs/OplatiService. 029
	/// takes its currency only from Init, which the till calls once at start with its base currency (SAREA.CURRENCYID);
	/// a payment goes in the base currency read at the time of payment. The store's currency changed under the running
	/// till (as a sync of SAREA writes it): F4 is refused by 029 with nothing sent, the receipt stays open and unpaid.
	/// </summary>
	public class OplatiCurrencyTests
	{
		[Fact]
		public void F4In029InAnotherCurrencyIsRefusedWithNothingSent()
		{
			using (StandInProcess service = new StandInProcess("OplatiService.exe", "0", "KASSA-5"))
			{
				string port = service.WaitFor("PORT ").Substring(5);
				SaleForm form = ChildFormTests.StartGui("onl_till_oplati",
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 2, "
						+ (int)DeviceType.BankTerminal + ", 'Oplati', " + (int)PortType.Virtual + ", 1, '')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 2, '"
						+ BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.CommunicatesWithOpenRegistr) + "')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 3, '127.0.0.1:" + port + "/ms-pay/')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 4, 'KASSA-5')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 5, 'QR на телефоне')",
					"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Pinpad + ", 2)",
					"INSERT INTO SAREA (SAREAID, SAREANAME, CURRENCYID) VALUES (1, 'Магазин', 933)");
				try
				{
					form.InputText = TillDatabase.Barcode;
					Assert.True(form.ExecuteKey(Keys.Enter));
					Receipt receipt = form.Receipt;
					form.DataHolder.LocalDB.ExecuteNonQuery(new PrepQuery("UPDATE SAREA SET CURRENCYID = 840 WHERE SAREAID = 1", new QueryParamCollection()));
					using (MessageCatcher messages = new MessageCatcher())
					{
						form.InputText = "";
						Assert.True(form.ExecuteKey(Keys.F4));
						Assert.Equal("Операция в данной валюте не поддерживается!", Assert.Single(messages.Texts));
					}
					Assert.True(receipt.IsOpen);
					Assert.Empty(receipt.Payments);
					// the service's next line answers a command: 029 called it for nothing (no token, demand or payment)
					service.Send("expire");
					Assert.Equal("OK expire", service.WaitFor(""));
				}
				finally
				{
					ChildFormTests.Stop(form);
				}
			}
		}

		/// <summary>Once the GUI's prompt shows the terminal's text, act (the cashier at the prompt while 029 waits).</summary>
		static Timer OnPrompt(SaleForm form, string prompt, Action act)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				if (form.PromptText == prompt)
				{
					timer.Stop();
					act();
				}
			};
			timer.Start();
			return timer;
		}

		/// <summary>
		/// 029 in its default mode («QR на телефоне») waits for the buyer's QR; the GUI's prompt shows
		/// its request, the QR typed there and Enter pay; Esc instead stops the terminal and the receipt stays open.
		/// </summary>
		[Fact]
		public void F4In029TakesTheBuyersQrAtThePromptAndEscStopsIt()
		{
			const string Scan = "Отсканируйте QR-код на телефоне покупателя!";
			using (StandInProcess service = new StandInProcess("OplatiService.exe", "0", "KASSA-5"))
			{
				string port = service.WaitFor("PORT ").Substring(5);
				SaleForm form = ChildFormTests.StartGui("wt_till_oplati_qr",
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
					form.InputText = TillDatabase.Barcode;
					Assert.True(form.ExecuteKey(Keys.Enter));
					Receipt receipt = form.Receipt;
					using (MessageCatcher messages = new MessageCatcher())
					using (OnPrompt(form, Scan, delegate { form.ExecuteKey(Keys.Escape); }))
					{
						form.InputText = "";
						Assert.True(form.ExecuteKey(Keys.F4));
						Assert.Equal("Операция прервана", Assert.Single(messages.Texts));
					}
					Assert.True(receipt.IsOpen);
					Assert.Empty(receipt.Payments);

					Task<string> paid = Task.Run(delegate
					{
						string payment = service.WaitFor("PAYMENT ");
						service.Send("confirm");
						return payment;
					});
					using (OnPrompt(form, Scan, delegate { form.InputText = "QR-4500"; form.ExecuteKey(Keys.Enter); }))
					{
						form.InputText = "";
						Assert.True(form.ExecuteKey(Keys.F4));
					}
					Assert.EndsWith(" QR-4500", paid.Result);
					Assert.Equal(CashDeskPaymentType.Card, Assert.Single(receipt.Payments).PaymentType);
					Assert.True(receipt.IsClosed);
				}
				finally
				{
					ChildFormTests.Stop(form);
				}
			}
		}
	}
}
