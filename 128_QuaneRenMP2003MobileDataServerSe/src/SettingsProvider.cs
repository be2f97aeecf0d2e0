/*
 * Builds the kiosk-terminal settings dialog in code: port, kiosk driver, cash profile, data server
 * address and postpone prefix. It loads a SettingsMain into the controls, and on OK it copies the
 * values back and saves them. The parameterless overload opens its own database mediator and
 * always closes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.Devices;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Wrappers;

namespace QuaneRen.MP2003.MobileDataServer.Service.KioskTerm
{
	/// <summary>
	/// Диалог настроек: порт киоск-сервера, его драйвер, профиль кассы, сервер данных отложенных чеков,
	/// префикс кассира. Настройки сохраняются
	/// только по OK.
	/// </summary>
	internal class SettingsProvider : IServiceSettingsProvider
	{
		/// <summary>
		/// In read-only mode OK is hidden and everything but Cancel is disabled, so the result is
		/// always Cancel and nothing is written.
		/// </summary>
		public DialogResult ShowSettingsDialog(IMPDataBase dataBase, bool isReadonly)
		{
			SettingsMain settingsMain = new SettingsMain(dataBase);
			settingsMain.Load();

			using (Form form = new Form())
			{
				form.Text = CultureStrings.ServiceFriendlyName;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.ClientSize = new System.Drawing.Size(320, 210);
				form.StartPosition = FormStartPosition.CenterScreen;

				NumericUpDown port = new NumericUpDown();
				port.SetBounds(110, 10, 80, 20);
				port.Minimum = 1;
				port.Maximum = 65535;
				// NumericUpDown throws ArgumentOutOfRangeException if the stored port falls
				// outside 1..65535.
				port.Value = settingsMain.ServerPort;
				ComboBox driver = new ComboBox();
				driver.SetBounds(110, 40, 200, 20);
				driver.DropDownStyle = ComboBoxStyle.DropDownList;
				ComboBox profile = new ComboBox();
				profile.SetBounds(110, 70, 200, 20);
				profile.DropDownStyle = ComboBoxStyle.DropDownList;
				profile.DisplayMember = "ProfileName";
				TextBox dataServer = new TextBox();
				dataServer.SetBounds(110, 100, 200, 20);
				dataServer.Text = settingsMain.DataServerParam;
				TextBox prefix = new TextBox();
				prefix.SetBounds(110, 130, 80, 20);
				// A missing prefix row shows as "PP" here because of the default applied in Load.
				prefix.Text = settingsMain.PostponeModePrefix;
				Button ok = new Button();
				ok.SetBounds(150, 170, 75, 23);
				ok.Text = "Принять";
				ok.DialogResult = DialogResult.OK;
				ok.Visible = !isReadonly;
				Button cancel = new Button();
				cancel.SetBounds(235, 170, 75, 23);
				cancel.Text = "Отменить";
				cancel.DialogResult = DialogResult.Cancel;
				form.Controls.AddRange(new Control[] {
					NewLabel("Порт:", 12), port, NewLabel("Драйвер:", 42), driver, NewLabel("Профиль:", 72), profile,
					NewLabel("Сервер данных:", 102), dataServer, NewLabel("Префикс:", 132), prefix, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				// This runs after AddRange, so it disables the labels and text boxes too, leaving
				// only Cancel usable.
				foreach (Control control in form.Controls)
					control.Enabled = !isReadonly || control == cancel;

				// The stored driver is preselected. If it is not installed, the first driver is
				// picked instead, and OK saves that one.
				foreach (IDevice device in DeviceInfo.GetDrivers(DeviceType.Kiosk))
				{
					driver.Items.Add(device.DeviceName);
					if (device.DeviceName == settingsMain.KioskDriver)
						driver.SelectedItem = device.DeviceName;
				}
				if (driver.SelectedItem == null && driver.Items.Count != 0)
					driver.SelectedIndex = 0;

				List<CashProfileInfo> profiles = settingsMain.GetCashProfileList();
				foreach (CashProfileInfo info in profiles)
				{
					profile.Items.Add(info);
					// This compares an int? with an int, so with no stored profile nothing is
					// preselected.
					if (settingsMain.CashProfileID == info.ProfileID)
						profile.SelectedItem = info;
				}

				// Без профиля кассы сервис не стартует: OK без выбора не закрывает диалог
				form.FormClosing += delegate(object sender, FormClosingEventArgs e)
				{
					if (form.DialogResult == DialogResult.OK && profile.SelectedItem == null)
					{
						MessageBox.Show(CultureStrings.CashProfileNotSelected, form.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						e.Cancel = true;
					}
				};

				DialogResult result = form.ShowDialog();
				if (result == DialogResult.OK)
				{
					settingsMain.ServerPort = Convert.ToInt32(port.Value, CultureInfo.InvariantCulture);
					// With no kiosk drivers installed, an empty name is saved, which makes
					// KioskServer use the first driver found.
					settingsMain.KioskDriver = driver.SelectedItem == null ? "" : (string)driver.SelectedItem;
					// SelectedItem cannot be null here, because the FormClosing handler keeps the
					// dialog open on OK without a profile.
					settingsMain.CashProfileID = ((CashProfileInfo)profile.SelectedItem).ProfileID;
					settingsMain.DataServerParam = dataServer.Text.Trim();
					// A prefix left blank is saved as "" and reloads as "PP".
					settingsMain.PostponeModePrefix = prefix.Text.Trim();
					settingsMain.Save();
				}
				return result;
			}
		}

		public DialogResult ShowSettingsDialog(bool isReadonly)
		{
			MPBaseMediator mediator = new MPBaseMediator();
			try
			{
				mediator.Open(null, false, false);
				return ShowSettingsDialog(mediator, isReadonly);
			}
			finally
			{
				// The mediator is closed whether the dialog and Save succeed or throw.
				mediator.Close();
			}
		}

		private static Label NewLabel(string text, int top)
		{
			Label label = new Label();
			label.SetBounds(10, top, 95, 20);
			label.Text = text;
			return label;
		}
	}
}
