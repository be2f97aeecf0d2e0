/*
 * Settings page for the database connection: server, database name, login, password and database
 * type. The text boxes are bound through bindingSource to the settings object passed in through
 * the Settings setter. Their Enabled state is bound through readOnlyBindingSource to this
 * control's EnableControls. The type combo box is set by hand in that setter and written back to
 * the settings by its SelectedIndexChanged handler, with a flag that keeps the setter's own change
 * from being written back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using MP2003Globals = QuaneRen.MP2003.Globals;

using ClientFormsPluginSettings = QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.SettingsSupport.ClientFormsPluginSettings;
using IBasisSettingsControl = QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI.IBasisSettingsControl;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.GUI
{
	public class DbSettingsControl : UserControl, IBasisSettingsControl
	{
		public DbSettingsControl()
		{
			InitializeComponent();
		}

		#region Реализация свойств интерфейса IBasisSettingsControl

		string IBasisSettingsControl.ShortName
		{
			get { return CultureStrings.DbSettingsControlName; }
		}

		string IBasisSettingsControl.Name
		{
			get { return CultureStrings.DbSettingsControlName; }
		}

		string IBasisSettingsControl.Description
		{
			get { return CultureStrings.DbSettingsControlName; }
		}

		int IBasisSettingsControl.ImageIndex
		{
			get { return 3; }
		}

		#endregion

		/// <summary>
		/// Inverse of IsReadOnly; the designer binds the Enabled property of all four text boxes to
		/// this value.
		/// </summary>
		public bool EnableControls
		{
			get { return !isReadOnly; }
		}

		private bool isReadOnly = false;

		bool IBasisSettingsControl.IsReadOnly
		{
			get { return isReadOnly; }
			set { isReadOnly = value; }
		}

		private ClientFormsPluginSettings settings;

		WebPartCore.SettingsSupport.BasicSettings IBasisSettingsControl.Settings
		{
			set
			{
				// The cast throws InvalidCastException for any settings object that is not
				// ClientFormsPluginSettings.
				settings = (ClientFormsPluginSettings)value;

				bindingSource.DataSource = settings;
				readOnlyBindingSource.DataSource = this;

				// Turned off while the index is set below so the change handler does not write
				// back; otherwise a DbType other than the three listed, shown as index 2, would be
				// overwritten with Oracle just by opening the page.
				this.needToHandleDbTypeChanging = false;
				if (settings.DbType == MP2003Globals.DBType.SqlServer2000)
					dbTypeComboBox.SelectedIndex = 0;
				else if (settings.DbType == MP2003Globals.DBType.Firebird20)
					dbTypeComboBox.SelectedIndex = 1;
				else
					dbTypeComboBox.SelectedIndex = 2;
				this.needToHandleDbTypeChanging = true;
			}
		}

		private bool needToHandleDbTypeChanging = true;
		/// <summary>
		/// Maps index 0 to SqlServer2000, 1 to Firebird20 and any other index to Oracle, the
		/// reverse of the mapping in the Settings setter.
		/// </summary>
		private void dbTpyeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (needToHandleDbTypeChanging)
			{
				if (dbTypeComboBox.SelectedIndex == 0)
					settings.DbType = MP2003Globals.DBType.SqlServer2000;
				else if (dbTypeComboBox.SelectedIndex == 1)
					settings.DbType = MP2003Globals.DBType.Firebird20;
				else
					settings.DbType = MP2003Globals.DBType.Oracle;
			}
		}

		UserControl IBasisSettingsControl.Control
		{
			get { return this; }
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.readOnlyBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.loginTextBox = new System.Windows.Forms.TextBox();
			this.loginLabel = new System.Windows.Forms.Label();
			this.dataBaseNameLabel = new System.Windows.Forms.Label();
			this.dataBaseNameTextBox = new System.Windows.Forms.TextBox();
			this.iBasisSettingsControlBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.passwordLabel = new System.Windows.Forms.Label();
			this.serverNameTextBox = new System.Windows.Forms.TextBox();
			this.serverNameLabel = new System.Windows.Forms.Label();
			this.dbTypeLabel = new System.Windows.Forms.Label();
			this.dbTypeComboBox = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.readOnlyBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.iBasisSettingsControlBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "Password", true));
			this.passwordTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.readOnlyBindingSource, "EnableControls", true));
			this.passwordTextBox.Location = new System.Drawing.Point(101, 145);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.PasswordChar = '*';
			this.passwordTextBox.Size = new System.Drawing.Size(162, 20);
			this.passwordTextBox.TabIndex = 16;
			// 
			// loginTextBox
			// 
			this.loginTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "Login", true));
			this.loginTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.readOnlyBindingSource, "EnableControls", true));
			this.loginTextBox.Location = new System.Drawing.Point(101, 112);
			this.loginTextBox.Name = "loginTextBox";
			this.loginTextBox.Size = new System.Drawing.Size(162, 20);
			this.loginTextBox.TabIndex = 14;
			// 
			// loginLabel
			// 
			this.loginLabel.Location = new System.Drawing.Point(3, 115);
			this.loginLabel.Name = "loginLabel";
			this.loginLabel.Size = new System.Drawing.Size(92, 13);
			this.loginLabel.TabIndex = 13;
			this.loginLabel.Text = "&Логин:";
			this.loginLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dataBaseNameLabel
			// 
			this.dataBaseNameLabel.Location = new System.Drawing.Point(3, 82);
			this.dataBaseNameLabel.Name = "dataBaseNameLabel";
			this.dataBaseNameLabel.Size = new System.Drawing.Size(92, 13);
			this.dataBaseNameLabel.TabIndex = 11;
			this.dataBaseNameLabel.Text = "Название &БД:";
			this.dataBaseNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dataBaseNameTextBox
			// 
			this.dataBaseNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "DataBaseName", true));
			this.dataBaseNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.readOnlyBindingSource, "EnableControls", true));
			this.dataBaseNameTextBox.Location = new System.Drawing.Point(101, 79);
			this.dataBaseNameTextBox.Name = "dataBaseNameTextBox";
			this.dataBaseNameTextBox.Size = new System.Drawing.Size(162, 20);
			this.dataBaseNameTextBox.TabIndex = 12;
			// 
			// iBasisSettingsControlBindingSource
			// 
			this.iBasisSettingsControlBindingSource.DataSource = typeof(QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI.IBasisSettingsControl);
			// 
			// passwordLabel
			// 
			this.passwordLabel.Location = new System.Drawing.Point(3, 148);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new System.Drawing.Size(92, 13);
			this.passwordLabel.TabIndex = 15;
			this.passwordLabel.Text = "&Пароль:";
			this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// serverNameTextBox
			// 
			this.serverNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "ServerName", true));
			this.serverNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.readOnlyBindingSource, "EnableControls", true));
			this.serverNameTextBox.Location = new System.Drawing.Point(101, 12);
			this.serverNameTextBox.Name = "serverNameTextBox";
			this.serverNameTextBox.Size = new System.Drawing.Size(162, 20);
			this.serverNameTextBox.TabIndex = 10;
			// 
			// serverNameLabel
			// 
			this.serverNameLabel.Location = new System.Drawing.Point(3, 10);
			this.serverNameLabel.Name = "serverNameLabel";
			this.serverNameLabel.Size = new System.Drawing.Size(92, 23);
			this.serverNameLabel.TabIndex = 9;
			this.serverNameLabel.Text = "&Сервер:";
			this.serverNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dbTypeLabel
			// 
			this.dbTypeLabel.Location = new System.Drawing.Point(3, 48);
			this.dbTypeLabel.Name = "dbTypeLabel";
			this.dbTypeLabel.Size = new System.Drawing.Size(92, 13);
			this.dbTypeLabel.TabIndex = 17;
			this.dbTypeLabel.Text = "Ти&п БД:";
			this.dbTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dbTypeComboBox
			// 
			this.dbTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.dbTypeComboBox.FormattingEnabled = true;
			this.dbTypeComboBox.Items.AddRange(new object[] {
            "MS SQL Server 2000/MSDE 2000",
            "Firebird 2.0",
            "Oracle"});
			this.dbTypeComboBox.Location = new System.Drawing.Point(101, 45);
			this.dbTypeComboBox.Name = "dbTypeComboBox";
			this.dbTypeComboBox.Size = new System.Drawing.Size(162, 21);
			this.dbTypeComboBox.TabIndex = 18;
			this.dbTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.dbTpyeComboBox_SelectedIndexChanged);
			// 
			// DbSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dbTypeComboBox);
			this.Controls.Add(this.dbTypeLabel);
			this.Controls.Add(this.passwordTextBox);
			this.Controls.Add(this.loginTextBox);
			this.Controls.Add(this.loginLabel);
			this.Controls.Add(this.dataBaseNameLabel);
			this.Controls.Add(this.dataBaseNameTextBox);
			this.Controls.Add(this.passwordLabel);
			this.Controls.Add(this.serverNameTextBox);
			this.Controls.Add(this.serverNameLabel);
			this.Name = "DbSettingsControl";
			this.Size = new System.Drawing.Size(300, 197);
			((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.readOnlyBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.iBasisSettingsControlBindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.BindingSource bindingSource;
		private System.Windows.Forms.BindingSource readOnlyBindingSource;
		private System.Windows.Forms.TextBox loginTextBox;
		private System.Windows.Forms.Label loginLabel;
		private System.Windows.Forms.Label dataBaseNameLabel;
		private System.Windows.Forms.TextBox dataBaseNameTextBox;
		private System.Windows.Forms.BindingSource iBasisSettingsControlBindingSource;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.TextBox serverNameTextBox;
		private System.Windows.Forms.Label serverNameLabel;
		private System.Windows.Forms.Label dbTypeLabel;
		private System.Windows.Forms.ComboBox dbTypeComboBox;
	}
}
