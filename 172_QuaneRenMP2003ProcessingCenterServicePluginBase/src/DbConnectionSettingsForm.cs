/*
 * Shows a modal dialog for picking MSSQL, Firebird or Oracle along with the server, database name,
 * login and password, and writes that choice into a DBParam. SetDbParam creates or reuses one
 * static form. SetInitialState fills per-type fields and selects the combo index, and
 * ReflectDbType shows the matching panels and loads the shared boxes from that type's fields.
 * SetCurrentState copies the boxes back whenever a box is validated or the type changes, so each
 * type keeps its own entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase
{
	public class DbConnectionSettingsForm : Form
	{
		/// <summary>
		/// One form is kept for all calls, so SetInitialState must reset every per-type field
		/// before each showing.
		/// </summary>
		private static DbConnectionSettingsForm instance;
		/// <summary>
		/// The parameters being edited. ReflectDbType and SetCurrentState write the chosen type and
		/// the box values into it.
		/// </summary>
		private DBParam dbParam;
		/// <summary>
		/// Per-type copies of the entries. The text boxes are shared between types, so these fields
		/// hold each type's values while another type is shown.
		/// </summary>
		private string sqlDbName = String.Empty, firebirdDbName = String.Empty, oracleDbName = String.Empty;
		private string sqlServel = String.Empty, firebirdServer = String.Empty;
		private string sqlLogin = String.Empty, firebirdLogin = String.Empty, oracleLogin = String.Empty;
		private string sqlPassword = String.Empty, firebirdPassword = String.Empty, oraclePassword = String.Empty;

		private DbConnectionSettingsForm(DBParam dbParam, DBParam defaultSettings)
		{
			InitializeComponent();

			//при инициализации убираем панель файла БД Firebird (т.к для msde не нужна)
			Size = new System.Drawing.Size(Size.Width, Size.Height - firebirdServerNamePanel.Size.Height);

			// With the designer's 26-pixel Firebird panel, the line above makes the form 26 pixels
			// shorter. SetInitialState must come after InitializeComponent because it sets
			// SelectedIndex and box texts on the controls just created.
			SetInitialState(dbParam, defaultSettings);
		}

		//устанавливает в пометры БД dbParam параметры, введенные с формы подключения
		public static bool SetDbParam(ref DBParam dbParam, DBParam defaultSettings, IShellInterface shellInterface)
		{
			// The first call builds the form, and its constructor already runs SetInitialState.
			// Later calls reuse the form and only reset its state from the new arguments.
			if (instance == null)
			{
				instance = new DbConnectionSettingsForm(dbParam, defaultSettings); 
			}
			else
			{
				instance.SetInitialState(dbParam, defaultSettings);
			}

			// Blocks until the dialog closes. OK comes from okButton, whose DialogResult is OK and
			// which is also the AcceptButton, so Enter confirms as well.
			DialogResult result = shellInterface.ShowDialog(instance);

			// Only the five connection fields are copied back, and only on OK.
			if (result == DialogResult.OK)
			{
				dbParam.DBName = instance.DbParam.DBName;
				dbParam.DBType = instance.DbParam.DBType;
				dbParam.Login = instance.DbParam.Login;
				dbParam.Password = instance.DbParam.Password;
				dbParam.ServerLocation = instance.DbParam.ServerLocation;

				return true;
			}

			return false;
		}

		#region Props
		private DBParam DbParam
		{
			get
			{
				return dbParam;
			}
		}
		#endregion

		//устанавливает состояние формы в зависимости от параметров(передаваемого параметра db и дефаулнтсеттингс)
		private void SetInitialState(DBParam dbParam, DBParam defaultSettings)
		{
			// Stored first so that the SelectedIndexChanged handler, raised by the index
			// assignments below, writes into this object.
			this.dbParam = dbParam;

			//инициализируем стартові умови для MSSql
			sqlDbName = defaultSettings.DBName;
			sqlServel = defaultSettings.ServerLocation;
			sqlLogin = defaultSettings.Login;
			sqlPassword = defaultSettings.Password;

			//для Firbird сервера
			firebirdDbName = defaultSettings.DBName;
			firebirdServer = defaultSettings.ServerLocation;
			firebirdLogin = defaultSettings.Login;
			firebirdPassword = defaultSettings.Password;

			//для Oracle сервера
			oracleDbName = defaultSettings.DBName;
			oracleLogin = defaultSettings.Login;
			oraclePassword = defaultSettings.Password;

			// Per-type fields are filled before SelectedIndex changes, because a changed index
			// runs ReflectDbType, which loads the boxes from those fields. For example, a FIREBIRD
			// dbParam puts its values into the firebird fields, leaves the SQL and Oracle fields
			// at the defaults and selects index 1.
			switch (dbParam.DBType)
			{
				case DBType.MSSQL:
					sqlDbName = dbParam.DBName;
					sqlServel = dbParam.ServerLocation;
					sqlLogin = dbParam.Login;
					sqlPassword = dbParam.Password;
					// This index must match the combo item order (0 MSSQL, 1 Firebird, 2 Oracle)
					// and the cases in ReflectDbType.
					serverTypeComboBox.SelectedIndex = 0;
					break;

				case DBType.FIREBIRD:
					firebirdDbName = dbParam.DBName;
					firebirdServer = dbParam.ServerLocation;
					firebirdLogin = dbParam.Login;
					firebirdPassword = dbParam.Password;
					serverTypeComboBox.SelectedIndex = 1;
					break;

				case DBType.ORACLE:
					oracleDbName = dbParam.DBName;
					oracleLogin = dbParam.Login;
					oraclePassword = dbParam.Password;
					serverTypeComboBox.SelectedIndex = 2;
					break;

				default:
					// An unknown type is turned into MSSQL and the state is rebuilt; the recursion
					// ends at once because the MSSQL case falls through to Reflect.
					dbParam.DBType = DBType.MSSQL;
					SetInitialState(dbParam, defaultSettings);
					return;
			}

			// Assigning the same SelectedIndex again raises no SelectedIndexChanged, for example
			// when the single instance is reused with the same type, so the panels and boxes are
			// refreshed by an explicit call.
			Reflect();
			Reflect();
		}

		//берет параметры логина и пароля и присваивает полям на форме для введения логина
		private void Reflect()
		{
			ReflectDbType(this, EventArgs.Empty);
			loginTextBox.Text = dbParam.Login;
			passwordTextBox.Text = dbParam.Password;
		}

		//сохраняет введенные на форме значения в параметрах БД
		private void SetCurrentState(object sender, EventArgs e)
		{
			// Login and password are read before the switch because every type uses the same two
			// boxes. The switch then saves them under that type so they come back when the type is
			// picked again.
			dbParam.Login = loginTextBox.Text;
			dbParam.Password = passwordTextBox.Text;

			// ReflectDbType sets the type before calling here, so the boxes are saved under the
			// type currently shown.
			switch (dbParam.DBType)
			{
				case DBType.MSSQL:
					sqlServel = serverTextBox.Text;
					sqlDbName = dbNameTextBox.Text;
					dbParam.ServerLocation = sqlServel;
					dbParam.DBName = sqlDbName;
					sqlLogin = dbParam.Login;
					sqlPassword = dbParam.Password;
					break;

				case DBType.FIREBIRD:
					firebirdServer = serverTextBox.Text;
					firebirdDbName = firebirdDbNameTextBox.Text;
					dbParam.ServerLocation = firebirdServer;
					dbParam.DBName = firebirdDbName;
					firebirdLogin = dbParam.Login;
					firebirdPassword = dbParam.Password;
					break;

				// Oracle has no server box, so ServerLocation is left as it was.
				case DBType.ORACLE:
					oracleDbName = dbNameTextBox.Text;
					dbParam.DBName = oracleDbName;
					oracleLogin = dbParam.Login;
					oraclePassword = dbParam.Password;
					break;

				default:
					throw new NotSupportedException(CultureStrings.SuchDbTypeNotSupported);
			}
		}

		//позволяет контролировать состояние слоя формы при смене типа БД
		private void ReflectDbType(object sender, EventArgs e)
		{
			switch (serverTypeComboBox.SelectedIndex)
			{
				//MSSQL
				case 0:
					// MSSQL shows the server box and the shared name box. Firebird swaps the name
					// box for the file path box and its browse button. Oracle shows only the name
					// box.
					serverLocationPanel.Visible = true;
					serverNamePanel.Visible = true;
					firebirdServerNamePanel.Visible = false;

					// The server and name boxes are shared between types, so each case reloads
					// them from that type's stored fields to keep one type's values out of
					// another.
					serverTextBox.Text = sqlServel;
					dbNameTextBox.Text = sqlDbName;
					loginTextBox.Text = sqlLogin;
					passwordTextBox.Text = sqlPassword;
					dbParam.DBType = DBType.MSSQL;
					break;

				//Firebird
				case 1:
					serverLocationPanel.Visible = true;
					serverNamePanel.Visible = false;
					firebirdServerNamePanel.Visible = true;

					serverTextBox.Text = firebirdServer;
					firebirdDbNameTextBox.Text = firebirdDbName;
					loginTextBox.Text = firebirdLogin;
					passwordTextBox.Text = firebirdPassword;
					dbParam.DBType = DBType.FIREBIRD;
					break;

				//Oracle
				case 2:
					// serverTextBox keeps the previous type's text here, but its panel is hidden
					// and the Oracle branch of SetCurrentState ignores it.
					serverLocationPanel.Visible = false;
					serverNamePanel.Visible = true;
					firebirdServerNamePanel.Visible = false;

					dbNameTextBox.Text = oracleDbName;
					loginTextBox.Text = oracleLogin;
					passwordTextBox.Text = oraclePassword;
					dbParam.DBType = DBType.ORACLE;
					break;

				// Index -1 (nothing selected) also lands here.
				default:
					throw new NotSupportedException(CultureStrings.SuchDbTypeNotSupported);
			}

			// The values just loaded for the new type are pushed into dbParam at once, without
			// waiting for a Validated event.
			SetCurrentState(sender, e);
		}

		//выбор базы данных из диалогового окна
		private void dbFileButton_Click(object sender, EventArgs e)
		{
			fileBrowser.RestoreDirectory = true;
			// Cancelling the file dialog returns before anything changes, so the path box and the
			// parameters keep their old values.
			if (fileBrowser.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			// Only the Firebird box is set. The button sits on the Firebird panel, so this runs
			// while that type is shown.
			firebirdDbNameTextBox.Text = fileBrowser.FileName;
			// Setting Text in code raises no Validated event.
			SetCurrentState(sender, e); //устанавливаем состояние только после выбора нового пути к БД - т.к иначе установка состояния не изменится
		}

		#region Dispose
		/// <summary>
		/// Disposes the designer's components before the base form cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code

		private IContainer components;
		private GroupBox mainGroupBox;
		private Button cancelButton;
		private Button okButton;
		private Panel serverLocationPanel;
		private Panel serverTypePanel;
		private Panel loginPanel;
		/// <summary>
		/// Its height is subtracted from the form height in the constructor.
		/// </summary>
		private Panel firebirdServerNamePanel;
		private Panel serverNamePanel;
		/// <summary>
		/// Changing the selection runs ReflectDbType through SelectedIndexChanged.
		/// </summary>
		private ComboBox serverTypeComboBox;
		private Label dbTypeLabel;
		private Label serverLabel;
		/// <summary>
		/// Shared by MSSQL and Firebird for the server location.
		/// </summary>
		private TextBox serverTextBox;
		/// <summary>
		/// The Firebird database path, filled by typing or by the browse button.
		/// </summary>
		private TextBox firebirdDbNameTextBox;
		private Label firebirdNameLabel;
		/// <summary>
		/// Shared by MSSQL and Oracle for the database name.
		/// </summary>
		private TextBox dbNameTextBox;
		private Label dbNameLabel;
		private Label passwordLabel;
		private TextBox passwordTextBox;
		private TextBox loginTextBox;
		private Label loginLabel;
		private Button dbFileButton;
		private OpenFileDialog fileBrowser;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DbConnectionSettingsForm));
			this.mainGroupBox = new System.Windows.Forms.GroupBox();
			this.loginPanel = new System.Windows.Forms.Panel();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.loginTextBox = new System.Windows.Forms.TextBox();
			this.loginLabel = new System.Windows.Forms.Label();
			this.firebirdServerNamePanel = new System.Windows.Forms.Panel();
			this.dbFileButton = new System.Windows.Forms.Button();
			this.firebirdDbNameTextBox = new System.Windows.Forms.TextBox();
			this.firebirdNameLabel = new System.Windows.Forms.Label();
			this.serverNamePanel = new System.Windows.Forms.Panel();
			this.dbNameTextBox = new System.Windows.Forms.TextBox();
			this.dbNameLabel = new System.Windows.Forms.Label();
			this.serverLocationPanel = new System.Windows.Forms.Panel();
			this.serverTextBox = new System.Windows.Forms.TextBox();
			this.serverLabel = new System.Windows.Forms.Label();
			this.serverTypePanel = new System.Windows.Forms.Panel();
			this.serverTypeComboBox = new System.Windows.Forms.ComboBox();
			this.dbTypeLabel = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.fileBrowser = new System.Windows.Forms.OpenFileDialog();
			this.mainGroupBox.SuspendLayout();
			this.loginPanel.SuspendLayout();
			this.firebirdServerNamePanel.SuspendLayout();
			this.serverNamePanel.SuspendLayout();
			this.serverLocationPanel.SuspendLayout();
			this.serverTypePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainGroupBox
			// 
			this.mainGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mainGroupBox.Controls.Add(this.loginPanel);
			this.mainGroupBox.Controls.Add(this.firebirdServerNamePanel);
			this.mainGroupBox.Controls.Add(this.serverNamePanel);
			this.mainGroupBox.Controls.Add(this.serverLocationPanel);
			this.mainGroupBox.Controls.Add(this.serverTypePanel);
			this.mainGroupBox.Location = new System.Drawing.Point(12, 12);
			this.mainGroupBox.Name = "mainGroupBox";
			this.mainGroupBox.Size = new System.Drawing.Size(350, 180);
			this.mainGroupBox.TabIndex = 0;
			this.mainGroupBox.TabStop = false;
			this.mainGroupBox.Text = "Параметры подключения";
			// 
			// loginPanel
			// 
			this.loginPanel.Controls.Add(this.passwordLabel);
			this.loginPanel.Controls.Add(this.passwordTextBox);
			this.loginPanel.Controls.Add(this.loginTextBox);
			this.loginPanel.Controls.Add(this.loginLabel);
			this.loginPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.loginPanel.Location = new System.Drawing.Point(3, 120);
			this.loginPanel.Name = "loginPanel";
			this.loginPanel.Size = new System.Drawing.Size(344, 54);
			this.loginPanel.TabIndex = 4;
			// 
			// passwordLabel
			// 
			this.passwordLabel.Location = new System.Drawing.Point(3, 32);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new System.Drawing.Size(103, 13);
			this.passwordLabel.TabIndex = 10;
			this.passwordLabel.Text = "Пароль:";
			this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.passwordTextBox.Location = new System.Drawing.Point(112, 29);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.PasswordChar = '*';
			this.passwordTextBox.Size = new System.Drawing.Size(204, 20);
			this.passwordTextBox.TabIndex = 9;
			this.passwordTextBox.Validated += new System.EventHandler(this.SetCurrentState);
			// 
			// loginTextBox
			// 
			this.loginTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.loginTextBox.Location = new System.Drawing.Point(112, 3);
			this.loginTextBox.Name = "loginTextBox";
			this.loginTextBox.Size = new System.Drawing.Size(204, 20);
			this.loginTextBox.TabIndex = 8;
			this.loginTextBox.Validated += new System.EventHandler(this.SetCurrentState);
			// 
			// loginLabel
			// 
			this.loginLabel.Location = new System.Drawing.Point(3, 6);
			this.loginLabel.Name = "loginLabel";
			this.loginLabel.Size = new System.Drawing.Size(103, 13);
			this.loginLabel.TabIndex = 7;
			this.loginLabel.Text = "Логин:";
			this.loginLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// firebirdServerNamePanel
			// 
			this.firebirdServerNamePanel.Controls.Add(this.dbFileButton);
			this.firebirdServerNamePanel.Controls.Add(this.firebirdDbNameTextBox);
			this.firebirdServerNamePanel.Controls.Add(this.firebirdNameLabel);
			this.firebirdServerNamePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.firebirdServerNamePanel.Location = new System.Drawing.Point(3, 94);
			this.firebirdServerNamePanel.Name = "firebirdServerNamePanel";
			this.firebirdServerNamePanel.Size = new System.Drawing.Size(344, 26);
			this.firebirdServerNamePanel.TabIndex = 3;
			// 
			// dbFileButton
			// 
			this.dbFileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.dbFileButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.dbFileButton.Location = new System.Drawing.Point(317, 2);
			this.dbFileButton.Name = "dbFileButton";
			this.dbFileButton.Size = new System.Drawing.Size(24, 23);
			this.dbFileButton.TabIndex = 7;
			this.dbFileButton.Text = "...";
			this.dbFileButton.UseVisualStyleBackColor = true;
			this.dbFileButton.Click += new System.EventHandler(this.dbFileButton_Click);
			// 
			// firebirdDbNameTextBox
			// 
			this.firebirdDbNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.firebirdDbNameTextBox.Location = new System.Drawing.Point(112, 3);
			this.firebirdDbNameTextBox.Name = "firebirdDbNameTextBox";
			this.firebirdDbNameTextBox.Size = new System.Drawing.Size(204, 20);
			this.firebirdDbNameTextBox.TabIndex = 6;
			this.firebirdDbNameTextBox.Validated += new System.EventHandler(this.SetCurrentState);
			// 
			// firebirdNameLabel
			// 
			this.firebirdNameLabel.Location = new System.Drawing.Point(3, 4);
			this.firebirdNameLabel.Name = "firebirdNameLabel";
			this.firebirdNameLabel.Size = new System.Drawing.Size(103, 17);
			this.firebirdNameLabel.TabIndex = 5;
			this.firebirdNameLabel.Text = "Название БД:";
			this.firebirdNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// serverNamePanel
			// 
			this.serverNamePanel.Controls.Add(this.dbNameTextBox);
			this.serverNamePanel.Controls.Add(this.dbNameLabel);
			this.serverNamePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.serverNamePanel.Location = new System.Drawing.Point(3, 68);
			this.serverNamePanel.Name = "serverNamePanel";
			this.serverNamePanel.Size = new System.Drawing.Size(344, 26);
			this.serverNamePanel.TabIndex = 2;
			// 
			// dbNameTextBox
			// 
			this.dbNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dbNameTextBox.Location = new System.Drawing.Point(112, 3);
			this.dbNameTextBox.Name = "dbNameTextBox";
			this.dbNameTextBox.Size = new System.Drawing.Size(204, 20);
			this.dbNameTextBox.TabIndex = 6;
			this.dbNameTextBox.Validated += new System.EventHandler(this.SetCurrentState);
			// 
			// dbNameLabel
			// 
			this.dbNameLabel.Location = new System.Drawing.Point(3, 6);
			this.dbNameLabel.Name = "dbNameLabel";
			this.dbNameLabel.Size = new System.Drawing.Size(103, 13);
			this.dbNameLabel.TabIndex = 5;
			this.dbNameLabel.Text = "Название БД:";
			this.dbNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// serverLocationPanel
			// 
			this.serverLocationPanel.Controls.Add(this.serverTextBox);
			this.serverLocationPanel.Controls.Add(this.serverLabel);
			this.serverLocationPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.serverLocationPanel.Location = new System.Drawing.Point(3, 42);
			this.serverLocationPanel.Name = "serverLocationPanel";
			this.serverLocationPanel.Size = new System.Drawing.Size(344, 26);
			this.serverLocationPanel.TabIndex = 1;
			// 
			// serverTextBox
			// 
			this.serverTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.serverTextBox.Location = new System.Drawing.Point(112, 3);
			this.serverTextBox.Name = "serverTextBox";
			this.serverTextBox.Size = new System.Drawing.Size(204, 20);
			this.serverTextBox.TabIndex = 4;
			this.serverTextBox.Validated += new System.EventHandler(this.SetCurrentState);
			// 
			// serverLabel
			// 
			this.serverLabel.Location = new System.Drawing.Point(3, 6);
			this.serverLabel.Name = "serverLabel";
			this.serverLabel.Size = new System.Drawing.Size(103, 13);
			this.serverLabel.TabIndex = 3;
			this.serverLabel.Text = "Сервер БД:";
			this.serverLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// serverTypePanel
			// 
			this.serverTypePanel.Controls.Add(this.serverTypeComboBox);
			this.serverTypePanel.Controls.Add(this.dbTypeLabel);
			this.serverTypePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.serverTypePanel.Location = new System.Drawing.Point(3, 16);
			this.serverTypePanel.Name = "serverTypePanel";
			this.serverTypePanel.Size = new System.Drawing.Size(344, 26);
			this.serverTypePanel.TabIndex = 0;
			// 
			// serverTypeComboBox
			// 
			this.serverTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.serverTypeComboBox.FormattingEnabled = true;
			this.serverTypeComboBox.Items.AddRange(new object[] {
            "MS SQL Server 2000/MSDE",
            "Firebird 2.0",
            "Oracle"});
			this.serverTypeComboBox.Location = new System.Drawing.Point(113, 3);
			this.serverTypeComboBox.Name = "serverTypeComboBox";
			this.serverTypeComboBox.Size = new System.Drawing.Size(203, 21);
			this.serverTypeComboBox.TabIndex = 2;
			this.serverTypeComboBox.Text = "MS SQL SERVER 2000/MSDE";
			this.serverTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.ReflectDbType);
			// 
			// dbTypeLabel
			// 
			this.dbTypeLabel.Location = new System.Drawing.Point(3, 6);
			this.dbTypeLabel.Name = "dbTypeLabel";
			this.dbTypeLabel.Size = new System.Drawing.Size(103, 13);
			this.dbTypeLabel.TabIndex = 1;
			this.dbTypeLabel.Text = "Тип СУБД:";
			this.dbTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(287, 198);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Отмена";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(206, 198);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "ОК";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// fileBrowser
			// 
			this.fileBrowser.Filter = "Файл БД (*.gdb; *.fdb)|*.gdb;*.fdb|Всі файли (*.*)|*.*";
			this.fileBrowser.RestoreDirectory = true;
			this.fileBrowser.Title = "Вкажіть базу даних";
			// 
			// DbConnectionSettingsForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(374, 233);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.mainGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DbConnectionSettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Настройки подключения к БД";
			this.mainGroupBox.ResumeLayout(false);
			this.loginPanel.ResumeLayout(false);
			this.loginPanel.PerformLayout();
			this.firebirdServerNamePanel.ResumeLayout(false);
			this.firebirdServerNamePanel.PerformLayout();
			this.serverNamePanel.ResumeLayout(false);
			this.serverNamePanel.PerformLayout();
			this.serverLocationPanel.ResumeLayout(false);
			this.serverLocationPanel.PerformLayout();
			this.serverTypePanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
