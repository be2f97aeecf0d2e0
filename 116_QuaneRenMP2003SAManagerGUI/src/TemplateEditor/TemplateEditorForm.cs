using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals.PrintService.Templates;
using QuaneRen.Globals.PrintService.Templates.Cheque;

namespace TemplateEditor
{
    /// <summary>
    /// Receipt template editor: the template's bands and items as a tree, the chosen item's
    /// properties beside it. OK keeps the edits in Template.
    /// </summary>
    public class TemplateEditorForm : Form
    {
        private readonly ChequeBodyTemplate template;
        private TreeView itemsTreeView;
        private PropertyGrid propertyGrid;
        private Button okButton;
        private Button cancelButton;

        public TemplateEditorForm(ChequeBodyTemplate template)
        {
            this.template = template;
            InitializeComponent();
            TreeNode root = AddNode(itemsTreeView.Nodes, template);
            root.ExpandAll();
            itemsTreeView.SelectedNode = root;
        }

        public ChequeBodyTemplate Template
        {
            get { return template; }
        }

        private static TreeNode AddNode(TreeNodeCollection nodes, TemplateItem item)
        {
            string text = string.IsNullOrEmpty(item.Name) ? item.GetType().Name : item.Name;
            TreeNode node = nodes.Add(text);
            node.Tag = item;
            TemplateBand band = item as TemplateBand;
            if (band != null)
            {
                foreach (TemplateItem child in band.Childs)
                    AddNode(node.Nodes, child);
            }
            return node;
        }

        private void itemsTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            propertyGrid.SelectedObject = e.Node == null ? null : e.Node.Tag;
        }

        private void InitializeComponent()
        {
            itemsTreeView = new TreeView();
            propertyGrid = new PropertyGrid();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();

            itemsTreeView.Location = new Point(8, 8);
            itemsTreeView.Size = new Size(220, 380);
            itemsTreeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            itemsTreeView.HideSelection = false;
            itemsTreeView.AfterSelect += itemsTreeView_AfterSelect;

            propertyGrid.Location = new Point(236, 8);
            propertyGrid.Size = new Size(340, 380);
            propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            okButton.Text = "ОК";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(400, 396);
            okButton.Size = new Size(84, 24);
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            cancelButton.Text = "Отмена";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(492, 396);
            cancelButton.Size = new Size(84, 24);
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(584, 428);
            Controls.Add(itemsTreeView);
            Controls.Add(propertyGrid);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Шаблон";
            ResumeLayout(false);
        }
    }
}
