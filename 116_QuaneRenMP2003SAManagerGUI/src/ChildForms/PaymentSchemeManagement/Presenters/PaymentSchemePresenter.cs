/*
 * Drives the payment scheme list. It loads schemes, deleted or not, from PaymentSchemeGate
 * together with the currency and account type choices, and pushes them to the view. Add, modify,
 * restore and delete become gate calls run through PerformDbOperationAnisochronously, with
 * UpdateViewState after each. The dialog fills a PaymentScheme that the presenter then hands to
 * the gate. paymentSchemeObjects answers whether there are items and is replaced by an updated
 * copy in OnApplyLatestDataModifications.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymentSchemeManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.PaymentSchemeManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymentSchemeManagement.Presenters
{
    /// <summary>
    /// Presenter for the payment scheme list (PaymentSchemeGate); the dialog chooses among the
    /// currencies and account types not deleted.
    /// </summary>
    public sealed class PaymentSchemePresenter : ShowTemplatePresenter<IPaymentSchemeView>
    {
        private readonly PaymentSchemeGate paymentSchemeGate;
        /// <summary>
        /// The list last given to the view; every reload or applied modification replaces it
        /// together with View.PaymentSchemeObjects.
        /// </summary>
        private List<PaymentScheme> paymentSchemeObjects;
        /// <summary>
        /// Dialog choices, empty until the first load.
        /// </summary>
        private List<Currency> currencies;
        private List<AccountType> accountTypes;

        public PaymentSchemePresenter(IPaymentSchemeView view) : base(view)
        {
            paymentSchemeGate = new PaymentSchemeGate();
            paymentSchemeObjects = new List<PaymentScheme>();
            currencies = new List<Currency>();
            accountTypes = new List<AccountType>();
        }

        /// <summary>
        /// Refetched on every load and whenever their tables change, so the dialog offers the
        /// choices as of the last refresh.
        /// </summary>
        private void LoadChoices()
        {
            currencies = new CurrencyGate().GetCurrencyObjects(false);
            accountTypes = new AccountTypeGate().GetAccountTypeObjects(false);
        }

        protected override void LoadDeletedRecordsAsync()
        {
            LoadChoices();
            paymentSchemeObjects = paymentSchemeGate.GetPaymentSchemeObjects(true);
            View.PaymentSchemeObjects = paymentSchemeObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            LoadChoices();
            paymentSchemeObjects = paymentSchemeGate.GetPaymentSchemeObjects(false);
            View.PaymentSchemeObjects = paymentSchemeObjects;
        }

        private bool Edit(PaymentScheme paymentScheme, Keys caption)
        {
            return View.ShowAddModifyPaymentSchemeParametersForm(paymentScheme, currencies, accountTypes, UIResourceManager.GetString((int)caption));
        }

        protected override void AddItem()
        {
            PaymentScheme newPaymentScheme = new PaymentScheme();
            // The gate call runs only if the dialog ended with OK, and it gets the object the
            // dialog filled.
            if (Edit(newPaymentScheme, Keys.AddPaymentSchemeCaptionText))
            {
                MethodInvoker add = () => paymentSchemeGate.Add(newPaymentScheme);
                PerformDbOperationAnisochronously(add, UpdateViewState, UIResourceManager.GetString(8303));
            }
        }

        protected override void DeleteItem()
        {
            PaymentScheme paymentScheme = View.ChosenItem;
            if (paymentScheme != null)
            {
                // Deletion runs at once on the grid's current row, with no dialog.
                MethodInvoker delete = () => paymentSchemeGate.Delete(paymentScheme);
                PerformDbOperationAnisochronously(delete, UpdateViewState, UIResourceManager.GetString(8305));
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                // On OK the dialog writes into a new PaymentScheme built from the chosen one, not
                // into the grid's object; that new object goes to the gate.
                PaymentScheme paymentScheme = new PaymentScheme(View.ChosenItem);
                if (Edit(paymentScheme, Keys.ModifyPaymentSchemeCaptionText))
                {
                    MethodInvoker modify = () => paymentSchemeGate.Modify(paymentScheme);
                    PerformDbOperationAnisochronously(modify, UpdateViewState, UIResourceManager.GetString(8304));
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                PaymentScheme paymentScheme = new PaymentScheme(View.ChosenItem);
                // Restoring also opens the edit dialog, so the scheme can be changed before it is
                // restored; cancelling skips the restore.
                if (Edit(paymentScheme, Keys.RestorePaymentSchemeCaptionText))
                {
                    MethodInvoker restore = () => paymentSchemeGate.Restore(paymentScheme);
                    PerformDbOperationAnisochronously(restore, UpdateViewState, UIResourceManager.GetString(8306));
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            return paymentSchemeObjects != null && paymentSchemeObjects.Count != 0;
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.PaymentScheme;
        }

        protected override void OnApplyLatestDataModifications()
        {
            // Choices are reloaded only when the CURRENCY or ACCOUNTTYPE table changed, before the
            // schemes themselves are updated.
            if (ModificationManager.IsTableModified("CURRENCY") || ModificationManager.IsTableModified("ACCOUNTTYPE"))
                LoadChoices();
            // UpdateList works on a copy; when it reports no change, the view and
            // paymentSchemeObjects keep the list they already share.
            List<PaymentScheme> list = new List<PaymentScheme>(paymentSchemeObjects);
            if (ModificationManager.UpdateList(list))
            {
                View.PaymentSchemeObjects = list;
                paymentSchemeObjects = list;
            }
        }
    }
}
