using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Devices;
using QuaneRen.Devices.Forms;
using Xunit;

namespace Devices.Tests
{
	/// <summary>
	/// 026's device dialog as 155's «...» opens it for a fiscal printer not chosen yet (the stored name
	/// finds no driver, which 155 logs): DeviceInfo's printers of several classes (038, 064) are listed and drawn, and the
	/// one picked, the one the list shows too, is taken with «Принять». Needs an X display (xvfb-run -a).
	/// </summary>
	public class DeviceSettingsFormTests
	{
		[Theory]
		[InlineData("BDA1C227-3FE0-4156-8929-00B5AF8CC025")]
		[InlineData("MidaRex")]
		public void APrinterPickedFromTheListIsTakenWithAccept(string name)
		{
			Exception failure = null;
			DialogResult result = DialogResult.None;
			IDevice taken = null;
			Thread ui = new Thread(delegate()
			{
				Application.ThreadException += (s, e) => failure = failure ?? e.Exception;
				using (DeviceSettingsForm form = new DeviceSettingsForm())
				{
					form.Devices = new List<IDevice>(DeviceInfo.GetDrivers(DeviceType.Printer));
					try
					{
						form.CurrentDevice = DeviceInfo.GetDriver(DeviceType.Printer, null);
					}
					catch (Exception)
					{
					}
					ComboBox list = form.Controls.OfType<ComboBox>().Single(c => c.Name == "deviceComboBox");
					int step = 0;
					System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
					timer.Interval = 300;
					timer.Tick += delegate
					{
						switch (step++)
						{
							case 0: list.DroppedDown = true; break;
							case 1: list.SelectedIndex = form.Devices.FindIndex(d => d.DeviceName == name); list.DroppedDown = false; break;
							case 2: ((Button)form.AcceptButton).PerformClick(); break;
							default: timer.Stop(); form.Close(); break;
						}
					};
					timer.Start();
					result = form.ShowDialog();
					timer.Dispose();
					taken = form.CurrentDevice;
				}
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			Assert.True(ui.Join(30000));
			Assert.Null(failure);
			Assert.Equal(DialogResult.OK, result);
			Assert.Equal(name, taken.DeviceName);
		}
	}
}
