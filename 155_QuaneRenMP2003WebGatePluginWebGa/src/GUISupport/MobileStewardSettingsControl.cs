/*
 * A WinForms settings page that edits the plugin's MPCashDeskPluginSettings through two binding
 * sources. bindingSource points at the settings object and feeds the plain text fields, while
 * readOnlyBindingSource points at the control itself so fields can bind to derived values:
 * read-only state, enabled state and a seconds view of a millisecond setting. Nothing shows data
 * until the Settings setter has run. The printer button edits the printer entry of
 * ServicesLauncher.Instance.Settings rather than going through the bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.Settings;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;
using QuaneRen.Globals;
using QuaneRen.Devices;
using QuaneRen.Devices.Forms;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.GUISupport
{
	internal class MobileStewardSettingsControl : UserControl, IBasisSettingsControl
	{
		private BasicSettings basicSettings;
		private MPCashDeskPluginSettings vkSettings;
		private bool isReadOnly;

		private IContainer components;
		private TextBox cashProfileIdTextBox;
		private Label cashProfileIdLabel;
		private Button buttonPrinterSetting;
		private TextBox fiscalPrinterTextBox;
		private Label fiscalPrinterLabel;
		private BindingSource readOnlyBindingSource;
		private TextBox restaurantServiceAddressTextBox;
		private Label restaurantServiceAddressLabel;
		private TextBox restaurantServicePortTextBox;
		private Label restaurantServicePortLabel;
		private TextBox restaurantRequestTimeoutTextBox;
		private Label restaurantRequestTimeoutLabel;
		private TextBox cashDeskIdTextBox;
		private Label cashDeskIdLabel;
		private BindingSource bindingSource;
		private ErrorProvider errorProvider;
		private Label sessionLimitLabel;
		private TextBox sessionLimitLabelTextBox;
		private TextBox outOfUseLimitTextBox;
		private CheckBox allowSessionCloseCheckBox;
		private Label outOfUseLimitLabel;
		private Label sAreaIdLabel;
		private TextBox sAreaIdTextBox;

		public bool ReadOnly
		{
			get { return isReadOnly; }
		}

		public bool IsEnabled
		{
			get { return !isReadOnly; }
		}

		// Доступен ли текстбокс для работы с кол-вом сессий
		public bool SessionLimitTextBoxAccessible
		{
			// Enabled of outOfUseLimitTextBox binds here, so the timeout box is usable only when
			// the page is editable and session closing is allowed.
			get { return !isReadOnly && vkSettings.AllowSessionClosing; }
		}

		public bool AllowSessionClosing
		{
			get { return vkSettings.AllowSessionClosing; }
			set
			{
				vkSettings.AllowSessionClosing = value;
				// SessionLimitTextBoxAccessible follows this value: the bindings re-read it.
				readOnlyBindingSource.ResetBindings(false);
			}
		}

		public int OutOfUseLimitBeforeSessionClosingSeconds
		{
			// Stored in milliseconds, shown in seconds with integer division: 90500 shows as 90,
			// and typing 90 stores 90000.
			get { return vkSettings.OutOfUseLimitBeforeSessionClosing / 1000; }
			set { vkSettings.OutOfUseLimitBeforeSessionClosing = value * 1000; }
		}

		#region Реализация интерфейса IBasisSettingsControl

		string IBasisSettingsControl.ShortName
		{
			get { return "Мобильный официант"; }
		}

		string IBasisSettingsControl.Name
		{
			get { return "Настройки мобильного официанта"; }
		}

		string IBasisSettingsControl.Description
		{
			get { return "Настройки мобильного официанта"; }
		}

		int IBasisSettingsControl.ImageIndex
		{
			get { return 0; }
		}

		bool IBasisSettingsControl.IsReadOnly
		{
			get
			{
				return this.isReadOnly;
			}
			set
			{
				// Bindings do not see this change until readOnlyBindingSource is reset, which the
				// Settings setter does, so set this before Settings.
				this.isReadOnly = value;
			}
		}

		BasicSettings IBasisSettingsControl.Settings
		{
			set
			{
				this.basicSettings = value;
				// Throws InvalidCastException if a different BasicSettings subtype is passed.
				this.vkSettings = (MPCashDeskPluginSettings)value;
				// The control is the source for derived properties that read vkSettings, so the
				// reset re-reads them now that vkSettings is assigned.
				this.readOnlyBindingSource.DataSource = this;
				this.readOnlyBindingSource.ResetBindings(false);
				this.bindingSource.DataSource = this.vkSettings;
			}
		}

		UserControl IBasisSettingsControl.Control
		{
			get { return this; }
		}
		#endregion
		
		public MobileStewardSettingsControl()
		{
			this.InitializeComponent();
			this.Initialize();
		}

		/// <summary>
		/// Инициализация компонентов контрола
		/// </summary>
		private void Initialize()
		{
			// Заполнение отображения фискального принтера
			this.fiscalPrinterTextBox.Text = ServicesLauncher.Instance.Settings.Printer.DeviceFullName;
		}

		/// <summary>
		/// Сброс введённых значений по Escape при наличии ошибки ввода
		/// </summary>
		/// <param name="sender">Объект-источник события</param>
		/// <param name="e">Аргументы события</param>
		private void textBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Escape on a box with a validation error reloads every bindingSource field from the
			// settings object, discarding the bad input.
			if (e.KeyCode == Keys.Escape)
				if (this.errorProvider.GetError((Control)sender) != String.Empty)
				{
					this.bindingSource.ResetBindings(false);
					// Marking Escape as an input key keeps it with the text box instead of letting
					// the form handle it.
					e.IsInputKey = true;
				}
		}

		/// <summary>
		/// Нажатие кнопки "..." вызывает настройки соответствующего устройства
		/// </summary>
		/// <param name="sender">Объект-источник события</param>
		/// <param name="e">Аргументы события</param>
		private void buttonPrinterSetting_Click(object sender, EventArgs e)
		{
			DeviceSettingsInfo deviceSettings = ServicesLauncher.Instance.Settings.Printer;
			using (DeviceSettingsForm frm = new DeviceSettingsForm())
			{
				// Настраиваем форму
				frm.Text = "Настройки фискального принтера";
				frm.Devices = new List<IDevice>(DeviceHelper.GetDevices(DeviceType.Printer));

				// An unknown device name or unreadable parameters are only logged; the dialog
				// still opens with whatever was set before the failure.
				try
				{
					frm.CurrentDevice = DeviceHelper.GetDevice(DeviceType.Printer, deviceSettings.DeviceName);
					frm.CurrentPort = deviceSettings.Port;
					frm.CurrentParameters = DeviceHelper.GetDeviceParameters(new List<Parameter>(frm.CurrentDevice.Parameters), deviceSettings.Settings);
				}
				catch (Exception ex)
				{
					Log.Write(ex, this);
				}

				if (frm.ShowDialog() == DialogResult.OK)
				{
					deviceSettings.DeviceName = frm.CurrentDevice.DeviceName;
					deviceSettings.DeviceFullName = frm.CurrentDevice.DeviceFriendlyName;
					deviceSettings.Port = frm.CurrentPort;

					string parameterString = String.Empty;
					foreach (Parameter item in frm.CurrentParameters)
					{
						if (!String.IsNullOrEmpty(parameterString))
							parameterString += "\u0003";
						parameterString += String.Format(String.Format("{0}{1}{2}", item.Key, '\u001F', item), new object[0]);
					}
					deviceSettings.Settings = parameterString;

					// Заполняем поле
					this.fiscalPrinterTextBox.Text = deviceSettings.DeviceFullName;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components owns the two binding sources and the error provider, so disposing it
			// releases them.
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.readOnlyBindingSource = new BindingSource(this.components);
			this.restaurantServiceAddressTextBox = new TextBox();
			this.bindingSource = new BindingSource(this.components);
			this.restaurantServiceAddressLabel = new Label();
			this.restaurantServicePortTextBox = new TextBox();
			this.restaurantServicePortLabel = new Label();
			this.restaurantRequestTimeoutTextBox = new TextBox();
			this.restaurantRequestTimeoutLabel = new Label();
			this.cashDeskIdTextBox = new TextBox();
			this.cashDeskIdLabel = new Label();
			this.errorProvider = new ErrorProvider(this.components);
			this.allowSessionCloseCheckBox = new CheckBox();
			this.outOfUseLimitTextBox = new TextBox();
			this.sessionLimitLabelTextBox = new TextBox();
			this.sessionLimitLabel = new Label();
			this.outOfUseLimitLabel = new Label();
			this.sAreaIdLabel = new Label();
			this.sAreaIdTextBox = new TextBox();
			this.fiscalPrinterLabel = new Label();
			this.fiscalPrinterTextBox = new TextBox();
			this.buttonPrinterSetting = new Button();
			this.cashProfileIdTextBox = new TextBox();
			this.cashProfileIdLabel = new Label();
			((ISupportInitialize)this.readOnlyBindingSource).BeginInit();
			((ISupportInitialize)this.bindingSource).BeginInit();
			((ISupportInitialize)this.errorProvider).BeginInit();
			this.SuspendLayout();
			// 
			// restaurantServiceAddressTextBox
			// 
			this.restaurantServiceAddressTextBox.DataBindings.Add(new Binding("Text", this.bindingSource, "RestaurantServiceAddress", true));
			this.restaurantServiceAddressTextBox.DataBindings.Add(new Binding("ReadOnly", this.readOnlyBindingSource, "ReadOnly", true));
			this.restaurantServiceAddressTextBox.Location = new Point(198, 16);
			this.restaurantServiceAddressTextBox.Name = "restaurantServiceAddressTextBox";
			this.restaurantServiceAddressTextBox.Size = new Size(125, 20);
			this.restaurantServiceAddressTextBox.TabIndex = 6;
			this.restaurantServiceAddressTextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.textBox_PreviewKeyDown);
			// 
			// restaurantServiceAddressLabel
			// 
			this.restaurantServiceAddressLabel.Location = new Point(15, 19);
			this.restaurantServiceAddressLabel.Name = "restaurantServiceAddressLabel";
			this.restaurantServiceAddressLabel.Size = new Size(177, 13);
			this.restaurantServiceAddressLabel.TabIndex = 5;
			this.restaurantServiceAddressLabel.Text = "Адрес сервера ресторана:";
			this.restaurantServiceAddressLabel.TextAlign = ContentAlignment.MiddleRight;
			// 
			// restaurantServicePortTextBox
			// 
			this.restaurantServicePortTextBox.DataBindings.Add(new Binding("ReadOnly", this.readOnlyBindingSource, "ReadOnly", true));
			this.restaurantServicePortTextBox.DataBindings.Add(new Binding("Text", this.bindingSource, "RestaurantServicePort", true));
			this.restaurantServicePortTextBox.Location = new Point(198, 42);
			this.restaurantServicePortTextBox.Name = "restaurantServicePortTextBox";
			this.restaurantServicePortTextBox.Size = new Size(125, 20);
			this.restaurantServicePortTextBox.TabIndex = 8;
			this.restaurantServicePortTextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.textBox_PreviewKeyDown);
			// 
			// restaurantServicePortLabel
			// 
			this.restaurantServicePortLabel.Location = new Point(12, 45);
			this.restaurantServicePortLabel.Name = "restaurantServicePortLabel";
			this.restaurantServicePortLabel.Size = new Size(180, 13);
			this.restaurantServicePortLabel.TabIndex = 7;
			this.restaurantServicePortLabel.Text = "Порт сервера ресторана:";
			this.restaurantServicePortLabel.TextAlign = ContentAlignment.MiddleRight;
			// 
			// restaurantRequestTimeoutTextBox
			// 
			this.restaurantRequestTimeoutTextBox.DataBindings.Add(new Binding("ReadOnly", this.readOnlyBindingSource, "ReadOnly", true));
			this.restaurantRequestTimeoutTextBox.DataBindings.Add(new Binding("Text", this.bindingSource, "RestaurantRequestTimeout", true));
			this.restaurantRequestTimeoutTextBox.Location = new Point(198, 69);
			this.restaurantRequestTimeoutTextBox.Name = "restaurantRequestTimeoutTextBox";
			this.restaurantRequestTimeoutTextBox.Size = new Size(125, 20);
			this.restaurantRequestTimeoutTextBox.TabIndex = 10;
			this.restaurantRequestTimeoutTextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.textBox_PreviewKeyDown);
			// 
			// restaurantRequestTimeoutLabel
			// 
			this.restaurantRequestTimeoutLabel.Location = new Point(12, 71);
			this.restaurantRequestTimeoutLabel.Name = "restaurantRequestTimeoutLabel";
			this.restaurantRequestTimeoutLabel.Size = new Size(180, 13);
			this.restaurantRequestTimeoutLabel.TabIndex = 9;
			this.restaurantRequestTimeoutLabel.Text = "Таймаут запроса, мс.:";
			this.restaurantRequestTimeoutLabel.TextAlign = ContentAlignment.MiddleRight;
			// 
			// cashDeskIdTextBox
			// 
			this.cashDeskIdTextBox.DataBindings.Add(new Binding("ReadOnly", this.readOnlyBindingSource, "ReadOnly", true));
			this.cashDeskIdTextBox.DataBindings.Add(new Binding("Text", this.bindingSource, "CashDeskId", true));
			this.cashDeskIdTextBox.Location = new Point(198, 94);
			this.cashDeskIdTextBox.Name = "cashDeskIdTextBox";
			this.cashDeskIdTextBox.Size = new Size(125, 20);
			this.cashDeskIdTextBox.TabIndex = 12;
			this.cashDeskIdTextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.textBox_PreviewKeyDown);
			// 
			// cashDeskIdLabel
			// 
			this.cashDeskIdLabel.Location = new Point(12, 97);
			this.cashDeskIdLabel.Name = "cashDeskIdLabel";
			this.cashDeskIdLabel.Size = new Size(180, 13);
			this.cashDeskIdLabel.TabIndex = 11;
			this.cashDeskIdLabel.Text = "Префикс идентификатора кассы:";
			this.cashDeskIdLabel.TextAlign = ContentAlignment.MiddleRight;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			this.errorProvider.DataSource = this.bindingSource;
			// 
			// allowSessionCloseCheckBox
			// 
			this.allowSessionCloseCheckBox.DataBindings.Add(new Binding("Checked", this.readOnlyBindingSource, "AllowSessionClosing", true, DataSourceUpdateMode.OnPropertyChanged));
			this.allowSessionCloseCheckBox.DataBindings.Add(new Binding("Enabled", this.readOnlyBindingSource, "IsEnabled", true));
			this.allowSessionCloseCheckBox.Location = new Point(9, 229);
			this.allowSessionCloseCheckBox.Name = "allowSessionCloseCheckBox";
			this.allowSessionCloseCheckBox.Size = new Size(295, 43);
			this.allowSessionCloseCheckBox.TabIndex = 13;
			this.allowSessionCloseCheckBox.Text = "Разрешать закрывать сессию при недостаточном кол-ве лицензий";
			this.allowSessionCloseCheckBox.UseVisualStyleBackColor = true;
			// 
			// outOfUseLimitTextBox
			// 
			this.outOfUseLimitTextBox.DataBindings.Add(new Binding("Enabled", this.readOnlyBindingSource, "SessionLimitTextBoxAccessible", true));
			this.outOfUseLimitTextBox.DataBindings.Add(new Binding("Text", this.readOnlyBindingSource, "OutOfUseLimitBeforeSessionClosingSeconds", true));
			this.outOfUseLimitTextBox.Location = new Point(211, 267);
			this.outOfUseLimitTextBox.Name = "outOfUseLimitTextBox";
			this.outOfUseLimitTextBox.Size = new Size(112, 20);
			this.outOfUseLimitTextBox.TabIndex = 14;
			this.outOfUseLimitTextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.textBox_PreviewKeyDown);
			// 
			// sessionLimitLabelTextBox
			// 
			this.sessionLimitLabelTextBox.DataBindings.Add(new Binding("ReadOnly", this.readOnlyBindingSource, "ReadOnly", true));
			this.sessionLimitLabelTextBox.DataBindings.Add(new Binding("Text", this.bindingSource, "SessionsCount", true));
			this.sessionLimitLabelTextBox.Location = new Point(198, 120);
			this.sessionLimitLabelTextBox.Name = "sessionLimitLabelTextBox";
			this.sessionLimitLabelTextBox.Size = new Size(125, 20);
			this.sessionLimitLabelTextBox.TabIndex = 15;
			this.sessionLimitLabelTextBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.textBox_PreviewKeyDown);
			// 
			// sessionLimitLabel
			// 
			this.sessionLimitLabel.AutoSize = true;
			this.sessionLimitLabel.Location = new Point(25, 123);
			this.sessionLimitLabel.Name = "sessionLimitLabel";
			this.sessionLimitLabel.Size = new Size(167, 13);
			this.sessionLimitLabel.TabIndex = 16;
			this.sessionLimitLabel.Text = "Макс. кол-во открытых сессий:";
			// 
			// outOfUseLimitLabel
			// 
			this.outOfUseLimitLabel.AutoSize = true;
			this.outOfUseLimitLabel.Location = new Point(28, 270);
			this.outOfUseLimitLabel.Name = "outOfUseLimitLabel";
			this.outOfUseLimitLabel.Size = new Size(181, 13);
			this.outOfUseLimitLabel.TabIndex = 17;
			this.outOfUseLimitLabel.Text = "Период до закрытия сессии, сек.:";
			// 
			// sAreaIdLabel
			// 
			this.sAreaIdLabel.AutoSize = true;
			this.sAreaIdLabel.Location = new Point(80, 149);
			this.sAreaIdLabel.Name = "sAreaIdLabel";
			this.sAreaIdLabel.Size = new Size(112, 13);
			this.sAreaIdLabel.TabIndex = 18;
			this.sAreaIdLabel.Text = "Торговая площадка:";
			// 
			// sAreaIdTextBox
			// 
			this.sAreaIdTextBox.DataBindings.Add(new Binding("ReadOnly", this.readOnlyBindingSource, "ReadOnly", true));
			this.sAreaIdTextBox.DataBindings.Add(new Binding("Text", this.bindingSource, "SAreaId", true));
			this.sAreaIdTextBox.Location = new Point(198, 146);
			this.sAreaIdTextBox.Name = "sAreaIdTextBox";
			this.sAreaIdTextBox.Size = new Size(125, 20);
			this.sAreaIdTextBox.TabIndex = 19;
			// 
			// fiscalPrinterLabel
			// 
			this.fiscalPrinterLabel.AutoSize = true;
			this.fiscalPrinterLabel.Location = new Point(71, 202);
			this.fiscalPrinterLabel.Name = "fiscalPrinterLabel";
			this.fiscalPrinterLabel.Size = new Size(121, 13);
			this.fiscalPrinterLabel.TabIndex = 20;
			this.fiscalPrinterLabel.Text = "Фискальный принтер:";
			this.fiscalPrinterLabel.TextAlign = ContentAlignment.TopRight;
			// 
			// fiscalPrinterTextBox
			// 
			this.fiscalPrinterTextBox.Enabled = false;
			this.fiscalPrinterTextBox.Location = new Point(198, 198);
			this.fiscalPrinterTextBox.Name = "fiscalPrinterTextBox";
			this.fiscalPrinterTextBox.Size = new Size(89, 20);
			this.fiscalPrinterTextBox.TabIndex = 21;
			this.fiscalPrinterTextBox.TabStop = false;
			// 
			// buttonPrinterSetting
			// 
			this.buttonPrinterSetting.Location = new Point(293, 198);
			this.buttonPrinterSetting.Name = "buttonPrinterSetting";
			this.buttonPrinterSetting.Size = new Size(31, 20);
			this.buttonPrinterSetting.TabIndex = 22;
			this.buttonPrinterSetting.Text = "...";
			this.buttonPrinterSetting.UseVisualStyleBackColor = true;
			this.buttonPrinterSetting.Click += new EventHandler(this.buttonPrinterSetting_Click);
			// 
			// cashProfileIdTextBox
			// 
			this.cashProfileIdTextBox.DataBindings.Add(new Binding("ReadOnly", this.readOnlyBindingSource, "ReadOnly", true));
			this.cashProfileIdTextBox.DataBindings.Add(new Binding("Text", this.bindingSource, "CashProfileId", true));
			this.cashProfileIdTextBox.Location = new Point(198, 172);
			this.cashProfileIdTextBox.Name = "cashProfileIdTextBox";
			this.cashProfileIdTextBox.Size = new Size(125, 20);
			this.cashProfileIdTextBox.TabIndex = 23;
			// 
			// cashProfileIdLabel
			// 
			this.cashProfileIdLabel.AutoSize = true;
			this.cashProfileIdLabel.Location = new Point(107, 175);
			this.cashProfileIdLabel.Name = "cashProfileIdLabel";
			this.cashProfileIdLabel.Size = new Size(85, 13);
			this.cashProfileIdLabel.TabIndex = 24;
			this.cashProfileIdLabel.Text = "Прфиль кассы:";
			// 
			// MobileStewardSettingsControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.cashProfileIdLabel);
			this.Controls.Add(this.cashProfileIdTextBox);
			this.Controls.Add(this.buttonPrinterSetting);
			this.Controls.Add(this.fiscalPrinterTextBox);
			this.Controls.Add(this.fiscalPrinterLabel);
			this.Controls.Add(this.sAreaIdTextBox);
			this.Controls.Add(this.sAreaIdLabel);
			this.Controls.Add(this.outOfUseLimitLabel);
			this.Controls.Add(this.sessionLimitLabel);
			this.Controls.Add(this.sessionLimitLabelTextBox);
			this.Controls.Add(this.outOfUseLimitTextBox);
			this.Controls.Add(this.allowSessionCloseCheckBox);
			this.Controls.Add(this.cashDeskIdTextBox);
			this.Controls.Add(this.cashDeskIdLabel);
			this.Controls.Add(this.restaurantRequestTimeoutTextBox);
			this.Controls.Add(this.restaurantRequestTimeoutLabel);
			this.Controls.Add(this.restaurantServicePortTextBox);
			this.Controls.Add(this.restaurantServicePortLabel);
			this.Controls.Add(this.restaurantServiceAddressTextBox);
			this.Controls.Add(this.restaurantServiceAddressLabel);
			this.Name = "MobileStewardSettingsControl";
			this.Size = new Size(330, 321);
			((ISupportInitialize)this.readOnlyBindingSource).EndInit();
			((ISupportInitialize)this.bindingSource).EndInit();
			((ISupportInitialize)this.errorProvider).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
