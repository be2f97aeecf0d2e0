/*
 * Presenter behind the currency list: it loads currencies through a CurrencyGate into the view and
 * turns add, modify, delete and restore commands into gate calls. Each change goes through
 * PerformDbOperationAnisochronously with ReloadAfterChange as its follow-up. That follow-up
 * reloads whichever list is on show, deleted or not, and refreshes the view state. The last loaded
 * list is cached so WhetherThereAreItems can answer without asking the gate.
 */
#region Using

using System.Collections.Generic;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Invoker = System.Windows.Forms.MethodInvoker;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.CurrencyManagement;

#endregion

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CurrencyManagement
{
    /// <summary>
    /// Presenter of the currency list: add (with its code), modify, delete and restore, like the
    /// company presenter.
    /// </summary>
    public sealed class CurrencyPresenter : ShowTemplatePresenter<ICurrencyView>
    {
        private readonly CurrencyGate currencyGate;
        private List<Currency> currencyObjects;

        public CurrencyPresenter(ICurrencyView view)
            : base(view)
        {
            currencyGate = new CurrencyGate();
            // The list starts empty rather than null, so WhetherThereAreItems reports false before
            // the first load.
            currencyObjects = new List<Currency>();
        }

        #region Overrides

        protected override void LoadDeletedRecordsAsync()
        {
            // Both loaders replace the cached list and hand that same instance to the view; true
            // asks the gate for deleted currencies.
            currencyObjects = currencyGate.GetCurrencyObjects(true);
            View.CurrencyObjects = currencyObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            currencyObjects = currencyGate.GetCurrencyObjects(false);
            View.CurrencyObjects = currencyObjects;
        }

        protected override void AddItem()
        {
            string captionText = UIResourceManager.GetString((int)Keys.AddCurrencyCaptionText);
            Currency newCurrency = new Currency();
            // A new currency gets its code from the user; an existing code stays fixed.
            if (View.ShowAddModifyCurrencyParametersForm(newCurrency, captionText, true))
            {
                string progressMessage = UIResourceManager.GetString((int)Keys.AddingNewItemMessage);
                // The gate call is only built here. It is handed over with a progress message and
                // with ReloadAfterChange as the step that follows it.
                Invoker invoker = () => { currencyGate.Add(newCurrency); };
                PerformDbOperationAnisochronously(invoker, ReloadAfterChange, progressMessage);
            }
        }

        protected override void DeleteItem()
        {
            // The selection is read once and captured, so the delete acts on this currency even if
            // the grid selection changes while it runs.
            Currency chosen = View.ChosenItem;
            if (chosen != null)
            {
                string progressMessage = UIResourceManager.GetString((int)Keys.DeletingItemMessage);
                Invoker invoker = () => { currencyGate.Delete(chosen); };
                PerformDbOperationAnisochronously(invoker, ReloadAfterChange, progressMessage);
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                string captionText = UIResourceManager.GetString((int)Keys.ModifyCurrencyCaptionText);
                // The dialog edits a copy, so cancelling leaves the grid's object untouched.
                Currency currencyToModify = new Currency(View.ChosenItem);
                if (View.ShowAddModifyCurrencyParametersForm(currencyToModify, captionText, false))
                {
                    string progressMessage = UIResourceManager.GetString((int)Keys.ModifyingItemMessage);
                    Invoker invoker = () => { currencyGate.Modify(currencyToModify); };
                    PerformDbOperationAnisochronously(invoker, ReloadAfterChange, progressMessage);
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                string captionText = UIResourceManager.GetString((int)Keys.RestoreCurrencyCaptionText);
                // Restore opens the same dialog with the code locked. The copy, including any name
                // or rate edits, is what the gate restores; cancelling restores nothing.
                Currency currencyToRestore = new Currency(View.ChosenItem);
                if (View.ShowAddModifyCurrencyParametersForm(currencyToRestore, captionText, false))
                {
                    string progressMessage = UIResourceManager.GetString((int)Keys.RestoringItemMessage);
                    Invoker invoker = () => { currencyGate.Restore(currencyToRestore); };
                    PerformDbOperationAnisochronously(invoker, ReloadAfterChange, progressMessage);
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            // Both null and empty mean there is nothing to act on.
            return currencyObjects != null && currencyObjects.Count != 0;
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.Currency;
        }

        /// <summary>A currency changed in another window reloads the shown list.</summary>
        protected override void OnApplyLatestDataModifications()
        {
            // Only changes to the CURRENCY table trigger a reload; changes to other tables are
            // ignored here.
            if (ModificationManager.IsTableModified("CURRENCY"))
                Reload();
        }

        #endregion

        private void ReloadAfterChange()
        {
            // The reload after a change runs through PerformDbOperationSynchronously rather than
            // being called directly.
            PerformDbOperationSynchronously(Reload);
        }

        private void Reload()
        {
            // DeletedAreShown decides which list is fetched, so a change made while viewing
            // deleted currencies reloads that view; UpdateViewState then follows the new list.
            if (DeletedAreShown)
                LoadDeletedRecordsAsync();
            else
                LoadNotDeletedRecordsAsync();
            UpdateViewState();
        }
    }
}
