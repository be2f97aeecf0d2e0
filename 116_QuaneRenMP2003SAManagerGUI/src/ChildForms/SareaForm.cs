/*
 * Sales point list window. It takes three domain objects from the one passed in. The main domain
 * opens edit forms, saves and clears. The sarea domain supplies permissions, deletion and a change
 * event. The show domain loads and holds the table the grid binds to. Every load or refresh ends
 * in Bind, which rebinds the grid and sets the buttons from the permissions and the
 * deleted-records mode.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using QuaneRen.MP2003.SAManager.Domain;
	using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

	/// <summary>
	/// Окно точек продаж (меню «Точки продаж»): список действующих или удалённых точек с их
	/// фирмами; добавление, изменение и восстановление — окном UpdateSareaForm, удаление.
	/// </summary>
	public class SareaForm : Form
	{
		private DataGridView sareaGrid;
		private Button addButton;
		private Button modifyButton;
		private Button deleteButton;
		private Button showHideDeletedButton;
		private Button restoreButton;
		private FlowLayoutPanel actionPanel;

		private ISareaFormDomain mainDomain;
		private ISareaFormSareaDomain sareaDomain;
		private ISareaFormShowSareaDomain showSareaDomain;
		private bool deletedRecordsAreShown;

		public SareaForm(ISareaFormDomain mainDomain)
		{
			InitializeComponent();
			this.mainDomain = mainDomain;
			this.sareaDomain = mainDomain.ISareaDomain;
			this.showSareaDomain = sareaDomain.IShowDomain;
			// SareaForm_Closed removes this handler again. Removing a new delegate for the same
			// method and target detaches this one.
			sareaDomain.InterfaceNeedToUpdateSource += new MethodInvoker(sareaDomain_InterfaceNeedToUpdateSource);
			Text = "Точки продаж";
			Load += new EventHandler(SareaForm_Load);
			Closed += new EventHandler(SareaForm_Closed);
		}

		/// <summary>
		/// AutoGenerateColumns is off, so only the three columns added here appear, matched by
		/// DataPropertyName to the source table's columns. The Fill grid is added before the Bottom
		/// panel, so the panel is docked first and the grid takes only the space that remains.
		/// </summary>
		private void InitializeComponent()
		{
			sareaGrid = new DataGridView();
			actionPanel = new FlowLayoutPanel();
			addButton = NewButton("Добавить", new EventHandler(addButton_Click));
			modifyButton = NewButton("Изменить", new EventHandler(modifyButton_Click));
			deleteButton = NewButton("Удалить", new EventHandler(deleteButton_Click));
			restoreButton = NewButton("Восстановить", new EventHandler(restoreButton_Click));
			showHideDeletedButton = NewButton(UIResourceManager.GetString(1004), new EventHandler(showHideDeletedButton_Click));
			showHideDeletedButton.Width = 140;

			sareaGrid.Dock = DockStyle.Fill;
			sareaGrid.ReadOnly = true;
			sareaGrid.AllowUserToAddRows = false;
			sareaGrid.AllowUserToDeleteRows = false;
			sareaGrid.MultiSelect = false;
			sareaGrid.RowHeadersVisible = false;
			sareaGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			sareaGrid.AutoGenerateColumns = false;
			sareaGrid.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
			sareaGrid.Columns.Add(NewColumn("SAREAID", UIResourceManager.GetString(1009), 60));
			sareaGrid.Columns.Add(NewColumn("SAREANAME", UIResourceManager.GetString(1000), 250));
			sareaGrid.Columns.Add(NewColumn("FIRMNAME", UIResourceManager.GetString(1001), 200));
			sareaGrid.CellDoubleClick += new DataGridViewCellEventHandler(sareaGrid_CellDoubleClick);

			actionPanel.Dock = DockStyle.Bottom;
			actionPanel.Height = 34;
			actionPanel.Controls.AddRange(new Control[] { addButton, modifyButton, deleteButton, restoreButton, showHideDeletedButton });

			ClientSize = new Size(560, 400);
			Controls.Add(sareaGrid);
			Controls.Add(actionPanel);
		}

		private static Button NewButton(string text, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.Width = 95;
			button.Click += click;
			return button;
		}

		private static DataGridViewTextBoxColumn NewColumn(string field, string header, int width)
		{
			DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
			column.DataPropertyName = field;
			column.HeaderText = header;
			column.Width = width;
			return column;
		}

		private void SareaForm_Load(object sender, EventArgs e)
		{
			LoadData();
		}

		private void SareaForm_Closed(object sender, EventArgs e)
		{
			sareaDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(sareaDomain_InterfaceNeedToUpdateSource);
			mainDomain.Clear();
		}

		/// <summary>Справочник изменён (в этом или другом окне): список перечитывается.</summary>
		private void sareaDomain_InterfaceNeedToUpdateSource()
		{
			// Events that arrive before the window handle exists are dropped, and Load reads the
			// data anyway. BeginInvoke queues the refresh on the form's thread, so the handler
			// returns at once.
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(UpdateSource));
		}

		private void UpdateSource()
		{
			// Unlike LoadData, this does not read deletedRecordsAreShown. Errors are shown and
			// logged, not rethrown.
			try
			{
				showSareaDomain.UpdateSource();
				Bind();
			}
			catch (Exception ex)
			{
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
		}

		private void LoadData()
		{
			try
			{
				if (deletedRecordsAreShown)
					showSareaDomain.LoadDeletedData();
				else
					showSareaDomain.LoadNotDeletedData();
				Bind();
			}
			catch (Exception ex)
			{
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
		}

		private void Bind()
		{
			sareaGrid.DataSource = showSareaDomain.Source;
			ApplyRights();
		}

		private void ApplyRights()
		{
			IPermissions permissions = sareaDomain.IPermissions;
			// Modify, delete and restore need a row; with an empty table they stay visible but
			// disabled. For example, a user who may create and delete but not restore sees none of
			// the action buttons while viewing deleted records.
			bool any = showSareaDomain.Source.Rows.Count > 0;
			addButton.Visible = permissions.MayCreate && !deletedRecordsAreShown;
			modifyButton.Visible = permissions.MayModify && !deletedRecordsAreShown;
			deleteButton.Visible = permissions.MayDelete && !deletedRecordsAreShown;
			restoreButton.Visible = permissions.MayRestore && deletedRecordsAreShown;
			showHideDeletedButton.Visible = permissions.MayBrowseDeleted;
			modifyButton.Enabled = deleteButton.Enabled = restoreButton.Enabled = any;
			showHideDeletedButton.Text = UIResourceManager.GetString(deletedRecordsAreShown ? 1003 : 1004);
		}

		private int? GetCurrentSareaId()
		{
			DataGridViewRow row = sareaGrid.CurrentRow;
			if (row == null)
				return null;
			DataRowView view = row.DataBoundItem as DataRowView;
			// Returns null when no row is current or the row is not a DataRowView. The show domain
			// supplies the name of the id column.
			return view == null ? (int?)null : Convert.ToInt32(view[showSareaDomain.SareaIdColumnName]);
		}

		private void OpenUpdateForm(UserActionType action, int sareaId, int errorText)
		{
			try
			{
				UpdateSareaForm form = new UpdateSareaForm(this, action, mainDomain.IUpdateSareaFormDomain, sareaId);
				form.ShowInTaskbar = false;
				// The list is reread only after OK. errorText is the resource key for the message
				// shown if opening or running the form throws.
				if (form.ShowDialog() == DialogResult.OK)
					UpdateSource();
			}
			catch (Exception ex)
			{
				SAMessage.ShowAndLogApplicationErrorEx(this, UIResourceManager.GetString(errorText), ex);
			}
		}

		private void addButton_Click(object sender, EventArgs e)
		{
			OpenUpdateForm(UserActionType.Add, -1, 1006);
		}

		private void modifyButton_Click(object sender, EventArgs e)
		{
			int? sareaId = GetCurrentSareaId();
			if (sareaId.HasValue)
				OpenUpdateForm(UserActionType.Modify, sareaId.Value, 1007);
		}

		private void restoreButton_Click(object sender, EventArgs e)
		{
			int? sareaId = GetCurrentSareaId();
			if (sareaId.HasValue)
				OpenUpdateForm(UserActionType.Restore, sareaId.Value, 1008);
		}

		private void sareaGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// RowIndex is -1 when a header is double-clicked. Because the double-click goes
			// through button visibility, it can do no more than the user's rights allow.
			if (e.RowIndex < 0)
				return;
			if (deletedRecordsAreShown)
			{
				if (restoreButton.Visible)
					restoreButton_Click(sender, e);
			}
			else if (modifyButton.Visible)
			{
				modifyButton_Click(sender, e);
			}
		}

		private void deleteButton_Click(object sender, EventArgs e)
		{
			int? sareaId = GetCurrentSareaId();
			if (!sareaId.HasValue)
				return;
			if (MessageBox.Show(this, UIResourceManager.GetString(1010), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			try
			{
				// If Delete throws, Save and the refresh are skipped. ServerPolicyException is
				// caught first and shown as a warning rather than as an application error.
				sareaDomain.IDeleteDomain.Delete(sareaId.Value);
				mainDomain.Save();
				UpdateSource();
			}
			catch (ServerPolicyException ex)
			{
				SAMessage.ShowAndLogServerPolicyWarning(this, ex);
			}
			catch (Exception ex)
			{
				SAMessage.ShowAndLogApplicationErrorEx(this, UIResourceManager.GetString(1005), ex);
			}
		}

		private void showHideDeletedButton_Click(object sender, EventArgs e)
		{
			// LoadData reloads in the new mode, and Bind then switches the button set and the
			// toggle text.
			deletedRecordsAreShown = !deletedRecordsAreShown;
			LoadData();
		}
	}
}
