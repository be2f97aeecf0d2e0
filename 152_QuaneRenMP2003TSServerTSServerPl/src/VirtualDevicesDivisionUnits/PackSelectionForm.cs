/*
 * Lets the user pick one pack of an article. Choosing a group on the left loads that group's
 * articles through the editor and lists every pack of every article on the right. The packs list
 * and the right list box are filled together, so SelectedIndex indexes both. The initial pack
 * picks its group by the article's GroupId and then its entry by pack DbId.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.TSServer.DeviceSupport;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits
{
    /// <summary>
    /// Выбор упаковки, которую продаёт терминал: товарная группа, её товары с упаковками.
    /// </summary>
    internal class PackSelectionForm : Form
    {
        private VirtualDeviceEditor editor;
        private List<Group> groups;
        private List<PackedArticle> packs = new List<PackedArticle>();
        private ListBox groupsListBox;
        private ListBox packsListBox;
        private Button okButton;
        private Button cancelButton;
        private PackedArticle initialPack;

        public event GroupsControlEventHandler GroupsSelected;

        public PackSelectionForm(VirtualDeviceEditor editor, PackedArticle initialPack, IEnumerable<Group> groups)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");
            if (groups == null)
                throw new ArgumentNullException("groups");

            this.editor = editor;
            this.initialPack = initialPack;
            this.groups = new List<Group>(groups);
            InitializeComponent();
            int selectedGroup = -1;
            foreach (Group group in this.groups)
            {
                groupsListBox.Items.Add(group.Name);
                if (initialPack != null && initialPack.Article != null && initialPack.Article.GroupId == group.DbId)
                    selectedGroup = groupsListBox.Items.Count - 1;
            }
            // A group found here makes groupsListBox_SelectedIndexChanged fill the packs for the
            // initial group.
            groupsListBox.SelectedIndex = selectedGroup;
            okButton.Enabled = false;
        }

        /// <summary>
        /// Выбранная упаковка с её товаром.
        /// </summary>
        public PackedArticle SelectedPack
        {
            get { return packsListBox.SelectedIndex < 0 ? null : packs[packsListBox.SelectedIndex]; }
        }

        private void groupsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both lists are cleared before the index check, so no packs from the previous group
            // remain when the selection is lost.
            packs.Clear();
            packsListBox.Items.Clear();
            if (groupsListBox.SelectedIndex < 0)
                return;
            Group group = groups[groupsListBox.SelectedIndex];
            // Subscribers are told of the group before its articles are loaded.
            if (GroupsSelected != null)
                GroupsSelected(this, new GroupsControlEventArgs(group));

            int selectedPack = -1;
            foreach (Article article in editor.LoadGroupArticles(group.DbId))
            {
                // One BaseArticle per article is shared by all its packs, so an article with two
                // packs gives two entries, Name / Pack1 and Name / Pack2.
                BaseArticle baseArticle = new BaseArticle(article.DbId, article.Name, article.ShortName, article.GroupId);
                foreach (Pack pack in article.Packs)
                {
                    packs.Add(new PackedArticle(baseArticle, pack));
                    packsListBox.Items.Add(article.Name + " / " + pack.PackName);
                    // When several packs share the initial pack's DbId, the last one found is
                    // selected.
                    if (initialPack != null && initialPack.Pack != null && initialPack.Pack.DbId == pack.DbId)
                        selectedPack = packsListBox.Items.Count - 1;
                }
            }
            packsListBox.SelectedIndex = selectedPack;
        }

        private void InitializeComponent()
        {
            this.groupsListBox = new ListBox();
            this.packsListBox = new ListBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();

            this.groupsListBox.Location = new Point(10, 10);
            this.groupsListBox.Size = new Size(200, 300);
            this.groupsListBox.SelectedIndexChanged += groupsListBox_SelectedIndexChanged;
            this.packsListBox.Location = new Point(220, 10);
            this.packsListBox.Size = new Size(300, 300);
            this.packsListBox.SelectedIndexChanged += delegate { okButton.Enabled = SelectedPack != null; };
            this.packsListBox.DoubleClick += delegate { if (SelectedPack != null) DialogResult = DialogResult.OK; };

            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(364, 320);
            this.cancelButton.Text = "Отмена";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(445, 320);

            this.Text = "Выбор упаковки";
            this.ClientSize = new Size(530, 355);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.Controls.Add(groupsListBox);
            this.Controls.Add(packsListBox);
            this.Controls.Add(okButton);
            this.Controls.Add(cancelButton);
            this.ResumeLayout(false);
        }
    }
}
