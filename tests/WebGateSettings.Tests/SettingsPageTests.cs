using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;
using Xunit;

namespace WebGateSettings.Tests
{
	/// <summary>
	/// On 161's settings pages (the pool and the sessions page of 011's, 130's and 155's dialog), unticking a
	/// monitor's check box disables the inputs that belong to it. Needs an X display (xvfb-run -a).
	/// </summary>
	public class SettingsPageTests
	{
		static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		/// <summary>Shows the page with the default settings, unticks its check box and gives back whether the input is
		/// still enabled.</summary>
		static bool EnabledAfterUntick(IBasisSettingsControl page, string checkBox, string input)
		{
			bool enabled = true;
			Exception failure = null;
			Thread ui = new Thread(delegate()
			{
				try
				{
					Form form = new Form();
					form.Controls.Add(page.Control);
					page.Settings = new BasicSettings();
					form.Shown += delegate
					{
						Field<CheckBox>(page, checkBox).Checked = false;
						Application.DoEvents();
						enabled = Field<Control>(page, input).Enabled;
						form.Close();
					};
					Application.Run(form);
				}
				catch (Exception ex)
				{
					failure = ex;
				}
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			Assert.True(ui.Join(30000));
			Assert.Null(failure);
			return enabled;
		}

		[Fact]
		public void UntickingThePoolMonitorDisablesItsPeriod()
		{
			Assert.False(EnabledAfterUntick(new PoolSettingsControl(), "poolMonitorCheckBox", "monitorPeriodUpDown"));
		}

		[Fact]
		public void UntickingTheSessionMonitorDisablesItsPeriod()
		{
			Assert.False(EnabledAfterUntick(new AuthenticationSettingsControl(), "useMonitorCheckBox", "monitorPeriodUpDown"));
		}
	}
}
