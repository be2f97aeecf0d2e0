/*
 * A modal dialog for editing the proxy server settings: log file size, autostart, the lock
 * password, and the mobile device server's IP address and port. ShowSettings is the only way to
 * open it, because the constructor is private. It copies the settings into the controls, shows the
 * form, and writes the values back and saves them only if the dialog returns OK. btnOk_Click
 * checks the inputs and allows OK only when they all pass, so the conversions in ShowSettings work
 * on values that have already been checked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.MP2003.MobileDataServer;
using QuaneRen.MP2003.MobileDataServer.Proxy;
using QuaneRen.Globals;


namespace QuaneRen.MP2003.MobileDataServer
{
    /// <summary>
    /// Форма настроек программы сервера мобильных устройств.
    /// </summary>
    internal class SettingsForm : Form
    {
        #region Поля данных

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Controls that InitializeComponent creates and lays out.
        /// </summary>
        private Button btnCancel;
        private Button btnOk;
        private Label lblLogFileSize;
        private TextBox edtLogFileSize;
        private CheckBox chckbxAutoStart;
        private GroupBox gbxPassword;
        private TextBox edtNewPasswordConfirmation;
        private Label lblNewPasswordConfirmation;
        private TextBox edtNewPassword;
        private Label lblNewPassword;
        private CheckBox chckbxBlackPassword;
        private GroupBox gbxMDSSettings;
        private NumericUpDown nudIPPort;
        private Label lblIPPort;
        private TextBox edtIPAddress;
        private Label lblIPAddress;
        /// <summary>
        /// Массив цифровых клавиш и бэкспейса.
        /// </summary>
        private static char[] numericKeys = new char[11] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', (char)Keys.Back };
        #endregion

        #region Методы

        /// <summary>
        /// Редактировать настройки программы сервера мобильных устройств.
        /// </summary>
        /// <param name="owner">Владелец данной формы.</param>
        /// <param name="settings">Настройки сервера.</param>
        internal static void ShowSettings(IWin32Window owner, ProxyServerSettings settings)
        {
            // Checked before the form is created, so no dialog opens for a null settings object.
            if(settings == null)
                throw new ArgumentNullException("settings");
            using(SettingsForm form = new SettingsForm())
            {
                form.edtLogFileSize.Text = settings.LogSize.ToString();
                form.chckbxAutoStart.Checked = settings.AutoStart;
                form.edtIPAddress.Text = settings.MDSIPAddress;
                // nudIPPort accepts only 1024..65535, and NumericUpDown throws
                // ArgumentOutOfRangeException if the stored port is outside that range.
                form.nudIPPort.Value = settings.MDSIPPort;
                if(form.ShowDialog(owner) != DialogResult.OK)
                    return;
                // btnOk_Click has already accepted this text with byte.TryParse, so it fits
                // 0..255. For example, "300" fits MaxLength 3 but is rejected there and never
                // reaches this line.
                settings.LogSize = Convert.ToByte(form.edtLogFileSize.Text);
                settings.AutoStart = form.chckbxAutoStart.Checked;
                settings.MDSIPAddress = form.edtIPAddress.Text.Trim();
                settings.MDSIPPort = Convert.ToInt32(form.nudIPPort.Value);
                // An empty new password leaves the stored password unchanged.
                if(!string.IsNullOrEmpty(form.edtNewPassword.Text.Trim()))
                    settings.LockPassword = form.edtNewPassword.Text.Trim();
                // Runs after the typed password is stored, so a checked blank-password box wins
                // even if the disabled fields still hold text.
                if(form.chckbxBlackPassword.Checked)
                    settings.LockPassword = string.Empty;
                settings.SaveSettings();
            }
        }

        #region Конструкторы

        /// <summary>
        /// Конструктор класса SettingsForm.
        /// </summary>
        private SettingsForm()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Обработка нажатия клавиш в поле размера файла логирования: допускаются только цифры и бэкспейс.
        /// </summary>
        private void edtLogFileSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Rejects the key first; only a match in numericKeys clears Handled. For example, '5'
            // matches and is typed, while 'a' finds no match and is dropped.
            e.Handled = true;
            for(int index = 0; index < numericKeys.GetLength(0); index++)
            {
                if(numericKeys[index] == e.KeyChar)
                {
                    e.Handled = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Обработка нажатия на кнопку "OK".
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // The checks run in field order: log size, then password pair, then IP address. The
            // first failure warns the user, focuses the bad field and keeps the dialog open.
            byte logFileSize;
            if(!byte.TryParse(edtLogFileSize.Text.Trim(), out logFileSize))
            {
                MessageBox.Show(this, CultureStrings.SettingsIncorrect, CultureStrings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                edtLogFileSize.Focus();
                edtLogFileSize.SelectAll();
                // The OK button carries no DialogResult (Mono would close the dialog before this
                // handler runs): the form closes only where the handler sets OK below.
                this.DialogResult = DialogResult.None;
                return;
            }
            // The comparison is case-sensitive: "Abc" against "abc" fails. An empty new password
            // skips this check.
            if(!string.IsNullOrEmpty(edtNewPassword.Text.Trim()) &&
               string.Compare(edtNewPassword.Text.Trim(), edtNewPasswordConfirmation.Text.Trim(), false) != 0)
            {
                MessageBox.Show(this, CultureStrings.SettingsIncorrect, CultureStrings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Both fields are cleared, because the password characters hide which one was
                // mistyped.
                edtNewPassword.Text = string.Empty;
                edtNewPasswordConfirmation.Text = string.Empty;
                edtNewPassword.Focus();
                this.DialogResult = DialogResult.None;
                return;
            }
            // An empty address is rejected before StringHelper.ValidateIP4 is called.
            if(string.IsNullOrEmpty(edtIPAddress.Text.Trim()) || !StringHelper.ValidateIP4(edtIPAddress.Text.Trim()))
            {
                MessageBox.Show(this, CultureStrings.SettingsIncorrect, CultureStrings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                edtIPAddress.Focus();
                edtIPAddress.SelectAll();
                this.DialogResult = DialogResult.None;
                return;
            }
            // Setting DialogResult on the modal form closes it, and ShowDialog in ShowSettings
            // then returns OK.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Изменилось значение "Пустой пароль".
        /// </summary>
        private void chckbxBlackPassword_CheckedChanged(object sender, EventArgs e)
        {
            // A checked blank-password box disables the password inputs, since ShowSettings
            // ignores them in that case.
            bool isEnabled = !chckbxBlackPassword.Checked;
            lblNewPassword.Enabled = isEnabled;
            edtNewPassword.Enabled = isEnabled;
            lblNewPasswordConfirmation.Enabled = isEnabled;
            edtNewPasswordConfirmation.Enabled = isEnabled;
        }

        /// <summary>
        /// Очистка используемых ресурсов
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check keeps this call from
            // failing.
            if(disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм

        /// <summary>
        /// Требуемый метод для поддержки конструктора --
        /// не изменяйте содержимое метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblLogFileSize = new System.Windows.Forms.Label();
            this.edtLogFileSize = new System.Windows.Forms.TextBox();
            this.chckbxAutoStart = new System.Windows.Forms.CheckBox();
            this.gbxPassword = new System.Windows.Forms.GroupBox();
            this.chckbxBlackPassword = new System.Windows.Forms.CheckBox();
            this.edtNewPasswordConfirmation = new System.Windows.Forms.TextBox();
            this.lblNewPasswordConfirmation = new System.Windows.Forms.Label();
            this.edtNewPassword = new System.Windows.Forms.TextBox();
            this.lblNewPassword = new System.Windows.Forms.Label();
            this.gbxMDSSettings = new System.Windows.Forms.GroupBox();
            this.nudIPPort = new System.Windows.Forms.NumericUpDown();
            this.lblIPPort = new System.Windows.Forms.Label();
            this.edtIPAddress = new System.Windows.Forms.TextBox();
            this.lblIPAddress = new System.Windows.Forms.Label();
            this.gbxPassword.SuspendLayout();
            this.gbxMDSSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudIPPort)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(171, 312);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 26);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Отменить";
            // 
            // btnOk
            // 
            this.btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOk.Location = new System.Drawing.Point(59, 312);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(104, 26);
            this.btnOk.TabIndex = 2;
            this.btnOk.Tag = "";
            this.btnOk.Text = "Принять";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblLogFileSize
            // 
            this.lblLogFileSize.AutoSize = true;
            this.lblLogFileSize.Location = new System.Drawing.Point(12, 9);
            this.lblLogFileSize.Name = "lblLogFileSize";
            this.lblLogFileSize.Size = new System.Drawing.Size(170, 13);
            this.lblLogFileSize.TabIndex = 4;
            this.lblLogFileSize.Text = "Размер файла логирования, Мб";
            // 
            // edtLogFileSize
            // 
            this.edtLogFileSize.Location = new System.Drawing.Point(12, 25);
            this.edtLogFileSize.MaxLength = 3;
            this.edtLogFileSize.Name = "edtLogFileSize";
            this.edtLogFileSize.Size = new System.Drawing.Size(263, 20);
            this.edtLogFileSize.TabIndex = 5;
            this.edtLogFileSize.Text = "10";
            this.edtLogFileSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtLogFileSize_KeyPress);
            // 
            // chckbxAutoStart
            // 
            this.chckbxAutoStart.AutoSize = true;
            this.chckbxAutoStart.Location = new System.Drawing.Point(12, 51);
            this.chckbxAutoStart.Name = "chckbxAutoStart";
            this.chckbxAutoStart.Size = new System.Drawing.Size(190, 17);
            this.chckbxAutoStart.TabIndex = 6;
            this.chckbxAutoStart.Text = "Автозапуск при старте Windows";
            this.chckbxAutoStart.UseVisualStyleBackColor = true;
            // 
            // gbxPassword
            // 
            this.gbxPassword.Controls.Add(this.chckbxBlackPassword);
            this.gbxPassword.Controls.Add(this.edtNewPasswordConfirmation);
            this.gbxPassword.Controls.Add(this.lblNewPasswordConfirmation);
            this.gbxPassword.Controls.Add(this.edtNewPassword);
            this.gbxPassword.Controls.Add(this.lblNewPassword);
            this.gbxPassword.Location = new System.Drawing.Point(12, 74);
            this.gbxPassword.Name = "gbxPassword";
            this.gbxPassword.Size = new System.Drawing.Size(263, 127);
            this.gbxPassword.TabIndex = 7;
            this.gbxPassword.TabStop = false;
            this.gbxPassword.Text = "Параметры автоблокировки";
            // 
            // chckbxBlackPassword
            // 
            this.chckbxBlackPassword.AutoSize = true;
            this.chckbxBlackPassword.Location = new System.Drawing.Point(9, 97);
            this.chckbxBlackPassword.Name = "chckbxBlackPassword";
            this.chckbxBlackPassword.Size = new System.Drawing.Size(101, 17);
            this.chckbxBlackPassword.TabIndex = 6;
            this.chckbxBlackPassword.Text = "Пустой пароль";
            this.chckbxBlackPassword.UseVisualStyleBackColor = true;
            this.chckbxBlackPassword.CheckedChanged += new System.EventHandler(this.chckbxBlackPassword_CheckedChanged);
            // 
            // edtNewPasswordConfirmation
            // 
            this.edtNewPasswordConfirmation.Location = new System.Drawing.Point(9, 71);
            this.edtNewPasswordConfirmation.MaxLength = 10;
            this.edtNewPasswordConfirmation.Name = "edtNewPasswordConfirmation";
            this.edtNewPasswordConfirmation.PasswordChar = '*';
            this.edtNewPasswordConfirmation.Size = new System.Drawing.Size(248, 20);
            this.edtNewPasswordConfirmation.TabIndex = 5;
            // 
            // lblNewPasswordConfirmation
            // 
            this.lblNewPasswordConfirmation.AutoSize = true;
            this.lblNewPasswordConfirmation.Location = new System.Drawing.Point(6, 55);
            this.lblNewPasswordConfirmation.Name = "lblNewPasswordConfirmation";
            this.lblNewPasswordConfirmation.Size = new System.Drawing.Size(127, 13);
            this.lblNewPasswordConfirmation.TabIndex = 4;
            this.lblNewPasswordConfirmation.Text = "Подтверждение пароля";
            // 
            // edtNewPassword
            // 
            this.edtNewPassword.Location = new System.Drawing.Point(9, 32);
            this.edtNewPassword.MaxLength = 10;
            this.edtNewPassword.Name = "edtNewPassword";
            this.edtNewPassword.PasswordChar = '*';
            this.edtNewPassword.Size = new System.Drawing.Size(248, 20);
            this.edtNewPassword.TabIndex = 3;
            // 
            // lblNewPassword
            // 
            this.lblNewPassword.AutoSize = true;
            this.lblNewPassword.Location = new System.Drawing.Point(6, 16);
            this.lblNewPassword.Name = "lblNewPassword";
            this.lblNewPassword.Size = new System.Drawing.Size(80, 13);
            this.lblNewPassword.TabIndex = 2;
            this.lblNewPassword.Text = "Новый пароль";
            // 
            // gbxMDSSettings
            // 
            this.gbxMDSSettings.Controls.Add(this.nudIPPort);
            this.gbxMDSSettings.Controls.Add(this.lblIPPort);
            this.gbxMDSSettings.Controls.Add(this.edtIPAddress);
            this.gbxMDSSettings.Controls.Add(this.lblIPAddress);
            this.gbxMDSSettings.Location = new System.Drawing.Point(12, 207);
            this.gbxMDSSettings.Name = "gbxMDSSettings";
            this.gbxMDSSettings.Size = new System.Drawing.Size(263, 99);
            this.gbxMDSSettings.TabIndex = 8;
            this.gbxMDSSettings.TabStop = false;
            this.gbxMDSSettings.Text = "Подключение к Серверу мобильных устройств";
            // 
            // nudIPPort
            // 
            this.nudIPPort.Location = new System.Drawing.Point(9, 71);
            this.nudIPPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nudIPPort.Minimum = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.nudIPPort.Name = "nudIPPort";
            this.nudIPPort.Size = new System.Drawing.Size(248, 20);
            this.nudIPPort.TabIndex = 3;
            this.nudIPPort.Value = new decimal(new int[] {
            11025,
            0,
            0,
            0});
            // 
            // lblIPPort
            // 
            this.lblIPPort.AutoSize = true;
            this.lblIPPort.Location = new System.Drawing.Point(6, 55);
            this.lblIPPort.Name = "lblIPPort";
            this.lblIPPort.Size = new System.Drawing.Size(43, 13);
            this.lblIPPort.TabIndex = 2;
            this.lblIPPort.Text = "IP порт";
            // 
            // edtIPAddress
            // 
            this.edtIPAddress.Location = new System.Drawing.Point(9, 32);
            this.edtIPAddress.MaxLength = 15;
            this.edtIPAddress.Name = "edtIPAddress";
            this.edtIPAddress.Size = new System.Drawing.Size(248, 20);
            this.edtIPAddress.TabIndex = 1;
            // 
            // lblIPAddress
            // 
            this.lblIPAddress.AutoSize = true;
            this.lblIPAddress.Location = new System.Drawing.Point(6, 16);
            this.lblIPAddress.Name = "lblIPAddress";
            this.lblIPAddress.Size = new System.Drawing.Size(57, 13);
            this.lblIPAddress.TabIndex = 0;
            this.lblIPAddress.Text = "IP Адресс";
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(285, 345);
            this.Controls.Add(this.gbxMDSSettings);
            this.Controls.Add(this.gbxPassword);
            this.Controls.Add(this.chckbxAutoStart);
            this.Controls.Add(this.edtLogFileSize);
            this.Controls.Add(this.lblLogFileSize);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Параметры";
            this.gbxPassword.ResumeLayout(false);
            this.gbxPassword.PerformLayout();
            this.gbxMDSSettings.ResumeLayout(false);
            this.gbxMDSSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudIPPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
