/*
 * Settings dialog that loads database connection fields, the online service address and timeout,
 * and a kiosk cash profile from SettingsManager into its controls, and writes them back when
 * Accept is clicked. A second tab binds the manager's query list to a grid. Picking a query shows
 * its description and marker strings in an editable list view. Markers are copied into the
 * previously shown query whenever the grid selection moves, and once more on Accept, so these
 * writes do not wait for Accept. The connection test uses the values typed on screen and saves
 * nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Domain;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Forms
{
	/// <summary>
	/// Форма настроек
	/// </summary>
	internal class SettingsForm : Form
	{
		#region „ÂÎÂÌ˚ Ù‡ÈÎ‡ SettingsForm

		/// <summary>
		/// Text given to each new marker added with the Add button; the user is expected to rename
		/// it.
		/// </summary>
		private readonly string defaultMarker = CultureStrings.DefaultMarker;

		/// <summary>
		/// Instance used for connections, profiles and queries; address, timeout and receipt
		/// profile are read and written through static SettingsManager members instead.
		/// </summary>
		private SettingsManager settingsManager;

		private List<CashProfileInfo> cashProfileList =
			new List<CashProfileInfo>();

		/// <summary>
		/// Query whose markers the list view currently shows, kept so they can be written back
		/// before the list is refilled for another query.
		/// </summary>
		private IWGMPStateQuery proirQuery;

		#endregion

		#region  ÓÌÒÚÛÍÚÓ˚

		/// <summary>
		/// The manager must be set before ShowSettings runs, and the cash profile list is fetched
		/// once here for the profile picker.
		/// </summary>
		public SettingsForm(SettingsManager settingsManager)
		{
			this.settingsManager = settingsManager;
			InitializeComponent();
			tabControl.SelectedIndex = 0;
			labelQueryDesc.Text = String.Empty;
			this.cashProfileList = this.settingsManager.GetCashProfileList();
			ShowSettings();
		}

		#endregion

		private void ShowSettings()
		{
			// The connection is found by name, then by ID; if none exists the database fields keep
			// their designer defaults.
			int connectionId =
				SettingsManager.
					GetConnectionIDByItsName(PluginConst.DataServerDBName);
			DBConnection dbParam = settingsManager.FindConnectionByID(connectionId);
			if (dbParam != null)
			{
				SetComboBoxValue(comboBoxDBType, dbParam.DbType);
				textBoxLocation.Text = dbParam.Location;
				textBoxDBName.Text = dbParam.DBName;
				textBoxLogin.Text = dbParam.Login;
				textBoxPassword.Text = dbParam.Password;
				checkBoxUsePool.Checked = dbParam.UsePool;
			}
			textBoxOnlineAddress.Text = SettingsManager.ServerAddress;
			textBoxOnlineTimeout.Text = SettingsManager.ServerTimeout.ToString();
			// The chosen profile object lives in the text box Tag, and the text shows only its
			// name; SetSettings reads the Tag, not the text.
			this.textBoxCashProfile.Tag = SettingsManager.ReceiptProfileInfo;
			if (SettingsManager.ReceiptProfileInfo != null)
			{
				this.textBoxCashProfile.Text =
					SettingsManager.ReceiptProfileInfo.ProfileName;
			}
			else
			{
				this.textBoxCashProfile.Text = String.Empty;
			}
			// Binding the query list feeds the grid; from then on, selection changes reach
			// bindingSourceQuery_CurrentChanged.
			this.bindingSourceQuery.DataSource = this.settingsManager.QueryList;
		}

		/// <summary>
		/// The index chosen for each type must match the combo items order: 0 MS SQL Server, 1
		/// Oracle, 2 Firebird, 3 PostgreSQL.
		/// </summary>
		private void SetComboBoxValue(ComboBox comboBox, string dbTypeName)
		{
			// An empty name clears the selection with -1. Enum.Parse throws on an unknown name.
			// Known types not listed below clear the selection with -1.
			if (String.IsNullOrEmpty(dbTypeName))
			{
				comboBox.SelectedIndex = -1;
				return;
			}
			switch ((DBType)Enum.Parse(typeof(DBType), dbTypeName))
			{
				case (DBType.Sql):
					comboBox.SelectedIndex = 0;
					break;
				case (DBType.Firebird):
					comboBox.SelectedIndex = 2;
					break;
				case (DBType.Oracle):
					comboBox.SelectedIndex = 1;
					break;
                case (DBType.PostgreSql):
                    comboBox.SelectedIndex = 3;
                    break;
				default:
					comboBox.SelectedIndex = -1;
					break;
			}
		}

		/// <summary>
		/// Inverse of SetComboBoxValue, for example index 2 gives "Firebird" and no selection (-1)
		/// gives an empty string.
		/// </summary>
		private string GetComboBoxValue(ComboBox comboBox)
		{
			switch (comboBox.SelectedIndex)
			{
				case 0:
					return DBType.Sql.ToString();
				case 1:
					return DBType.Oracle.ToString();
				case 2:
					return DBType.Firebird.ToString();
				case 3:
					return DBType.PostgreSql.ToString();
				default:
					return String.Empty;
			}
		}

		/// <summary>
		/// If no connection record is found, the typed database fields are dropped and only the
		/// other settings are stored.
		/// </summary>
		private void SetSettings()
		{
            int connectionId =
                SettingsManager.
                    GetConnectionIDByItsName(PluginConst.DataServerDBName);
			DBConnection param = settingsManager.FindConnectionByID(connectionId);
			if (param != null)
			{
				param.DbType = GetComboBoxValue(comboBoxDBType);
				param.Location = textBoxLocation.Text;
				param.DBName = textBoxDBName.Text;
				param.Login = textBoxLogin.Text;
				param.Password = textBoxPassword.Text;
				param.UsePool = checkBoxUsePool.Checked;
			}
			SettingsManager.ServerAddress = textBoxOnlineAddress.Text;
			int timeout;
			// A failed parse leaves timeout at 0, so an empty box or a value past Int32 range such
			// as "99999999999" is saved as 0.
			Int32.TryParse(textBoxOnlineTimeout.Text, out timeout);
			SettingsManager.ServerTimeout = timeout;
			CashProfileInfo cashProfile = (CashProfileInfo)textBoxCashProfile.Tag;
			if (cashProfile == null)
				SettingsManager.SetReceiptProfileID(null);
			else
				SettingsManager.SetReceiptProfileID(cashProfile.ProfileID);
		}

		/// <summary>
		/// Builds a throwaway provider from the given parameters and reports the result in a
		/// message box.
		/// </summary>
		private void CheckConnection(Hashtable dbParam, bool usePool)
		{
			string message = String.Empty;
			bool success = false;
			DataProvider dataProvider = null;
			try
			{
				dataProvider = new DataProvider();
				dataProvider.Connect(dbParam, usePool, false);
				success = dataProvider.IsConnected;
			}
			catch (MPDbException exception)
			{
				// For database errors the inner exception message is preferred, as it usually
				// carries the driver's own text.
				if (exception.InnerException == null)
					message = exception.Message;
				else
					message = exception.InnerException.Message;
			}
			catch (Exception exception)
			{
				message = exception.Message;
			}
			finally
			{
				dataProvider.Disconnect();
			}
			if (success)
			{
				MPMessage.ShowInfo(CultureStrings.DBConnectionChecked);
			}
			else
			{
				MPMessage.ShowWarning(CultureStrings.DBConnectionFailed + @":" +
									  Environment.NewLine + message);
			}
		}

		/// <summary>
		/// Edit, Delete and Delete all are enabled only while the list has at least one marker.
		/// </summary>
		private void CheckListItemsCount()
		{
			this.buttonEdit.Enabled = (listViewMarker.Items.Count > 0);
			this.buttonDelete.Enabled = buttonEdit.Enabled;
			this.buttonDeleteAll.Enabled = buttonEdit.Enabled;
		}

		/// <summary>
		/// An empty list is stored as null rather than an empty array, matching the null check used
		/// when markers are loaded.
		/// </summary>
		private void SaveMarkersForPriorQuery()
		{
			if (proirQuery != null)
			{
				if (listViewMarker.Items.Count == 0)
				{
					proirQuery.Markers = null;
				}
				else
				{
					string[] markers = new string[listViewMarker.Items.Count];
					for (int i = 0; i < listViewMarker.Items.Count; i++)
					{
						markers[i] = listViewMarker.Items[i].Text;
					}
					proirQuery.Markers = markers;
				}
			}
		}

		#region —Ó·˚ÚËˇ Ù‡ÈÎ‡ SettingsForm

		/// <summary>
		/// SetSettings runs before the markers are saved; the button's DialogResult then closes the
		/// form after this handler.
		/// </summary>
		private void buttonSave_Click(object sender, EventArgs e)
		{
			SetSettings();
			// Needed because markers are otherwise flushed only when the selection changes, so
			// edits to the last shown query would be lost.
			SaveMarkersForPriorQuery();
		}

		private void buttonCheckConnection_Click(object sender, EventArgs e)
		{
			// Fields are trimmed except the password, whose spaces may be part of it; pooling is
			// passed separately from the table.
			Hashtable dbParam = new Hashtable();
			dbParam.Add(DBConst.dbType, GetComboBoxValue(comboBoxDBType));
			dbParam.Add(DBConst.srvLocation, textBoxLocation.Text.Trim());
			dbParam.Add(DBConst.dbName, textBoxDBName.Text.Trim());
			dbParam.Add(DBConst.login, textBoxLogin.Text.Trim());
			dbParam.Add(DBConst.psw, textBoxPassword.Text);
			CheckConnection(dbParam, checkBoxUsePool.Checked);
		}

		private void dataGridViewPlugins_DataError(object sender,
												   DataGridViewDataErrorEventArgs e)
		{
			MPMessage.ShowError(e.Exception.Message);
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			listViewMarker.Items.Add(defaultMarker);
			CheckListItemsCount();
		}

		private void buttonEdit_Click(object sender, EventArgs e)
		{
			if (listViewMarker.SelectedItems.Count > 0)
				listViewMarker.SelectedItems[0].BeginEdit();
		}

		private void listViewMarker_DoubleClick(object sender, EventArgs e)
		{
			if (listViewMarker.SelectedItems.Count > 0)
				listViewMarker.SelectedItems[0].BeginEdit();
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			if (listViewMarker.SelectedItems.Count > 0)
			{
				listViewMarker.SelectedItems[0].Remove();
				CheckListItemsCount();
			}
		}

		private void buttonDeleteAll_Click(object sender, EventArgs e)
		{
			listViewMarker.Items.Clear();
			CheckListItemsCount();
		}

		/// <summary>
		/// The flush must come before the Clear below, or the prior query's edits would be lost.
		/// </summary>
		private void bindingSourceQuery_CurrentChanged(object sender, EventArgs e)
		{
			SaveMarkersForPriorQuery();
			listViewMarker.Items.Clear();
			labelQueryDesc.Text = String.Empty;
			IWGMPStateQuery stateQuery = bindingSourceQuery.Current as IWGMPStateQuery;
			// Set even when the current item is not a query, so a later flush writes to null and
			// is skipped.
			proirQuery = stateQuery;
			if (stateQuery != null)
			{
				labelQueryDesc.Text = stateQuery.Description;
				if (stateQuery.Markers != null)
				{
					foreach (string marker in stateQuery.Markers)
					{
						listViewMarker.Items.Add(marker);
					}
				}
			}
			CheckListItemsCount();
		}

		private void listViewMarker_AfterLabelEdit(object sender,
												   LabelEditEventArgs e)
		{
			// A null label means the edit ended without a change.
			if (e.Label == null)
				return;
			// Blank or whitespace-only names are rejected and the old text stays; other names are
			// kept untrimmed.
			if (e.Label.Trim() == String.Empty)
				e.CancelEdit = true;
		}

		private void btnSelectCashProfile_Click(object sender, EventArgs e)
		{
			// With no profiles there is nothing to pick, so the dialog is not opened.
			if (cashProfileList.Count == 0)
			{
				MPMessage.ShowInfo(CultureStrings.ProfileListIsEmpty);
				return;
			}
			CashProfileInfo current = (CashProfileInfo)textBoxCashProfile.Tag;
			// Null tells the picker that no profile is selected yet.
			int? value = null;
			if (current != null)
				value = current.ProfileID;
			CashProfileForm form = new CashProfileForm();
			if (form.Execute(value, cashProfileList) == DialogResult.OK)
			{
				textBoxCashProfile.Text = form.CashProfile.ProfileName;
				textBoxCashProfile.Tag = form.CashProfile;
			}
		}

		/// <summary>
		/// Index 1 is Oracle, for which the location field and its label are hidden.
		/// </summary>
		private void comboBoxDBType_SelectedIndexChanged(object sender, EventArgs e)
		{
			textBoxLocation.Visible = !(comboBoxDBType.SelectedIndex == 1);
			label2.Visible = !(comboBoxDBType.SelectedIndex == 1);
		}

		#endregion

		private void textBoxOnlineTimeout_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Lets only digits and control keys such as Backspace through; pasted text is not
			// filtered here.
			e.Handled = !Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar);
		}

		#region Windows Form Designer generated code

		private IContainer components;
		private Panel panelBottom;
		private Button buttonSave;
		private Button buttonCancel;
		private TabControl tabControl;
		private TabPage tabPageConnection;
		private TabPage tabPageQuery;
		private GroupBox groupBoxConnection;
		private Button buttonCheckConnection;
		private TextBox textBoxPassword;
		private TextBox textBoxLogin;
		private TextBox textBoxDBName;
		private ComboBox comboBoxDBType;
		private Label label5;
		private Label label4;
		private Label label3;
		private Label label2;
		private TextBox textBoxLocation;
		private Label label1;
		private CheckBox checkBoxUsePool;
		private DataGridView dataGridViewPlugins;
		private BindingSource bindingSourceQuery;
		private GroupBox groupBoxMarkers;
		private Button buttonAdd;
		private Button buttonDeleteAll;
		private Button buttonEdit;
		private Button buttonDelete;
		private ListView listViewMarker;
		private DataGridViewTextBoxColumn columnID;
		private DataGridViewTextBoxColumn сolumnName;
		private DataGridViewCheckBoxColumn columnIsActive;
		private GroupBox groupBoxLocalCashProfile;
		private Button btnSelectCashProfile;
		private Label label9;
		private TextBox textBoxCashProfile;
		private GroupBox groupBoxConnection2;
		private Button buttonCheckConnection2;
		private TextBox textBoxPassword2;
		private TextBox textBoxLogin2;
		private TextBox textBoxDBName2;
		private ComboBox comboBoxDBType2;
		private Label label6;
		private Label label7;
		private Label label8;
		private Label label10;
		private TextBox textBoxLocation2;
		private Label label11;
		private CheckBox checkBoxUsePool2;
		private GroupBox groupBoxAccess;
		private TextBox textBoxOnlineTimeout;
		private Label label14;
		private Label label15;
		private TextBox textBoxOnlineAddress;
		private Panel panelRight;
		private GroupBox groupBoxQueryDesc;
		private Label labelQueryDesc;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout; the grid binds the ID, Name and IsActive properties of the queries,
		/// and only IsActive is editable. Save and Cancel are also the Enter and Escape buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			this.panelBottom = new Panel();
			this.buttonSave = new Button();
			this.buttonCancel = new Button();
			this.tabControl = new TabControl();
			this.tabPageConnection = new TabPage();
			this.groupBoxAccess = new GroupBox();
			this.textBoxOnlineTimeout = new TextBox();
			this.label14 = new Label();
			this.label15 = new Label();
			this.textBoxOnlineAddress = new TextBox();
			this.groupBoxLocalCashProfile = new GroupBox();
			this.btnSelectCashProfile = new Button();
			this.label9 = new Label();
			this.textBoxCashProfile = new TextBox();
			this.groupBoxConnection = new GroupBox();
			this.buttonCheckConnection = new Button();
			this.textBoxPassword = new TextBox();
			this.textBoxLogin = new TextBox();
			this.textBoxDBName = new TextBox();
			this.comboBoxDBType = new ComboBox();
			this.label5 = new Label();
			this.label4 = new Label();
			this.label3 = new Label();
			this.label2 = new Label();
			this.textBoxLocation = new TextBox();
			this.label1 = new Label();
			this.checkBoxUsePool = new CheckBox();
			this.groupBoxConnection2 = new GroupBox();
			this.buttonCheckConnection2 = new Button();
			this.textBoxPassword2 = new TextBox();
			this.textBoxLogin2 = new TextBox();
			this.textBoxDBName2 = new TextBox();
			this.comboBoxDBType2 = new ComboBox();
			this.label6 = new Label();
			this.label7 = new Label();
			this.label8 = new Label();
			this.label10 = new Label();
			this.textBoxLocation2 = new TextBox();
			this.label11 = new Label();
			this.checkBoxUsePool2 = new CheckBox();
			this.tabPageQuery = new TabPage();
			this.panelRight = new Panel();
			this.groupBoxMarkers = new GroupBox();
			this.listViewMarker = new ListView();
			this.buttonAdd = new Button();
			this.buttonDeleteAll = new Button();
			this.buttonEdit = new Button();
			this.buttonDelete = new Button();
			this.groupBoxQueryDesc = new GroupBox();
			this.labelQueryDesc = new Label();
			this.dataGridViewPlugins = new DataGridView();
			this.columnID = new DataGridViewTextBoxColumn();
			this.сolumnName = new DataGridViewTextBoxColumn();
			this.columnIsActive = new DataGridViewCheckBoxColumn();
			this.bindingSourceQuery = new BindingSource(this.components);
			this.panelBottom.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPageConnection.SuspendLayout();
			this.groupBoxAccess.SuspendLayout();
			this.groupBoxLocalCashProfile.SuspendLayout();
			this.groupBoxConnection.SuspendLayout();
			this.groupBoxConnection2.SuspendLayout();
			this.tabPageQuery.SuspendLayout();
			this.panelRight.SuspendLayout();
			this.groupBoxMarkers.SuspendLayout();
			this.groupBoxQueryDesc.SuspendLayout();
			((ISupportInitialize)(this.dataGridViewPlugins)).BeginInit();
			((ISupportInitialize)(this.bindingSourceQuery)).BeginInit();
			this.SuspendLayout();
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.buttonSave);
			this.panelBottom.Controls.Add(this.buttonCancel);
			this.panelBottom.Dock = DockStyle.Bottom;
			this.panelBottom.Location = new Point(0, 337);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new Size(580, 32);
			this.panelBottom.TabIndex = 1;
			// 
			// buttonSave
			// 
			this.buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonSave.DialogResult = DialogResult.OK;
			this.buttonSave.Location = new Point(420, 5);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new Size(75, 23);
			this.buttonSave.TabIndex = 2;
			this.buttonSave.Text = "Принять";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(501, 5);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Отменить";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageConnection);
			this.tabControl.Controls.Add(this.tabPageQuery);
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.Location = new Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new Size(580, 337);
			this.tabControl.TabIndex = 0;
			// 
			// tabPageConnection
			// 
			this.tabPageConnection.Controls.Add(this.groupBoxAccess);
			this.tabPageConnection.Controls.Add(this.groupBoxLocalCashProfile);
			this.tabPageConnection.Controls.Add(this.groupBoxConnection);
			this.tabPageConnection.Controls.Add(this.groupBoxConnection2);
			this.tabPageConnection.Location = new Point(4, 22);
			this.tabPageConnection.Name = "tabPageConnection";
			this.tabPageConnection.Padding = new Padding(3);
			this.tabPageConnection.Size = new Size(572, 311);
			this.tabPageConnection.TabIndex = 0;
			this.tabPageConnection.Text = "Общие";
			this.tabPageConnection.UseVisualStyleBackColor = true;
			// 
			// groupBoxAccess
			// 
			this.groupBoxAccess.Controls.Add(this.textBoxOnlineTimeout);
			this.groupBoxAccess.Controls.Add(this.label14);
			this.groupBoxAccess.Controls.Add(this.label15);
			this.groupBoxAccess.Controls.Add(this.textBoxOnlineAddress);
			this.groupBoxAccess.Location = new Point(288, 4);
			this.groupBoxAccess.Name = "groupBoxAccess";
			this.groupBoxAccess.Size = new Size(274, 244);
			this.groupBoxAccess.TabIndex = 2;
			this.groupBoxAccess.TabStop = false;
			this.groupBoxAccess.Text = " Online сервис сервера данных ";
			// 
			// textBoxOnlineTimeout
			// 
			this.textBoxOnlineTimeout.Location = new Point(124, 43);
			this.textBoxOnlineTimeout.MaxLength = 100;
			this.textBoxOnlineTimeout.Name = "textBoxOnlineTimeout";
			this.textBoxOnlineTimeout.Size = new Size(140, 20);
			this.textBoxOnlineTimeout.TabIndex = 2;
			this.textBoxOnlineTimeout.KeyPress += new KeyPressEventHandler(this.textBoxOnlineTimeout_KeyPress);
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new Point(6, 46);
			this.label14.Name = "label14";
			this.label14.Size = new Size(117, 13);
			this.label14.TabIndex = 4;
			this.label14.Text = "Время ожидания, сек";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new Point(6, 22);
			this.label15.Name = "label15";
			this.label15.Size = new Size(108, 13);
			this.label15.TabIndex = 3;
			this.label15.Text = "Адрес подключения";
			// 
			// textBoxOnlineAddress
			// 
			this.textBoxOnlineAddress.Location = new Point(124, 19);
			this.textBoxOnlineAddress.MaxLength = 100;
			this.textBoxOnlineAddress.Name = "textBoxOnlineAddress";
			this.textBoxOnlineAddress.Size = new Size(140, 20);
			this.textBoxOnlineAddress.TabIndex = 1;
			// 
			// groupBoxLocalCashProfile
			// 
			this.groupBoxLocalCashProfile.Controls.Add(this.btnSelectCashProfile);
			this.groupBoxLocalCashProfile.Controls.Add(this.label9);
			this.groupBoxLocalCashProfile.Controls.Add(this.textBoxCashProfile);
			this.groupBoxLocalCashProfile.Location = new Point(8, 251);
			this.groupBoxLocalCashProfile.Name = "groupBoxLocalCashProfile";
			this.groupBoxLocalCashProfile.Size = new Size(555, 52);
			this.groupBoxLocalCashProfile.TabIndex = 3;
			this.groupBoxLocalCashProfile.TabStop = false;
			this.groupBoxLocalCashProfile.Text = " Локальный профиль киоска ";
			// 
			// btnSelectCashProfile
			// 
			this.btnSelectCashProfile.Location = new Point(454, 17);
			this.btnSelectCashProfile.Name = "btnSelectCashProfile";
			this.btnSelectCashProfile.Size = new Size(90, 23);
			this.btnSelectCashProfile.TabIndex = 2;
			this.btnSelectCashProfile.Text = "Выбрать";
			this.btnSelectCashProfile.UseVisualStyleBackColor = true;
			this.btnSelectCashProfile.Click += new EventHandler(this.btnSelectCashProfile_Click);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new Point(6, 22);
			this.label9.Name = "label9";
			this.label9.Size = new Size(92, 13);
			this.label9.TabIndex = 0;
			this.label9.Text = "Профиль киоска";
			this.label9.TextAlign = ContentAlignment.TopRight;
			// 
			// textBoxCashProfile
			// 
			this.textBoxCashProfile.AcceptsReturn = true;
			this.textBoxCashProfile.Location = new Point(113, 19);
			this.textBoxCashProfile.Name = "textBoxCashProfile";
			this.textBoxCashProfile.ReadOnly = true;
			this.textBoxCashProfile.Size = new Size(331, 20);
			this.textBoxCashProfile.TabIndex = 1;
			// 
			// groupBoxConnection
			// 
			this.groupBoxConnection.Controls.Add(this.buttonCheckConnection);
			this.groupBoxConnection.Controls.Add(this.textBoxPassword);
			this.groupBoxConnection.Controls.Add(this.textBoxLogin);
			this.groupBoxConnection.Controls.Add(this.textBoxDBName);
			this.groupBoxConnection.Controls.Add(this.comboBoxDBType);
			this.groupBoxConnection.Controls.Add(this.label5);
			this.groupBoxConnection.Controls.Add(this.label4);
			this.groupBoxConnection.Controls.Add(this.label3);
			this.groupBoxConnection.Controls.Add(this.label2);
			this.groupBoxConnection.Controls.Add(this.textBoxLocation);
			this.groupBoxConnection.Controls.Add(this.label1);
			this.groupBoxConnection.Controls.Add(this.checkBoxUsePool);
			this.groupBoxConnection.Location = new Point(8, 4);
			this.groupBoxConnection.Name = "groupBoxConnection";
			this.groupBoxConnection.Size = new Size(274, 244);
			this.groupBoxConnection.TabIndex = 1;
			this.groupBoxConnection.TabStop = false;
			this.groupBoxConnection.Text = " Соединение с базой сервера данных ";
			// 
			// buttonCheckConnection
			// 
			this.buttonCheckConnection.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.buttonCheckConnection.Location = new Point(113, 212);
			this.buttonCheckConnection.Name = "buttonCheckConnection";
			this.buttonCheckConnection.Size = new Size(150, 23);
			this.buttonCheckConnection.TabIndex = 7;
			this.buttonCheckConnection.Text = "Проверить соединение";
			this.buttonCheckConnection.UseVisualStyleBackColor = true;
			this.buttonCheckConnection.Click += new EventHandler(this.buttonCheckConnection_Click);
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new Point(113, 115);
			this.textBoxPassword.MaxLength = 100;
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new Size(150, 20);
			this.textBoxPassword.TabIndex = 5;
			// 
			// textBoxLogin
			// 
			this.textBoxLogin.AcceptsReturn = true;
			this.textBoxLogin.Location = new Point(113, 92);
			this.textBoxLogin.MaxLength = 100;
			this.textBoxLogin.Name = "textBoxLogin";
			this.textBoxLogin.Size = new Size(150, 20);
			this.textBoxLogin.TabIndex = 4;
			// 
			// textBoxDBName
			// 
			this.textBoxDBName.Location = new Point(113, 66);
			this.textBoxDBName.MaxLength = 100;
			this.textBoxDBName.Name = "textBoxDBName";
			this.textBoxDBName.Size = new Size(150, 20);
			this.textBoxDBName.TabIndex = 3;
			// 
			// comboBoxDBType
			// 
			this.comboBoxDBType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxDBType.FormattingEnabled = true;
			this.comboBoxDBType.Items.AddRange(new object[] {
				"MS SQL Server",
				"Oracle",
				"Firebird",
				"PostgreSQL"});
			this.comboBoxDBType.Location = new Point(113, 19);
			this.comboBoxDBType.MaxLength = 100;
			this.comboBoxDBType.Name = "comboBoxDBType";
			this.comboBoxDBType.Size = new Size(150, 21);
			this.comboBoxDBType.TabIndex = 1;
			this.comboBoxDBType.SelectedIndexChanged += new EventHandler(this.comboBoxDBType_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new Point(6, 118);
			this.label5.Name = "label5";
			this.label5.Size = new Size(45, 13);
			this.label5.TabIndex = 6;
			this.label5.Text = "Пароль";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new Point(6, 95);
			this.label4.Name = "label4";
			this.label4.Size = new Size(38, 13);
			this.label4.TabIndex = 5;
			this.label4.Text = "Логин";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new Point(6, 69);
			this.label3.Name = "label3";
			this.label3.Size = new Size(98, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Имя базы данных";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(6, 46);
			this.label2.Name = "label2";
			this.label2.Size = new Size(73, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Размещение";
			// 
			// textBoxLocation
			// 
			this.textBoxLocation.Location = new Point(113, 43);
			this.textBoxLocation.MaxLength = 100;
			this.textBoxLocation.Name = "textBoxLocation";
			this.textBoxLocation.Size = new Size(150, 20);
			this.textBoxLocation.TabIndex = 2;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(6, 22);
			this.label1.Name = "label1";
			this.label1.Size = new Size(95, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Тип базы данных";
			// 
			// checkBoxUsePool
			// 
			this.checkBoxUsePool.Location = new Point(113, 138);
			this.checkBoxUsePool.Name = "checkBoxUsePool";
			this.checkBoxUsePool.Size = new Size(121, 30);
			this.checkBoxUsePool.TabIndex = 6;
			this.checkBoxUsePool.Text = "использовать пул соединений";
			this.checkBoxUsePool.TextAlign = ContentAlignment.TopLeft;
			this.checkBoxUsePool.UseVisualStyleBackColor = true;
			// 
			// groupBoxConnection2
			// 
			this.groupBoxConnection2.Controls.Add(this.buttonCheckConnection2);
			this.groupBoxConnection2.Controls.Add(this.textBoxPassword2);
			this.groupBoxConnection2.Controls.Add(this.textBoxLogin2);
			this.groupBoxConnection2.Controls.Add(this.textBoxDBName2);
			this.groupBoxConnection2.Controls.Add(this.comboBoxDBType2);
			this.groupBoxConnection2.Controls.Add(this.label6);
			this.groupBoxConnection2.Controls.Add(this.label7);
			this.groupBoxConnection2.Controls.Add(this.label8);
			this.groupBoxConnection2.Controls.Add(this.label10);
			this.groupBoxConnection2.Controls.Add(this.textBoxLocation2);
			this.groupBoxConnection2.Controls.Add(this.label11);
			this.groupBoxConnection2.Controls.Add(this.checkBoxUsePool2);
			this.groupBoxConnection2.Location = new Point(553, 1);
			this.groupBoxConnection2.Name = "groupBoxConnection2";
			this.groupBoxConnection2.Size = new Size(274, 244);
			this.groupBoxConnection2.TabIndex = 1;
			this.groupBoxConnection2.TabStop = false;
			this.groupBoxConnection2.Text = " Соединение с базой данных СПП";
			this.groupBoxConnection2.Visible = false;
			// 
			// buttonCheckConnection2
			// 
			this.buttonCheckConnection2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.buttonCheckConnection2.Location = new Point(113, 212);
			this.buttonCheckConnection2.Name = "buttonCheckConnection2";
			this.buttonCheckConnection2.Size = new Size(150, 23);
			this.buttonCheckConnection2.TabIndex = 7;
			this.buttonCheckConnection2.Text = "Проверить соединение";
			this.buttonCheckConnection2.UseVisualStyleBackColor = true;
			// 
			// textBoxPassword2
			// 
			this.textBoxPassword2.Location = new Point(113, 115);
			this.textBoxPassword2.MaxLength = 100;
			this.textBoxPassword2.Name = "textBoxPassword2";
			this.textBoxPassword2.PasswordChar = '*';
			this.textBoxPassword2.Size = new Size(150, 20);
			this.textBoxPassword2.TabIndex = 5;
			// 
			// textBoxLogin2
			// 
			this.textBoxLogin2.AcceptsReturn = true;
			this.textBoxLogin2.Location = new Point(113, 92);
			this.textBoxLogin2.MaxLength = 100;
			this.textBoxLogin2.Name = "textBoxLogin2";
			this.textBoxLogin2.Size = new Size(150, 20);
			this.textBoxLogin2.TabIndex = 4;
			// 
			// textBoxDBName2
			// 
			this.textBoxDBName2.Location = new Point(113, 66);
			this.textBoxDBName2.MaxLength = 100;
			this.textBoxDBName2.Name = "textBoxDBName2";
			this.textBoxDBName2.Size = new Size(150, 20);
			this.textBoxDBName2.TabIndex = 3;
			// 
			// comboBoxDBType2
			// 
			this.comboBoxDBType2.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxDBType2.FormattingEnabled = true;
			this.comboBoxDBType2.Items.AddRange(new object[] {
				"MS SQL Server",
				"Oracle",
				"Firebird"});
			this.comboBoxDBType2.Location = new Point(113, 19);
			this.comboBoxDBType2.MaxLength = 100;
			this.comboBoxDBType2.Name = "comboBoxDBType2";
			this.comboBoxDBType2.Size = new Size(150, 21);
			this.comboBoxDBType2.TabIndex = 1;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new Point(6, 118);
			this.label6.Name = "label6";
			this.label6.Size = new Size(45, 13);
			this.label6.TabIndex = 6;
			this.label6.Text = "Пароль";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new Point(6, 95);
			this.label7.Name = "label7";
			this.label7.Size = new Size(38, 13);
			this.label7.TabIndex = 5;
			this.label7.Text = "Логин";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new Point(6, 69);
			this.label8.Name = "label8";
			this.label8.Size = new Size(98, 13);
			this.label8.TabIndex = 4;
			this.label8.Text = "Имя базы данных";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new Point(6, 46);
			this.label10.Name = "label10";
			this.label10.Size = new Size(73, 13);
			this.label10.TabIndex = 3;
			this.label10.Text = "Размещение";
			// 
			// textBoxLocation2
			// 
			this.textBoxLocation2.Location = new Point(113, 43);
			this.textBoxLocation2.MaxLength = 100;
			this.textBoxLocation2.Name = "textBoxLocation2";
			this.textBoxLocation2.Size = new Size(150, 20);
			this.textBoxLocation2.TabIndex = 2;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new Point(6, 22);
			this.label11.Name = "label11";
			this.label11.Size = new Size(95, 13);
			this.label11.TabIndex = 0;
			this.label11.Text = "Тип базы данных";
			// 
			// checkBoxUsePool2
			// 
			this.checkBoxUsePool2.Location = new Point(113, 138);
			this.checkBoxUsePool2.Name = "checkBoxUsePool2";
			this.checkBoxUsePool2.Size = new Size(121, 30);
			this.checkBoxUsePool2.TabIndex = 6;
			this.checkBoxUsePool2.Text = "использовать пул соединения";
			this.checkBoxUsePool2.TextAlign = ContentAlignment.TopLeft;
			this.checkBoxUsePool2.UseVisualStyleBackColor = true;
			// 
			// tabPageQuery
			// 
			this.tabPageQuery.Controls.Add(this.panelRight);
			this.tabPageQuery.Controls.Add(this.dataGridViewPlugins);
			this.tabPageQuery.Location = new Point(4, 22);
			this.tabPageQuery.Name = "tabPageQuery";
			this.tabPageQuery.Padding = new Padding(3);
			this.tabPageQuery.Size = new Size(572, 311);
			this.tabPageQuery.TabIndex = 1;
			this.tabPageQuery.Text = "Управление запросами";
			this.tabPageQuery.UseVisualStyleBackColor = true;
			// 
			// panelRight
			// 
			this.panelRight.Controls.Add(this.groupBoxMarkers);
			this.panelRight.Controls.Add(this.groupBoxQueryDesc);
			this.panelRight.Dock = DockStyle.Right;
			this.panelRight.Location = new Point(312, 3);
			this.panelRight.Name = "panelRight";
			this.panelRight.Size = new Size(257, 305);
			this.panelRight.TabIndex = 3;
			// 
			// groupBoxMarkers
			// 
			this.groupBoxMarkers.Controls.Add(this.listViewMarker);
			this.groupBoxMarkers.Controls.Add(this.buttonAdd);
			this.groupBoxMarkers.Controls.Add(this.buttonDeleteAll);
			this.groupBoxMarkers.Controls.Add(this.buttonEdit);
			this.groupBoxMarkers.Controls.Add(this.buttonDelete);
			this.groupBoxMarkers.Dock = DockStyle.Fill;
			this.groupBoxMarkers.Location = new Point(0, 62);
			this.groupBoxMarkers.Name = "groupBoxMarkers";
			this.groupBoxMarkers.Padding = new Padding(5);
			this.groupBoxMarkers.Size = new Size(257, 243);
			this.groupBoxMarkers.TabIndex = 2;
			this.groupBoxMarkers.TabStop = false;
			this.groupBoxMarkers.Text = " Идентификаторы доступа ";
			// 
			// listViewMarker
			// 
			this.listViewMarker.Dock = DockStyle.Left;
			this.listViewMarker.FullRowSelect = true;
			this.listViewMarker.HeaderStyle = ColumnHeaderStyle.None;
			this.listViewMarker.HideSelection = false;
			this.listViewMarker.LabelEdit = true;
			this.listViewMarker.LabelWrap = false;
			this.listViewMarker.Location = new Point(5, 18);
			this.listViewMarker.MultiSelect = false;
			this.listViewMarker.Name = "listViewMarker";
			this.listViewMarker.ShowGroups = false;
			this.listViewMarker.Size = new Size(150, 220);
			this.listViewMarker.TabIndex = 1;
			this.listViewMarker.UseCompatibleStateImageBehavior = false;
			this.listViewMarker.View = View.List;
			this.listViewMarker.AfterLabelEdit += new LabelEditEventHandler(this.listViewMarker_AfterLabelEdit);
			this.listViewMarker.DoubleClick += new EventHandler(this.listViewMarker_DoubleClick);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new Point(161, 18);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new Size(90, 23);
			this.buttonAdd.TabIndex = 2;
			this.buttonAdd.Text = "Добавить";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
			// 
			// buttonDeleteAll
			// 
			this.buttonDeleteAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.buttonDeleteAll.Location = new Point(161, 214);
			this.buttonDeleteAll.Name = "buttonDeleteAll";
			this.buttonDeleteAll.Size = new Size(90, 23);
			this.buttonDeleteAll.TabIndex = 5;
			this.buttonDeleteAll.Text = "Удалить все";
			this.buttonDeleteAll.UseVisualStyleBackColor = true;
			this.buttonDeleteAll.Click += new EventHandler(this.buttonDeleteAll_Click);
			// 
			// buttonEdit
			// 
			this.buttonEdit.Location = new Point(161, 47);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new Size(90, 23);
			this.buttonEdit.TabIndex = 3;
			this.buttonEdit.Text = "Изменить";
			this.buttonEdit.UseVisualStyleBackColor = true;
			this.buttonEdit.Click += new EventHandler(this.buttonEdit_Click);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Location = new Point(161, 76);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new Size(90, 23);
			this.buttonDelete.TabIndex = 4;
			this.buttonDelete.Text = "Удалить";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
			// 
			// groupBoxQueryDesc
			// 
			this.groupBoxQueryDesc.Controls.Add(this.labelQueryDesc);
			this.groupBoxQueryDesc.Dock = DockStyle.Top;
			this.groupBoxQueryDesc.Location = new Point(0, 0);
			this.groupBoxQueryDesc.Name = "groupBoxQueryDesc";
			this.groupBoxQueryDesc.Size = new Size(257, 62);
			this.groupBoxQueryDesc.TabIndex = 3;
			this.groupBoxQueryDesc.TabStop = false;
			this.groupBoxQueryDesc.Text = " Описание ";
			// 
			// labelQueryDesc
			// 
			this.labelQueryDesc.Location = new Point(5, 15);
			this.labelQueryDesc.Name = "labelQueryDesc";
			this.labelQueryDesc.Size = new Size(245, 40);
			this.labelQueryDesc.TabIndex = 0;
			this.labelQueryDesc.Text = "labelQueryDesc";
			// 
			// dataGridViewPlugins
			// 
			this.dataGridViewPlugins.AllowUserToAddRows = false;
			this.dataGridViewPlugins.AllowUserToDeleteRows = false;
			this.dataGridViewPlugins.AllowUserToResizeRows = false;
			this.dataGridViewPlugins.AutoGenerateColumns = false;
			this.dataGridViewPlugins.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			this.dataGridViewPlugins.ColumnHeadersHeight = 20;
			this.dataGridViewPlugins.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dataGridViewPlugins.Columns.AddRange(new DataGridViewColumn[] {
				this.columnID,
				this.сolumnName,
				this.columnIsActive});
			this.dataGridViewPlugins.DataSource = this.bindingSourceQuery;
			this.dataGridViewPlugins.Dock = DockStyle.Left;
			this.dataGridViewPlugins.Location = new Point(3, 3);
			this.dataGridViewPlugins.MultiSelect = false;
			this.dataGridViewPlugins.Name = "dataGridViewPlugins";
			this.dataGridViewPlugins.RowHeadersVisible = false;
			this.dataGridViewPlugins.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dataGridViewPlugins.RowTemplate.Height = 20;
			this.dataGridViewPlugins.RowTemplate.Resizable = DataGridViewTriState.False;
			this.dataGridViewPlugins.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewPlugins.Size = new Size(305, 305);
			this.dataGridViewPlugins.TabIndex = 1;
			this.dataGridViewPlugins.DataError += new DataGridViewDataErrorEventHandler(this.dataGridViewPlugins_DataError);
			// 
			// columnID
			// 
			this.columnID.DataPropertyName = "ID";
			this.columnID.HeaderText = "ID запроса";
			this.columnID.Name = "columnID";
			this.columnID.ReadOnly = true;
			this.columnID.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.columnID.Visible = false;
			// 
			// сolumnName
			// 
			this.сolumnName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.сolumnName.DataPropertyName = "Name";
			this.сolumnName.HeaderText = "Наименование запроса";
			this.сolumnName.MinimumWidth = 50;
			this.сolumnName.Name = "сolumnName";
			this.сolumnName.ReadOnly = true;
			this.сolumnName.SortMode = DataGridViewColumnSortMode.NotSortable;
			// 
			// columnIsActive
			// 
			this.columnIsActive.DataPropertyName = "IsActive";
			dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.NullValue = "0";
			this.columnIsActive.DefaultCellStyle = dataGridViewCellStyle1;
			this.columnIsActive.FalseValue = "False";
			this.columnIsActive.HeaderText = "Активен";
			this.columnIsActive.IndeterminateValue = "False";
			this.columnIsActive.MinimumWidth = 40;
			this.columnIsActive.Name = "columnIsActive";
			this.columnIsActive.TrueValue = "True";
			this.columnIsActive.Width = 55;
			// 
			// bindingSourceQuery
			// 
			this.bindingSourceQuery.CurrentChanged += new EventHandler(this.bindingSourceQuery_CurrentChanged);
			// 
			// SettingsForm
			// 
			this.AcceptButton = this.buttonSave;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(580, 369);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.panelBottom);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Настройки плагина операций торговли";
			this.panelBottom.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabPageConnection.ResumeLayout(false);
			this.groupBoxAccess.ResumeLayout(false);
			this.groupBoxAccess.PerformLayout();
			this.groupBoxLocalCashProfile.ResumeLayout(false);
			this.groupBoxLocalCashProfile.PerformLayout();
			this.groupBoxConnection.ResumeLayout(false);
			this.groupBoxConnection.PerformLayout();
			this.groupBoxConnection2.ResumeLayout(false);
			this.groupBoxConnection2.PerformLayout();
			this.tabPageQuery.ResumeLayout(false);
			this.panelRight.ResumeLayout(false);
			this.groupBoxMarkers.ResumeLayout(false);
			this.groupBoxQueryDesc.ResumeLayout(false);
			((ISupportInitialize)(this.dataGridViewPlugins)).EndInit();
			((ISupportInitialize)(this.bindingSourceQuery)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
