/*
 * Dialog that builds one more part of a discount condition. The user picks a kind of part, fills
 * its parameters on a DiscConditionPanel, and chooses whether it joins the existing condition with
 * AND or OR. After OK, the caller reads ExpressionObject and LogicalOperator. The panel's requests
 * for lookups and for adding articles, groups, clients and other items are exposed as this form's
 * events, so whoever shows the dialog subscribes here and answers them without reaching the panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode;
using LogicalOperators = QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling.LogicalOperators;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    /// <summary>
    /// Новая часть условия скидки: вид части, её параметры на панели условия и связка ("и"/"или")
    /// с уже набранным условием. Запросы панели — события этой формы.
    /// </summary>
    public class AddConditionForm : Form
    {
        private readonly ComboBox cbKind;
        private readonly DiscConditionPanel pnlCondition;
        private readonly RadioButton rbAnd;
        private readonly RadioButton rbOr;

        /// <param name="isBonus">Условие бонуса (не акционной скидки).</param>
        public AddConditionForm(bool isBonus)
        {
            Text = "Добавление условия";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(480, 300);

            // The list items are prototype instances whose Name the combo shows. They are never
            // edited: each selection creates a fresh object of the same type.
            cbKind = new ComboBox();
            cbKind.DropDownStyle = ComboBoxStyle.DropDownList;
            cbKind.SetBounds(8, 8, 300, 21);
            cbKind.DisplayMember = "Name";
            // Части, у которых есть панель параметров.
            cbKind.Items.Add(new ClientGroupCondition());
            cbKind.Items.Add(new ClientSummaCondition());
            cbKind.Items.Add(new ArticleSetCondition());
            cbKind.Items.Add(new ArticleSetLoyExtValueCondition());
            cbKind.SelectedIndexChanged += cbKind_SelectedIndexChanged;

            rbAnd = new RadioButton();
            rbAnd.Text = "И";
            // AND is preselected, so the caller gets And unless the user picks OR. Both buttons
            // share the form as their container, which makes them mutually exclusive.
            rbAnd.Checked = true;
            rbAnd.SetBounds(320, 8, 60, 21);
            rbOr = new RadioButton();
            rbOr.Text = "ИЛИ";
            rbOr.SetBounds(390, 8, 70, 21);

            // Until a kind is chosen, nothing assigns the panel an expression.
            pnlCondition = new DiscConditionPanel(isBonus);
            pnlCondition.SetBounds(8, 36, 464, 220);

            Button btnOk = new Button();
            btnOk.Text = "OK";
            // OK and Cancel close the dialog through their DialogResult; AcceptButton and
            // CancelButton bind Enter and Esc to them.
            btnOk.DialogResult = DialogResult.OK;
            btnOk.SetBounds(316, 266, 75, 23);
            Button btnCancel = new Button();
            btnCancel.Text = "Отмена";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(397, 266, 75, 23);
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[] { cbKind, rbAnd, rbOr, pnlCondition, btnOk, btnCancel });
        }

        private void cbKind_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Каждый выбор начинает новую часть выбранного вида.
            object kind = cbKind.SelectedItem;
            // Activator.CreateInstance needs a public parameterless constructor on each listed
            // type. The prototype itself never reaches the panel, so re-selecting a kind, even the
            // same one, discards earlier input.
            pnlCondition.ExpressionObject = kind == null ? null : (ExpressionObject)Activator.CreateInstance(kind.GetType());
        }

        /// <summary>Набранная часть; null — вид не выбран.</summary>
        public ExpressionObject ExpressionObject
        {
            get { return pnlCondition.ExpressionObject; }
        }

        /// <summary>Связка с уже набранным условием.</summary>
        public LogicalOperators LogicalOperator
        {
            // Only OR is tested; every other state reads as And.
            get { return rbOr.Checked ? LogicalOperators.Or : LogicalOperators.And; }
        }

        /// <summary>
        /// Each event is forwarded: add and remove go straight to the panel's event, so handlers
        /// live on the panel. They must be attached before the panel needs them, for example before
        /// ShowDialog.
        /// </summary>
        public event EventHandler<NeedArticleInfoEventArgs> NeedArticleInfo { add { pnlCondition.NeedArticleInfo += value; } remove { pnlCondition.NeedArticleInfo -= value; } }
        public event EventHandler<NeedArticleGroupInfoEventArgs> NeedArticleGroupInfo { add { pnlCondition.NeedArticleGroupInfo += value; } remove { pnlCondition.NeedArticleGroupInfo -= value; } }
        public event EventHandler<NeedClientGroupInfoEventArgs> NeedClientGroupInfo { add { pnlCondition.NeedClientGroupInfo += value; } remove { pnlCondition.NeedClientGroupInfo -= value; } }
        public event EventHandler<NeedDiscountClientInfoEventArgs> NeedDiscountClientInfo { add { pnlCondition.NeedDiscountClientInfo += value; } remove { pnlCondition.NeedDiscountClientInfo -= value; } }
        public event EventHandler<NeedDiscountArtInfoEventArgs> NeedDiscountArtInfo { add { pnlCondition.NeedDiscountArtInfo += value; } remove { pnlCondition.NeedDiscountArtInfo -= value; } }
        public event EventHandler<NeedSareaInfoListEventArgs> NeedSareaInfoList { add { pnlCondition.NeedSareaInfoList += value; } remove { pnlCondition.NeedSareaInfoList -= value; } }
        public event EventHandler<NeedPriceLevelInfoListEventArgs> NeedPriceLevelList { add { pnlCondition.NeedPriceLevelList += value; } remove { pnlCondition.NeedPriceLevelList -= value; } }
        public event EventHandler<NeedAddArticleEventArgs> NeedAddArticle { add { pnlCondition.NeedAddArticle += value; } remove { pnlCondition.NeedAddArticle -= value; } }
        public event EventHandler<NeedAddArticleGroupEventArgs> NeedAddArticleGroup { add { pnlCondition.NeedAddArticleGroup += value; } remove { pnlCondition.NeedAddArticleGroup -= value; } }
        public event EventHandler<NeedAddClientGroupEventArgs> NeedAddClientGroup { add { pnlCondition.NeedAddClientGroup += value; } remove { pnlCondition.NeedAddClientGroup -= value; } }
        public event EventHandler<NeedAddDiscountClientEventArgs> NeedAddDiscountClient { add { pnlCondition.NeedAddDiscountClient += value; } remove { pnlCondition.NeedAddDiscountClient -= value; } }
        public event EventHandler<NeedAddDiscountArtEventArgs> NeedAddDiscountArt { add { pnlCondition.NeedAddDiscountArt += value; } remove { pnlCondition.NeedAddDiscountArt -= value; } }
        public event EventHandler<NeedAddLoyExtValueEventArgs> NeedAddLoyExtValue { add { pnlCondition.NeedAddLoyExtValue += value; } remove { pnlCondition.NeedAddLoyExtValue -= value; } }
    }
}
