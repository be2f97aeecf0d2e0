/*
 * Drives the account type list screen. It loads deleted or not deleted account types through
 * AccountTypeGate, keeps the loaded list in a field and pushes it to the view. Add, modify and
 * restore first show the parameters dialog and go on only when it returns true, while delete acts
 * on the chosen row at once. Each of them then hands a gate call to
 * PerformDbOperationAnisochronously, with UpdateViewState as the follow-up. The cached list also
 * answers whether any items exist, and it is the starting point when the latest data modifications
 * are applied.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.AccountTypeManagement
{
	public sealed class AccountTypePresenter : ShowTemplatePresenter<IAccountTypeView>
	{
	    private readonly AccountTypeGate accountTypeGate;
        /// <summary>
        /// Last list handed to the view. It starts empty rather than null, so WhetherThereAreItems
        /// returns false before the first load.
        /// </summary>
        private List<AccountType> accountTypeObjects;
        
        public AccountTypePresenter(IAccountTypeView view) : base(view)
	    {
	        accountTypeGate = new AccountTypeGate();
            accountTypeObjects = new List<AccountType>();
	    }

        protected override void LoadDeletedRecordsAsync()
        {
            // true selects deleted records. The result replaces the cache before the view gets it,
            // so the two stay in step.
            accountTypeObjects = accountTypeGate.GetAccountTypeObjects(true);
            View.AccountTypeObjects = accountTypeObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            accountTypeObjects = accountTypeGate.GetAccountTypeObjects(false);
            View.AccountTypeObjects = accountTypeObjects;
        }

        protected override void AddItem()
        {
            string captionText = UIResourceManager.GetString(8300);
            AccountType newAccountType = new AccountType();
            bool result = View.ShowAddModifyAccountTypeParametersForm(newAccountType, captionText);
            if (result)
            {
                string processBarTitleText = UIResourceManager.GetString(8303);
                // The lambda captures newAccountType after the dialog has filled it in, so the
                // gate receives the edited object.
                MethodInvoker addAccount = () => accountTypeGate.Add(newAccountType);
                PerformDbOperationAnisochronously(addAccount, UpdateViewState, processBarTitleText);
            }
        }

        protected override void DeleteItem()
        {
            // No dialog is shown here. With no chosen row, ChosenItem is null and the call does
            // nothing.
            AccountType accountType = View.ChosenItem;
            if (accountType != null)
            {
                string processBarTitleText = UIResourceManager.GetString(8305);
                MethodInvoker deleteAccountType = () => accountTypeGate.Delete(accountType);
                PerformDbOperationAnisochronously(deleteAccountType, UpdateViewState, processBarTitleText);
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                string captionText = UIResourceManager.GetString(8301);
                // The dialog edits a new AccountType built from the chosen item, so the object
                // bound to the grid is not the instance handed to the dialog.
                AccountType accountTypeToModify = new AccountType(View.ChosenItem);
                bool result = View.ShowAddModifyAccountTypeParametersForm(accountTypeToModify, captionText);
                if (result)
                {
                    string processBarTitleText = UIResourceManager.GetString(8304);
                    MethodInvoker modifyAccountType = () => accountTypeGate.Modify(accountTypeToModify);
                    PerformDbOperationAnisochronously(modifyAccountType, UpdateViewState, processBarTitleText);
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                string captionText = UIResourceManager.GetString(8302);
                AccountType accountTypeToRestore = new AccountType(View.ChosenItem);
                // Restore also goes through the parameters dialog, so the values can be changed
                // before the record is restored. A false result skips the gate call.
                bool result = View.ShowAddModifyAccountTypeParametersForm(accountTypeToRestore, captionText);
                if (result)
                {
                    string processBarTitleText = UIResourceManager.GetString(8306);
                    MethodInvoker restoreAccountType = () => accountTypeGate.Restore(accountTypeToRestore);
                    PerformDbOperationAnisochronously(restoreAccountType, UpdateViewState, processBarTitleText);
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            // Gives false for both a null and an empty cache.
            return accountTypeObjects != null && accountTypeObjects.Count != 0;
        }

        protected override PermissionObject GetPrmissionObject()
        {
            // Returns ACCOUNT_TYPE_MANAGING by parsing that member's own name back into the enum.
            return (PermissionObject) Enum.Parse(typeof(PermissionObject), PermissionObject.ACCOUNT_TYPE_MANAGING.ToString());
        }

        protected override void OnApplyLatestDataModifications()
        {
            // UpdateList works on a copy of the cached list. Only when it reports changes does the
            // copy replace both the view's data source and the cache, so an unchanged result
            // leaves the bound list as it was.
            List<AccountType> originalAccountTypeObjects = new List<AccountType>(accountTypeObjects);
            bool modifiedObjects = ModificationManager.UpdateList(originalAccountTypeObjects);
            if(modifiedObjects)
            {
                View.AccountTypeObjects = originalAccountTypeObjects;
                accountTypeObjects = originalAccountTypeObjects;
            }
        }
	}
}
