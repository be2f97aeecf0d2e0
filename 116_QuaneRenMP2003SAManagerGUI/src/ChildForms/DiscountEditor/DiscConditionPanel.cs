/*
 * Shows a dedicated editor for the condition part it is given, chosen by the runtime type of that
 * part, or a label with the part's name and DBData when no editor fits. Each time ExpressionObject
 * is set, the previous inner panel is removed and disposed and a new one is created. The new
 * panel's request events are wired to this panel's inherited lookup and add methods, and only then
 * is the value handed to it. Reading ExpressionObject asks the inner panel first, so edits made
 * there are what callers get back.
 */
using System;
using System.Windows.Forms;

using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    /// <summary>
    /// Панель условия скидки: показывает панель, подходящую к виду части условия (группы клиентов,
    /// сумма клиента, набор товаров, набор значений лояльности); для прочих видов — текст части.
    /// Запросы вложенной панели передаются дальше событиями этой панели.
    /// </summary>
    public class DiscConditionPanel : ConditionPanel
    {
        /// <summary>
        /// Stored only to be read back through IsBonus; it plays no part in choosing the inner
        /// panel.
        /// </summary>
        private readonly bool isBonus;
        private readonly Label lblText;
        /// <summary>
        /// Null whenever the current part has no dedicated panel; the getter then falls back to the
        /// base value.
        /// </summary>
        private ConditionPanel innerPanel;

        /// <param name="isBonus">Условие бонуса (не акционной скидки).</param>
        public DiscConditionPanel(bool isBonus)
        {
            this.isBonus = isBonus;
            lblText = new Label();
            lblText.Dock = DockStyle.Fill;
            Controls.Add(lblText);
        }

        /// <summary>Условие бонуса.</summary>
        public bool IsBonus
        {
            get { return isBonus; }
        }

        public override ExpressionObject ExpressionObject
        {
            // While an inner panel exists its object wins, even if it now differs from the value
            // that was originally set.
            get { return innerPanel != null ? innerPanel.ExpressionObject : base.ExpressionObject; }
            set
            {
                // The base value is stored before the panel switch, so the getter still has
                // something to return when no panel is created.
                base.ExpressionObject = value;
                ShowPanelFor(value);
            }
        }

        private static ConditionPanel CreatePanelFor(ExpressionObject value)
        {
            if (value is ClientGroupCondition)
                return new ClientGroupConditionPanel();
            if (value is ClientSummaCondition)
                return new ClientSummaConditionPanel();
            // Tested before ArticleSetCondition so that, if it is a subtype of it, it still gets
            // its own panel rather than the plain article-set one.
            if (value is ArticleSetLoyExtValueCondition)
                return new ArticleSetLoyExtValueConditionPanel();
            if (value is ArticleSetCondition)
                return new ArticleSetConditionPanel();
            // Reached for every other type, and also for a null value, because the is tests are
            // false on null.
            return null;
        }

        private void ShowPanelFor(ExpressionObject value)
        {
            // The old panel is removed and disposed before a new one is built, so at most one
            // inner panel is ever hosted.
            if (innerPanel != null)
            {
                Controls.Remove(innerPanel);
                innerPanel.Dispose();
                innerPanel = null;
            }

            // Части без своей панели (и пустое условие) меняются только текстом условия.
            lblText.Text = value == null ? string.Empty : value.Name + ": " + value.DBData;
            // Made visible again on every call, because a previous call may have hidden it behind
            // an inner panel.
            lblText.Visible = true;

            ConditionPanel panel = CreatePanelFor(value);
            if (panel == null)
            {
                return;
            }

            // Wiring happens before the value is passed down, so any request the inner panel
            // raises while it loads is already forwarded.
            Subscribe(panel);
            panel.Dock = DockStyle.Fill;
            lblText.Visible = false;
            Controls.Add(panel);
            // Both controls fill the panel; bringing the new panel to the front keeps the hidden
            // label beneath it.
            panel.BringToFront();
            innerPanel = panel;
            panel.ExpressionObject = value;
        }

        private void Subscribe(ConditionPanel panel)
        {
            // A change inside the inner panel is re-raised as a change of this panel, so this
            // panel's listeners do not need to know about the inner one.
            panel.ExpressionObjectChanged += delegate { OnExpressionObjectChanged(); };
            // Each Need handler fills the event arguments with the result of the matching method
            // of this panel. An inner panel therefore gets its data from whatever answers this
            // panel's own requests.
            panel.NeedArticleInfo += delegate(object s, NeedArticleInfoEventArgs e) { e.ArtInfo = GetArticleInfo(e.ArtCodes); };
            panel.NeedArticleGroupInfo += delegate(object s, NeedArticleGroupInfoEventArgs e)
            {
                // Groups are looked up one id at a time, so the array keeps the order of
                // ArtGroupCodes; an empty code list gives an empty array.
                var list = new System.Collections.Generic.List<Domain.Objects.ArticleGroupInformation>();
                foreach (int id in e.ArtGroupCodes)
                {
                    list.Add(GetArticleGroupInfo(id));
                }
                e.ArtGroupInfo = list.ToArray();
            };
            panel.NeedClientGroupInfo += delegate(object s, NeedClientGroupInfoEventArgs e) { e.ClntGroupInfo = GetClientGroupInfo(e.ClntGroupsId); };
            panel.NeedDiscountClientInfo += delegate(object s, NeedDiscountClientInfoEventArgs e) { e.DiscsInfo = GetDiscountClientInfo(e.DiscountsId); };
            panel.NeedDiscountArtInfo += delegate(object s, NeedDiscountArtInfoEventArgs e) { e.DiscOffersInfo = GetDiscountArtInfo(e.DiscountsId); };
            panel.NeedSareaInfoList += delegate(object s, NeedSareaInfoListEventArgs e) { e.SariaList = GetSareaInfoList(); };
            panel.NeedPriceLevelList += delegate(object s, NeedPriceLevelInfoListEventArgs e) { e.PriceLevelList = GetPriceLevelList(); };
            panel.NeedAddArticle += delegate(object s, NeedAddArticleEventArgs e) { e.ArtInfo = AddArticle(); };
            panel.NeedAddArticleGroup += delegate(object s, NeedAddArticleGroupEventArgs e) { e.ArtGroupInfo = AddArticleGroup(); };
            panel.NeedAddClientGroup += delegate(object s, NeedAddClientGroupEventArgs e) { e.ClntGroupInfo = AddClientGroup(); };
            panel.NeedAddDiscountClient += delegate(object s, NeedAddDiscountClientEventArgs e) { e.DiscountClientInfo = AddDiscountClient(); };
            panel.NeedAddDiscountArt += delegate(object s, NeedAddDiscountArtEventArgs e) { e.DiscountArtInfo = AddDiscountArt(); };
            panel.NeedAddLoyExtValue += delegate(object s, NeedAddLoyExtValueEventArgs e) { e.LoyExtValues = AddLoyExtValues(); };
            panel.NeedAddOnlineCuponValue += delegate(object s, NeedAddOnlineCuponValueEventArgs e) { e.OnlineCuponValues = AddOnlineCuponValues(); };
        }
    }
}
