/*
 * A WinForms list screen that shows records in a read-only data grid and offers add, delete,
 * modify, restore and show/hide-deleted actions, both as buttons and as a context menu. Every user
 * gesture (button or menu click, Return key, double-click on the grid) only raises one of five
 * parameterless events. The handlers of those events push a new ViewState back through SetState.
 * That state drives the buttons through data bindings and the menu items by direct assignment.
 * Grid resizes stretch the last column over the free width.
 */
namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Domain.BaseFunctionality;

    public class ShowTemplateView : BaseView, IShowTemplateView
    {
        private IContainer components;
        protected GroupBox actionGroupBox;
        private Button modifyButton;
        private Button restoreButton;
        private Button deleteButton;
        private Button addButton;
        protected GroupBox infoGroupBox;
        protected EnhancedDataGrid dgItems;
        private ContextMenu contextMenu;
        private MenuItem addMenuItem;
        private MenuItem deleteMenuItem;
        private MenuItem modifyMenuItem;
        private MenuItem actionSeparatorMenuItem;
        private MenuItem showHideDeletedRecordsMenuItem;
        private MenuItem restoreMenuItem;
        /// <summary>
        /// Holds the current ViewState. The buttons bind their Enabled, Visible and Text to its
        /// properties, so replacing its DataSource updates all of them at once.
        /// </summary>
        private BindingSource viewStateBindingSource;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel1;
        private Button showHideDeletedRecordsButton;

        public ShowTemplateView()
        {
            InitializeComponent();

            // With the menu attached to the grid, a right-click opens it. The grid's MouseDown
            // handler has already made the row under the cursor current by then, so the menu's
            // actions apply to that row.
            if (this.contextMenu != null)
                this.dgItems.ContextMenu = this.contextMenu;
        }

        #region IShowTemplateView Members

        public void SetState(ViewState state)
        {
            // Rebinding the buttons and updating the menu items are wrapped in one delegate and
            // handed to the base class helper, so both steps run together.
            MethodInvoker operationMethod = delegate
            {
                this.viewStateBindingSource.DataSource = state;
                
                this.SetControlsProperties(state);
            };

            this.DoOperationTheViewThread(operationMethod);
        }

        public event EventHandler LoadData;

        public event EventHandler AddItem;

        public event EventHandler ModifyItem;

        public event EventHandler DeleteItem;

        public event EventHandler RestoreItem;
        
        #endregion

        /// <summary>
        /// MenuItem has no DataBindings, so the menu items cannot follow the binding source and
        /// must be copied from the same ViewState flags by hand.
        /// </summary>
        private void SetControlsProperties(ViewState state)
        {
            this.showHideDeletedRecordsMenuItem.Text = state.ShowHideButtonText;
            this.addMenuItem.Enabled = state.AddButtonIsEnabled;
            this.deleteMenuItem.Enabled = state.DeleteButtonIsEnabled;
            this.modifyMenuItem.Enabled = state.ModifiButtonIsEnabled;
            this.restoreMenuItem.Enabled = state.RestoreButtonIsEnabled;

            this.addMenuItem.Visible = state.AddButtonIsVisible;
            this.deleteMenuItem.Visible = state.DeleteButtonIsVisible;
            this.modifyMenuItem.Visible = state.ModifiButtonIsVisible;
            this.showHideDeletedRecordsMenuItem.Visible = state.ShowHideDeletedButtonIsVisible;
            this.restoreMenuItem.Visible = state.RestoreDeletedButtonIsVisible;

            // The separator is shown only when both menu groups have a visible item. For example,
            // with add visible but show-hide and restore hidden, buttonsArea is true and
            // deleteArea is false, so no separator dangles at the end of the menu.
            Boolean buttonsArea =
                this.addMenuItem.Visible || this.deleteMenuItem.Visible || this.modifyMenuItem.Visible;
            Boolean deleteArea = this.showHideDeletedRecordsMenuItem.Visible || this.restoreMenuItem.Visible;

            this.actionSeparatorMenuItem.Visible = buttonsArea && deleteArea;
        }

        /// <summary>
        /// The view does not toggle anything itself. The new caption comes back through
        /// ViewState.ShowHideButtonText after LoadData is handled.
        /// </summary>
        private void showHideDeletedRecordsButton_Click(Object sender, EventArgs e)
        {
            EventHelper.RaiseEvent(this.LoadData);
        }

        private void addButton_Click(Object sender, EventArgs e)
        {
            EventHelper.RaiseEvent(this.AddItem);
        }

        private void deleteButton_Click(Object sender, EventArgs e)
        {
            EventHelper.RaiseEvent(this.DeleteItem);
        }

        private void modifyButton_Click(Object sender, EventArgs e)
        {
            EventHelper.RaiseEvent(this.ModifyItem);
        }

        private void restoreButton_Click(Object sender, EventArgs e)
        {
            EventHelper.RaiseEvent(this.RestoreItem);
        }

        private void showHideDeletedRecordsMenuItem_Click(Object sender, EventArgs e)
        {
            EventHelper.RaiseEvent(this.LoadData);
        }

        private void addMenuItem_Click(Object sender, EventArgs e)
        {
            EventHelper.RaiseEvent(this.AddItem);
        }

        private void deleteMenuItem_Click(Object sender, EventArgs e)
        {
            EventHelper.RaiseEvent(this.DeleteItem);
        }

        private void modifyMenuItem_Click(Object sender, EventArgs e)
        {
            EventHelper.RaiseEvent(this.ModifyItem);
        }

        private void restoreMenuItem_Click(Object sender, EventArgs e)
        {
            EventHelper.RaiseEvent(this.RestoreItem);
        }

        private void ShowTemplateView_KeyDown(Object sender, KeyEventArgs e)
        {
            // Return acts like a double-click on the grid and requests modification of the current
            // item.
            if (e.KeyCode == Keys.Return)
                EventHelper.RaiseEvent(this.ModifyItem);
        }

        private void dgItems_MouseDown(Object sender, MouseEventArgs e)
        {
            DataGrid view = (DataGrid) sender;

            //вычисляем на какой строке нажата кнопка мыши
            Int32 cursorY = view.HitTest(e.X, e.Y).Row;

            if (cursorY != -1) view.CurrentRowIndex = cursorY;
        }

        private void dgItems_DoubleClick(Object sender, EventArgs e)
        {
            EventHelper.RaiseEvent(this.ModifyItem);
        }

        private void dgItems_Resize(Object sender, EventArgs e)
        {
            Int32 index = 0;
            Int32 totalColumsWidth = 0;

            // Only the first table style is sized, and nothing happens until one exists.
            if (this.dgItems.TableStyles.Count == 0) return;

            //вычисляем длину видимых колонок
            DataGridTableStyle tableStyle = this.dgItems.TableStyles[0];

            // Sums every column except the last; the loop leaves index pointing at the last
            // column.
            for (; index < tableStyle.GridColumnStyles.Count - 1; index++)
                totalColumsWidth += tableStyle.GridColumnStyles[index].Width;

            //растягиваем последнюю колонку на свободное пространство
            tableStyle.GridColumnStyles[index].Width = this.dgItems.Width -
                                                       SystemInformation.VerticalScrollBarWidth -
                                                       totalColumsWidth - 4;
        }

        protected override void Dispose(Boolean disposing)
        {
            // The components container owns the binding source, so disposing it releases the
            // binding source as well.
            if (disposing && (this.components != null))
                this.components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.viewStateBindingSource = new BindingSource(this.components);
            this.contextMenu = new ContextMenu();
            this.addMenuItem = new MenuItem();
            this.deleteMenuItem = new MenuItem();
            this.modifyMenuItem = new MenuItem();
            this.actionSeparatorMenuItem = new MenuItem();
            this.showHideDeletedRecordsMenuItem = new MenuItem();
            this.restoreMenuItem = new MenuItem();
            this.actionGroupBox = new GroupBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.restoreButton = new Button();
            this.showHideDeletedRecordsButton = new Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.modifyButton = new Button();
            this.addButton = new Button();
            this.deleteButton = new Button();
            this.infoGroupBox = new GroupBox();
            this.dgItems = new EnhancedDataGrid();
            ((ISupportInitialize) this.viewStateBindingSource).BeginInit();
            this.actionGroupBox.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            ((ISupportInitialize) this.dgItems).BeginInit();
            this.SuspendLayout();
            // 
            // viewStateBindingSource
            // 
            this.viewStateBindingSource.DataSource = typeof(ViewState);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new MenuItem[]
                {
                    this.addMenuItem,
                    this.deleteMenuItem,
                    this.modifyMenuItem,
                    this.actionSeparatorMenuItem,
                    this.showHideDeletedRecordsMenuItem,
                    this.restoreMenuItem
                });
            // 
            // addMenuItem
            // 
            this.addMenuItem.Index = 0;
            this.addMenuItem.Text = "Добавить";
            this.addMenuItem.Click += new EventHandler(this.addMenuItem_Click);
            // 
            // deleteMenuItem
            // 
            this.deleteMenuItem.Index = 1;
            this.deleteMenuItem.Text = "Удалить";
            this.deleteMenuItem.Click += new EventHandler(this.deleteMenuItem_Click);
            // 
            // modifyMenuItem
            // 
            this.modifyMenuItem.Index = 2;
            this.modifyMenuItem.Text = "Изменить";
            this.modifyMenuItem.Click += new EventHandler(this.modifyMenuItem_Click);
            // 
            // actionSeparatorMenuItem
            // 
            this.actionSeparatorMenuItem.Index = 3;
            this.actionSeparatorMenuItem.Text = "-";
            // 
            // showHideDeletedRecordsMenuItem
            // 
            this.showHideDeletedRecordsMenuItem.Index = 4;
            this.showHideDeletedRecordsMenuItem.Text = "";
            this.showHideDeletedRecordsMenuItem.Click += new EventHandler(this.showHideDeletedRecordsMenuItem_Click);
            // 
            // restoreMenuItem
            // 
            this.restoreMenuItem.Index = 5;
            this.restoreMenuItem.Text = "Восстановить";
            this.restoreMenuItem.Click += new EventHandler(this.restoreMenuItem_Click);
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.actionGroupBox.Controls.Add(this.tableLayoutPanel2);
            this.actionGroupBox.Controls.Add(this.tableLayoutPanel1);
            this.actionGroupBox.Location = new Point(4, 300);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new Size(588, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действие";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.restoreButton, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.showHideDeletedRecordsButton, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Right;
            this.tableLayoutPanel2.Location = new Point(296, 16);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.Padding = new Padding(4, 0, 4, 4);
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new Size(289, 37);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // restoreButton
            // 
            this.restoreButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.restoreButton.DataBindings.Add(new Binding("Enabled", this.viewStateBindingSource,
                                                            "RestoreButtonIsEnabled", true,
                                                            DataSourceUpdateMode.OnPropertyChanged));
            this.restoreButton.DataBindings.Add(new Binding("Visible", this.viewStateBindingSource,
                                                            "RestoreDeletedButtonIsVisible", true,
                                                            DataSourceUpdateMode.OnPropertyChanged));
            this.restoreButton.FlatStyle = FlatStyle.Flat;
            this.restoreButton.ImeMode = ImeMode.NoControl;
            this.restoreButton.Location = new Point(180, 3);
            this.restoreButton.Margin = new Padding(3, 3, 5, 3);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new Size(100, 27);
            this.restoreButton.TabIndex = 1;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click += new EventHandler(this.restoreButton_Click);
            // 
            // showHideDeletedRecordsButton
            // 
            this.showHideDeletedRecordsButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.showHideDeletedRecordsButton.DataBindings.Add(new Binding("Text", this.viewStateBindingSource,
                                                                           "ShowHideButtonText", true,
                                                                           DataSourceUpdateMode.OnPropertyChanged));
            this.showHideDeletedRecordsButton.DataBindings.Add(new Binding("Visible", this.viewStateBindingSource,
                                                                           "ShowHideDeletedButtonIsVisible", true,
                                                                           DataSourceUpdateMode.OnPropertyChanged));
            this.showHideDeletedRecordsButton.FlatStyle = FlatStyle.Flat;
            this.showHideDeletedRecordsButton.ImeMode = ImeMode.NoControl;
            this.showHideDeletedRecordsButton.Location = new Point(17, 3);
            this.showHideDeletedRecordsButton.Name = "showHideDeletedRecordsButton";
            this.showHideDeletedRecordsButton.Size = new Size(157, 27);
            this.showHideDeletedRecordsButton.TabIndex = 0;
            this.showHideDeletedRecordsButton.Click += new EventHandler(this.showHideDeletedRecordsButton_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.modifyButton, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.addButton, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.deleteButton, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Left;
            this.tableLayoutPanel1.Location = new Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new Padding(4, 0, 4, 4);
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(278, 37);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // modifyButton
            // 
            this.modifyButton.DataBindings.Add(new Binding("Enabled", this.viewStateBindingSource,
                                                           "ModifiButtonIsEnabled", true,
                                                           DataSourceUpdateMode.OnPropertyChanged));
            this.modifyButton.DataBindings.Add(new Binding("Visible", this.viewStateBindingSource,
                                                           "ModifiButtonIsVisible", true,
                                                           DataSourceUpdateMode.OnPropertyChanged));
            this.modifyButton.FlatStyle = FlatStyle.Flat;
            this.modifyButton.ImeMode = ImeMode.NoControl;
            this.modifyButton.Location = new Point(180, 3);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new Size(91, 27);
            this.modifyButton.TabIndex = 2;
            this.modifyButton.Text = "Изменить";
            this.modifyButton.Click += new EventHandler(this.modifyButton_Click);
            // 
            // addButton
            // 
            this.addButton.DataBindings.Add(new Binding("Enabled", this.viewStateBindingSource,
                                                        "AddButtonIsEnabled", true,
                                                        DataSourceUpdateMode.OnPropertyChanged));
            this.addButton.DataBindings.Add(new Binding("Visible", this.viewStateBindingSource,
                                                        "AddButtonIsVisible", true,
                                                        DataSourceUpdateMode.OnPropertyChanged));
            this.addButton.FlatStyle = FlatStyle.Flat;
            this.addButton.ImeMode = ImeMode.NoControl;
            this.addButton.Location = new Point(9, 3);
            this.addButton.Margin = new Padding(5, 3, 3, 3);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(84, 27);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Добавить";
            this.addButton.Click += new EventHandler(this.addButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.DataBindings.Add(new Binding("Enabled", this.viewStateBindingSource,
                                                           "DeleteButtonIsEnabled", true,
                                                           DataSourceUpdateMode.OnPropertyChanged));
            this.deleteButton.DataBindings.Add(new Binding("Visible", this.viewStateBindingSource,
                                                           "DeleteButtonIsVisible", true,
                                                           DataSourceUpdateMode.OnPropertyChanged));
            this.deleteButton.FlatStyle = FlatStyle.Flat;
            this.deleteButton.ImeMode = ImeMode.NoControl;
            this.deleteButton.Location = new Point(99, 3);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new Size(75, 27);
            this.deleteButton.TabIndex = 1;
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Click += new EventHandler(this.deleteButton_Click);
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.infoGroupBox.Controls.Add(this.dgItems);
            this.infoGroupBox.Location = new Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new Size(588, 299);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // dgItems
            // 
            this.dgItems.CaptionVisible = false;
            this.dgItems.DataMember = "";
            this.dgItems.Dock = DockStyle.Fill;
            this.dgItems.GridLineColor = Color.Black;
            this.dgItems.HeaderForeColor = SystemColors.ControlText;
            this.dgItems.Location = new Point(3, 16);
            this.dgItems.Name = "dgItems";
            this.dgItems.ParentRowsVisible = false;
            this.dgItems.ReadOnly = true;
            this.dgItems.RowHeadersVisible = false;
            this.dgItems.Size = new Size(582, 280);
            this.dgItems.TabIndex = 0;
            this.dgItems.Resize += new EventHandler(this.dgItems_Resize);
            this.dgItems.DoubleClick += new EventHandler(this.dgItems_DoubleClick);
            this.dgItems.MouseDown += new MouseEventHandler(this.dgItems_MouseDown);
            // 
            // ShowTemplateView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(597, 360);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.DoubleBuffered = true;
            this.MinimumSize = new Size(600, 400);
            this.Name = "ShowTemplateView";
            this.Text = "ShowTemplateView";
            this.KeyDown += new KeyEventHandler(this.ShowTemplateView_KeyDown);
            ((ISupportInitialize) this.viewStateBindingSource).EndInit();
            this.actionGroupBox.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            ((ISupportInitialize) this.dgItems).EndInit();
            this.ResumeLayout(false);
        }
    }
}
