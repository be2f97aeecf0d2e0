using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals.PrintService.Templates;
using QuaneRen.Globals.PrintService.Templates.Editor;

namespace TemplateEditor
{
    /// <summary>
    /// 142's template editor on plain controls: the toolbox by component group (pressing an entry drags it
    /// onto a band), the body on a scrolling design surface, the item names, the chosen item's properties
    /// and the zoom.
    /// </summary>
    public class ChequeTemplateEditor : BaseTemplateEditor
    {
        private TreeView toolboxTreeView;
        private Panel designPanel;
        private Panel sidePanel;
        private Label zoomLabel;
        private NumericUpDown zoomUpDown;
        private ListBox itemsListBox;
        private PropertyGrid propertyGrid;

        public ChequeTemplateEditor()
        {
            InitializeComponent();
        }

        protected override void AddCheckBody(TemplateItemPanel bodyPanel)
        {
            designPanel.Controls.Add(bodyPanel);
            zoomUpDown.Value = Zoom;
        }

        protected override void RemoveCheckBody(TemplateItemPanel bodyPanel)
        {
            designPanel.Controls.Remove(bodyPanel);
        }

        protected override void AddItem(string itemName)
        {
            itemsListBox.Items.Add(itemName);
        }

        protected override void RemoveItem(string itemName)
        {
            itemsListBox.Items.Remove(itemName);
        }

        protected override int FindItem(string itemName)
        {
            return itemsListBox.Items.IndexOf(itemName);
        }

        protected override int CurrentItem
        {
            get { return itemsListBox.SelectedIndex; }
            set { itemsListBox.SelectedIndex = value; }
        }

        protected override void AddToolboxItem(string componentName, string viewName, TemplateGroup group)
        {
            TreeNode groupNode = toolboxTreeView.Nodes[group.Name] ?? toolboxTreeView.Nodes.Add(group.Name, group.Name);
            groupNode.Nodes.Add(viewName).Tag = componentName;
            groupNode.Expand();
        }

        protected override void ClearToolboxItems()
        {
            toolboxTreeView.Nodes.Clear();
        }

        protected override void ShowProperties(TemplateItem item)
        {
            propertyGrid.SelectedObject = item;
        }

        protected override void UpdateProperties()
        {
            propertyGrid.Refresh();
        }

        private void toolboxTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode node = toolboxTreeView.GetNodeAt(e.Location);
            if (e.Button == MouseButtons.Left && node != null && node.Tag is string)
                BeginDrag((string)node.Tag);
        }

        private void itemsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (itemsListBox.SelectedIndex < 0)
                propertyGrid.SelectedObject = null;
            else
                SelectItem((string)itemsListBox.SelectedItem);
        }

        private void zoomUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (BodyTemplate != null)
                Zoom = (int)zoomUpDown.Value;
        }

        private void InitializeComponent()
        {
            toolboxTreeView = new TreeView();
            designPanel = new Panel();
            sidePanel = new Panel();
            zoomLabel = new Label();
            zoomUpDown = new NumericUpDown();
            itemsListBox = new ListBox();
            propertyGrid = new PropertyGrid();
            SuspendLayout();

            toolboxTreeView.Name = "toolboxTreeView";
            toolboxTreeView.Dock = DockStyle.Left;
            toolboxTreeView.Width = 200;
            toolboxTreeView.MouseDown += toolboxTreeView_MouseDown;

            designPanel.Dock = DockStyle.Fill;
            designPanel.AutoScroll = true;
            designPanel.BackColor = Color.White;

            zoomLabel.Text = "Масштаб";
            zoomLabel.Dock = DockStyle.Top;
            zoomLabel.Height = 18;

            zoomUpDown.Dock = DockStyle.Top;
            zoomUpDown.Minimum = MinZoom;
            zoomUpDown.Maximum = MaxZoom;
            zoomUpDown.ValueChanged += zoomUpDown_ValueChanged;

            itemsListBox.Name = "itemsListBox";
            itemsListBox.Dock = DockStyle.Top;
            itemsListBox.Height = 160;
            itemsListBox.SelectedIndexChanged += itemsListBox_SelectedIndexChanged;

            propertyGrid.Name = "propertyGrid";
            propertyGrid.Dock = DockStyle.Fill;

            sidePanel.Dock = DockStyle.Right;
            sidePanel.Width = 280;
            sidePanel.Controls.Add(propertyGrid);
            sidePanel.Controls.Add(itemsListBox);
            sidePanel.Controls.Add(zoomUpDown);
            sidePanel.Controls.Add(zoomLabel);

            Controls.Add(designPanel);
            Controls.Add(toolboxTreeView);
            Controls.Add(sidePanel);
            ResumeLayout(false);
        }
    }
}
