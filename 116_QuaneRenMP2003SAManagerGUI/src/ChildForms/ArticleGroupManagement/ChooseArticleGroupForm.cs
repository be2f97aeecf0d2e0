/*
 * Lets the user pick one article group from a modal list. Execute refills the list from
 * DiscountEditorGate on every call, shows the dialog, and returns the Id of the selected
 * ArticleGroupInformation, or -1 after a cancel or when nothing is selected.
 */
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ArticleGroupManagement
{
    /// <summary>
    /// Выбор группы товаров (GRP) из действующих.
    /// </summary>
    public class ChooseArticleGroupForm : Form
    {
        private readonly ListBox lbGroups;

        public ChooseArticleGroupForm()
        {
            Text = "Выбор группы товаров";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 300);

            lbGroups = new ListBox();
            lbGroups.SetBounds(8, 8, 384, 254);
            lbGroups.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            // Items are ArticleGroupInformation objects, and the list shows their Name property.
            lbGroups.DisplayMember = "Name";
            // A double-click on empty space does nothing, and one on an item closes the dialog
            // with OK.
            lbGroups.DoubleClick += delegate { if (lbGroups.SelectedItem != null) DialogResult = DialogResult.OK; };

            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.SetBounds(236, 268, 75, 23);
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Button btnCancel = new Button();
            btnCancel.Text = "Отмена";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(317, 268, 75, 23);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[] { lbGroups, btnOk, btnCancel });
        }

        /// <summary>Ключ выбранной группы; -1 — ничего не выбрано или отмена.</summary>
        public int Execute()
        {
            // The list is cleared first so repeated Execute calls on one instance do not stack
            // copies of the groups.
            lbGroups.Items.Clear();
            lbGroups.Items.AddRange(new DiscountEditorGate().GetArticleGroupList());
            if (ShowDialog() != DialogResult.OK)
            {
                return -1;
            }
            ArticleGroupInformation group = lbGroups.SelectedItem as ArticleGroupInformation;
            // OK pressed with no selection also gives -1, so callers cannot tell it from a cancel.
            return group == null ? -1 : group.Id;
        }
    }
}
