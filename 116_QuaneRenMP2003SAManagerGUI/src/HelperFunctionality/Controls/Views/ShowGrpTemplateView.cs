/*
 * Builds a window with a group tree on the left, a read-only record grid on the right and two sets
 * of action buttons. Every button, menu item, tree selection and grid double-click becomes an
 * IShowGrpTemplateView event for a presenter. The presenter in turn calls SetState, which copies
 * the enabled, visible and caption settings onto the controls on the form thread. Group menu items
 * have no state of their own: they copy their matching button, so one GrpViewState drives both.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views
{
    /// <summary>
    /// Окно групп (дерево слева) и записей выбранной группы (таблица справа), как ShowTemplateView:
    /// кнопки записей внизу, кнопки и меню групп под деревом.
    /// </summary>
    public class ShowGrpTemplateView : BaseView, IShowGrpTemplateView
    {
        private IContainer components;
        protected GroupBox actionGroupBox;
        protected GroupBox infoGroupBox;
        protected EnhancedDataGrid dgItems;
        protected GroupTreeView gtvGroups;
        private Button addButton;
        private Button modifyButton;
        private Button deleteButton;
        private Button restoreButton;
        private Button showHideDeletedRecordsButton;
        private Button addGrpButton;
        private Button modifyGrpButton;
        private Button deleteGrpButton;
        private Button restoreGrpButton;
        private Button showHideDeletedGrpButton;
        private ContextMenu grpContextMenu;
        private MenuItem addGrpMenuItem;
        private MenuItem modifyGrpMenuItem;
        private MenuItem deleteGrpMenuItem;
        private MenuItem restoreGrpMenuItem;
        private MenuItem showHideDeletedGrpMenuItem;

        public ShowGrpTemplateView()
        {
            InitializeComponent();
        }

        #region IShowGrpTemplateView Members

        public void SetState(GrpViewState state)
        {
            MethodInvoker operation = delegate
            {
                showHideDeletedRecordsButton.Text = state.ShowHideButtonText;
                SetButton(addButton, state.AddButtonIsEnabled, state.AddButtonIsVisible);
                SetButton(deleteButton, state.DeleteButtonIsEnabled, state.DeleteButtonIsVisible);
                SetButton(modifyButton, state.ModifiButtonIsEnabled, state.ModifiButtonIsVisible);
                SetButton(restoreButton, state.RestoreButtonIsEnabled, state.RestoreDeletedButtonIsVisible);
                showHideDeletedRecordsButton.Visible = state.ShowHideDeletedButtonIsVisible;

                showHideDeletedGrpButton.Text = state.ShowHideGrpButtonText;
                showHideDeletedGrpMenuItem.Text = state.ShowHideGrpButtonText;
                SetButton(addGrpButton, state.AddGrpButtonIsEnabled, state.AddGrpButtonIsVisible);
                SetButton(deleteGrpButton, state.DeleteGrpButtonIsEnabled, state.DeleteGrpButtonIsVisible);
                SetButton(modifyGrpButton, state.ModifiGrpButtonIsEnabled, state.ModifiGrpButtonIsVisible);
                SetButton(restoreGrpButton, state.RestoreGrpButtonIsEnabled, state.RestoreDeletedGrpButtonIsVisible);
                showHideDeletedGrpButton.Visible = state.ShowHideDeletedGrpButtonIsVisible;
                // Menu items copy the buttons, so these lines must stay after the SetButton calls
                // above; otherwise they would pick up the previous state.
                SetMenuItem(addGrpMenuItem, addGrpButton);
                SetMenuItem(deleteGrpMenuItem, deleteGrpButton);
                SetMenuItem(modifyGrpMenuItem, modifyGrpButton);
                SetMenuItem(restoreGrpMenuItem, restoreGrpButton);
                showHideDeletedGrpMenuItem.Visible = showHideDeletedGrpButton.Visible;

                // Setting ShowDeleted rebuilds the tree only when the value changes.
                gtvGroups.ShowDeleted = state.ShowDeletedGroup;
            };
            DoOperationTheViewThread(operation);
        }

        public event EventHandler LoadItemData;
        public event EventHandler AddItem;
        public event EventHandler ModifyItem;
        public event EventHandler DeleteItem;
        public event EventHandler RestoreItem;
        public event EventHandler LoadGrpData;
        public event EventHandler AddGrp;
        public event EventHandler ModifyGrp;
        public event EventHandler DeleteGrp;
        public event EventHandler RestoreGrp;
        public event EventHandler CurrentGrpChanged;
        public event EventHandler ShowHideDeletedGrp;

        #endregion

        private static void SetButton(Button button, bool enabled, bool visible)
        {
            button.Enabled = enabled;
            button.Visible = visible;
        }

        private static void SetMenuItem(MenuItem item, Button button)
        {
            item.Enabled = button.Enabled;
            item.Visible = button.Visible;
        }

        /// <summary>Группа, которую показывает дерево, выбрана заново: записи загружаются для неё.</summary>
        private void gtvGroups_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Also fires when GroupTreeView.Rebuild sets SelectedNode, so replacing the groups or
            // toggling deleted groups can reload the records.
            EventHelper.RaiseEvent(CurrentGrpChanged, this, EventArgs.Empty);
        }

        private void dgItems_MouseDown(object sender, MouseEventArgs e)
        {
            // HitTest gives -1 for a press outside any row, such as on a header or empty space,
            // and the current row then stays. A press of any button on a row makes that row
            // current first, so a double-click edits that row.
            int row = dgItems.HitTest(e.X, e.Y).Row;
            if (row != -1)
                dgItems.CurrentRowIndex = row;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private Button NewButton(string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Click += click;
            return button;
        }

        /// <summary>
        /// The records' show/hide button raises LoadItemData rather than an event of its own, and
        /// the grid's double-click raises ModifyItem like the Modify button. Group buttons are 45
        /// pixels wide every 46 pixels (x = 0, 46, 92, 138, 184); record buttons are 130 wide every
        /// 136, starting at 8 (x = 8 … 552). The button panel is added to groupsPanel after the
        /// tree, so docking gives it the bottom 26 pixels and the filled tree the rest.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            actionGroupBox = new GroupBox();
            infoGroupBox = new GroupBox();
            dgItems = new EnhancedDataGrid();
            gtvGroups = new GroupTreeView();
            ((ISupportInitialize)dgItems).BeginInit();
            SuspendLayout();

            addButton = NewButton("Добавить", delegate { EventHelper.RaiseEvent(AddItem, this, EventArgs.Empty); });
            modifyButton = NewButton("Изменить", delegate { EventHelper.RaiseEvent(ModifyItem, this, EventArgs.Empty); });
            deleteButton = NewButton("Удалить", delegate { EventHelper.RaiseEvent(DeleteItem, this, EventArgs.Empty); });
            restoreButton = NewButton("Восстановить", delegate { EventHelper.RaiseEvent(RestoreItem, this, EventArgs.Empty); });
            showHideDeletedRecordsButton = NewButton("Показать удаленные", delegate { EventHelper.RaiseEvent(LoadItemData, this, EventArgs.Empty); });
            addGrpButton = NewButton("+", delegate { EventHelper.RaiseEvent(AddGrp, this, EventArgs.Empty); });
            modifyGrpButton = NewButton("Изм.", delegate { EventHelper.RaiseEvent(ModifyGrp, this, EventArgs.Empty); });
            deleteGrpButton = NewButton("−", delegate { EventHelper.RaiseEvent(DeleteGrp, this, EventArgs.Empty); });
            restoreGrpButton = NewButton("Восст.", delegate { EventHelper.RaiseEvent(RestoreGrp, this, EventArgs.Empty); });
            showHideDeletedGrpButton = NewButton("Удал.", delegate { EventHelper.RaiseEvent(ShowHideDeletedGrp, this, EventArgs.Empty); });

            addGrpMenuItem = new MenuItem("Добавить группу", delegate { EventHelper.RaiseEvent(AddGrp, this, EventArgs.Empty); });
            modifyGrpMenuItem = new MenuItem("Изменить группу", delegate { EventHelper.RaiseEvent(ModifyGrp, this, EventArgs.Empty); });
            deleteGrpMenuItem = new MenuItem("Удалить группу", delegate { EventHelper.RaiseEvent(DeleteGrp, this, EventArgs.Empty); });
            restoreGrpMenuItem = new MenuItem("Восстановить группу", delegate { EventHelper.RaiseEvent(RestoreGrp, this, EventArgs.Empty); });
            showHideDeletedGrpMenuItem = new MenuItem("Показать удаленные", delegate { EventHelper.RaiseEvent(ShowHideDeletedGrp, this, EventArgs.Empty); });
            grpContextMenu = new ContextMenu(new MenuItem[] { addGrpMenuItem, modifyGrpMenuItem, deleteGrpMenuItem, restoreGrpMenuItem,
                new MenuItem("-"), showHideDeletedGrpMenuItem });

            // The tree fills a panel at the left; the group buttons sit in a row under it.
            Panel groupsPanel = new Panel();
            groupsPanel.Location = new Point(8, 16);
            groupsPanel.Size = new Size(229, 321);
            groupsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            Panel grpButtonsPanel = new Panel();
            grpButtonsPanel.Dock = DockStyle.Bottom;
            grpButtonsPanel.Height = 26;

            gtvGroups.Dock = DockStyle.Fill;
            gtvGroups.ContextMenu = grpContextMenu;
            gtvGroups.AfterSelect += gtvGroups_AfterSelect;

            Button[] grpButtons = { addGrpButton, modifyGrpButton, deleteGrpButton, restoreGrpButton, showHideDeletedGrpButton };
            for (int i = 0; i < grpButtons.Length; i++)
            {
                grpButtons[i].Size = new Size(45, 22);
                grpButtons[i].Location = new Point(i * 46, 3);
                grpButtonsPanel.Controls.Add(grpButtons[i]);
            }
            groupsPanel.Controls.Add(gtvGroups);
            groupsPanel.Controls.Add(grpButtonsPanel);

            dgItems.Location = new Point(240, 16);
            dgItems.Size = new Size(570, 321);
            dgItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgItems.ReadOnly = true;
            dgItems.CaptionVisible = false;
            dgItems.MouseDown += dgItems_MouseDown;
            dgItems.DoubleClick += delegate { EventHelper.RaiseEvent(ModifyItem, this, EventArgs.Empty); };

            infoGroupBox.Location = new Point(4, 0);
            infoGroupBox.Size = new Size(809, 340);
            infoGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            infoGroupBox.Controls.Add(groupsPanel);
            infoGroupBox.Controls.Add(dgItems);

            Button[] itemButtons = { addButton, modifyButton, deleteButton, showHideDeletedRecordsButton, restoreButton };
            for (int i = 0; i < itemButtons.Length; i++)
            {
                itemButtons[i].Size = new Size(130, 24);
                itemButtons[i].Location = new Point(8 + i * 136, 20);
                actionGroupBox.Controls.Add(itemButtons[i]);
            }
            actionGroupBox.Location = new Point(4, 344);
            actionGroupBox.Size = new Size(809, 56);
            actionGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            ClientSize = new Size(818, 404);
            Controls.Add(infoGroupBox);
            Controls.Add(actionGroupBox);
            KeyPreview = true;
            ((ISupportInitialize)dgItems).EndInit();
            ResumeLayout(false);
        }
    }
}
