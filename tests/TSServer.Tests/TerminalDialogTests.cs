using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.TSServer.TSServerPlugin;
using Xunit;

namespace TSServer.Tests
{
	/// <summary>
	/// The console's «Добавить» in the gates division (152's terminal dialog, modal under Xvfb, driven
	/// through its buttons): an empty terminal is refused and the dialog stays; a terminal with
	/// its pack and six devices (TSDEVICE rows as the README's, drivers loaded by the server) is stored under its name,
	/// with the payment type chosen («Карточкой»: the card payment 148 charges).
	/// </summary>
	[Collection("ts")]
	public class TerminalDialogTests
	{
		class Shell : IShellInterface
		{
			Form top = new Form();
			public Control TopControl { get { return top; } }
			public int RemotingCallTimeout { get { return 10000; } }
			public event KeyEventHandler KeyDown;
			public void DisconnectFromService() { }
			public void CloseAllModalForms() { }
			public DialogResult ShowDialog(Form form) { return form.ShowDialog(); }
		}

		private readonly NoProfileService ts;

		public TerminalDialogTests(NoProfileService ts)
		{
			this.ts = ts;
		}

		[Fact]
		public void ATerminalWithoutDevicesIsRefusedAndAFullOneIsStored()
		{
			const string printer = "BDA1C227-3FE0-4156-8929-00B5AF8CC025";
			// the six devices stored before the server's start, as the README has it; the server gives them their drivers
			ts.Execute("INSERT INTO TSDEVICE (DEVICEID, DEVICENAME, DEVICETYPE, DESCRIPTION, GROUPMASK, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES " +
				"(5301, 'X2Reader', 'ProximityReader', 'i53 reader', 1, 'COM', 0, '/dev/null'), " +
				"(5302, 'Стандартный дисплей', 'Indicator', 'i53 display', 2, 'COM', 0, '/dev/null'), " +
				"(5303, 'GateStandIn', 'Action', 'i53 gate', 4, 'ETHERNET', 1, '127.0.0.1'), " +
				"(5304, '65D65AA2-00BA-4a26-BAE9-AF684DDDED6D', 'BankTerminal', 'i53 terminal', 8, 'None', 0, ''), " +
				"(5305, '" + printer + "', 'ReceiptPrinter', 'i53 receipt', 16, 'None', 0, ''), " +
				"(5306, '" + printer + "', 'TicketPrinter', 'i53 ticket', 32, 'None', 0, '')");
			// the pass (ART 1, PACK 1) in a group the pack dialog lists
			ts.Execute("INSERT INTO GRP (GRPID, GRPNAME) VALUES (1, 'Проходы') ON CONFLICT DO NOTHING");
			ts.Stop();
			ts.Start();
			int stored = ts.Server.GetVirtualDevices().Count();

			Plugin plugin = new Plugin();
			plugin.SetShellInterface(new Shell());
			Assert.True(plugin.ConnectToRemoteService(ts.Server));
			List<string> warnings = new List<string>();
			int step = 0;
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
				if (form == null)
					return;
				List<Control> controls = All(form).ToList();
				if (form.GetType().Name == "MessageBoxForm")
				{
					warnings.Add(form.Text);
					form.Close();
				}
				else if (form.GetType().Name == "PackSelectionForm")
				{
					ListBox groups = (ListBox)controls[0], packs = (ListBox)controls[1];
					for (int i = 0; packs.Items.Count == 0; i++)
						groups.SelectedIndex = i;
					packs.SelectedIndex = 0;
					((Button)form.AcceptButton).PerformClick();
				}
				else if (form.GetType().Name == "DeviceSelectionForm")
				{
					ListBox list = (ListBox)controls[0];
					list.SelectedIndex = list.Items.IndexOf(list.Items.Cast<string>().Single(s => s.StartsWith("i53 ")));
					((Button)form.AcceptButton).PerformClick();
				}
				else if (form.GetType().Name == "VirtualDeviceEditForm")
				{
					TextBox name = (TextBox)controls.Single(c => c.Name == "deviceNameTextBox");
					string[] buttons = { "editPackButton", "inputDeviceButton", "actionDeviceButton", "outputDeviceButton",
						"paymentDeviceButton", "receiptDeviceButton", "ticketDeviceButton" };
					Button button = step == 0 || step == 9 ? (Button)form.AcceptButton
						: step <= 7 ? (Button)controls.Single(c => c.Name == buttons[step - 1]) : null;
					if (step == 8)
					{
						name.Focus();
						name.Text = "Gate i53";
						// the second item, «Карточкой»: the server's card payment
						((ComboBox)controls.Single(c => c.Name == "paymentTypeComboBox")).SelectedIndex = 1;
						((Button)form.AcceptButton).Focus();
					}
					// a full terminal refused too: the dialog goes, the test fails rather than waits
					if (step == 10)
						form.Close();
					step++;
					if (button != null)
						form.BeginInvoke((MethodInvoker)delegate { button.PerformClick(); });
				}
			};
			timer.Start();
			try
			{
				Division gates = plugin.GetDivisions().First();
				gates.EnterMode();
				All(gates.Control).OfType<Button>().Single(b => b.Text == "Добавить").PerformClick();
			}
			finally
			{
				timer.Dispose();
				plugin.Disconnect();
			}

			Assert.Equal(1, warnings.Count);
			Assert.Equal(stored + 1, ts.Server.GetVirtualDevices().Count());
			Assert.Equal(new[] { 5301, 5302, 5303, 5304, 5305, 5306 }, ts.Server.GetVirtualDevices().Where(v => v.Name == "Gate i53")
				.Select(v => new[] { v.InputDeviceId, v.OutputDeviceId, v.ActionDeviceId, v.PaymentDeviceId, v.ReceiptPrinterId, v.TicketDeviceId })
				.Single());
			Assert.Equal(CashDeskPaymentType.CreditCard, ts.Server.GetVirtualDevices().Single(v => v.Name == "Gate i53").PaymentType);
		}

		private static IEnumerable<Control> All(Control control)
		{
			foreach (Control child in control.Controls)
			{
				yield return child;
				foreach (Control grandChild in All(child))
					yield return grandChild;
			}
		}
	}
}
