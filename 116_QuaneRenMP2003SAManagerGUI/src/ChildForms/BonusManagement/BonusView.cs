/*
 * Windows Forms view for the bonus list: it binds Bonus objects to a grid through
 * bonusBindingSource, reports the selected row, and opens the discount dialog to edit one bonus.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusManagement
{
    public partial class BonusView : ShowTemplateView, IBonusView
    {
        public BonusView()
        {
            InitializeComponent();
        }

        #region IBonusView Members

        public List<Bonus> BonusObjects
        {
            set
            {
                MethodInvoker worker = delegate
                                           {
                                               // The binding source is touched only inside a worker
                                               // passed to DoOperationTheViewThread, never directly
                                               // from the setter.
                                               bonusBindingSource.DataSource = value;
                                           };
                DoOperationTheViewThread(worker);
            }
        }

        public Bonus ChosenItem
        {
            get
            {
                // Position is -1 when the source is empty, so an empty grid yields null rather
                // than a failed cast.
                if (bonusBindingSource.Position < 0)
                {
                    return null;
                }
                return (Bonus)bonusBindingSource.Current;
            }
        }

        public bool ShowAddModifyBonusParametersForm(Bonus bonus, string captionText)
        {
            bool result = false;
            MethodInvoker worker = delegate
                                       {
                                           // A bonus is edited with the AddModifyDiscount dialog.
                                           // The result is set inside the worker and read after
                                           // DoOperationTheViewThread returns.
                                           var wnd = new AddModifyDiscount(this, captionText, true);
                                           var presenter = new AddModifyDiscountPresenter(wnd);
                                           result = wnd.AddModifyDiscountParameters(bonus) == DialogResult.OK;
                                       };
            DoOperationTheViewThread(worker);
            return result;
        }

        #endregion
    }
}
