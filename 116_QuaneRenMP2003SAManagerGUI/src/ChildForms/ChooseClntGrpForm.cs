using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    /// <summary>
    /// Выбор групп клиентов из списка действующих групп (одной или нескольких).
    /// </summary>
    public class ChooseClntGrpForm : Form
    {
        private readonly IChooseClntGrpFormDomain domain;
        private readonly ListBox groupsListBox = new ListBox();
        private bool multiSelect = true;

        public ChooseClntGrpForm(IChooseClntGrpFormDomain domain)
        {
            this.domain = domain;
            Text = "Выбор группы клиентов";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 300);

            groupsListBox.Name = "groupsListBox";
            groupsListBox.Location = new Point(8, 8);
            groupsListBox.Size = new Size(304, 244);
            groupsListBox.DisplayMember = "Value";
            groupsListBox.DoubleClick += delegate { if (groupsListBox.SelectedItems.Count > 0) DialogResult = DialogResult.OK; };

            Button okButton = new Button();
            okButton.Name = "okButton";
            okButton.Text = "ОК";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(144, 264);
            Button cancelButton = new Button();
            cancelButton.Name = "cancelButton";
            cancelButton.Text = "Отмена";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(232, 264);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { groupsListBox, okButton, cancelButton });
        }

        public bool MultiSelect
        {
            get { return multiSelect; }
            set { multiSelect = value; }
        }

        /// <summary>Выбранные группы (код — название); пусто, если выбор отменён.</summary>
        public SortedList<int, string> ChooseClntGrps()
        {
            groupsListBox.SelectionMode = multiSelect ? SelectionMode.MultiExtended : SelectionMode.One;
            groupsListBox.Items.Clear();
            foreach (KeyValuePair<int, string> group in domain.GetClntGrps())
                groupsListBox.Items.Add(group);

            SortedList<int, string> result = new SortedList<int, string>();
            if (ShowDialog() == DialogResult.OK)
            {
                foreach (KeyValuePair<int, string> group in groupsListBox.SelectedItems)
                    result.Add(group.Key, group.Value);
            }
            return result;
        }
    }
}
