/*
 * Shows a modal dialog for server, database name, login and password where the database type is
 * fixed by the caller rather than chosen. Execute stores the type, adapts the layout with
 * ShowSettings and shows the form; callers fill and read the fields through the string properties
 * around that call. Because btnOk carries DialogResult.OK, clicking it starts closing at once. The
 * Closing handler then runs OnOk and cancels the close when a check fails, so the dialog stays
 * open behind the warning.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ScaleManager
{
public class DBSettingsForm : System.Windows.Forms.Form
{
	private System.Windows.Forms.TextBox ctlBaseName;
	private System.Windows.Forms.TextBox ctlSrvLocation;

	private System.Windows.Forms.TextBox ctlPsw1;
	private System.Windows.Forms.TextBox ctlLogin;
	private System.Windows.Forms.Label label5;
	private System.Windows.Forms.Label dbLabel1;

	private System.Windows.Forms.Label label2;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.Button btnOk;
	private System.Windows.Forms.Button btnBasePath;
	private System.Windows.Forms.OpenFileDialog fileBrowser;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;
	/// <summary>
	/// Execute overwrites this value; Firebird1 applies only before that call.
	/// </summary>
	private QuaneRen.MP2003.Globals.DBType dbType = QuaneRen.MP2003.Globals.DBType.Firebird1;

	public DBSettingsForm()
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.ctlBaseName = new System.Windows.Forms.TextBox();
		this.ctlSrvLocation = new System.Windows.Forms.TextBox();
		this.ctlPsw1 = new System.Windows.Forms.TextBox();
		this.ctlLogin = new System.Windows.Forms.TextBox();
		this.label5 = new System.Windows.Forms.Label();
		this.dbLabel1 = new System.Windows.Forms.Label();
		this.label2 = new System.Windows.Forms.Label();
		this.label1 = new System.Windows.Forms.Label();
		this.btnCancel = new System.Windows.Forms.Button();
		this.btnOk = new System.Windows.Forms.Button();
		this.btnBasePath = new System.Windows.Forms.Button();
		this.fileBrowser = new System.Windows.Forms.OpenFileDialog();
		this.SuspendLayout();
		//
		// ctlBaseName
		//
		this.ctlBaseName.Location = new System.Drawing.Point(80, 30);
		this.ctlBaseName.Name = "ctlBaseName";
		this.ctlBaseName.Size = new System.Drawing.Size(152, 20);
		this.ctlBaseName.TabIndex = 1;
		//
		// ctlSrvLocation
		//
		this.ctlSrvLocation.Location = new System.Drawing.Point(80, 6);
		this.ctlSrvLocation.Name = "ctlSrvLocation";
		this.ctlSrvLocation.Size = new System.Drawing.Size(184, 20);
		this.ctlSrvLocation.TabIndex = 0;
		//
		// ctlPsw1
		//
		this.ctlPsw1.Location = new System.Drawing.Point(80, 94);
		this.ctlPsw1.MaxLength = 15;
		this.ctlPsw1.Name = "ctlPsw1";
		this.ctlPsw1.PasswordChar = '*';
		this.ctlPsw1.Size = new System.Drawing.Size(183, 20);
		this.ctlPsw1.TabIndex = 4;
		//
		// ctlLogin
		//
		this.ctlLogin.Location = new System.Drawing.Point(80, 70);
		this.ctlLogin.Name = "ctlLogin";
		this.ctlLogin.Size = new System.Drawing.Size(183, 20);
		this.ctlLogin.TabIndex = 3;
		//
		// label5
		//
		this.label5.Location = new System.Drawing.Point(2, 32);
		this.label5.Name = "label5";
		this.label5.Size = new System.Drawing.Size(80, 16);
		this.label5.TabIndex = 47;
		this.label5.Text = "Название БД:";
		this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		//
		// dbLabel1
		//
		this.dbLabel1.Location = new System.Drawing.Point(15, 8);
		this.dbLabel1.Name = "dbLabel1";
		this.dbLabel1.Size = new System.Drawing.Size(66, 16);
		this.dbLabel1.TabIndex = 46;
		this.dbLabel1.Text = "Сервер БД:";
		this.dbLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		//
		// label2
		//
		this.label2.Location = new System.Drawing.Point(31, 95);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(48, 16);
		this.label2.TabIndex = 45;
		this.label2.Text = "Пароль:";
		this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		//
		// label1
		//
		this.label1.Location = new System.Drawing.Point(38, 72);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(40, 16);
		this.label1.TabIndex = 44;
		this.label1.Text = "Логин:";
		this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		//
		// btnCancel
		//
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(160, 126);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(104, 26);
		this.btnCancel.TabIndex = 6;
		this.btnCancel.Text = "Отменить";
		//
		// btnOk
		//
		this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnOk.Location = new System.Drawing.Point(8, 126);
		this.btnOk.Name = "btnOk";
		this.btnOk.Size = new System.Drawing.Size(104, 26);
		this.btnOk.TabIndex = 5;
		this.btnOk.Tag = "";
		this.btnOk.Text = "Принять";
		//
		// btnBasePath
		//
		this.btnBasePath.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.btnBasePath.Location = new System.Drawing.Point(232, 29);
		this.btnBasePath.Name = "btnBasePath";
		this.btnBasePath.Size = new System.Drawing.Size(34, 23);
		this.btnBasePath.TabIndex = 2;
		this.btnBasePath.Text = "...";
		this.btnBasePath.Click += new System.EventHandler(this.btnBasePath_Click);
		//
		// fileBrowser
		//
		this.fileBrowser.Filter = "Файл БД (*.gdb; *.fdb)|*.gdb;*.fdb|Все файлы (*.*)|*.*";
		this.fileBrowser.RestoreDirectory = true;
		this.fileBrowser.Title = "Вкажіть базу даних";
		//
		// DBSettingsForm
		//
		this.AcceptButton = this.btnOk;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.btnCancel;
		this.ClientSize = new System.Drawing.Size(274, 159);
		this.Controls.Add(this.btnBasePath);
		this.Controls.Add(this.ctlSrvLocation);
		this.Controls.Add(this.ctlBaseName);
		this.Controls.Add(this.ctlPsw1);
		this.Controls.Add(this.ctlLogin);
		this.Controls.Add(this.label5);
		this.Controls.Add(this.dbLabel1);
		this.Controls.Add(this.label2);
		this.Controls.Add(this.label1);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.btnOk);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "DBSettingsForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Параметры базы данных";
		this.Closing += new System.ComponentModel.CancelEventHandler(this.DBSettingsForm_Closing);
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	#endregion

	internal DialogResult Execute(QuaneRen.MP2003.Globals.DBType baseType)
	{
		dbType = baseType;
		ShowSettings();
		return ShowDialog();
	}


	/// <summary>
	/// The checks run in order and stop at the first failure with its warning; unlike
	/// DBConnectionForm, an empty database name is rejected here as well.
	/// </summary>
	private bool OnOk()
	{
		if (dbType != DBType.SQLite && ctlSrvLocation.Text.Trim().Length == 0)
		{
			MPMessage.ShowWarning(CultureStrings.DBServerEmpty);
			return false;
		}
		if (ctlBaseName.Text.Trim().Length == 0)
		{
			MPMessage.ShowWarning(CultureStrings.DBNameEmpty);
			return false;
		}
		if (ctlLogin.Text.Trim().Length == 0)
		{
			MPMessage.ShowWarning(CultureStrings.DBLoginEmpty);
			return false;
		}
		return true;
	}

	private void ShowSettings()
	{
		// Firebird2 keeps the browse button and a 151-wide name box beside it; types not listed
		// here, such as PostgreSQL, keep the designer layout.
		switch (dbType)
		{
			case DBType.Firebird1: case DBType.Oracle:
				btnBasePath.Visible = false;
				ctlBaseName.Width = 184;
				break;
			case DBType.Firebird2:
				ctlBaseName.Width = 151;
				break;
			case DBType.SQLite:
				dbLabel1.Visible = false;
				ctlSrvLocation.Visible = false;
				btnBasePath.Visible = false;
				ctlBaseName.Width = 184;
				break;
		}
	}

	public string SrvLocation
	{
		get
		{
			return ctlSrvLocation.Text;
		}
		set
		{
			ctlSrvLocation.Text = value;
		}
	}	

	internal string BaseName
	{
		get
		{
			return ctlBaseName.Text;
		}
		set
		{
			ctlBaseName.Text = value;
		}
	}
	
	public string Login
	{
		get
		{
			return ctlLogin.Text;
		}
		set
		{
			ctlLogin.Text = value;
		}
	}
	
	/// <summary>
	/// Typing in the box is limited to 15 characters by its MaxLength.
	/// </summary>
	public string Password
	{
		get
		{
			return ctlPsw1.Text;
		}
		set
		{
			ctlPsw1.Text = value;
		}
	}

	private void btnBasePath_Click(object sender, System.EventArgs e)
	{
		fileBrowser.RestoreDirectory = true;
		if (fileBrowser.ShowDialog() != DialogResult.OK)
			return;

		ctlBaseName.Text = fileBrowser.FileName;
	}


	private void DBSettingsForm_Closing(object sender, CancelEventArgs e)
	{
		// Cancel or the close box leaves DialogResult other than OK, so those closes skip
		// validation.
		if (this.DialogResult == DialogResult.OK && !OnOk())
			e.Cancel = true;
	}
}
}
