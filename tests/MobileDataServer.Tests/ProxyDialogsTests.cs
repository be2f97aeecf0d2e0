using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.MP2003.MobileDataServer;
using QuaneRen.MP2003.MobileDataServer.Proxy;
using Xunit;

namespace MobileDataServer.Tests
{
	/// <summary>
	/// 079's settings and device dialogs: a bad address is refused with «Настройки заданы неверно» and
	/// the dialog stays open with the input; the mended entry closes it with OK. Needs an X display (xvfb-run -a).
	/// </summary>
	[Collection("ProxySettingsFile")]
	public class ProxyDialogsTests
	{
		/// <summary>
		/// Runs show on a UI thread; at the dialog types the bad address and clicks OK (after the tick: a timer doesn't
		/// tick again while its handler waits in the message box), answers the message box, then
		/// (the dialog still open with the text) types the good address and clicks OK.
		/// </summary>
		static bool BadAddressKeepsTheDialogOpen(ThreadStart show, string addressBox, string bad, string good)
		{
			bool keptOpen = false;
			Thread ui = new Thread(delegate()
			{
				Form dialog = null;
				int step = 0;
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox") && f.Visible);
					if (box != null)
					{
						box.Controls.OfType<Button>().First().PerformClick();
						step = 2;
						return;
					}
					if (step == 0)
					{
						dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
						if (dialog == null)
							return;
						dialog.Controls.Find(addressBox, true)[0].Text = bad;
						step = 1;
						dialog.BeginInvoke((MethodInvoker)delegate { ((Button)dialog.AcceptButton).PerformClick(); });
					}
					else if (step == 2)
					{
						TextBox address = (TextBox)dialog.Controls.Find(addressBox, true)[0];
						keptOpen = dialog.Visible && address.Text == bad;
						address.Text = good;
						step = 3;
						timer.Stop();
						((Button)dialog.AcceptButton).PerformClick();
					}
				};
				timer.Start();
				show();
				timer.Dispose();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			Assert.True(ui.Join(30000));
			return keptOpen;
		}

		[Fact]
		public void SettingsWithABadAddressAreRefusedAndTheDialogStaysOpen()
		{
			try
			{
				File.Delete(ProxyServerSettingsDataSet.FilePath);
				ProxyServerSettings settings = new ProxyServerSettings();
				Assert.True(BadAddressKeepsTheDialogOpen(delegate { SettingsForm.ShowSettings(null, settings); },
					"edtIPAddress", "127.0.0.300", "127.0.0.5"));
				Assert.Equal("127.0.0.5", new ProxyServerSettings().MDSIPAddress);
			}
			finally
			{
				File.Delete(ProxyServerSettingsDataSet.FilePath);
			}
		}

		[Fact]
		public void ADeviceWithABadAddressIsRefusedAndTheDialogStaysOpen()
		{
			BaseDeviceSettings device = null;
			Assert.True(BadAddressKeepsTheDialogOpen(delegate { ManageDeviceForm.AddDevice(null, out device); },
				"edtParameterString", "localhost", "127.0.0.1"));
			Assert.Equal("127.0.0.1", Assert.IsType<SocketDeviceSettings>(device).IPAddress);
		}
	}
}
