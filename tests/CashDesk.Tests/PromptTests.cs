using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// 029 in its static-QR mode («QR стат. на кассе») shows the buyer's code and «Ожидание ввода от
	/// покупателя!» as the Simple GUI's prompt, the longest of its messages (the phone-QR «Отсканируйте QR-код на телефоне
	/// покупателя!» is shorter): the prompt's label on the window holds the whole text.
	/// </summary>
	public class PromptTests
	{
		[Fact]
		public void The029PromptShowsTheTerminalsWholeMessage()
		{
			using (StandInProcess service = new StandInProcess("OplatiService.exe", "0", "KASSA-5"))
			{
				string port = service.WaitFor("PORT ").Substring(5);
				SaleForm form = ChildFormTests.StartGui("wt_till_prompt",
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 2, "
						+ (int)DeviceType.BankTerminal + ", 'Oplati', " + (int)PortType.Virtual + ", 1, '')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 2, '"
						+ BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.CommunicatesWithOpenRegistr) + "')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 3, '127.0.0.1:" + port + "/ms-pay/')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 4, 'KASSA-5')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 5, 'QR стат. на кассе')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 7, '1')",
					"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 2, 13, 'Нет')",
					"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Pinpad + ", 2)",
					"INSERT INTO SAREA (SAREAID, SAREANAME, CURRENCYID) VALUES (1, 'Магазин', 933)");
				try
				{
					form.InputText = TillDatabase.Barcode;
					Assert.True(form.ExecuteKey(Keys.Enter));
					Label prompt = null;
					string text = null;
					SizeF needed = SizeF.Empty;
					// while 029 waits for the buyer: the label showing its text, measured as wrapped in its width; then Esc
					Timer timer = new Timer();
					timer.Interval = 100;
					timer.Tick += delegate
					{
						if (!form.PromptText.EndsWith("Ожидание ввода от покупателя!"))
							return;
						timer.Stop();
						text = form.PromptText;
						prompt = form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<Label>().Single(l => l.Text == text);
						using (Graphics g = prompt.CreateGraphics())
							needed = g.MeasureString(text, prompt.Font, prompt.ClientSize.Width);
						form.ExecuteKey(Keys.Escape);
					};
					using (new MessageCatcher())
					{
						timer.Start();
						form.InputText = "";
						Assert.True(form.ExecuteKey(Keys.F4));
					}
					timer.Dispose();
					Assert.NotNull(prompt);
					Assert.True(needed.Height <= prompt.ClientSize.Height, text + ": " + needed.Height + " px high in a label of " + prompt.ClientSize.Height);
				}
				finally
				{
					ChildFormTests.Stop(form);
				}
			}
		}
	}
}
