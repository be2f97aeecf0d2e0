/*
 * Loads loyalty clubs through LoyaltyClubGate and keeps the last loaded list, together with the
 * currency and account type choices the edit dialog offers. Every load refreshes those choices
 * first, then replaces the club list and pushes it to the view. Add, modify and restore open the
 * dialog and, only when it is confirmed, run the gate call through
 * PerformDbOperationAnisochronously with UpdateViewState as the follow-up. Delete runs without a
 * dialog. OnApplyLatestDataModifications reloads the choices when their tables changed and applies
 * the changes to a copy of the club list.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.LoyaltyClubManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.LoyaltyClubManagement
{
    /// <summary>
    /// Presenter for the loyalty club list (LoyaltyClubGate); the dialog chooses among the
    /// currencies and account types not deleted.
    /// </summary>
    public sealed class LoyaltyClubPresenter : ShowTemplatePresenter<ILoyaltyClubView>
    {
        private readonly LoyaltyClubGate loyaltyClubGate;
        private List<LoyaltyClub> loyaltyClubObjects;
        private List<Currency> currencies;
        private List<AccountType> accountTypes;

        public LoyaltyClubPresenter(ILoyaltyClubView view) : base(view)
        {
            loyaltyClubGate = new LoyaltyClubGate();
            // Starting with empty lists lets WhetherThereAreItems and the dialog work before the
            // first load.
            loyaltyClubObjects = new List<LoyaltyClub>();
            currencies = new List<Currency>();
            accountTypes = new List<AccountType>();
        }

        private void LoadChoices()
        {
            // The false flag is the same one that loads non-deleted clubs below, so the choices
            // come from non-deleted currencies and account types.
            currencies = new CurrencyGate().GetCurrencyObjects(false);
            accountTypes = new AccountTypeGate().GetAccountTypeObjects(false);
        }

        protected override void LoadDeletedRecordsAsync()
        {
            // The deleted-records view still loads non-deleted choices, so restoring a club offers
            // the same choices as editing one.
            LoadChoices();
            loyaltyClubObjects = loyaltyClubGate.GetLoyaltyClubObjects(true);
            View.LoyaltyClubObjects = loyaltyClubObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            LoadChoices();
            loyaltyClubObjects = loyaltyClubGate.GetLoyaltyClubObjects(false);
            View.LoyaltyClubObjects = loyaltyClubObjects;
        }

        private bool Edit(LoyaltyClub loyaltyClub, Keys caption)
        {
            // The caption is looked up from the Keys enum cast to its resource id; the current
            // choice lists are passed unchanged.
            return View.ShowAddModifyLoyaltyClubParametersForm(loyaltyClub, currencies, accountTypes, UIResourceManager.GetString((int)caption));
        }

        protected override void AddItem()
        {
            LoyaltyClub newLoyaltyClub = new LoyaltyClub();
            if (Edit(newLoyaltyClub, Keys.AddLoyaltyClubCaptionText))
            {
                MethodInvoker add = () => loyaltyClubGate.Add(newLoyaltyClub);
                // The lambda captures the edited club, so the gate receives the values the dialog
                // wrote into it.
                PerformDbOperationAnisochronously(add, UpdateViewState, UIResourceManager.GetString((int)Keys.AddingNewItemMessage));
            }
        }

        protected override void DeleteItem()
        {
            // Deletion asks for no confirmation here; a null selection does nothing.
            LoyaltyClub loyaltyClub = View.ChosenItem;
            if (loyaltyClub != null)
            {
                MethodInvoker delete = () => loyaltyClubGate.Delete(loyaltyClub);
                PerformDbOperationAnisochronously(delete, UpdateViewState, UIResourceManager.GetString((int)Keys.DeletingItemMessage));
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                // The dialog writes into a new LoyaltyClub built from the chosen item, not into
                // the item the grid shows, and that new object is what Modify receives.
                LoyaltyClub loyaltyClub = new LoyaltyClub(View.ChosenItem);
                if (Edit(loyaltyClub, Keys.ModifyLoyaltyClubCaptionText))
                {
                    MethodInvoker modify = () => loyaltyClubGate.Modify(loyaltyClub);
                    PerformDbOperationAnisochronously(modify, UpdateViewState, UIResourceManager.GetString((int)Keys.ModifyingItemMessage));
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                LoyaltyClub loyaltyClub = new LoyaltyClub(View.ChosenItem);
                // Restoring opens the same dialog, so fields can be changed before the record is
                // restored; cancelling restores nothing.
                if (Edit(loyaltyClub, Keys.RestoreLoyaltyClubCaptionText))
                {
                    MethodInvoker restore = () => loyaltyClubGate.Restore(loyaltyClub);
                    PerformDbOperationAnisochronously(restore, UpdateViewState, UIResourceManager.GetString((int)Keys.RestoringItemMessage));
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            return loyaltyClubObjects != null && loyaltyClubObjects.Count != 0;
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.LoyaltyClub;
        }

        protected override void OnApplyLatestDataModifications()
        {
            // Choices are reloaded only when the CURRENCY or ACCOUNTTYPE table was modified,
            // before the clubs themselves are updated.
            if (ModificationManager.IsTableModified("CURRENCY") || ModificationManager.IsTableModified("ACCOUNTTYPE"))
                LoadChoices();
            // UpdateList works on a copy. Only when it reports a change are the view and the field
            // switched to that copy, so both keep referring to the same list.
            List<LoyaltyClub> list = new List<LoyaltyClub>(loyaltyClubObjects);
            if (ModificationManager.UpdateList(list))
            {
                View.LoyaltyClubObjects = list;
                loyaltyClubObjects = list;
            }
        }
    }
}
