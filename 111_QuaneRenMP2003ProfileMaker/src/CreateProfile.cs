/*
 * A modal dialog that collects database connection settings (engine, server, database name or
 * file, login, password) and an optional profile import source, and hands them back through its
 * properties. Callers fill the properties, call Execute, and read the values after an OK result.
 * Choosing an engine changes which controls are shown, and setting BaseType in code does the same.
 * Choosing an import kind enables the path controls and the replace-or-append choice. Pressing OK
 * sets DialogResult, and the Closing handler then runs OnOk, which cancels the close at the first
 * empty required field.
 */
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProfileMaker
{
	/// <summary>
	/// Numbering starts at 1, so tpNone is 1, tpMask 2 and tpCfgFile 3. These values differ from
	/// the combo indices 0 to 2, so SelectedImportType maps the index with a switch instead of a
	/// cast.
	/// </summary>
	internal enum ProfImportType
	{
		tpNone = 1,
		tpMask,
		tpCfgFile
	}
	internal class ProfileForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.TextBox ctlSrvLocation;
		private System.Windows.Forms.Button btnBasePath;
		private System.Windows.Forms.ComboBox ctlIntBaseType;
		private System.Windows.Forms.Label lblPump1;
		private System.Windows.Forms.TextBox ctlBaseName;
		private System.Windows.Forms.TextBox ctlLogin;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label ctlLabel1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox ctlPsw;
		private System.Windows.Forms.Label lblMask;
		private System.Windows.Forms.GroupBox groupBoxDB;
		private System.Windows.Forms.GroupBox groupBoxMask;
		private System.Windows.Forms.OpenFileDialog baseBrowser;
		private System.Windows.Forms.ComboBox ctlImportType;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.OpenFileDialog profBrowser;
		private System.Windows.Forms.Button btnImportPath;
		private System.Windows.Forms.TextBox ctlImportPath;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox ctlReplaceType;

		public ProfileForm()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProfileForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.baseBrowser = new System.Windows.Forms.OpenFileDialog();
            this.ctlSrvLocation = new System.Windows.Forms.TextBox();
            this.btnBasePath = new System.Windows.Forms.Button();
            this.ctlIntBaseType = new System.Windows.Forms.ComboBox();
            this.lblPump1 = new System.Windows.Forms.Label();
            this.ctlBaseName = new System.Windows.Forms.TextBox();
            this.ctlPsw = new System.Windows.Forms.TextBox();
            this.ctlLogin = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ctlLabel1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBoxDB = new System.Windows.Forms.GroupBox();
            this.groupBoxMask = new System.Windows.Forms.GroupBox();
            this.ctlReplaceType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.ctlImportType = new System.Windows.Forms.ComboBox();
            this.btnImportPath = new System.Windows.Forms.Button();
            this.ctlImportPath = new System.Windows.Forms.TextBox();
            this.lblMask = new System.Windows.Forms.Label();
            this.profBrowser = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxDB.SuspendLayout();
            this.groupBoxMask.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(184, 352);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 26);
            this.btnCancel.TabIndex = 47;
            this.btnCancel.Text = "Отмена";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(8, 352);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(104, 26);
            this.btnOk.TabIndex = 46;
            this.btnOk.Tag = "";
            this.btnOk.Text = "Применить";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // baseBrowser
            // 
            this.baseBrowser.Filter = "Файл БД (*.gdb; *.fdb)|*.gdb;*.fdb|Всі файли (*.*)|*.*";
            this.baseBrowser.Title = "Укажите базу данных";
            // 
            // ctlSrvLocation
            // 
            this.ctlSrvLocation.Location = new System.Drawing.Point(87, 58);
            this.ctlSrvLocation.Name = "ctlSrvLocation";
            this.ctlSrvLocation.Size = new System.Drawing.Size(184, 20);
            this.ctlSrvLocation.TabIndex = 54;
            this.ctlSrvLocation.Text = "(local)";
            // 
            // btnBasePath
            // 
            this.btnBasePath.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBasePath.Location = new System.Drawing.Point(238, 81);
            this.btnBasePath.Name = "btnBasePath";
            this.btnBasePath.Size = new System.Drawing.Size(34, 23);
            this.btnBasePath.TabIndex = 56;
            this.btnBasePath.Text = "...";
            this.btnBasePath.Click += new System.EventHandler(this.btnBasePath_Click);
            // 
            // ctlIntBaseType
            // 
            this.ctlIntBaseType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlIntBaseType.Items.AddRange(new object[] {
                                                                 "MS SQL Server 2000/MSDE",
                                                                 "Firebird 1.5",
                                                                 "Oracle"});
            this.ctlIntBaseType.Location = new System.Drawing.Point(7, 31);
            this.ctlIntBaseType.Name = "ctlIntBaseType";
            this.ctlIntBaseType.Size = new System.Drawing.Size(263, 21);
            this.ctlIntBaseType.TabIndex = 53;
            this.ctlIntBaseType.SelectionChangeCommitted += new System.EventHandler(this.ctlIntBaseType_SelectionChangeCommitted);
            // 
            // lblPump1
            // 
            this.lblPump1.Location = new System.Drawing.Point(7, 14);
            this.lblPump1.Name = "lblPump1";
            this.lblPump1.Size = new System.Drawing.Size(145, 18);
            this.lblPump1.TabIndex = 63;
            this.lblPump1.Text = "Формат базы данных:";
            // 
            // ctlBaseName
            // 
            this.ctlBaseName.Location = new System.Drawing.Point(87, 82);
            this.ctlBaseName.Name = "ctlBaseName";
            this.ctlBaseName.Size = new System.Drawing.Size(150, 20);
            this.ctlBaseName.TabIndex = 55;
            this.ctlBaseName.Text = "DataServer";
            // 
            // ctlPsw
            // 
            this.ctlPsw.Location = new System.Drawing.Point(87, 146);
            this.ctlPsw.Name = "ctlPsw";
            this.ctlPsw.PasswordChar = '*';
            this.ctlPsw.Size = new System.Drawing.Size(184, 20);
            this.ctlPsw.TabIndex = 58;
            this.ctlPsw.Text = "";
            // 
            // ctlLogin
            // 
            this.ctlLogin.Location = new System.Drawing.Point(87, 122);
            this.ctlLogin.Name = "ctlLogin";
            this.ctlLogin.Size = new System.Drawing.Size(184, 20);
            this.ctlLogin.TabIndex = 57;
            this.ctlLogin.Text = "sa";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(7, 84);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 16);
            this.label5.TabIndex = 62;
            this.label5.Text = "Название БД:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlLabel1
            // 
            this.ctlLabel1.Location = new System.Drawing.Point(15, 61);
            this.ctlLabel1.Name = "ctlLabel1";
            this.ctlLabel1.Size = new System.Drawing.Size(72, 16);
            this.ctlLabel1.TabIndex = 61;
            this.ctlLabel1.Text = "Сервер БД:";
            this.ctlLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(39, 146);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 16);
            this.label2.TabIndex = 60;
            this.label2.Text = "Пароль:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(47, 124);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 16);
            this.label1.TabIndex = 59;
            this.label1.Text = "Логин:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBoxDB
            // 
            this.groupBoxDB.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                     this.ctlSrvLocation,
                                                                                     this.btnBasePath,
                                                                                     this.ctlIntBaseType,
                                                                                     this.lblPump1,
                                                                                     this.ctlBaseName,
                                                                                     this.ctlPsw,
                                                                                     this.ctlLogin,
                                                                                     this.label5,
                                                                                     this.ctlLabel1,
                                                                                     this.label2,
                                                                                     this.label1});
            this.groupBoxDB.Location = new System.Drawing.Point(8, 8);
            this.groupBoxDB.Name = "groupBoxDB";
            this.groupBoxDB.Size = new System.Drawing.Size(280, 176);
            this.groupBoxDB.TabIndex = 55;
            this.groupBoxDB.TabStop = false;
            // 
            // groupBoxMask
            // 
            this.groupBoxMask.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                       this.ctlReplaceType,
                                                                                       this.label4,
                                                                                       this.label3,
                                                                                       this.ctlImportType,
                                                                                       this.btnImportPath,
                                                                                       this.ctlImportPath,
                                                                                       this.lblMask});
            this.groupBoxMask.Location = new System.Drawing.Point(8, 192);
            this.groupBoxMask.Name = "groupBoxMask";
            this.groupBoxMask.Size = new System.Drawing.Size(280, 152);
            this.groupBoxMask.TabIndex = 60;
            this.groupBoxMask.TabStop = false;
            // 
            // ctlReplaceType
            // 
            this.ctlReplaceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlReplaceType.Enabled = false;
            this.ctlReplaceType.Items.AddRange(new object[] {
                                                                "Заместить текущий",
                                                                "Добавить к текущему"});
            this.ctlReplaceType.Location = new System.Drawing.Point(8, 120);
            this.ctlReplaceType.Name = "ctlReplaceType";
            this.ctlReplaceType.Size = new System.Drawing.Size(264, 21);
            this.ctlReplaceType.TabIndex = 65;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(7, 104);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 16);
            this.label4.TabIndex = 64;
            this.label4.Text = "Тип импорта:";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(224, 16);
            this.label3.TabIndex = 63;
            this.label3.Text = "Импортирвать профиль:";
            // 
            // ctlImportType
            // 
            this.ctlImportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlImportType.Items.AddRange(new object[] {
                                                               "Нет",
                                                               "Файл маски",
                                                               "Файл конфигурации"});
            this.ctlImportType.Location = new System.Drawing.Point(8, 32);
            this.ctlImportType.Name = "ctlImportType";
            this.ctlImportType.Size = new System.Drawing.Size(264, 21);
            this.ctlImportType.TabIndex = 59;
            this.ctlImportType.SelectionChangeCommitted += new System.EventHandler(this.ctlImportType_SelectionChangeCommitted);
            // 
            // btnImportPath
            // 
            this.btnImportPath.Enabled = false;
            this.btnImportPath.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnImportPath.Location = new System.Drawing.Point(240, 72);
            this.btnImportPath.Name = "btnImportPath";
            this.btnImportPath.Size = new System.Drawing.Size(34, 23);
            this.btnImportPath.TabIndex = 61;
            this.btnImportPath.Text = "...";
            this.btnImportPath.Click += new System.EventHandler(this.btnImportPath_Click);
            // 
            // ctlImportPath
            // 
            this.ctlImportPath.Enabled = false;
            this.ctlImportPath.Location = new System.Drawing.Point(8, 73);
            this.ctlImportPath.Name = "ctlImportPath";
            this.ctlImportPath.Size = new System.Drawing.Size(232, 20);
            this.ctlImportPath.TabIndex = 60;
            this.ctlImportPath.Text = "";
            // 
            // lblMask
            // 
            this.lblMask.Location = new System.Drawing.Point(8, 57);
            this.lblMask.Name = "lblMask";
            this.lblMask.Size = new System.Drawing.Size(80, 16);
            this.lblMask.TabIndex = 59;
            this.lblMask.Text = "Файл:";
            // 
            // profBrowser
            // 
            this.profBrowser.Filter = "Файл маски (*.msk)|*.msk";
            this.profBrowser.Title = "Укажите маску";
            // 
            // ProfileForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(298, 383);
            this.Controls.Add(this.groupBoxMask);
            this.Controls.Add(this.groupBoxDB);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProfileForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Создание профиля";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DBConnectionForm_Closing);
            this.groupBoxDB.ResumeLayout(false);
            this.groupBoxMask.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Selects the first item of both import combos so that SelectedImportType and
		/// ReplaceCurrent have an index to map. The engine combo is not set here, so BaseType must
		/// be assigned first; otherwise its index stays -1 and reading BaseType throws.
		/// </summary>
		public DialogResult Execute() 
		{
			this.ctlImportType.SelectedIndex = 0;
			this.ctlReplaceType.SelectedIndex = 0;

			return this.ShowDialog();
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Closing still runs DBConnectionForm_Closing, which can cancel this close if
			// validation fails. OK carries no designer DialogResult and no Close() follows: under
			// Mono each would run the check again and close a refused dialog as cancelled.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		/// <summary>
		/// The widths line up with the browse button at x=238. With the button shown, 87 + 151 =
		/// 238, so the box ends where the button begins. With it hidden, 87 + 184 = 271 matches the
		/// other text boxes.
		/// </summary>
		private void ShowFilePath(bool show)
		{
			this.btnBasePath.Visible = show;

			if(show)
			{
				this.ctlBaseName.Width = 151;
			}
			else
			{
				this.ctlBaseName.Width = 184;
			}
		}

		private void ShowServerLocation(bool show)
		{
			this.ctlSrvLocation.Visible = show;
			this.ctlLabel1.Visible = show;
		}

		/// <summary>
		/// Indices follow the item order: 0 SQL Server shows the server box with no browse button,
		/// 1 Firebird shows both, and 2 Oracle hides both.
		/// </summary>
		private void ctlIntBaseType_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			switch (this.ctlIntBaseType.SelectedIndex)
			{		
				case 0:
					ShowServerLocation(true);
					ShowFilePath(false);
					break;
				case 1:
					ShowServerLocation(true);
					ShowFilePath(true);
					break;
				case 2:
					ShowServerLocation(false);
					ShowFilePath(false);
					break;
			}
		}
		/// <summary>
		/// Gives the same layout as the selection handler, for values set in code. A DBType other
		/// than these three leaves the selection and the layout unchanged.
		/// </summary>
		private void ShowBaseType(DBType dbType)
		{
			switch (dbType)
			{
				case DBType.SQLServer:
					this.ctlIntBaseType.SelectedIndex = 0;
					ShowServerLocation(true);
					ShowFilePath(false);
					break;
				case DBType.FireBird:
					this.ctlIntBaseType.SelectedIndex = 1;
					ShowServerLocation(true);
					ShowFilePath(true);
					break;
				case DBType.Oracle:
					this.ctlIntBaseType.SelectedIndex = 2;
					ShowServerLocation(false);
					ShowFilePath(false);
					break;
			}
		}

		/// <summary>
		/// Index -1, meaning no engine selected yet, falls to the default branch and throws
		/// MPException.
		/// </summary>
		private DBType GetLocalSelectedDbType()
		{
			switch (this.ctlIntBaseType.SelectedIndex)
			{
				case 0:
					return DBType.SQLServer;
				case 1:
					return DBType.FireBird;
				case 2:
					return DBType.Oracle;
				default:
					throw new MPException(CultureStrings.GetString(3));
			}
		}

		/// <summary>
		/// A cancelled browse leaves the name untouched. Otherwise the full path of the chosen file
		/// replaces it.
		/// </summary>
		private void btnBasePath_Click(object sender, System.EventArgs e)
		{
			if (this.baseBrowser.ShowDialog() != DialogResult.OK) return;
			this.ctlBaseName.Text = baseBrowser.FileName;
		}

		/// <summary>
		/// Checks run in order and stop at the first failure, showing a warning and, for the
		/// connection fields, focusing the empty box.
		/// </summary>
		private bool OnOk()
		{
			// Text is trimmed, so "  " counts as empty. Because of && short-circuiting, the engine
			// lookup runs only when the server text is blank; Oracle is exempt since its server
			// box is hidden.
			if (this.ctlSrvLocation.Text.Trim().Length == 0 &&
                GetLocalSelectedDbType() != DBType.Oracle)
			{
				MPMessage.ShowWarning(CultureStrings.GetString(4));
				this.ctlSrvLocation.Focus();
				return false;
			}
			if (this.ctlBaseName.Text.Trim().Length == 0)
			{
				MPMessage.ShowWarning(CultureStrings.GetString(5));
				this.ctlBaseName.Focus();
				return false;
			}
			if (this.ctlLogin.Text.Trim().Length == 0)
			{
				MPMessage.ShowWarning(CultureStrings.GetString(6));
				this.ctlLogin.Focus();
				return false;
			}

			// Both import kinds need a path, each with its own message. No focus is moved for
			// these two checks.
			if (this.SelectedImportType == ProfImportType.tpMask &&
				this.ctlImportPath.Text.Trim().Length == 0)
			{
				MPMessage.ShowWarning(CultureStrings.GetString(7));
				return false;
			}
			if (this.SelectedImportType == ProfImportType.tpCfgFile &&
				this.ctlImportPath.Text.Trim().Length == 0)
			{
				MPMessage.ShowWarning(CultureStrings.GetString(14)); 
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only an OK close is validated; Cancel and the window's close box skip the checks.
		/// </summary>
		private void DBConnectionForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK && !OnOk()) {e.Cancel = true; return;} 
		}

		/// <summary>
		/// The file filter is chosen from the current import kind before the dialog opens. The
		/// button is disabled for tpNone, so neither branch is needed there.
		/// </summary>
		private void btnImportPath_Click(object sender, System.EventArgs e)
		{
			if (this.SelectedImportType == ProfImportType.tpMask)
			{
                this.profBrowser.Filter = CultureStrings.GetString(16);
			}
			if (this.SelectedImportType == ProfImportType.tpCfgFile)
			{
                this.profBrowser.Filter = CultureStrings.GetString(17);
			}
			
			if (this.profBrowser.ShowDialog() != DialogResult.OK) return;
			this.ctlImportPath.Text = profBrowser.FileName;		
		}

		/// <summary>
		/// Replace-or-append applies only to masks. Any other kind resets it to index 0, so
		/// ReplaceCurrent then reads true.
		/// </summary>
		private void ctlImportType_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			this.ctlImportPath.Enabled = (this.SelectedImportType != ProfImportType.tpNone);
			this.btnImportPath.Enabled = (this.SelectedImportType != ProfImportType.tpNone);
			if (this.SelectedImportType == ProfImportType.tpMask)
			{
				this.ctlReplaceType.Enabled = true;
			} 
			else 
			{
				this.ctlReplaceType.Enabled = false;
				this.ctlReplaceType.SelectedIndex = 0;
			}
		}

		public DBType BaseType 
		{
			get {return GetLocalSelectedDbType();}
			set {ShowBaseType(value);}
		}

		public string SrvLocation 
		{
			get {return this.ctlSrvLocation.Text;} 
			set {this.ctlSrvLocation.Text = value;} 
		}


        internal string BaseName
        {
            get { return this.ctlBaseName.Text; }
            set { this.ctlBaseName.Text = value; }
        }


		public string Login 
		{
			get {return this.ctlLogin.Text;} 
			set {this.ctlLogin.Text = value;} 
		}

		public string Password 
		{
			get {return this.ctlPsw.Text;} 
			set {this.ctlPsw.Text = value;} 
		}

		public string ImportPath 
		{
			get {return this.ctlImportPath.Text;}
		}
		
		public bool ReplaceCurrent 
		{
			get {return (this.ctlReplaceType.SelectedIndex == 0);}
		}

		/// <summary>
		/// Throws MPException if the combo has no selection, which Execute prevents by selecting
		/// index 0.
		/// </summary>
		public ProfImportType SelectedImportType 
		{
			get 
			{	
				switch (this.ctlImportType.SelectedIndex)
				{
					case 0:
						return ProfImportType.tpNone;
					case 1:
						return ProfImportType.tpMask;
					case 2:
						return ProfImportType.tpCfgFile;
					default :
                        throw new MPException(CultureStrings.GetString(15));
				}
			}
		}
	}
}
