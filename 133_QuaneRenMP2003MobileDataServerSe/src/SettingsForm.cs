/*
 * Dialog for editing the receipt calculation settings: the local cash profile and the
 * advertisement screen-saver options. Execute takes the Settings object and the cash profile list
 * from a SettingsMain, fills the controls and shows the form modally. When the form closes with
 * OK, FormClosing copies the controls back into the Settings object and validates it. On failure
 * it shows a warning and keeps the form open; otherwise it passes the settings to SetSettings, and
 * the caller persists them with SettingsMain.Save. The selected profile is kept as a
 * CashProfileInfo in textBoxCashProfile.Tag; the box's text is only its display.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Wrappers;

namespace QuaneRen.MP2003.MobileDataServer.Service.Receipt
{
    /// <summary>
    /// Форма настоек.
    /// </summary>
    internal class SettingsForm : Form
    {
	    /// <summary>
	    /// Set by Execute; SaveSettings writes back through it.
	    /// </summary>
	    private SettingsMain settingsMain;
        /// <summary>
        /// Working copy of the settings. UpdateSettings edits it, and it is validated and handed
        /// back only on OK.
        /// </summary>
        private SettingsReceiptCalculation.Settings receiptCalculationSettings;

	    private IContainer components = null;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private Panel panel1;
        private Panel panel2;
        private Button buttonOk;
        private Button buttonCancel;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private GroupBox groupBox5;
        private CheckBox checkBoxTurnOffScaner;
        private TextBox textBoxReceiptScrSaverInterval;
        private Label labelReceiptScrSaverInterval;
        private Button buttonReceiptScrSaverFind;
        private Label labelReceiptScrSaverTime;
        private Label labelReceiptScrSaverPath;
        private TextBox textBoxReceiptScrSaverTime;
        private TextBox textBoxReceiptScrSaverPath;
        private CheckBox checkBoxReceiptShowScrSaver;
        private GroupBox groupBoxLocalCashProfile;
        private Button buttonSelectCashProfile;
        private Label label9;
        private TextBox textBoxCashProfile;

        /// <summary>
        /// Profiles offered by the select button. Execute replaces this list with the one from the
        /// settings.
        /// </summary>
        private List<CashProfileInfo> cashProfileList = new List<CashProfileInfo>();

        public SettingsForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Отобразить диалог.
        /// </summary>
        /// <param name="settingsMain">Обертка настроек.</param>
        /// <param name="isReadonly">Только для чтения.</param>
        /// <returns>Результат работы.</returns>
        public DialogResult Execute(SettingsMain settingsMain, bool isReadonly)
        {
            this.settingsMain = settingsMain;

            // In read-only mode the editing area is disabled and OK is hidden. The form can then
            // close only with a result other than OK, so FormClosing never saves.
            panel2.Enabled = !isReadonly;
            buttonOk.Visible = !isReadonly;

            receiptCalculationSettings = settingsMain.ReceiptCalculation.GetSettings();
            cashProfileList = settingsMain.ReceiptCalculation.GetCashProfileList();

            // Runs after both reads so the controls show the loaded values.
            InitReceiptCalcSettControls();

            return ShowDialog();
        }
        /// <summary>
        /// Обновить данные в настроек.
        /// </summary>
        private void UpdateSettings()
        {
            // Tag is null when no profile was loaded and none was picked. CashProfileID is then
            // cleared, and validation rejects it.
            CashProfileInfo cashProfile = (CashProfileInfo)textBoxCashProfile.Tag;
            if (cashProfile == null)
                receiptCalculationSettings.CashProfileID = null;
            else
                receiptCalculationSettings.CashProfileID = cashProfile.ProfileId;

            receiptCalculationSettings.ScrSaverShow = checkBoxReceiptShowScrSaver.Checked.ToString();
            // When the screen saver is off, the path, time, interval and scanner fields keep their
            // loaded values. The hidden controls are then neither copied nor validated.
            if (checkBoxReceiptShowScrSaver.Checked)
            {
                receiptCalculationSettings.ScrSaverPath = textBoxReceiptScrSaverPath.Text.Trim();
                receiptCalculationSettings.ScrSaverTime = textBoxReceiptScrSaverTime.Text.Trim();
                receiptCalculationSettings.ScrSaverInterval = textBoxReceiptScrSaverInterval.Text.Trim();
                receiptCalculationSettings.TurnOffScaner = checkBoxTurnOffScaner.Checked.ToString();
            }
        }

        /// <summary>
        /// Сохранить настройки.
        /// </summary>
        private void SaveSettings()
        {
            // UpdateSettings runs again after FormClosing already called it. It only copies
            // control values, so repeating it gives the same result.
            UpdateSettings();

            settingsMain.ReceiptCalculation.SetSettings(receiptCalculationSettings);
        }

        /// <summary>
        /// Нажата кнопка "обзор" для профилей покупателя.
        /// </summary>
        private void buttonSelectCashProfile_Click(object sender, EventArgs e)
        {
            // With an empty list there is nothing to choose, so the picker is not opened.
            if (cashProfileList.Count == 0)
            {
                MPMessage.ShowInfo(CultureStrings.ProfileListIsEmpty);
                return;
            }

            CashProfileInfo currentProfile = (CashProfileInfo)textBoxCashProfile.Tag;
            // Stays null when nothing is selected yet; otherwise it is the ID passed to the picker
            // as the current choice.
            int? currentProfileID = null;
            if (currentProfile != null)
                currentProfileID = currentProfile.ProfileId;

            CashProfileForm form = new CashProfileForm();
            // Text and Tag change together, and only on OK, so cancelling the picker keeps the
            // previous choice.
            if (form.Execute(currentProfileID, cashProfileList) == DialogResult.OK)
            {
                textBoxCashProfile.Text = form.CashProfile.ProfileName;
                textBoxCashProfile.Tag = form.CashProfile;
            }
        }

        #region работа с настроками покупательской корзины
        /// <summary>
        /// Проверить настройки покупательской корзины.
        /// </summary>
        /// <param name="settings">Настройки.</param>
        /// <param name="errMsg">Текст сообщения об ошибке.</param>
        /// <returns>Да/нет.</returns>
        private bool ReceiptCalcSettingsValidate(SettingsReceiptCalculation.Settings settings, out string errMsg)
        {
            // The checks stop at the first failure, so only one message is produced. The order is:
            // profile present; then, only when the screen saver is on, path present and at most
            // 100 characters, time present and 1–100, interval present and 1–100.
            errMsg = "";

            //проверим значения из настроек
            if (!settings.CashProfileID.HasValue)
            {
                errMsg = CultureStrings.CashProfileIsEmpty;
                return false;
            }
            // UpdateSettings stores this value as Checked.ToString(), which gives "True" or
            // "False", so bool.Parse reads it back.
            if (bool.Parse(settings.ScrSaverShow))
            {
                if (settings.ScrSaverPath.Length == 0)
                {
                    errMsg = CultureStrings.NoDefReceiptScrSaverPath;
                    return false;
                }
                // The box's MaxLength stops typing past 100 characters. A folder chosen with the
                // Find button is assigned to Text directly and can be longer, so this check
                // catches that case.
                if (settings.ScrSaverPath.Length > 100)
                {
                    errMsg = String.Format(CultureStrings.InvalidReceiptScrSaverPath, 100);
                    return false;
                }
                if (settings.ScrSaverTime.Length == 0)
                {
                    errMsg = CultureStrings.NoDefReceiptScrSaverTime;
                    return false;
                }
                // Example: "0" and "101" fail, "5" passes, and non-numeric text such as "abc"
                // fails inside ValidateInt.
                if (!ValidateInt(settings.ScrSaverTime, 1, 100))
                {
                    errMsg = String.Format(CultureStrings.InvalidReceiptScrSaverTime, 1, 100);
                    return false;
                }
                if (settings.ScrSaverInterval.Length == 0)
                {
                    errMsg = CultureStrings.NoDefReceiptScrSaverInterval;
                    return false;
                }
                if (!ValidateInt(settings.ScrSaverInterval, 1, 100))
                {
                    errMsg = String.Format(CultureStrings.InvalidReceiptScrSaverInterval, 1, 100);
                    return false;
                }

            }

            return true;
        }

        private void buttonReceiptScrSaverFind_Click(object sender, EventArgs e)
        {
            // Passing the form as owner makes the folder browser modal to this dialog.
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                textBoxReceiptScrSaverPath.Text = folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// Проверить числовое значение, введенное с клавиатуры.
        /// </summary>
        /// <param name="val">Проверяемое значение.</param>
        /// <param name="minVal">Минимально допустимое значение.</param>
        /// <param name="maxVal">Максимально допустимое значение.</param>
        /// <returns>Корректно/некорректно.</returns>
        private bool ValidateInt(string val, int minVal, int maxVal)
        {
            // FormatException and OverflowException turn into false instead of propagating. For
            // example, "12a" and "99999999999" both fail before the range check.
            bool res = true;
            int int_val = 0;
            try
            {
                int_val = int.Parse(val);
            }
            catch (FormatException)
            {
                res = false;
            }
            catch (OverflowException)
            {
                res = false;
            }

            if (!res)
                return res;

            // Both bounds are inclusive: with 1 and 100, the values 1 and 100 pass.
            if (int_val < minVal || int_val > maxVal)
                res = false;

            return res;
        }
        /// <summary>
        /// Инициализация компонентов на вкладке "настройки покупательской корзины".
        /// </summary>
        private void InitReceiptCalcSettControls()
        {
            // The name is shown even when the ID is null. Tag gets a CashProfileInfo only when an
            // ID exists, so UpdateSettings treats a name without an ID as no profile.
            textBoxCashProfile.Text = receiptCalculationSettings.CashProfileName;
            if (receiptCalculationSettings.CashProfileID != null)
                textBoxCashProfile.Tag = new CashProfileInfo((int)receiptCalculationSettings.CashProfileID, receiptCalculationSettings.CashProfileName);

            // Setting Checked to true here raises CheckedChanged, which makes the screen-saver
            // controls visible. When it stays false, they keep their hidden designer default.
            checkBoxReceiptShowScrSaver.Checked = bool.Parse(receiptCalculationSettings.ScrSaverShow);
            textBoxReceiptScrSaverPath.Text = receiptCalculationSettings.ScrSaverPath;
            textBoxReceiptScrSaverPath.MaxLength = 100;

            textBoxReceiptScrSaverTime.Text = receiptCalculationSettings.ScrSaverTime;
            // 100.ToString().Length is 3, so at most three characters can be typed, which fits the
            // 1–100 range checked later.
            textBoxReceiptScrSaverTime.MaxLength = 100.ToString().Length;

            textBoxReceiptScrSaverInterval.Text = receiptCalculationSettings.ScrSaverInterval;
            textBoxReceiptScrSaverInterval.MaxLength = 100.ToString().Length;

            checkBoxTurnOffScaner.Checked = bool.Parse(receiptCalculationSettings.TurnOffScaner);
        }
        private bool UpdateAndValidateSettings()
        {
            string errMsg = "";

            //обновим и проверим настройки покупательской корзины
            UpdateSettings();
            bool isSettingOk = ReceiptCalcSettingsValidate(receiptCalculationSettings, out errMsg);
            if (!isSettingOk)
            {
                // Only shows the warning; FormClosing decides to keep the form open.
                MPMessage.ShowWarning(errMsg);
            }
            return isSettingOk;
        }
        #endregion

        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //проверим значения из настроек
            if (DialogResult == DialogResult.OK && !UpdateAndValidateSettings())
            {
                // Cancelling the close keeps the dialog open with the user's input so it can be
                // corrected; ShowDialog has not returned yet.
                e.Cancel = true;
                return;
            }
            
            // Reached for OK only when the settings are valid. Any other result falls through
            // without saving.
            if (DialogResult == DialogResult.OK)
                SaveSettings();
        }
        #region обработка событий, возникающих на вкладке "настройки покупательской корзины"
        private void checkBoxReceiptShowScrSaver_CheckedChanged(object sender, EventArgs e)
        {
            // Each screen-saver control is visible only while the checkbox is checked.
            labelReceiptScrSaverPath.Visible = checkBoxReceiptShowScrSaver.Checked;
            textBoxReceiptScrSaverPath.Visible = checkBoxReceiptShowScrSaver.Checked;
            buttonReceiptScrSaverFind.Visible = checkBoxReceiptShowScrSaver.Checked;

            labelReceiptScrSaverTime.Visible = checkBoxReceiptShowScrSaver.Checked;
            textBoxReceiptScrSaverTime.Visible = checkBoxReceiptShowScrSaver.Checked;

            labelReceiptScrSaverInterval.Visible = checkBoxReceiptShowScrSaver.Checked;
            textBoxReceiptScrSaverInterval.Visible = checkBoxReceiptShowScrSaver.Checked;

            checkBoxTurnOffScaner.Visible = checkBoxReceiptShowScrSaver.Checked;
        }
        #endregion
        /// <summary>
        /// Disposes the designer container when one exists, then lets the base form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the fixed-size layout. A bottom panel holds OK and Cancel, whose DialogResult
        /// values close the modal form. A filling panel holds one tab with the profile group and
        /// the advertisement group. OK is the AcceptButton and Cancel the CancelButton, so Enter
        /// and Escape also close the dialog through FormClosing.
        /// </summary>
        private void InitializeComponent()
        {
            folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            panel1 = new Panel();
            buttonOk = new Button();
            buttonCancel = new Button();
            panel2 = new Panel();
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            groupBox5 = new GroupBox();
            checkBoxTurnOffScaner = new CheckBox();
            textBoxReceiptScrSaverInterval = new TextBox();
            labelReceiptScrSaverInterval = new Label();
            buttonReceiptScrSaverFind = new Button();
            labelReceiptScrSaverTime = new Label();
            labelReceiptScrSaverPath = new Label();
            textBoxReceiptScrSaverTime = new TextBox();
            textBoxReceiptScrSaverPath = new TextBox();
            checkBoxReceiptShowScrSaver = new CheckBox();
            groupBoxLocalCashProfile = new GroupBox();
            buttonSelectCashProfile = new Button();
            label9 = new Label();
            textBoxCashProfile = new TextBox();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            groupBox5.SuspendLayout();
            groupBoxLocalCashProfile.SuspendLayout();
            SuspendLayout();
            // 
            // folderBrowserDialog
            // 
            folderBrowserDialog.ShowNewFolderButton = false;
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonOk);
            panel1.Controls.Add(buttonCancel);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(0, 265);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(530, 49);
            panel1.TabIndex = 0;
            // 
            // buttonOk
            // 
            buttonOk.Anchor = AnchorStyles.Bottom;
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.Location = new System.Drawing.Point(146, 14);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(104, 23);
            buttonOk.TabIndex = 3;
            buttonOk.Text = "Принять";
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(282, 14);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(104, 23);
            buttonCancel.TabIndex = 4;
            buttonCancel.Text = "Отменить";
            // 
            // panel2
            // 
            panel2.Controls.Add(tabControl1);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(530, 265);
            panel2.TabIndex = 1;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(530, 265);
            tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(groupBox5);
            tabPage1.Controls.Add(groupBoxLocalCashProfile);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new System.Drawing.Size(522, 239);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Покупательская корзина";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(checkBoxTurnOffScaner);
            groupBox5.Controls.Add(textBoxReceiptScrSaverInterval);
            groupBox5.Controls.Add(labelReceiptScrSaverInterval);
            groupBox5.Controls.Add(buttonReceiptScrSaverFind);
            groupBox5.Controls.Add(labelReceiptScrSaverTime);
            groupBox5.Controls.Add(labelReceiptScrSaverPath);
            groupBox5.Controls.Add(textBoxReceiptScrSaverTime);
            groupBox5.Controls.Add(textBoxReceiptScrSaverPath);
            groupBox5.Controls.Add(checkBoxReceiptShowScrSaver);
            groupBox5.Dock = DockStyle.Fill;
            groupBox5.Location = new System.Drawing.Point(3, 58);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new System.Drawing.Size(516, 178);
            groupBox5.TabIndex = 5;
            groupBox5.TabStop = false;
            groupBox5.Text = "Реклама:";
            // 
            // checkBoxTurnOffScaner
            // 
            checkBoxTurnOffScaner.AutoSize = true;
            checkBoxTurnOffScaner.Location = new System.Drawing.Point(37, 152);
            checkBoxTurnOffScaner.Name = "checkBoxTurnOffScaner";
            checkBoxTurnOffScaner.Size = new System.Drawing.Size(213, 17);
            checkBoxTurnOffScaner.TabIndex = 8;
            checkBoxTurnOffScaner.Text = "Выключать сканер штриховых кодов";
            checkBoxTurnOffScaner.UseVisualStyleBackColor = true;
            checkBoxTurnOffScaner.Visible = false;
            // 
            // textBoxReceiptScrSaverInterval
            // 
            textBoxReceiptScrSaverInterval.Location = new System.Drawing.Point(176, 115);
            textBoxReceiptScrSaverInterval.Name = "textBoxReceiptScrSaverInterval";
            textBoxReceiptScrSaverInterval.Size = new System.Drawing.Size(216, 20);
            textBoxReceiptScrSaverInterval.TabIndex = 7;
            textBoxReceiptScrSaverInterval.Visible = false;
            // 
            // labelReceiptScrSaverInterval
            // 
            labelReceiptScrSaverInterval.AutoSize = true;
            labelReceiptScrSaverInterval.Location = new System.Drawing.Point(99, 118);
            labelReceiptScrSaverInterval.Name = "labelReceiptScrSaverInterval";
            labelReceiptScrSaverInterval.Size = new System.Drawing.Size(71, 13);
            labelReceiptScrSaverInterval.TabIndex = 6;
            labelReceiptScrSaverInterval.Text = "Интервал, с:";
            labelReceiptScrSaverInterval.Visible = false;
            // 
            // buttonReceiptScrSaverFind
            // 
            buttonReceiptScrSaverFind.Location = new System.Drawing.Point(398, 43);
            buttonReceiptScrSaverFind.Name = "buttonReceiptScrSaverFind";
            buttonReceiptScrSaverFind.Size = new System.Drawing.Size(112, 23);
            buttonReceiptScrSaverFind.TabIndex = 3;
            buttonReceiptScrSaverFind.Text = "Найти...";
            buttonReceiptScrSaverFind.UseVisualStyleBackColor = true;
            buttonReceiptScrSaverFind.Visible = false;
            buttonReceiptScrSaverFind.Click += buttonReceiptScrSaverFind_Click;
            // 
            // labelReceiptScrSaverTime
            // 
            labelReceiptScrSaverTime.AutoSize = true;
            labelReceiptScrSaverTime.Location = new System.Drawing.Point(52, 83);
            labelReceiptScrSaverTime.Name = "labelReceiptScrSaverTime";
            labelReceiptScrSaverTime.Size = new System.Drawing.Size(118, 13);
            labelReceiptScrSaverTime.TabIndex = 4;
            labelReceiptScrSaverTime.Text = "Период запуска, мин:";
            labelReceiptScrSaverTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
            labelReceiptScrSaverTime.Visible = false;
            // 
            // labelReceiptScrSaverPath
            // 
            labelReceiptScrSaverPath.AutoSize = true;
            labelReceiptScrSaverPath.Location = new System.Drawing.Point(34, 48);
            labelReceiptScrSaverPath.Name = "labelReceiptScrSaverPath";
            labelReceiptScrSaverPath.Size = new System.Drawing.Size(136, 13);
            labelReceiptScrSaverPath.TabIndex = 1;
            labelReceiptScrSaverPath.Text = "Папка с изображениями:";
            labelReceiptScrSaverPath.TextAlign = System.Drawing.ContentAlignment.TopRight;
            labelReceiptScrSaverPath.Visible = false;
            // 
            // textBoxReceiptScrSaverTime
            // 
            textBoxReceiptScrSaverTime.Location = new System.Drawing.Point(176, 80);
            textBoxReceiptScrSaverTime.Name = "textBoxReceiptScrSaverTime";
            textBoxReceiptScrSaverTime.Size = new System.Drawing.Size(216, 20);
            textBoxReceiptScrSaverTime.TabIndex = 5;
            textBoxReceiptScrSaverTime.Visible = false;
            // 
            // textBoxReceiptScrSaverPath
            // 
            textBoxReceiptScrSaverPath.Location = new System.Drawing.Point(176, 45);
            textBoxReceiptScrSaverPath.Name = "textBoxReceiptScrSaverPath";
            textBoxReceiptScrSaverPath.Size = new System.Drawing.Size(216, 20);
            textBoxReceiptScrSaverPath.TabIndex = 2;
            textBoxReceiptScrSaverPath.Visible = false;
            // 
            // checkBoxReceiptShowScrSaver
            // 
            checkBoxReceiptShowScrSaver.AutoSize = true;
            checkBoxReceiptShowScrSaver.Location = new System.Drawing.Point(16, 19);
            checkBoxReceiptShowScrSaver.Name = "checkBoxReceiptShowScrSaver";
            checkBoxReceiptShowScrSaver.Size = new System.Drawing.Size(135, 17);
            checkBoxReceiptShowScrSaver.TabIndex = 0;
            checkBoxReceiptShowScrSaver.Text = "Показывать рекламу";
            checkBoxReceiptShowScrSaver.UseVisualStyleBackColor = true;
            checkBoxReceiptShowScrSaver.CheckedChanged += checkBoxReceiptShowScrSaver_CheckedChanged;
            // 
            // groupBoxLocalCashProfile
            // 
            groupBoxLocalCashProfile.Controls.Add(buttonSelectCashProfile);
            groupBoxLocalCashProfile.Controls.Add(label9);
            groupBoxLocalCashProfile.Controls.Add(textBoxCashProfile);
            groupBoxLocalCashProfile.Dock = DockStyle.Top;
            groupBoxLocalCashProfile.Location = new System.Drawing.Point(3, 3);
            groupBoxLocalCashProfile.Name = "groupBoxLocalCashProfile";
            groupBoxLocalCashProfile.Size = new System.Drawing.Size(516, 55);
            groupBoxLocalCashProfile.TabIndex = 4;
            groupBoxLocalCashProfile.TabStop = false;
            groupBoxLocalCashProfile.Text = "Локальный профиль:";
            // 
            // buttonSelectCashProfile
            // 
            buttonSelectCashProfile.Location = new System.Drawing.Point(398, 17);
            buttonSelectCashProfile.Name = "buttonSelectCashProfile";
            buttonSelectCashProfile.Size = new System.Drawing.Size(112, 23);
            buttonSelectCashProfile.TabIndex = 2;
            buttonSelectCashProfile.Text = "Выбрать...";
            buttonSelectCashProfile.UseVisualStyleBackColor = true;
            buttonSelectCashProfile.Click += buttonSelectCashProfile_Click;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(115, 22);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(56, 13);
            label9.TabIndex = 0;
            label9.Text = "Профиль:";
            label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textBoxCashProfile
            // 
            textBoxCashProfile.Enabled = false;
            textBoxCashProfile.Location = new System.Drawing.Point(176, 19);
            textBoxCashProfile.Name = "textBoxCashProfile";
            textBoxCashProfile.Size = new System.Drawing.Size(216, 20);
            textBoxCashProfile.TabIndex = 1;
            // 
            // SettingsForm
            // 
            AcceptButton = buttonOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(530, 314);
            Controls.Add(panel2);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Информационный киоск: настройки";
            FormClosing += new FormClosingEventHandler(SettingsForm_FormClosing);
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            groupBoxLocalCashProfile.ResumeLayout(false);
            groupBoxLocalCashProfile.PerformLayout();
            ResumeLayout(false);
        }

    }
}
