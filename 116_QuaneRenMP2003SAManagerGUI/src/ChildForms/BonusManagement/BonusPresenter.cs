/*
 * Drives the bonus list screen: it loads bonus records from BonusGate into the view and turns add,
 * modify, restore and delete requests into gate calls. Each change first gets the user's input
 * through the view's edit dialog. The gate call then goes to PerformDbOperationAnisochronously
 * together with UpdateViewState and a status message. The bonusObjects field keeps the last list
 * pushed to the view, and every path that replaces the view's list also replaces this field.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using UserPermission = QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusManagement
{
    public sealed class BonusPresenter : ShowTemplatePresenter<IBonusView>
    {
        private readonly BonusGate bonusGate;
        /// <summary>
        /// Mirror of the list last given to the view. It starts empty rather than null, so the item
        /// check and the modification merge work before any load.
        /// </summary>
        private List<Bonus> bonusObjects;

        public BonusPresenter(IBonusView view)
            : base(view)
        {
            bonusGate = new BonusGate();
            bonusObjects = new List<Bonus>();
        }

        protected override void LoadDeletedRecordsAsync()
        {
            // Passing true fetches the deleted-records set. The field is replaced before the view
            // so both hold the same list.
            bonusObjects = bonusGate.GetBonusObjects(true);
            View.BonusObjects = bonusObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            bonusObjects = bonusGate.GetBonusObjects(false);
            View.BonusObjects = bonusObjects;
        }

        protected override void AddItem()
        {
            string captionText = UIResourceManager.GetString(7100);
            var newBonus = new Bonus();
            // The dialog edits newBonus, and the gate is called only when the dialog returns true.
            bool operationResult = View.ShowAddModifyBonusParametersForm(newBonus, captionText);
            if (operationResult)
            {
                string message = UIResourceManager.GetString(7103);
                MethodInvoker worker = delegate
                                           {
                                               bonusGate.Add(newBonus);
                                           };
                PerformDbOperationAnisochronously(worker, UpdateViewState, message);
            }
        }

        protected override void DeleteItem()
        {
            // The selection is read once, so the worker deletes this item even if the selection
            // changes before it runs. Null means no row is selected, and nothing happens.
            Bonus itemToDelete = View.ChosenItem;
            if (itemToDelete != null)
            {
                string message = UIResourceManager.GetString(7105);
                MethodInvoker worker = delegate
                                           {
                                               bonusGate.Delete(itemToDelete);
                                           };
                PerformDbOperationAnisochronously(worker, UpdateViewState, message);
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                string captionText = UIResourceManager.GetString(7101);
                // The dialog edits a new Bonus built from the chosen one, not the row object bound
                // to the grid.
                var bonusToModify = new Bonus(View.ChosenItem);

                bool operationResult = View.ShowAddModifyBonusParametersForm(bonusToModify, captionText);
                if (operationResult)
                {
                    string message = UIResourceManager.GetString(7104);
                    MethodInvoker worker = delegate
                                               {
                                                   bonusGate.Modify(bonusToModify);
                                               };
                    PerformDbOperationAnisochronously(worker, UpdateViewState, message);
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                string captionText = UIResourceManager.GetString(7102);
                // Restoring also goes through the edit dialog, so the user can change the record
                // before it is restored, or cancel.
                var bonusToRestore = new Bonus(View.ChosenItem);

                bool operationResult = View.ShowAddModifyBonusParametersForm(bonusToRestore, captionText);
                if (operationResult)
                {
                    string message = UIResourceManager.GetString(7106);
                    MethodInvoker worker = delegate
                                               {
                                                   bonusGate.Restore(bonusToRestore);
                                               };
                    PerformDbOperationAnisochronously(worker, UpdateViewState, message);
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            // False for a null or empty list, for example after a load returns zero records.
            return (bonusObjects != null && bonusObjects.Count != 0);
        }

        protected override UserPermission.PermissionObject GetPrmissionObject()
        {
            return UserPermission.PermissionObject.Bonus;
        }

        protected override void OnApplyLatestDataModifications()
        {
            // Works on a copy. If UpdateList returns false, neither the view nor bonusObjects
            // changes; if it returns true, the copy replaces both.
            var modifiedList = new List<Bonus>(bonusObjects);
            bool res = ModificationManager.UpdateList(modifiedList);
            if (res)
            {
                View.BonusObjects = modifiedList;
                bonusObjects = modifiedList;
            }
        }
    }
}
