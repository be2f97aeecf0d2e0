/*
 * Edits a MonitorSettings object in place through WinForms data binding. The binding source's data
 * is the form itself, so each text box binds to one of the form's string properties, and each
 * property converts between the seconds shown and the milliseconds stored in the settings object.
 * SetSettings opens the form as a modal dialog and reports only whether the user confirmed with
 * OK. Escape in a bound field either closes the dialog or reverts the field, depending on whether
 * it shows an error.
 */
namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.SettingsSupport
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using QuaneRen.MP2003.ProcessingCenter.ConsoleBase;

	/// <summary>
	/// Форма для задания настроек монитора.
	/// </summary>
	internal class SettingsForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// The object all bound properties read and write; values go straight into it as bindings
        /// push them.
        /// </summary>
        private MonitorSettings settings;

		#region Designer.

		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.TabControl settingsTabControl;
		private System.Windows.Forms.TabPage commonSettingsPage;
		private System.Windows.Forms.Label idlePeriodLabel;
		private System.Windows.Forms.TextBox idlePeriodTextBox;
        private System.Windows.Forms.TextBox authenticationAttemptsLimitTextBox;
		private System.Windows.Forms.Label authenticationAttemptsLimitLabel;
		private System.Windows.Forms.TextBox authenticationBlockingTimeTextBox;
		private System.Windows.Forms.Label authenticationBlockingTimeLabel;
        private System.Windows.Forms.Button blockingButton;
        private System.Windows.Forms.GroupBox blockingGroupBox;
		private System.Windows.Forms.BindingSource bindingSource;
		private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.CheckBox useBlokingCheckBox;
        private System.Windows.Forms.Label timeoutLabel;
        private System.Windows.Forms.TextBox timeoutTextBox;

		/// <summary>
		/// Обязательная переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Конструктор формы.
		/// </summary>
		private SettingsForm(MonitorSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			InitializeComponent();

            this.settings = settings;

			// Set after settings is assigned, because binding reads the properties at once and
			// their getters dereference settings.
			bindingSource.DataSource = this;
		}
		#endregion

		/// <summary>
		/// Отображает окно настроек. Вовзращает true, если настройки были сохранены. В противном случае false.
		/// </summary>
		public static bool SetSettings(MonitorSettings settings)
		{
            using (SettingsForm form = new SettingsForm(settings))
            {
                // Only DialogResult.OK, from okButton or Enter through AcceptButton, gives true;
                // Cancel, Escape or closing the window gives false.
                if (ConsoleBaseServicesHelper.Instance.ModalFormController.ShowModalForm(form) != DialogResult.OK)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
		}

		private void SetControls()
		{
            idlePeriodTextBox.Text = (settings.IdleMonitoringPeriod / 1000).ToString();
            authenticationAttemptsLimitTextBox.Text = settings.WrongAuthenticationAttemptsLimit.ToString();
            authenticationBlockingTimeTextBox.Text = (settings.AuthenticationBlockingTime / 1000).ToString();
		}

        /// <summary>
        /// Handles Escape for every bound text box. If the field has no error, the dialog is
        /// cancelled and closed. Otherwise all controls are reread from the properties, discarding
        /// the bad text, and Escape is kept as an input key so it does not reach CancelButton and
        /// the dialog stays open.
        /// </summary>
        private void ResetBinding(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                if (errorProvider.GetError((Control)sender) == String.Empty)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
                else
                {
                    bindingSource.ResetBindings(false);
                    e.IsInputKey = true;
                }
            }
        }

        /// <summary>
        /// Bound with OnPropertyChanged, so ticking the box writes at once; idlePeriodTextBox's
        /// Enabled is bound to the same property.
        /// </summary>
        public bool UseBlocking
        {
            get { return this.settings.UseBlocking; }
            set { this.settings.UseBlocking = value; }
        }

        /// <summary>
        /// The getter uses integer division, so 90500 ms shows as "90". The setter stores seconds
        /// times 1000, so "90" becomes 90000. Empty, non-numeric or out-of-range text makes
        /// int.Parse fail, and that failure is rethrown as FormatException with the localized
        /// message.
        /// </summary>
        public string IdlePeriodSec
        {
            get { return (this.settings.IdlePeriodLimit / 1000).ToString(); }

            set
            {
                try
                {
                    int val = int.Parse(value);
                    this.settings.IdlePeriodLimit = val * 1000;
                }
                catch (Exception ex)
                {
                    throw new FormatException(CultureStrings.IncorrectParameterValue, ex);
                }
            }
        }

        /// <summary>
        /// Stored as entered, without unit conversion; parse failures become FormatException the
        /// same way.
        /// </summary>
        public string AuthenticationAttempts
        {
            get { return this.settings.WrongAuthenticationAttemptsLimit.ToString(); }

            set
            {
                try
                {
                    int val = int.Parse(value);
                    this.settings.WrongAuthenticationAttemptsLimit = val;
                }
                catch (Exception ex)
                {
                    throw new FormatException(CultureStrings.IncorrectParameterValue, ex);
                }
            }
        }

        /// <summary>
        /// Same seconds-to-milliseconds conversion as IdlePeriodSec, applied to
        /// AuthenticationBlockingTime.
        /// </summary>
        public string AuthenticationBlockingSec
        {
            get { return (this.settings.AuthenticationBlockingTime / 1000).ToString(); }

            set
            {
                try
                {
                    int val = int.Parse(value);
                    this.settings.AuthenticationBlockingTime = val * 1000;
                }
                catch (Exception ex)
                {
                    throw new FormatException(CultureStrings.IncorrectParameterValue, ex);
                }
            }
        }

        /// <summary>
        /// Bound to timeoutTextBox; "30" is stored as 30000, and a stored 30999 shows as "30".
        /// </summary>
        public string RemotingTimeout
        {
            get { return (this.settings.RemotingTimeout / 1000).ToString(); }

            set
            {
                try
                {
                    int val = int.Parse(value);
                    this.settings.RemotingTimeout = val * 1000;
                }
                catch (Exception ex)
                {
                    throw new FormatException(CultureStrings.IncorrectParameterValue, ex);
                }
            }
        }

        /// <summary>
        /// The password changes only when SetPassword returns true; otherwise the previous password
        /// stays.
        /// </summary>
        private void blockingButton_Click(object sender, EventArgs e)
        {
            string password;

            if (PasswordSettingsForm.SetPassword(out password))
            {
                this.settings.Password = password;
            }
        }

		#region Код, автоматически созданный конструктором форм Windows.

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns bindingSource and errorProvider, so disposing it releases both.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.settingsTabControl = new System.Windows.Forms.TabControl();
            this.commonSettingsPage = new System.Windows.Forms.TabPage();
            this.blockingGroupBox = new System.Windows.Forms.GroupBox();
            this.timeoutLabel = new System.Windows.Forms.Label();
            this.timeoutTextBox = new System.Windows.Forms.TextBox();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.useBlokingCheckBox = new System.Windows.Forms.CheckBox();
            this.idlePeriodLabel = new System.Windows.Forms.Label();
            this.idlePeriodTextBox = new System.Windows.Forms.TextBox();
            this.blockingButton = new System.Windows.Forms.Button();
            this.authenticationAttemptsLimitTextBox = new System.Windows.Forms.TextBox();
            this.authenticationBlockingTimeLabel = new System.Windows.Forms.Label();
            this.authenticationBlockingTimeTextBox = new System.Windows.Forms.TextBox();
            this.authenticationAttemptsLimitLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.settingsTabControl.SuspendLayout();
            this.commonSettingsPage.SuspendLayout();
            this.blockingGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(252, 225);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(333, 225);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // settingsTabControl
            // 
            this.settingsTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.settingsTabControl.Controls.Add(this.commonSettingsPage);
            this.settingsTabControl.Location = new System.Drawing.Point(3, 3);
            this.settingsTabControl.Name = "settingsTabControl";
            this.settingsTabControl.SelectedIndex = 0;
            this.settingsTabControl.Size = new System.Drawing.Size(409, 216);
            this.settingsTabControl.TabIndex = 0;
            this.settingsTabControl.TabStop = false;
            // 
            // commonSettingsPage
            // 
            this.commonSettingsPage.Controls.Add(this.blockingGroupBox);
            this.commonSettingsPage.Location = new System.Drawing.Point(4, 22);
            this.commonSettingsPage.Name = "commonSettingsPage";
            this.commonSettingsPage.Padding = new System.Windows.Forms.Padding(3);
            this.commonSettingsPage.Size = new System.Drawing.Size(401, 190);
            this.commonSettingsPage.TabIndex = 0;
            this.commonSettingsPage.Text = "Общие";            
            this.commonSettingsPage.UseVisualStyleBackColor = true;
            // 
            // blockingGroupBox
            // 
            this.blockingGroupBox.Controls.Add(this.timeoutLabel);
            this.blockingGroupBox.Controls.Add(this.timeoutTextBox);
            this.blockingGroupBox.Controls.Add(this.useBlokingCheckBox);
            this.blockingGroupBox.Controls.Add(this.idlePeriodLabel);
            this.blockingGroupBox.Controls.Add(this.idlePeriodTextBox);
            this.blockingGroupBox.Controls.Add(this.blockingButton);
            this.blockingGroupBox.Controls.Add(this.authenticationAttemptsLimitTextBox);
            this.blockingGroupBox.Controls.Add(this.authenticationBlockingTimeLabel);
            this.blockingGroupBox.Controls.Add(this.authenticationBlockingTimeTextBox);
            this.blockingGroupBox.Controls.Add(this.authenticationAttemptsLimitLabel);
            this.blockingGroupBox.Location = new System.Drawing.Point(6, 6);
            this.blockingGroupBox.Name = "blockingGroupBox";
            this.blockingGroupBox.Size = new System.Drawing.Size(389, 181);
            this.blockingGroupBox.TabIndex = 0;
            this.blockingGroupBox.TabStop = false;
            // 
            // timeoutLabel
            // 
            this.timeoutLabel.Location = new System.Drawing.Point(6, 123);
            this.timeoutLabel.Name = "timeoutLabel";
            this.timeoutLabel.Size = new System.Drawing.Size(248, 13);
            this.timeoutLabel.TabIndex = 8;
            this.timeoutLabel.Text = "Таймаут ожидания ответа от сервера, с.:";
            this.timeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // timeoutTextBox
            // 
            this.timeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "RemotingTimeout", true));
            this.timeoutTextBox.Location = new System.Drawing.Point(260, 120);
            this.timeoutTextBox.Name = "timeoutTextBox";
            this.timeoutTextBox.Size = new System.Drawing.Size(100, 20);
            this.timeoutTextBox.TabIndex = 9;
            this.timeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(ResetBinding);
            // 
            // useBlokingCheckBox
            // 
            this.useBlokingCheckBox.AutoSize = true;
            this.useBlokingCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bindingSource, "UseBlocking", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.useBlokingCheckBox.Location = new System.Drawing.Point(113, 19);
            this.useBlokingCheckBox.Name = "useBlokingCheckBox";
            this.useBlokingCheckBox.Size = new System.Drawing.Size(247, 17);
            this.useBlokingCheckBox.TabIndex = 0;
            this.useBlokingCheckBox.Text = "Блокировать приложение в случае простоя";
            this.useBlokingCheckBox.UseVisualStyleBackColor = true;
            // 
            // idlePeriodLabel
            // 
            this.idlePeriodLabel.Location = new System.Drawing.Point(6, 45);
            this.idlePeriodLabel.Name = "idlePeriodLabel";
            this.idlePeriodLabel.Size = new System.Drawing.Size(248, 13);
            this.idlePeriodLabel.TabIndex = 1;
            this.idlePeriodLabel.Text = "Период простоя перед блокировкой, с.:";
            this.idlePeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // idlePeriodTextBox
            // 
            this.idlePeriodTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "IdlePeriodSec", true));
            this.idlePeriodTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "UseBlocking", true));
            this.idlePeriodTextBox.Location = new System.Drawing.Point(260, 42);
            this.idlePeriodTextBox.Name = "idlePeriodTextBox";
            this.idlePeriodTextBox.Size = new System.Drawing.Size(100, 20);
            this.idlePeriodTextBox.TabIndex = 2;
            this.idlePeriodTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(ResetBinding);
            // 
            // blockingButton
            // 
            this.blockingButton.Location = new System.Drawing.Point(209, 146);
            this.blockingButton.Name = "blockingButton";
            this.blockingButton.Size = new System.Drawing.Size(151, 23);
            this.blockingButton.TabIndex = 7;
            this.blockingButton.Text = "Параметры блокировки";
            this.blockingButton.UseVisualStyleBackColor = true;
            this.blockingButton.Click += new System.EventHandler(this.blockingButton_Click);
            // 
            // authenticationAttemptsLimitTextBox
            // 
            this.authenticationAttemptsLimitTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "AuthenticationAttempts", true));
            this.authenticationAttemptsLimitTextBox.Location = new System.Drawing.Point(260, 68);
            this.authenticationAttemptsLimitTextBox.Name = "authenticationAttemptsLimitTextBox";
            this.authenticationAttemptsLimitTextBox.Size = new System.Drawing.Size(100, 20);
            this.authenticationAttemptsLimitTextBox.TabIndex = 4;
            this.authenticationAttemptsLimitTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(ResetBinding);
            // 
            // authenticationBlockingTimeLabel
            // 
            this.authenticationBlockingTimeLabel.Location = new System.Drawing.Point(6, 97);
            this.authenticationBlockingTimeLabel.Name = "authenticationBlockingTimeLabel";
            this.authenticationBlockingTimeLabel.Size = new System.Drawing.Size(248, 13);
            this.authenticationBlockingTimeLabel.TabIndex = 5;
            this.authenticationBlockingTimeLabel.Text = "Время блокировки, с.:";
            this.authenticationBlockingTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // authenticationBlockingTimeTextBox
            // 
            this.authenticationBlockingTimeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "AuthenticationBlockingSec", true));
            this.authenticationBlockingTimeTextBox.Location = new System.Drawing.Point(260, 94);
            this.authenticationBlockingTimeTextBox.Name = "authenticationBlockingTimeTextBox";
            this.authenticationBlockingTimeTextBox.Size = new System.Drawing.Size(100, 20);
            this.authenticationBlockingTimeTextBox.TabIndex = 6;
            this.authenticationBlockingTimeTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(ResetBinding);
            // 
            // authenticationAttemptsLimitLabel
            // 
            this.authenticationAttemptsLimitLabel.Location = new System.Drawing.Point(6, 71);
            this.authenticationAttemptsLimitLabel.Name = "authenticationAttemptsLimitLabel";
            this.authenticationAttemptsLimitLabel.Size = new System.Drawing.Size(248, 13);
            this.authenticationAttemptsLimitLabel.TabIndex = 3;
            this.authenticationAttemptsLimitLabel.Text = "Кол-во неудачных попыток аутентификации:";
            this.authenticationAttemptsLimitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            this.errorProvider.DataSource = this.bindingSource;
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(412, 260);
            this.Controls.Add(this.settingsTabControl);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки";
            this.settingsTabControl.ResumeLayout(false);
            this.commonSettingsPage.ResumeLayout(false);
            this.blockingGroupBox.ResumeLayout(false);
            this.blockingGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		#endregion
	}
}
