/*
 * Base window for a reference table kept by an IDirectoryFormDomain: a read-only grid of the
 * domain's Source table, with buttons and a context menu for add, modify, delete, browsing deleted
 * rows and restore. A derived form supplies the edit dialog through CreateUpdateForm; delete and
 * restore call the domain directly and then Save. Every action ends in LoadData, which refetches
 * deleted or live rows, rebinds the grid and recomputes which commands are enabled. The domain's
 * InterfaceNeedToUpdateSource event triggers the same reload. Rights decide visibility once, at
 * construction; the mode and row count decide what is enabled after each load.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Окно справочника по образцу окна уровней цен: список записей таблицы, добавление, изменение,
	/// удаление, просмотр удалённых и восстановление, кнопки по правам пользователя. Поля окна
	/// изменения — поля домена (EditColumnNames), их подписи — labels; в списке первые listColumnCount.
	/// </summary>
	public class DirectoryForm : Form
	{
		protected readonly IDirectoryFormDomain domain;
		private readonly string[] labels;
		private readonly int listColumnCount;
		/// <summary>
		/// Switches the grid between live and deleted rows; add, modify and delete are disabled
		/// while it is true.
		/// </summary>
		private bool deletedRecordsAreShown;

		private GroupBox actionGroupBox;
		private Button addButton;
		private Button deleteButton;
		private Button modifyButton;
		private Button showHideDeletedButton;
		private Button restoreButton;
		private GroupBox infoGroupBox;
		private DataGrid dataGrid;
		private ContextMenu contextMenu;
		private MenuItem addMenuItem;
		private MenuItem deleteMenuItem;
		private MenuItem modifyMenuItem;
		private MenuItem actionsSeparatorMenuItem;
		private MenuItem showHideDeletedRecordsMenuItem;
		private MenuItem restoreMenuItem;

		/// <summary>
		/// The controls must exist before TuneDataGrid and ApplyRights use them. TuneDataGrid reads
		/// domain.Source.TableName, so the domain must already hold a Source table. Data is first
		/// loaded on Load, and the subscription made here is removed in FormClosing.
		/// </summary>
		protected DirectoryForm(IDirectoryFormDomain domain, string text, string[] labels, int listColumnCount)
		{
			this.domain = domain;
			this.labels = labels;
			this.listColumnCount = listColumnCount;
			InitializeComponent();
			Text = text;
			domain.InterfaceNeedToUpdateSource += new MethodInvoker(domain_InterfaceNeedToUpdateSource);
			TuneDataGrid();
			ApplyRights();
			Load += new EventHandler(DirectoryForm_Load);
			FormClosing += new FormClosingEventHandler(DirectoryForm_FormClosing);
		}

		/// <summary>Окно добавления или изменения записи (id — -1 при добавлении).</summary>
		protected virtual UpdateDirectoryForm CreateUpdateForm(UserActionType action, int id)
		{
			// Derived forms override this to enable add and modify. The base throws, and AddRecord
			// and ModifyRecord show that as an application error.
			throw new NotSupportedException();
		}

		#region Actions

		private void AddRecord()
		{
			try
			{
				UpdateDirectoryForm form = CreateUpdateForm(UserActionType.Add, -1);
				form.ShowInTaskbar = false;
				// The list is reloaded only when the dialog ends with OK.
				if (form.ShowDialog(this) == DialogResult.OK)
					LoadData();
			}
			catch (ServerPolicyException exc)
			{
				SAMessage.ShowAndLogServerPolicyWarning(this, exc);
			}
			catch (Exception exc)
			{
				SAMessage.ShowAndLogApplicationError(this, exc);
			}
		}

		private void ModifyRecord()
		{
			try
			{
				int id = GetCurrentId();
				// -1 means no row is selected, so no dialog opens.
				if (id < 0)
					return;
				UpdateDirectoryForm form = CreateUpdateForm(UserActionType.Modify, id);
				form.ShowInTaskbar = false;
				if (form.ShowDialog(this) == DialogResult.OK)
					LoadData();
			}
			catch (Exception exc)
			{
				SAMessage.ShowAndLogApplicationError(this, exc);
			}
		}

		private void DeleteRecord()
		{
			int id = GetCurrentId();
			if (id < 0)
				return;
			try
			{
				domain.Delete(id);
				// Save follows each Delete so the change is stored at once.
				domain.Save();
			}
			catch (ServerPolicyException exc)
			{
				SAMessage.ShowAndLogServerPolicyWarning(this, exc);
			}
			catch (Exception exc)
			{
				SAMessage.ShowAndLogApplicationError(this, exc);
			}
			// The list is reloaded even when the delete failed, so the grid shows what the domain
			// now holds.
			LoadData();
		}

		private void RestoreRecord()
		{
			int id = GetCurrentId();
			if (id < 0)
				return;
			try
			{
				domain.Restore(id);
				domain.Save();
			}
			catch (ServerPolicyException exc)
			{
				SAMessage.ShowAndLogServerPolicyWarning(this, exc);
			}
			catch (Exception exc)
			{
				SAMessage.ShowAndLogApplicationError(this, exc);
			}
			LoadData();
		}

		private void ShowHideDeletedRecords()
		{
			// Toggling the mode reloads at once, which also switches the button caption between
			// its two resource texts.
			deletedRecordsAreShown = !deletedRecordsAreShown;
			LoadData();
		}

		#endregion

		#region Utility

		protected void LoadData()
		{
			try
			{
				// Unbinding first makes the later assignment a real rebind even when Source is the
				// same table object.
				dataGrid.DataSource = null;
				if (deletedRecordsAreShown)
					domain.LoadDeletedData();
				else
					domain.LoadNotDeletedData();
				dataGrid.DataSource = domain.Source;
			}
			catch (Exception exc)
			{
				SAMessage.ShowAndLogApplicationError(this, exc);
			}
			// This runs even after a failed load, so the commands match whatever Source now holds.
			UpdateMenuAndButtonsState();
		}

		private void ApplyRights()
		{
			IPermissions permissions = domain.IPermissions;
			addMenuItem.Visible = addButton.Visible = permissions.MayCreate;
			modifyMenuItem.Visible = modifyButton.Visible = permissions.MayModify;
			deleteMenuItem.Visible = deleteButton.Visible = permissions.MayDelete;
			showHideDeletedRecordsMenuItem.Visible = showHideDeletedButton.Visible = permissions.MayBrowseDeleted;
			restoreMenuItem.Visible = restoreButton.Visible = permissions.MayRestore;
			// With no right at all, both the action group box and the context menu are removed.
			if (!(permissions.MayCreate || permissions.MayModify || permissions.MayDelete || permissions.MayBrowseDeleted || permissions.MayRestore))
			{
				dataGrid.ContextMenu = null;
				actionGroupBox.Visible = false;
			}
			// The separator shows only when there are items both above it (add, modify, delete)
			// and below it (browse deleted, restore).
			actionsSeparatorMenuItem.Visible = (permissions.MayCreate || permissions.MayModify || permissions.MayDelete) &&
				(permissions.MayBrowseDeleted || permissions.MayRestore);
		}

		private void TuneDataGrid()
		{
			dataGrid.ContextMenu = contextMenu;
			DataGridTableStyle gridTableStyle = new DataGridTableStyle();
			// labels and EditColumnNames are indexed up to listColumnCount, so each needs at least
			// that many entries; the first listColumnCount edit columns become list columns.
			for (int i = 0; i < listColumnCount; i++)
			{
				SaManagerColoredTextBoxColumn column = new SaManagerColoredTextBoxColumn();
				column.HeaderText = labels[i];
				column.MappingName = domain.EditColumnNames[i];
				// Columns share the grid width minus a scroll bar and 4 pixels. For example, width
				// 627, a 17-pixel bar and 3 columns give (627-17-4)/3 = 202 each.
				column.Width = (dataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4) / listColumnCount;
				column.ShowSelect = true;
				gridTableStyle.GridColumnStyles.Add(column);
			}
			// The style applies only to a table with this name, so it must match the table bound
			// in LoadData.
			gridTableStyle.MappingName = domain.Source.TableName;
			gridTableStyle.GridLineColor = Color.Black;
			gridTableStyle.AllowSorting = true;
			gridTableStyle.RowHeadersVisible = false;
			dataGrid.TableStyles.Clear();
			dataGrid.ReadOnly = true;
			dataGrid.CaptionVisible = false;
			dataGrid.TableStyles.Add(gridTableStyle);
		}

		private void UpdateMenuAndButtonsState()
		{
			bool recRowCountAtLeastOne = domain.Source.Rows.Count != 0;
			// Editing needs the live view and, when UsesSarea is true, a SareaId value.
			bool mayEdit = !deletedRecordsAreShown && (!domain.UsesSarea || domain.SareaId.HasValue);
			addButton.Enabled = addMenuItem.Enabled = mayEdit;
			deleteButton.Enabled = deleteMenuItem.Enabled = mayEdit && recRowCountAtLeastOne;
			modifyButton.Enabled = modifyMenuItem.Enabled = mayEdit && recRowCountAtLeastOne;
			// Restore is the only command enabled in the deleted view, and only when that view has
			// rows.
			restoreButton.Enabled = restoreMenuItem.Enabled = deletedRecordsAreShown && recRowCountAtLeastOne;
			string text = UIResourceManager.GetString(deletedRecordsAreShown ? "ExitDeletedRecordsBrowse" : "ShowDeletedRecords");
			showHideDeletedButton.Text = text;
			showHideDeletedRecordsMenuItem.Text = text;
		}

		/// <summary>-1, когда ни одна запись не выбрана.</summary>
		private int GetCurrentId()
		{
			// The grid's CurrencyManager gives the selected row. An unbound grid, no position or
			// an empty list all give -1.
			if (dataGrid.DataSource == null)
				return -1;
			CurrencyManager currencyManager = (CurrencyManager)BindingContext[dataGrid.DataSource];
			if (currencyManager == null || currencyManager.Position == -1 || currencyManager.Count == 0)
				return -1;
			DataRowView currentRow = (DataRowView)currencyManager.Current;
			// The column named by IdColumnName is cast to int, so it must hold an int.
			return currentRow == null ? -1 : (int)currentRow[domain.IdColumnName];
		}

		#endregion

		#region Event handlers

		private void DirectoryForm_Load(object sender, EventArgs e)
		{
			LoadData();
		}

		private void DirectoryForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Unsubscribing with a new delegate to the same method removes the one added in the
			// constructor, so the domain stops calling into the closed form. Clear then drops its
			// data.
			domain.InterfaceNeedToUpdateSource -= new MethodInvoker(domain_InterfaceNeedToUpdateSource);
			domain.Clear();
		}

		/// <summary>Таблицу изменило другое окно (или Save этого).</summary>
		private void domain_InterfaceNeedToUpdateSource()
		{
			// BeginInvoke needs a window handle, so events raised before the handle exists are
			// ignored. Otherwise LoadData is queued on the form's thread instead of running inside
			// the raising call.
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(LoadData));
		}

		private void addButton_Click(object sender, EventArgs e)
		{
			AddRecord();
		}

		private void deleteButton_Click(object sender, EventArgs e)
		{
			DeleteRecord();
		}

		private void modifyButton_Click(object sender, EventArgs e)
		{
			ModifyRecord();
		}

		private void showDeletedButton_Click(object sender, EventArgs e)
		{
			ShowHideDeletedRecords();
		}

		private void restoreButton_Click(object sender, EventArgs e)
		{
			RestoreRecord();
		}

		private void dataGrid_MouseDown(object sender, MouseEventArgs e)
		{
			// MouseDown fires for every button, so a right click first selects the row under the
			// pointer and the context menu then acts on it. A click outside any row leaves the
			// selection unchanged.
			int rowIndex = dataGrid.HitTest(e.X, e.Y).Row;
			if (rowIndex != -1)
				dataGrid.CurrentRowIndex = rowIndex;
		}

		private void dataGrid_DoubleClick(object sender, EventArgs e)
		{
			// A double-click edits only in the live view and only with the modify right.
			if (!deletedRecordsAreShown && domain.IPermissions.MayModify)
				ModifyRecord();
		}

		#endregion

		private void InitializeComponent()
		{
			this.actionGroupBox = new GroupBox();
			this.addButton = new Button();
			this.deleteButton = new Button();
			this.modifyButton = new Button();
			this.showHideDeletedButton = new Button();
			this.restoreButton = new Button();
			this.infoGroupBox = new GroupBox();
			this.dataGrid = new DataGrid();
			this.contextMenu = new ContextMenu();
			this.addMenuItem = new MenuItem();
			this.deleteMenuItem = new MenuItem();
			this.modifyMenuItem = new MenuItem();
			this.actionsSeparatorMenuItem = new MenuItem();
			this.showHideDeletedRecordsMenuItem = new MenuItem();
			this.restoreMenuItem = new MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.SuspendLayout();

			this.actionGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.actionGroupBox.Controls.AddRange(new Control[] { this.addButton, this.deleteButton, this.modifyButton, this.showHideDeletedButton, this.restoreButton });
			this.actionGroupBox.Location = new Point(4, 319);
			this.actionGroupBox.Size = new Size(633, 56);
			this.actionGroupBox.Text = "Действие";
			SetButton(this.addButton, "Добавить", 13, 75, AnchorStyles.Bottom | AnchorStyles.Left, new EventHandler(this.addButton_Click));
			SetButton(this.deleteButton, "Удалить", 93, 75, AnchorStyles.Bottom | AnchorStyles.Left, new EventHandler(this.deleteButton_Click));
			SetButton(this.modifyButton, "Изменить", 173, 83, AnchorStyles.Bottom | AnchorStyles.Left, new EventHandler(this.modifyButton_Click));
			SetButton(this.showHideDeletedButton, "Показать удалённые", 368, 141, AnchorStyles.Bottom | AnchorStyles.Right, new EventHandler(this.showDeletedButton_Click));
			SetButton(this.restoreButton, "Восстановить", 515, 100, AnchorStyles.Bottom | AnchorStyles.Right, new EventHandler(this.restoreButton_Click));

			this.infoGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.infoGroupBox.Controls.Add(this.dataGrid);
			this.infoGroupBox.Location = new Point(4, 0);
			this.infoGroupBox.Size = new Size(633, 319);
			this.infoGroupBox.Text = "Информация";

			this.dataGrid.CaptionVisible = false;
			this.dataGrid.DataMember = "";
			this.dataGrid.Dock = DockStyle.Fill;
			this.dataGrid.HeaderForeColor = SystemColors.ControlText;
			this.dataGrid.ParentRowsVisible = false;
			this.dataGrid.RowHeadersVisible = false;
			this.dataGrid.Size = new Size(627, 300);
			this.dataGrid.DoubleClick += new EventHandler(this.dataGrid_DoubleClick);
			this.dataGrid.MouseDown += new MouseEventHandler(this.dataGrid_MouseDown);

			this.contextMenu.MenuItems.AddRange(new MenuItem[] { this.addMenuItem, this.deleteMenuItem, this.modifyMenuItem,
				this.actionsSeparatorMenuItem, this.showHideDeletedRecordsMenuItem, this.restoreMenuItem });
			this.addMenuItem.Text = "Добавить";
			this.addMenuItem.Click += new EventHandler(this.addButton_Click);
			this.deleteMenuItem.Text = "Удалить";
			this.deleteMenuItem.Click += new EventHandler(this.deleteButton_Click);
			this.modifyMenuItem.Text = "Изменить";
			this.modifyMenuItem.Click += new EventHandler(this.modifyButton_Click);
			this.actionsSeparatorMenuItem.Text = "-";
			this.showHideDeletedRecordsMenuItem.Text = "Показать удалённые";
			this.showHideDeletedRecordsMenuItem.Click += new EventHandler(this.showDeletedButton_Click);
			this.restoreMenuItem.Text = "Восстановить";
			this.restoreMenuItem.Click += new EventHandler(this.restoreButton_Click);

			this.ClientSize = new Size(641, 380);
			this.Controls.Add(this.actionGroupBox);
			this.Controls.Add(this.infoGroupBox);
			this.MinimumSize = new Size(550, 420);
			this.StartPosition = FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Every action button sits at y 21 in the group box, 23 pixels high and flat, with its
		/// click handler attached.
		/// </summary>
		private static void SetButton(Button button, string text, int x, int width, AnchorStyles anchor, EventHandler click)
		{
			button.Anchor = anchor;
			button.FlatStyle = FlatStyle.Flat;
			button.Location = new Point(x, 21);
			button.Size = new Size(width, 23);
			button.Text = text;
			button.Click += click;
		}
	}
}
