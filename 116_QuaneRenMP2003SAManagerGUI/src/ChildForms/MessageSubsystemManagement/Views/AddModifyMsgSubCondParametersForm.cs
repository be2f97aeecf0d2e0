/*
 * Edits a message set in a modal dialog. AddModifyMsgSubCondParameters loads the set's name and
 * messages into a private list and shows the form. Only on OK does it write the trimmed name and
 * that list back into the MsgSubCond, so Cancel leaves it untouched. While the dialog is open,
 * ShowItems rebuilds the list box from the list after each change. Selecting a row copies that
 * message into the three edit boxes, so the write button can update it in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.MsgSubCondManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Views
{
    /// <summary>
    /// Message set dialog: name and its messages in order, each a name, the condition its client
    /// parses (e.g. the receipt sum's "10000" in kopecks, "[20260101-20261231] 10000" with a validity
    /// period) and the text shown; a message is added (or replaced, by its name) and removed by the
    /// buttons under the list.
    /// </summary>
    public sealed class AddModifyMsgSubCondParametersForm : AddModifyTemplateForm
    {
        /// <summary>
        /// Working list of messages; the list box holds these same objects in the same order, so
        /// both a list box index and a reference taken from it address this list.
        /// </summary>
        private readonly List<MsgSubCondItem> items = new List<MsgSubCondItem>();

        private TextBox tbName;
        private ListBox lbItems;
        private TextBox tbItemName;
        private TextBox tbCondition;
        private TextBox tbText;
        private Button btnAddItem;
        private Button btnRemoveItem;

        public AddModifyMsgSubCondParametersForm(Form owner, string captionText)
            : base(owner)
        {
            InitializeComponent();
            Text = captionText;
        }

        public DialogResult AddModifyMsgSubCondParameters(MsgSubCond msgSubCond)
        {
            tbName.Text = msgSubCond.Name;
            // Each message goes through the MsgSubCondItem(item) constructor; the dialog edits
            // these entries, never msgSubCond.Items, until OK.
            foreach (MsgSubCondItem item in msgSubCond.Items)
                items.Add(new MsgSubCondItem(item));
            ShowItems();

            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                msgSubCond.Name = tbName.Text.Trim();
                msgSubCond.Items.Clear();
                msgSubCond.Items.AddRange(items);
            }
            return dialogResult;
        }

        protected override bool DataIsValid()
        {
            if (tbName.Text.Trim().Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterMsgSubCondNameMessage));
                return false;
            }
            return true;
        }

        private void btnAddItem_Click(object sender, EventArgs e)
        {
            string name = tbItemName.Text.Trim();
            if (name.Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterMsgSubCondItemNameMessage));
                return;
            }
            int index = items.FindIndex(delegate(MsgSubCondItem i) { return i.Name == name; });
            MsgSubCondItem selected = lbItems.SelectedItem as MsgSubCondItem;
            // A trimmed name matching a message other than the selected row is refused. A match
            // with the selected row itself, compared by reference, means an update. So with "A"
            // selected, writing it as "B" while no "B" exists adds "B" and keeps "A".
            if (index >= 0 && items[index] != selected)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.MsgSubCondItemAlreadyExist));
                return;
            }
            MsgSubCondItem item = index >= 0 ? items[index] : new MsgSubCondItem();
            item.Name = name;
            // The condition is trimmed, but the multiline text is stored exactly as typed, with
            // its line breaks and outer spaces.
            item.Condition = tbCondition.Text.Trim();
            item.Text = tbText.Text;
            if (index < 0)
                items.Add(item);
            // Rebuilding the list box drops its selection; the edit boxes keep their values until
            // another row is picked.
            ShowItems();
        }

        private void btnRemoveItem_Click(object sender, EventArgs e)
        {
            if (lbItems.SelectedIndex >= 0)
            {
                // The list box index is used on items directly because ShowItems keeps both in the
                // same order.
                items.RemoveAt(lbItems.SelectedIndex);
                ShowItems();
            }
        }

        private void lbItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            MsgSubCondItem item = lbItems.SelectedItem as MsgSubCondItem;
            // Null when the selection is cleared, as while ShowItems rebuilds; the edit boxes are
            // then left as they are.
            if (item != null)
            {
                tbItemName.Text = item.Name;
                tbCondition.Text = item.Condition;
                tbText.Text = item.Text;
            }
        }

        private void ShowItems()
        {
            lbItems.Items.Clear();
            foreach (MsgSubCondItem item in items)
                lbItems.Items.Add(item);
        }

        private void InitializeComponent()
        {
            tbName = new TextBox();
            lbItems = new ListBox();
            tbItemName = new TextBox();
            tbCondition = new TextBox();
            tbText = new TextBox();
            btnAddItem = new Button();
            btnRemoveItem = new Button();
            panel2.SuspendLayout();
            SuspendLayout();
            tbName.MaxLength = 255;
            tbItemName.MaxLength = 255;
            tbCondition.MaxLength = 1000;
            tbText.MaxLength = 1000;
            tbText.Multiline = true;
            lbItems.SelectedIndexChanged += lbItems_SelectedIndexChanged;
            AddRow("Наименование:", tbName, "tbName", 20, 20);
            AddRow("Сообщения:", lbItems, "lbItems", 48, 95);
            AddRow("Имя сообщения:", tbItemName, "tbItemName", 150, 20);
            AddRow("Условие:", tbCondition, "tbCondition", 178, 20);
            AddRow("Текст:", tbText, "tbText", 206, 48);
            btnAddItem.Name = "btnAddItem";
            btnAddItem.Text = "Записать";
            btnAddItem.Location = new Point(116, 262);
            btnAddItem.Size = new Size(110, 24);
            btnAddItem.Click += btnAddItem_Click;
            btnRemoveItem.Name = "btnRemoveItem";
            btnRemoveItem.Text = "Удалить";
            btnRemoveItem.Location = new Point(232, 262);
            btnRemoveItem.Size = new Size(110, 24);
            btnRemoveItem.Click += btnRemoveItem_Click;
            panel2.Controls.Add(btnAddItem);
            panel2.Controls.Add(btnRemoveItem);
            ClientSize = new Size(360, 370);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Caption at x 10, 3 px below its control's top so the text lines up; control at x 116,
        /// 226 wide, with the given height; both go into panel2.
        /// </summary>
        private void AddRow(string caption, Control control, string name, int y, int height)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(10, y + 3);
            label.Size = new Size(100, 16);
            control.Name = name;
            control.Location = new Point(116, y);
            control.Size = new Size(226, height);
            panel2.Controls.Add(label);
            panel2.Controls.Add(control);
        }
    }
}
