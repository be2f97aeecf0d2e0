/*
 * Shows the Scantech price-checker settings dialog. It loads SettingsMain and builds a small form
 * for the port, the cash profile and the check-digit flag. The settings are saved only when the
 * dialog ends with OK. The overload without a database opens its own MPBaseMediator for the call
 * and closes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.MobileDataServer.Service;
using QuaneRen.MP2003.Wrappers;

namespace ServerScantechService
{
	#region Настройки сервиса

	/// <summary>
	/// Диалог настроек: порт сервера, профиль кассы, штрихкод с контрольным символом.
	/// Настройки сохраняются только по OK.
	/// </summary>
	internal class SettingsProvider : IServiceSettingsProvider
	{
		public DialogResult ShowSettingsDialog(IMPDataBase dataBase, bool isReadonly)
		{
			var settingsMain = new SettingsMain(dataBase);
			settingsMain.Load();

			using (var form = new Form())
			{
				form.Text = "Настройки сервера прайс-чекеров Scantech";
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.ClientSize = new System.Drawing.Size(320, 150);
				form.StartPosition = FormStartPosition.CenterScreen;

				// Minimum and Maximum precede Value because initializer assignments run in order
				// and Value must lie in range; with the default Maximum of 100, a port of 9103
				// would throw.
				var port = new NumericUpDown { Left = 110, Top = 10, Width = 80, Minimum = 1, Maximum = 65535, Value = settingsMain.ServerPort };
				var profile = new ComboBox { Left = 110, Top = 40, Width = 200, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "ProfileName" };
				var checkDigit = new CheckBox { Left = 10, Top = 70, Width = 300, Text = "Штрихкод в БД с контрольным символом", Checked = settingsMain.IsCheckDigit };
				// In read-only mode OK is hidden and disabled, so the dialog can only end without
				// saving.
				var ok = new Button { Left = 150, Top = 110, Text = "Принять", DialogResult = DialogResult.OK, Visible = !isReadonly };
				var cancel = new Button { Left = 235, Top = 110, Text = "Отменить", DialogResult = DialogResult.Cancel };
				form.Controls.AddRange(new Control[] {
					new Label { Left = 10, Top = 12, Width = 95, Text = "Порт:" }, port,
					new Label { Left = 10, Top = 42, Width = 95, Text = "Профиль:" }, profile,
					checkDigit, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				// Read-only mode disables every control except Cancel.
				foreach (Control control in form.Controls)
					control.Enabled = !isReadonly || control == cancel;

				List<CashProfileInfo> profiles = settingsMain.GetCashProfileList();
				foreach (CashProfileInfo info in profiles)
				{
					profile.Items.Add(info);
					// A stored id that matches no listed profile leaves the selection empty.
					if (settingsMain.CashProfileId == info.ProfileID)
						profile.SelectedItem = info;
				}

				// Без профиля кассы сервис не стартует: OK без выбора не закрывает диалог
				form.FormClosing += delegate(object sender, FormClosingEventArgs e)
				{
					// Cancel and the close box pass through, but OK with no profile selected is
					// refused and the form stays open.
					if (form.DialogResult == DialogResult.OK && profile.SelectedItem == null)
					{
						MessageBox.Show(CultureStrings.CashProfileNotSelected, form.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						e.Cancel = true;
					}
				};

				DialogResult result = form.ShowDialog();
				if (result == DialogResult.OK)
				{
					// NumericUpDown.Value is a decimal between 1 and 65535, so it converts to int
					// without loss.
					settingsMain.ServerPort = Convert.ToInt32(port.Value, CultureInfo.InvariantCulture);
					// SelectedItem is non-null here because the closing handler refuses OK without
					// a selection.
					settingsMain.CashProfileId = ((CashProfileInfo)profile.SelectedItem).ProfileID;
					settingsMain.IsCheckDigit = checkDigit.Checked;
					settingsMain.Save();
				}
				return result;
			}
		}

		public DialogResult ShowSettingsDialog(bool isReadonly)
		{
			var mediator = new MPBaseMediator();
			try
			{
				mediator.Open(null, false, false);
				return ShowSettingsDialog(mediator, isReadonly);
			}
			finally
			{
				// Runs even when the dialog throws, so the mediator opened above is always closed.
				mediator.Close();
			}
		}
	}

	#endregion
}
