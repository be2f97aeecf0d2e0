/*
 * Windows Forms view for the bonus offer list: it binds BonusOffer objects to a grid through
 * bonusOfferBindingSource, returns the selected row, and edits one offer in the discount dialog.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusOfferManagement
{
    public partial class BonusOfferView : ShowTemplateView, IBonusOfferView
    {
        public BonusOfferView()
        {
            InitializeComponent();
        }

        #region IBonusOfferView Members

        public List<BonusOffer> BonusOfferObjects
        {
            set
            {
                MethodInvoker worker = delegate
                                           {
                                               // The new list is assigned only inside a worker run
                                               // through DoOperationTheViewThread, as in the other
                                               // list views.
                                               bonusOfferBindingSource.DataSource = value;
                                           };
                DoOperationTheViewThread(worker);
            }
        }

        public BonusOffer ChosenItem
        {
            get
            {
                // An empty binding source has Position -1, so no selection gives null for the
                // presenter to test.
                if (bonusOfferBindingSource.Position < 0)
                {
                    return null;
                }
                return (BonusOffer)bonusOfferBindingSource.Current;
            }
        }

        public bool ShowAddModifyBonusOfferParametersForm(BonusOffer bonusOffer, string captionText)
        {
            bool result = false;
            MethodInvoker worker = delegate
                                       {
                                           // The offer is edited in the same AddModifyDiscount
                                           // dialog used for bonuses. The outcome is captured in
                                           // result by the worker and returned once
                                           // DoOperationTheViewThread comes back.
                                           var wnd = new AddModifyDiscount(this, captionText, true);
                                           var presenter = new AddModifyDiscountPresenter(wnd);
                                           result = wnd.AddModifyDiscountParameters(bonusOffer) == DialogResult.OK;
                                       };
            DoOperationTheViewThread(worker);
            return result;
        }

        #endregion
    }
}
