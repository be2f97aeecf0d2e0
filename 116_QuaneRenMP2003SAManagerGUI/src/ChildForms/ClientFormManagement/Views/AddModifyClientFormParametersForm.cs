/*
 * An edit dialog for one ClientForm. Edits go straight into that object: its name, sort key,
 * active date range and list of items are on the first tab, and the sareas attached to it are on
 * the second. A presenter fills the dialog through CaptionText, then ClientForm, then Sareas.
 * Sareas reads clientForm, so it must come after ClientForm. Accept validates the input, writes
 * the dates and raises SaveData. The handler of SaveData can then call Close to let the dialog
 * shut with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using System.Collections.Generic;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Views
{
	public class AddModifyClientFormParametersForm : AddModifyTemplateForm, IAddModifyClientFormParametersView, IBaseView
	{
		private Label label7;
		private TextBox tbName;
		private BindingSource clientFormBindingSource;
		protected EnhancedDataGrid dgItems;
		private DataGridTableStyle dataGridTableStyle1;
		private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn1;
		private Button addButton;
		private Button deleteButton;
		private Button modifyButton;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem addToolStripMenuItem;
		private ToolStripMenuItem deleteToolStripMenuItem;
		private ToolStripMenuItem modifyToolStripMenuItem;
		private Panel pnlDayRange;
		private CheckBox cbDateBegin;
		private DateTimePicker dtpDateBegin;
		private DateTimePicker dtpDateEnd;
		private CheckBox cbDateEnd;
		private TabControl tabControl;
		private TabPage firstTabPage;
		private TabPage secondTabPage;
		private Button deleteSareaButton;
		private Button addSareaButton;
		private EnhancedDataGrid sareaDataGrid;
		private EnhancedDataGrid sareaCashierDataGrid;
		private TextBox tbOrderNum;
		private Label label1;
		private Panel pnlSarea;
		private Panel panel3;
		private CheckBox cbUseSarea;
		private BindingSource existingSareasBindingSource;
		private DataGridTableStyle dataGridTableStyle3;
		private EnchancedColoredTextBoxColumn dataGridTextBoxColumn2;
		private BindingSource sareasBindingSource;
		private DataGridTableStyle dataGridTableStyle2;
		private EnchancedColoredTextBoxColumn dataGridTextBoxColumn1;
		private EnchancedColoredTextBoxColumn enchancedColoredTextBoxColumn2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private ClientForm clientForm;
		/// <summary>
		/// The sareas not yet attached to the form. This is the same list object that
		/// existingSareasBindingSource shows, so AddSarea and RemoveSarea change it directly and
		/// then reset the binding to refresh the grid.
		/// </summary>
		private List<SareaInformation> sareas = new List<SareaInformation>();
		private BindingSource clientFormItemsBindingSource;

		public AddModifyClientFormParametersForm(Form owner)
			: base(owner)
		{
			InitializeComponent();
			// Mono's DataGrid takes a new position only once its window exists: the grids of the
			// second tab page get theirs now.
			IntPtr handle = sareaDataGrid.Handle;
			handle = sareaCashierDataGrid.Handle;
		}

		#region IAddModifyClientFormParametersView Members

		public string CaptionText
		{
			set
			{
				DoOperationTheViewThread(new MethodInvoker(() => Text = value));
			}
		}

		/// <summary>
		/// Binds the form and its item list, sorted by OrderNum where the list supports sorting.
		/// Each picker gets the stored date, or today if none is stored. The pickers are set before
		/// the checkboxes on purpose: setting Checked can fire the CheckedChanged handlers, which
		/// copy the picker value back into clientForm. With this order they copy the stored date,
		/// not a stale one.
		/// </summary>
		public ClientForm ClientForm
		{
			set
			{
				DoOperationTheViewThread(new MethodInvoker(() =>
				{
					clientFormBindingSource.DataSource = value;
					clientFormItemsBindingSource.DataSource = value.ClientFormItems;
          if (clientFormItemsBindingSource.SupportsSorting) clientFormItemsBindingSource.Sort = "OrderNum";
		      clientForm = value;
            dtpDateEnd.Value = clientForm.ActiveTo.HasValue ? clientForm.ActiveTo.Value : DateTime.Today;
            dtpDateBegin.Value = clientForm.ActiveFrom.HasValue ? clientForm.ActiveFrom.Value : DateTime.Today;
            cbDateEnd.Checked = clientForm.ActiveTo.HasValue;
            cbDateBegin.Checked = clientForm.ActiveFrom.HasValue;
				}));
			}
		}

		/// <summary>
		/// Removes from the given list, which is the caller's own list, every entry already in
		/// clientForm.Sareas, matched by Equals. The existing grid then offers only sareas that are
		/// not attached yet. If ClientForm was never set, clientForm is null here and the loop
		/// throws.
		/// </summary>
		public List<SareaInformation> Sareas
		{
			set
			{
				DoOperationTheViewThread(new MethodInvoker(() =>
				{
				  foreach (SareaInformation info in clientForm.Sareas)
				  {
				    value.Remove(info);
				  }
					existingSareasBindingSource.DataSource = value; 
					sareas = value;
				}));
			}
		}

		#endregion
		#region IBaseView Members

		public event EventHandler SaveData;

		/// <summary>
		/// Does not close the window itself. It sets the OK result and CanClose = true, which the
		/// base form checks.
		/// </summary>
		public void Close()
		{
			DialogResult = DialogResult.OK;
			CanClose = true;
		}

		/// <summary>
		/// CanClose is reset before SaveData is raised. The dialog therefore stays open unless the
		/// save handler calls Close. If validation fails, nothing is written and no event is
		/// raised.
		/// </summary>
		protected override void Accept()
		{
            if (ValidateChildren())
            {
                clientForm.ActiveTo = cbDateEnd.Checked ? dtpDateEnd.Value : (DateTime?) null;
		        clientForm.ActiveFrom = cbDateBegin.Checked ? dtpDateBegin.Value : (DateTime?)null;
                CanClose = false;
                EventHelper.RaiseEvent(SaveData);
            }
		}

		#endregion
		#region IAddModifyClientFormParametersView members

		/// <summary>
		/// Returns null when the list is empty (Position is -1) or when the current row is not a
		/// ClientFormItem. Callers use null to mean "nothing selected".
		/// </summary>
		private ClientFormItem CurrentItem
		{
			get
			{
				if (clientFormItemsBindingSource.Position >= 0 && clientFormItemsBindingSource.Current is ClientFormItem)
				  return (ClientFormItem)clientFormItemsBindingSource.Current;
				return null;
			}
		}

		private SareaInformation ExistingSareaInformation
		{
			get
			{
				if (existingSareasBindingSource.Position >= 0 && existingSareasBindingSource.Current is SareaInformation)
					return (SareaInformation)existingSareasBindingSource.Current;
				return null;
			}
		}

		private SareaInformation ClientSareaInformation
		{
			get
			{
				if (sareasBindingSource.Position >= 0 && sareasBindingSource.Current is SareaInformation)
					return (SareaInformation)sareasBindingSource.Current;
				return null;
			}
		}

		/// <summary>
		/// The new item is added to ClientFormItems only when the item dialog returns OK. On
		/// cancel, the item from GetNewItem is dropped.
		/// </summary>
		private void AddItem()
		{
		  AddModifyClientFormItemForm addModifyClientFormItemForm = new AddModifyClientFormItemForm(this);
		  ClientFormItem newItem = clientForm.GetNewItem();
          if (addModifyClientFormItemForm.AddModifyClientFormItem(clientForm, newItem) == DialogResult.OK)
          {
              clientForm.ClientFormItems.Add(newItem);
          }
			UpdateMenu();
		}

    /// <summary>
    /// Makes the grid read the item list again after it changes. The false argument says the item
    /// type's columns are unchanged.
    /// </summary>
    private void UpdateMenu()
    {
      clientFormItemsBindingSource.ResetBindings(false);
    }

    private void DeleteItem()
		{
			ClientFormItem item = CurrentItem;
			if (item != null)
			{
				clientForm.ClientFormItems.Remove(item);
				UpdateMenu();
			}
		}

		/// <summary>
		/// Edits the selected item in place. The dialog result is ignored and the grid is refreshed
		/// either way, because the item dialog may already have changed the object.
		/// </summary>
		private void ModifyItem()
		{
			ClientFormItem item = CurrentItem;
			if (item != null)
			{
        AddModifyClientFormItemForm addModifyClientFormItemForm = new AddModifyClientFormItemForm(this);
				addModifyClientFormItemForm.AddModifyClientFormItem(clientForm, CurrentItem);
				UpdateMenu();
			}

		}

		/// <summary>
		/// Moves the selected entry from the available list into clientForm.Sareas. Both bindings
		/// are reset because both lists changed.
		/// </summary>
		private void AddSarea()
		{
			if (ExistingSareaInformation != null)
			{
				clientForm.Sareas.Add(ExistingSareaInformation);
			  sareas.Remove(ExistingSareaInformation);
			  existingSareasBindingSource.ResetBindings(false);
			  sareasBindingSource.ResetBindings(false);
			}
		}

		/// <summary>
		/// The reverse of AddSarea: the entry goes back to the available list and leaves the form's
		/// Sareas.
		/// </summary>
		private void RemoveSarea()
		{
			if (ClientSareaInformation != null)
			{
        sareas.Add(ClientSareaInformation); 
        clientForm.Sareas.Remove(ClientSareaInformation);
				existingSareasBindingSource.ResetBindings(false);
        sareasBindingSource.ResetBindings(false);
			}
		}

		#endregion
		#region Events

		private void addButton_Click(object sender, EventArgs e)
		{
			AddItem();
		}

		private void deleteButton_Click(object sender, EventArgs e)
		{
			DeleteItem();
		}

		private void modifyButton_Click(object sender, EventArgs e)
		{
			ModifyItem();
		}

		private void addToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddItem();
		}

		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DeleteItem();
		}

		private void modifyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ModifyItem();
		}

		/// <summary>
		/// Shared by all three grids. It selects the row under the pointer, so the context menu and
		/// double-click act on the row that was clicked. When the hit is not on a row, HitTest
		/// gives -1 and the selection is left unchanged.
		/// </summary>
		private void dgItems_MouseDown(object sender, MouseEventArgs e)
		{
			DataGrid grid = (DataGrid)sender;
			int rowIndex = grid.HitTest(e.X, e.Y).Row;
			if (rowIndex != -1)
			{
				grid.CurrentRowIndex = rowIndex;
			}
		}

		private void dgItems_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			ModifyItem();
		}

		/// <summary>
		/// Lets through only digits and backspace (char code 8). Pasted text does not pass through
		/// KeyPress, so it is not filtered here.
		/// </summary>
		private void tbOrderNum_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !char.IsDigit(e.KeyChar) && e.KeyChar != 8;
		}

		/// <summary>
		/// cbUseSarea is bound to UseSarea, so the panel becomes enabled or disabled along with the
		/// stored flag.
		/// </summary>
		private void cbUseSarea_CheckedChanged(object sender, EventArgs e)
		{
			pnlSarea.Enabled = cbUseSarea.Checked;
		}

		/// <summary>
		/// Ticking the box stores the current picker date at once, and unticking stores null. A
		/// later change to the picker date is stored only by Accept.
		/// </summary>
		private void cbDateEnd_CheckedChanged(object sender, EventArgs e)
		{
			dtpDateEnd.Enabled = cbDateEnd.Checked;
			if (cbDateEnd.Checked)
				clientForm.ActiveTo = dtpDateEnd.Value;
			else
				clientForm.ActiveTo = null;
		}

		private void cbDateBegin_CheckedChanged(object sender, EventArgs e)
		{
			dtpDateBegin.Enabled = cbDateBegin.Checked;
			if (cbDateBegin.Checked)
				clientForm.ActiveFrom = dtpDateBegin.Value;
			else
				clientForm.ActiveFrom = null;
		}

		private void addSareaButton_Click(object sender, EventArgs e)
		{
			AddSarea();
		}

		private void deleteSareaButton_Click(object sender, EventArgs e)
		{
			RemoveSarea();
		}

		private void sareaDataGrid_DoubleClick(object sender, EventArgs e)
		{
			AddSarea();
		}

		private void sareaCashierDataGrid_DoubleClick(object sender, EventArgs e)
		{
			RemoveSarea();
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// sareasBindingSource is chained to clientFormBindingSource with DataMember "Sareas", so
		/// the attached-sareas grid follows whichever ClientForm is bound. The OrderNum column has
		/// width 0: it does not show, but the item style still maps it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label7 = new Label();
			this.tbName = new TextBox();
			this.clientFormBindingSource = new BindingSource(this.components);
			this.dgItems = new EnhancedDataGrid();
			this.contextMenuStrip1 = new ContextMenuStrip(this.components);
			this.addToolStripMenuItem = new ToolStripMenuItem();
			this.deleteToolStripMenuItem = new ToolStripMenuItem();
			this.modifyToolStripMenuItem = new ToolStripMenuItem();
			this.clientFormItemsBindingSource = new BindingSource(this.components);
			this.dataGridTableStyle1 = new DataGridTableStyle();
			this.enchancedColoredTextBoxColumn1 = new EnchancedColoredTextBoxColumn();
			this.enchancedColoredTextBoxColumn2 = new EnchancedColoredTextBoxColumn();
			this.modifyButton = new Button();
			this.deleteButton = new Button();
			this.addButton = new Button();
			this.pnlDayRange = new Panel();
			this.cbDateBegin = new CheckBox();
			this.dtpDateBegin = new DateTimePicker();
			this.dtpDateEnd = new DateTimePicker();
			this.cbDateEnd = new CheckBox();
			this.tabControl = new TabControl();
			this.firstTabPage = new TabPage();
			this.tbOrderNum = new TextBox();
			this.label1 = new Label();
			this.secondTabPage = new TabPage();
			this.pnlSarea = new Panel();
			this.deleteSareaButton = new Button();
			this.addSareaButton = new Button();
			this.sareaDataGrid = new EnhancedDataGrid();
			this.existingSareasBindingSource = new BindingSource(this.components);
			this.dataGridTableStyle3 = new DataGridTableStyle();
			this.dataGridTextBoxColumn2 = new EnchancedColoredTextBoxColumn();
			this.sareaCashierDataGrid = new EnhancedDataGrid();
			this.sareasBindingSource = new BindingSource(this.components);
			this.dataGridTableStyle2 = new DataGridTableStyle();
			this.dataGridTextBoxColumn1 = new EnchancedColoredTextBoxColumn();
			this.panel3 = new Panel();
			this.cbUseSarea = new CheckBox();
			this.infoGroupBox.SuspendLayout();
			this.panel2.SuspendLayout();
			this.actionGroupBox.SuspendLayout();
			((ISupportInitialize)(this.clientFormBindingSource)).BeginInit();
			((ISupportInitialize)(this.dgItems)).BeginInit();
			this.contextMenuStrip1.SuspendLayout();
			((ISupportInitialize)(this.clientFormItemsBindingSource)).BeginInit();
			this.pnlDayRange.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.firstTabPage.SuspendLayout();
			this.secondTabPage.SuspendLayout();
			this.pnlSarea.SuspendLayout();
			((ISupportInitialize)(this.sareaDataGrid)).BeginInit();
			((ISupportInitialize)(this.existingSareasBindingSource)).BeginInit();
			((ISupportInitialize)(this.sareaCashierDataGrid)).BeginInit();
			((ISupportInitialize)(this.sareasBindingSource)).BeginInit();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// infoGroupBox
			// 
			this.infoGroupBox.Size = new Size(407, 546);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.tabControl);
			this.panel2.Size = new Size(401, 527);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.ImeMode = ImeMode.NoControl;
			this.label7.Location = new Point(3, 10);
			this.label7.Name = "label7";
			this.label7.Size = new Size(98, 15);
			this.label7.TabIndex = 0;
			this.label7.Text = "Наименование:";
			// 
			// tbName
			// 
			this.tbName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tbName.BorderStyle = BorderStyle.FixedSingle;
			this.tbName.DataBindings.Add(new Binding("Text", this.clientFormBindingSource, "Name", true));
			this.tbName.Location = new Point(117, 9);
			this.tbName.MaxLength = 30;
			this.tbName.Name = "tbName";
			this.tbName.Size = new Size(269, 20);
			this.tbName.TabIndex = 1;
			// 
			// clientFormBindingSource
			// 
			this.clientFormBindingSource.DataSource = typeof(ClientForm);
			// 
			// dgItems
			// 
			this.dgItems.CaptionText = "Пункты анкеты";
			this.dgItems.ColumnHeadersVisible = false;
			this.dgItems.ContextMenuStrip = this.contextMenuStrip1;
			this.dgItems.DataMember = "";
			this.dgItems.DataSource = this.clientFormItemsBindingSource;
			this.dgItems.GridLineColor = Color.Black;
			this.dgItems.HeaderForeColor = SystemColors.ControlText;
			this.dgItems.Location = new Point(6, 142);
			this.dgItems.Name = "dgItems";
			this.dgItems.ParentRowsVisible = false;
			this.dgItems.ReadOnly = true;
			this.dgItems.RowHeadersVisible = false;
			this.dgItems.Size = new Size(380, 314);
			this.dgItems.TabIndex = 5;
			this.dgItems.TableStyles.AddRange(new DataGridTableStyle[] { this.dataGridTableStyle1 });
			this.dgItems.MouseDoubleClick += new MouseEventHandler(this.dgItems_MouseDoubleClick);
			this.dgItems.MouseDown += new MouseEventHandler(this.dgItems_MouseDown);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
				this.addToolStripMenuItem,
				this.deleteToolStripMenuItem,
				this.modifyToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.RenderMode = ToolStripRenderMode.System;
			this.contextMenuStrip1.ShowImageMargin = false;
			this.contextMenuStrip1.Size = new Size(116, 76);
			// 
			// addToolStripMenuItem
			// 
			this.addToolStripMenuItem.Name = "addToolStripMenuItem";
			this.addToolStripMenuItem.Size = new Size(115, 24);
			this.addToolStripMenuItem.Text = "Добавить";
			this.addToolStripMenuItem.Click += new EventHandler(this.addToolStripMenuItem_Click);
			// 
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.Size = new Size(115, 24);
			this.deleteToolStripMenuItem.Text = "Удалить";
			this.deleteToolStripMenuItem.Click += new EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// modifyToolStripMenuItem
			// 
			this.modifyToolStripMenuItem.Name = "modifyToolStripMenuItem";
			this.modifyToolStripMenuItem.Size = new Size(115, 24);
			this.modifyToolStripMenuItem.Text = "Изменить";
			this.modifyToolStripMenuItem.Click += new EventHandler(this.modifyToolStripMenuItem_Click);
			// 
			// clientFormItemsBindingSource
			// 
			this.clientFormItemsBindingSource.DataSource = typeof(ClientFormItem);
			if (this.clientFormItemsBindingSource.SupportsSorting) this.clientFormItemsBindingSource.Sort = "OrderNum"; // Mono refuses a sort the list cannot do
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.ColumnHeadersVisible = false;
			this.dataGridTableStyle1.DataGrid = this.dgItems;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
				this.enchancedColoredTextBoxColumn1,
				this.enchancedColoredTextBoxColumn2});
			this.dataGridTableStyle1.GridLineColor = Color.Black;
			this.dataGridTableStyle1.HeaderForeColor = SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "ClientFormItem";
			this.dataGridTableStyle1.ReadOnly = true;
			this.dataGridTableStyle1.RowHeadersVisible = false;
			// 
			// enchancedColoredTextBoxColumn1
			// 
			this.enchancedColoredTextBoxColumn1.Format = "";
			this.enchancedColoredTextBoxColumn1.FormatInfo = null;
			this.enchancedColoredTextBoxColumn1.HeaderText = "Наименование";
			this.enchancedColoredTextBoxColumn1.MappingName = "Item";
			this.enchancedColoredTextBoxColumn1.ReadOnly = true;
			this.enchancedColoredTextBoxColumn1.ShowSelect = true;
			this.enchancedColoredTextBoxColumn1.Width = 354;
			// 
			// enchancedColoredTextBoxColumn2
			// 
			this.enchancedColoredTextBoxColumn2.Format = "";
			this.enchancedColoredTextBoxColumn2.FormatInfo = null;
			this.enchancedColoredTextBoxColumn2.MappingName = "OrderNum";
			this.enchancedColoredTextBoxColumn2.ReadOnly = true;
			this.enchancedColoredTextBoxColumn2.ShowSelect = true;
			this.enchancedColoredTextBoxColumn2.Width = 0;
			// 
			// modifyButton
			// 
			this.modifyButton.FlatStyle = FlatStyle.Flat;
			this.modifyButton.ImeMode = ImeMode.NoControl;
			this.modifyButton.Location = new Point(304, 461);
			this.modifyButton.Name = "modifyButton";
			this.modifyButton.Size = new Size(82, 23);
			this.modifyButton.TabIndex = 8;
			this.modifyButton.Text = "Изменить";
			this.modifyButton.Click += new EventHandler(this.modifyButton_Click);
			// 
			// deleteButton
			// 
			this.deleteButton.FlatStyle = FlatStyle.Flat;
			this.deleteButton.ImeMode = ImeMode.NoControl;
			this.deleteButton.Location = new Point(223, 461);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new Size(75, 23);
			this.deleteButton.TabIndex = 7;
			this.deleteButton.Text = "Удалить";
			this.deleteButton.Click += new EventHandler(this.deleteButton_Click);
			// 
			// addButton
			// 
			this.addButton.FlatStyle = FlatStyle.Flat;
			this.addButton.ImeMode = ImeMode.NoControl;
			this.addButton.Location = new Point(142, 461);
			this.addButton.Name = "addButton";
			this.addButton.Size = new Size(75, 23);
			this.addButton.TabIndex = 6;
			this.addButton.Text = "Добавить";
			this.addButton.Click += new EventHandler(this.addButton_Click);
			// 
			// pnlDayRange
			// 
			this.pnlDayRange.Controls.Add(this.cbDateBegin);
			this.pnlDayRange.Controls.Add(this.dtpDateBegin);
			this.pnlDayRange.Controls.Add(this.dtpDateEnd);
			this.pnlDayRange.Controls.Add(this.cbDateEnd);
			this.pnlDayRange.Location = new Point(6, 63);
			this.pnlDayRange.Name = "pnlDayRange";
			this.pnlDayRange.Size = new Size(383, 73);
			this.pnlDayRange.TabIndex = 4;
			// 
			// cbDateBegin
			// 
			this.cbDateBegin.FlatStyle = FlatStyle.Flat;
			this.cbDateBegin.Location = new Point(3, 6);
			this.cbDateBegin.Name = "cbDateBegin";
			this.cbDateBegin.Size = new Size(40, 31);
			this.cbDateBegin.TabIndex = 0;
			this.cbDateBegin.Text = "с";
			this.cbDateBegin.CheckedChanged += new EventHandler(this.cbDateBegin_CheckedChanged);
			// 
			// dtpDateBegin
			// 
			this.dtpDateBegin.Enabled = false;
			this.dtpDateBegin.Format = DateTimePickerFormat.Short;
			this.dtpDateBegin.Location = new Point(98, 13);
			this.dtpDateBegin.Name = "dtpDateBegin";
			this.dtpDateBegin.Size = new Size(282, 20);
			this.dtpDateBegin.TabIndex = 1;
			this.dtpDateBegin.Value = new DateTime(2006, 6, 6, 0, 0, 0, 0);
			// 
			// dtpDateEnd
			// 
			this.dtpDateEnd.Enabled = false;
			this.dtpDateEnd.Format = DateTimePickerFormat.Short;
			this.dtpDateEnd.Location = new Point(98, 47);
			this.dtpDateEnd.Name = "dtpDateEnd";
			this.dtpDateEnd.Size = new Size(282, 20);
			this.dtpDateEnd.TabIndex = 3;
			this.dtpDateEnd.Value = new DateTime(2006, 6, 6, 0, 0, 0, 0);
			// 
			// cbDateEnd
			// 
			this.cbDateEnd.FlatStyle = FlatStyle.Flat;
			this.cbDateEnd.Location = new Point(3, 43);
			this.cbDateEnd.Name = "cbDateEnd";
			this.cbDateEnd.Size = new Size(40, 27);
			this.cbDateEnd.TabIndex = 2;
			this.cbDateEnd.Text = "по";
			this.cbDateEnd.CheckedChanged += new EventHandler(this.cbDateEnd_CheckedChanged);
			// 
			// tabControl
			// 
			this.tabControl.Appearance = TabAppearance.FlatButtons;
			this.tabControl.Controls.Add(this.firstTabPage);
			this.tabControl.Controls.Add(this.secondTabPage);
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.Location = new Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new Size(401, 527);
			this.tabControl.TabIndex = 0;
			// 
			// firstTabPage
			// 
			this.firstTabPage.BorderStyle = BorderStyle.FixedSingle;
			this.firstTabPage.Controls.Add(this.tbOrderNum);
			this.firstTabPage.Controls.Add(this.label1);
			this.firstTabPage.Controls.Add(this.addButton);
			this.firstTabPage.Controls.Add(this.pnlDayRange);
			this.firstTabPage.Controls.Add(this.deleteButton);
			this.firstTabPage.Controls.Add(this.dgItems);
			this.firstTabPage.Controls.Add(this.modifyButton);
			this.firstTabPage.Controls.Add(this.tbName);
			this.firstTabPage.Controls.Add(this.label7);
			this.firstTabPage.Location = new Point(4, 25);
			this.firstTabPage.Name = "firstTabPage";
			this.firstTabPage.Size = new Size(393, 498);
			this.firstTabPage.TabIndex = 0;
			this.firstTabPage.Text = "Общие";
			// 
			// tbOrderNum
			// 
			this.tbOrderNum.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tbOrderNum.BorderStyle = BorderStyle.FixedSingle;
			this.tbOrderNum.DataBindings.Add(new Binding("Text", this.clientFormBindingSource, "OrderNum", true));
			this.tbOrderNum.Location = new Point(117, 37);
			this.tbOrderNum.MaxLength = 30;
			this.tbOrderNum.Name = "tbOrderNum";
			this.tbOrderNum.Size = new Size(269, 20);
			this.tbOrderNum.TabIndex = 3;
			this.tbOrderNum.KeyPress += new KeyPressEventHandler(this.tbOrderNum_KeyPress);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ImeMode = ImeMode.NoControl;
			this.label1.Location = new Point(3, 38);
			this.label1.Name = "label1";
			this.label1.Size = new Size(111, 15);
			this.label1.TabIndex = 2;
			this.label1.Text = "Ключ сортировки:";
			// 
			// secondTabPage
			// 
			this.secondTabPage.BorderStyle = BorderStyle.FixedSingle;
			this.secondTabPage.Controls.Add(this.pnlSarea);
			this.secondTabPage.Controls.Add(this.panel3);
			this.secondTabPage.Location = new Point(4, 25);
			this.secondTabPage.Name = "secondTabPage";
			this.secondTabPage.Size = new Size(393, 498);
			this.secondTabPage.TabIndex = 1;
			this.secondTabPage.Text = "Торговые площадки";
			this.secondTabPage.Visible = false;
			// 
			// pnlSarea
			// 
			this.pnlSarea.Controls.Add(this.deleteSareaButton);
			this.pnlSarea.Controls.Add(this.addSareaButton);
			this.pnlSarea.Controls.Add(this.sareaDataGrid);
			this.pnlSarea.Controls.Add(this.sareaCashierDataGrid);
			this.pnlSarea.Dock = DockStyle.Fill;
			this.pnlSarea.Enabled = false;
			this.pnlSarea.Location = new Point(0, 37);
			this.pnlSarea.Name = "pnlSarea";
			this.pnlSarea.Size = new Size(391, 459);
			this.pnlSarea.TabIndex = 1;
			// 
			// deleteSareaButton
			// 
			this.deleteSareaButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.deleteSareaButton.FlatStyle = FlatStyle.Flat;
			this.deleteSareaButton.Location = new Point(175, 185);
			this.deleteSareaButton.Name = "deleteSareaButton";
			this.deleteSareaButton.Size = new Size(38, 40);
			this.deleteSareaButton.TabIndex = 2;
			this.deleteSareaButton.Text = ">";
			this.deleteSareaButton.Click += new EventHandler(this.deleteSareaButton_Click);
			// 
			// addSareaButton
			// 
			this.addSareaButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.addSareaButton.FlatStyle = FlatStyle.Flat;
			this.addSareaButton.Location = new Point(175, 139);
			this.addSareaButton.Name = "addSareaButton";
			this.addSareaButton.Size = new Size(38, 40);
			this.addSareaButton.TabIndex = 1;
			this.addSareaButton.Text = "<";
			this.addSareaButton.UseVisualStyleBackColor = true;
			this.addSareaButton.Click += new EventHandler(this.addSareaButton_Click);
			// 
			// sareaDataGrid
			// 
			this.sareaDataGrid.CaptionText = "Существующие ТП";
			this.sareaDataGrid.ColumnHeadersVisible = false;
			this.sareaDataGrid.DataMember = "";
			this.sareaDataGrid.DataSource = this.existingSareasBindingSource;
			this.sareaDataGrid.Dock = DockStyle.Right;
			this.sareaDataGrid.HeaderForeColor = SystemColors.ControlText;
			this.sareaDataGrid.Location = new Point(219, 0);
			this.sareaDataGrid.Name = "sareaDataGrid";
			this.sareaDataGrid.ParentRowsVisible = false;
			this.sareaDataGrid.RowHeadersVisible = false;
			this.sareaDataGrid.Size = new Size(172, 459);
			this.sareaDataGrid.TabIndex = 3;
			this.sareaDataGrid.TableStyles.AddRange(new DataGridTableStyle[] { this.dataGridTableStyle3 });
			this.sareaDataGrid.DoubleClick += new EventHandler(this.sareaDataGrid_DoubleClick);
			this.sareaDataGrid.MouseDown += new MouseEventHandler(this.dgItems_MouseDown);
			// 
			// existingSareasBindingSource
			// 
			this.existingSareasBindingSource.DataSource = typeof(SareaInformation);
			// 
			// dataGridTableStyle3
			// 
			this.dataGridTableStyle3.ColumnHeadersVisible = false;
			this.dataGridTableStyle3.DataGrid = this.sareaDataGrid;
			this.dataGridTableStyle3.GridColumnStyles.AddRange(new DataGridColumnStyle[] { this.dataGridTextBoxColumn2 });
			this.dataGridTableStyle3.HeaderForeColor = SystemColors.ControlText;
			this.dataGridTableStyle3.MappingName = "SareaInformation";
			this.dataGridTableStyle3.ReadOnly = true;
			this.dataGridTableStyle3.RowHeadersVisible = false;
			// 
			// dataGridTextBoxColumn2
			// 
			this.dataGridTextBoxColumn2.Format = "";
			this.dataGridTextBoxColumn2.FormatInfo = null;
			this.dataGridTextBoxColumn2.MappingName = "SareaName";
			this.dataGridTextBoxColumn2.ReadOnly = true;
			this.dataGridTextBoxColumn2.ShowSelect = true;
			this.dataGridTextBoxColumn2.Width = 162;
			// 
			// sareaCashierDataGrid
			// 
			this.sareaCashierDataGrid.CaptionText = "Действующие ТП";
			this.sareaCashierDataGrid.ColumnHeadersVisible = false;
			this.sareaCashierDataGrid.DataMember = "";
			this.sareaCashierDataGrid.DataSource = this.sareasBindingSource;
			this.sareaCashierDataGrid.Dock = DockStyle.Left;
			this.sareaCashierDataGrid.HeaderForeColor = SystemColors.ControlText;
			this.sareaCashierDataGrid.Location = new Point(0, 0);
			this.sareaCashierDataGrid.Name = "sareaCashierDataGrid";
			this.sareaCashierDataGrid.ParentRowsVisible = false;
			this.sareaCashierDataGrid.RowHeadersVisible = false;
			this.sareaCashierDataGrid.Size = new Size(172, 459);
			this.sareaCashierDataGrid.TabIndex = 0;
			this.sareaCashierDataGrid.TableStyles.AddRange(new DataGridTableStyle[] { this.dataGridTableStyle2 });
			this.sareaCashierDataGrid.DoubleClick += new EventHandler(this.sareaCashierDataGrid_DoubleClick);
			this.sareaCashierDataGrid.MouseDown += new MouseEventHandler(this.dgItems_MouseDown);
			// 
			// sareasBindingSource
			// 
			this.sareasBindingSource.DataMember = "Sareas";
			this.sareasBindingSource.DataSource = this.clientFormBindingSource;
			// 
			// dataGridTableStyle2
			// 
			this.dataGridTableStyle2.ColumnHeadersVisible = false;
			this.dataGridTableStyle2.DataGrid = this.sareaCashierDataGrid;
			this.dataGridTableStyle2.GridColumnStyles.AddRange(new DataGridColumnStyle[] { this.dataGridTextBoxColumn1 });
			this.dataGridTableStyle2.HeaderForeColor = SystemColors.ControlText;
			this.dataGridTableStyle2.MappingName = "SareaInformation";
			this.dataGridTableStyle2.ReadOnly = true;
			this.dataGridTableStyle2.RowHeadersVisible = false;
			// 
			// dataGridTextBoxColumn1
			// 
			this.dataGridTextBoxColumn1.Format = "";
			this.dataGridTextBoxColumn1.FormatInfo = null;
			this.dataGridTextBoxColumn1.MappingName = "SareaName";
			this.dataGridTextBoxColumn1.ReadOnly = true;
			this.dataGridTextBoxColumn1.ShowSelect = true;
			this.dataGridTextBoxColumn1.Width = 162;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.cbUseSarea);
			this.panel3.Dock = DockStyle.Top;
			this.panel3.Location = new Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(391, 37);
			this.panel3.TabIndex = 0;
			// 
			// cbUseSarea
			// 
			this.cbUseSarea.DataBindings.Add(new Binding("Checked", this.clientFormBindingSource, "UseSarea", true));
			this.cbUseSarea.FlatStyle = FlatStyle.Flat;
			this.cbUseSarea.Location = new Point(3, 3);
			this.cbUseSarea.Name = "cbUseSarea";
			this.cbUseSarea.Size = new Size(271, 28);
			this.cbUseSarea.TabIndex = 0;
			this.cbUseSarea.Text = "Использовать на торговых площадках";
			this.cbUseSarea.CheckedChanged += new EventHandler(this.cbUseSarea_CheckedChanged);
			// 
			// AddModifyClientFormParametersForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(417, 609);
			this.Name = "AddModifyClientFormParametersForm";
			this.Text = "AddModifyClientFormParametersForm";
			this.Controls.SetChildIndex(this.actionGroupBox, 0);
			this.Controls.SetChildIndex(this.infoGroupBox, 0);
			this.infoGroupBox.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.actionGroupBox.ResumeLayout(false);
			((ISupportInitialize)(this.clientFormBindingSource)).EndInit();
			((ISupportInitialize)(this.dgItems)).EndInit();
			this.contextMenuStrip1.ResumeLayout(false);
			((ISupportInitialize)(this.clientFormItemsBindingSource)).EndInit();
			this.pnlDayRange.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.firstTabPage.ResumeLayout(false);
			this.firstTabPage.PerformLayout();
			this.secondTabPage.ResumeLayout(false);
			this.pnlSarea.ResumeLayout(false);
			((ISupportInitialize)(this.sareaDataGrid)).EndInit();
			((ISupportInitialize)(this.existingSareasBindingSource)).EndInit();
			((ISupportInitialize)(this.sareaCashierDataGrid)).EndInit();
			((ISupportInitialize)(this.sareasBindingSource)).EndInit();
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}

}
