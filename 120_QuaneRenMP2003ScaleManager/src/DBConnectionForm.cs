/*
 * Presents a modal dialog for choosing a database type and editing its connection values. Execute
 * keeps the caller's DBParam in dbParamPrev and loads it through SetDBParam, which selects the
 * matching combo entry and shows or hides the server box, file-browse button and create button for
 * that type. When the user commits a different type, the same visibility rules are applied by
 * combo index. The fields are then refilled from dbParamPrev if the type matches the original, or
 * from AppInfo defaults otherwise. After an OK result, callers read the DBParam property, which
 * builds a fresh object from the controls. Combo indexes 0 to 4 must map to the same types in
 * ShowBaseType, the selection handler and GetLocalSelectedDbType.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.ScaleManager
{
public class DBConnectionForm : System.Windows.Forms.Form
{
	private System.Windows.Forms.TextBox ctlSrvLocation;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.Button btnOk;
	private System.Windows.Forms.TextBox ctlPsw;
	private System.Windows.Forms.TextBox ctlLogin;
	private System.Windows.Forms.ComboBox ctlIntBaseType;
	private System.Windows.Forms.Label lblPump1;
	private System.Windows.Forms.Button btnBasePath;
	private System.Windows.Forms.TextBox ctlBaseName;
	private System.Windows.Forms.OpenFileDialog fileBrowser;
	private System.Windows.Forms.Label label2;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.Label label5;
	private System.Windows.Forms.Label ctlLabel1;
	/// <summary>
	/// Parameters handed to Execute, kept so that switching back to the original type restores
	/// those values instead of defaults.
	/// </summary>
	private QuaneRen.MP2003.Globals.DBParam dbParamPrev;
	private System.Windows.Forms.Button btnCreate;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;


	public DBConnectionForm()
	{
		//
		// Required for Windows Form Designer support
		//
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

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBConnectionForm));
		this.ctlBaseName = new System.Windows.Forms.TextBox();
		this.ctlSrvLocation = new System.Windows.Forms.TextBox();
		this.btnCancel = new System.Windows.Forms.Button();
		this.btnOk = new System.Windows.Forms.Button();
		this.ctlPsw = new System.Windows.Forms.TextBox();
		this.ctlLogin = new System.Windows.Forms.TextBox();
		this.ctlIntBaseType = new System.Windows.Forms.ComboBox();
		this.lblPump1 = new System.Windows.Forms.Label();
		this.btnBasePath = new System.Windows.Forms.Button();
		this.fileBrowser = new System.Windows.Forms.OpenFileDialog();
		this.label2 = new System.Windows.Forms.Label();
		this.label1 = new System.Windows.Forms.Label();
		this.label5 = new System.Windows.Forms.Label();
		this.ctlLabel1 = new System.Windows.Forms.Label();
		this.btnCreate = new System.Windows.Forms.Button();
		this.SuspendLayout();
		//
		// ctlBaseName
		//
		resources.ApplyResources(this.ctlBaseName, "ctlBaseName");
		this.ctlBaseName.Name = "ctlBaseName";
		//
		// ctlSrvLocation
		//
		resources.ApplyResources(this.ctlSrvLocation, "ctlSrvLocation");
		this.ctlSrvLocation.Name = "ctlSrvLocation";
		//
		// btnCancel
		//
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		resources.ApplyResources(this.btnCancel, "btnCancel");
		this.btnCancel.Name = "btnCancel";
		//
		// btnOk
		//
		resources.ApplyResources(this.btnOk, "btnOk");
		this.btnOk.Name = "btnOk";
		this.btnOk.Tag = "";
		this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
		//
		// ctlPsw
		//
		resources.ApplyResources(this.ctlPsw, "ctlPsw");
		this.ctlPsw.Name = "ctlPsw";
		//
		// ctlLogin
		//
		resources.ApplyResources(this.ctlLogin, "ctlLogin");
		this.ctlLogin.Name = "ctlLogin";
		//
		// ctlIntBaseType
		//
		this.ctlIntBaseType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.ctlIntBaseType.Items.AddRange(new object[] {
			resources.GetString("ctlIntBaseType.Items"),
			resources.GetString("ctlIntBaseType.Items1"),
			resources.GetString("ctlIntBaseType.Items2"),
			resources.GetString("ctlIntBaseType.Items3"),
			resources.GetString("ctlIntBaseType.Items4")});
		resources.ApplyResources(this.ctlIntBaseType, "ctlIntBaseType");
		this.ctlIntBaseType.Name = "ctlIntBaseType";
		this.ctlIntBaseType.SelectionChangeCommitted += new System.EventHandler(this.ctlIntBaseType_SelectionChangeCommitted);
		//
		// lblPump1
		//
		resources.ApplyResources(this.lblPump1, "lblPump1");
		this.lblPump1.Name = "lblPump1";
		//
		// btnBasePath
		//
		resources.ApplyResources(this.btnBasePath, "btnBasePath");
		this.btnBasePath.Name = "btnBasePath";
		this.btnBasePath.Click += new System.EventHandler(this.btnBasePath_Click);
		//
		// fileBrowser
		//
		resources.ApplyResources(this.fileBrowser, "fileBrowser");
		this.fileBrowser.RestoreDirectory = true;
		//
		// label2
		//
		resources.ApplyResources(this.label2, "label2");
		this.label2.Name = "label2";
		//
		// label1
		//
		resources.ApplyResources(this.label1, "label1");
		this.label1.Name = "label1";
		//
		// label5
		//
		resources.ApplyResources(this.label5, "label5");
		this.label5.Name = "label5";
		//
		// ctlLabel1
		//
		resources.ApplyResources(this.ctlLabel1, "ctlLabel1");
		this.ctlLabel1.Name = "ctlLabel1";
		//
		// btnCreate
		//
		resources.ApplyResources(this.btnCreate, "btnCreate");
		this.btnCreate.Name = "btnCreate";
		this.btnCreate.Tag = "";
		this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
		//
		// DBConnectionForm
		//
		this.AcceptButton = btnOk;
		resources.ApplyResources(this, "$this");
		this.Controls.Add(this.btnCreate);
		this.Controls.Add(this.btnBasePath);
		this.Controls.Add(this.ctlIntBaseType);
		this.Controls.Add(this.lblPump1);
		this.Controls.Add(this.ctlBaseName);
		this.Controls.Add(this.ctlSrvLocation);
		this.Controls.Add(this.ctlPsw);
		this.Controls.Add(this.ctlLogin);
		this.Controls.Add(this.label5);
		this.Controls.Add(this.ctlLabel1);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.btnOk);
		this.Controls.Add(this.label2);
		this.Controls.Add(this.label1);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "DBConnectionForm";
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	#endregion



	/// <summary>
	/// The selection handler reads dbParamPrev.DBType, so the dialog relies on being opened through
	/// this method rather than ShowDialog alone.
	/// </summary>
	public DialogResult Execute(DBParam dbParam)
	{
		dbParamPrev = dbParam;
		SetDBParam(dbParam);
		return ShowDialog();
	}


	public DBParam DBParam 
	{
		get
		{
			// A new object is built on each read, so later edits never reach an instance already
			// handed out; no type selected (index -1) makes GetLocalSelectedDbType throw here.
			DBParam par = new DBParam();
			par.DBType = GetLocalSelectedDbType();
			par.ServerLocation = ctlSrvLocation.Text;
			par.DBName = ctlBaseName.Text;
			par.Login = ctlLogin.Text;
			par.Password = ctlPsw.Text;
			return par;
		}
	}

	private void SetDBParam(DBParam dbParam)
	{
		// The type goes first so visibility matches before the values land; setting SelectedIndex
		// from code does not raise SelectionChangeCommitted, so this cannot re-enter the handler.
		ShowBaseType(dbParam.DBType);
		ctlSrvLocation.Text = dbParam.ServerLocation;
		ctlBaseName.Text = dbParam.DBName;
		ctlLogin.Text = dbParam.Login;
		ctlPsw.Text = dbParam.Password;
	}


	/// <summary>
	/// btnOk has no designer DialogResult, so an early return keeps the dialog open; only SQLite
	/// may leave the server empty, login is required for every type, and the database name is not
	/// checked.
	/// </summary>
	private void btnOk_Click(object sender, System.EventArgs e)
	{
		if (ctlSrvLocation.Text.Trim().Length == 0 && (GetLocalSelectedDbType() != DBType.SQLite))
		{
			MPMessage.ShowWarning(CultureStrings.DBServerEmpty);
			return;
		}

		if (ctlLogin.Text.Trim().Length ==0)
		{
			MPMessage.ShowWarning(CultureStrings.DBLoginEmpty);
			return;
		}

		DialogResult = DialogResult.OK;
		this.Close();
	}

	private void btnBasePath_Click(object sender, System.EventArgs e)
	{
		fileBrowser.RestoreDirectory = true;
		// Cancelling the file dialog leaves the current database name untouched.
		if (fileBrowser.ShowDialog() != DialogResult.OK)
			return;

		ctlBaseName.Text = fileBrowser.FileName;
	}

	private void ShowFilePath(bool show)
	{
		btnBasePath.Visible = show;
		// The box narrows when the browse button appears beside it: 189 down to 153 frees 36
		// pixels for the button.
		ctlBaseName.Width = show ? 153 : 189;
	}

	private void ShowServerLocation(bool show)
	{
		ctlSrvLocation.Visible = show;
		ctlLabel1.Visible = show;
	}

	private void ShowBtnCreate(bool show)
	{
		btnCreate.Visible = show;
	}

	/// <summary>
	/// Index 2 (SQLite) hides the server fields, index 1 alone shows the browse button, and index 4
	/// alone shows the create button.
	/// </summary>
	private void ctlIntBaseType_SelectionChangeCommitted(object sender, System.EventArgs e)
	{
		int index = ctlIntBaseType.SelectedIndex;
		switch (index)
		{
			case 0:
				ShowServerLocation(true);
				ShowFilePath(false);
				ShowBtnCreate(false);
				break;
			case 1:
				ShowServerLocation(true);
				ShowFilePath(true);
				ShowBtnCreate(false);
				break;
			case 2:
				ShowServerLocation(false);
				ShowFilePath(false);
				ShowBtnCreate(false);
				break;
			case 3:
				ShowServerLocation(true);
				ShowFilePath(false);
				ShowBtnCreate(false);
				break;
			case 4:
				ShowServerLocation(true);
				ShowFilePath(false);
				ShowBtnCreate(true);
				break;
		}
		
		// Returning to the type passed to Execute restores the caller's values; any other type
		// loads defaults for the local system type.
		if (dbParamPrev.DBType == GetLocalSelectedDbType())
		{
			SetDBParam(dbParamPrev);
			return;
		}

		DBParam par = AppInfo.GetDefaultDBParam(MPSettings.LocalSystemType, GetLocalSelectedDbType());
		SetDBParam(par);
	}


	private void ShowBaseType(DBType dbType)
	{
		// A DBType not listed here leaves the combo selection and control visibility as they were.
		switch (dbType)
		{
			case DBType.Firebird1:
				ctlIntBaseType.SelectedIndex = 0;
				ShowServerLocation(true);
				ShowFilePath(false);
				ShowBtnCreate(false);
				break;

			case DBType.Firebird2:
				ctlIntBaseType.SelectedIndex = 1;
				ShowServerLocation(true);
				ShowFilePath(true);
				ShowBtnCreate(false);
				break;

			case DBType.SQLite:
				ctlIntBaseType.SelectedIndex = 2;
				ShowServerLocation(false);
				ShowFilePath(false);
				ShowBtnCreate(false);
				break;

			case DBType.Oracle:
				ctlIntBaseType.SelectedIndex = 3;
				ShowServerLocation(true);
				ShowFilePath(false);
				ShowBtnCreate(false);
				break;

			case DBType.PostgreSQL:
				ctlIntBaseType.SelectedIndex = 4;
				ShowServerLocation(true);
				ShowFilePath(false);
				ShowBtnCreate(true);
				break;
		}
	}


	private DBType GetLocalSelectedDbType()
	{
		switch (ctlIntBaseType.SelectedIndex)
		{
			case 0:
				return DBType.Firebird1;
			case 1:
				return DBType.Firebird2;
			case 2:
				return DBType.SQLite;
			case 3:
				return DBType.Oracle;
			case 4:
				return DBType.PostgreSQL;
			default:
				// Reached when nothing is selected (index -1) or the list holds more entries than
				// the five mapped here.
				throw new MPException(CultureStrings.UnknownDBType);
		}
	}

	private void btnCreate_Click(object sender, System.EventArgs e)
	{
		// Passes the values currently on screen, not the originals, together with
		// SystemType.ScaleManager; the dialog stays open afterwards.
		DataProviders.PostgreDataProvider.PostgrePublicHelper.CreateDb(this.DBParam, SystemType.ScaleManager);
	}
}
}
