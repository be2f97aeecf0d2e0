/*
 * Drives the company view. It loads company groups and the companies of the selected group through
 * CompanyGate and CompanyGrpGate. It turns add, modify, delete and restore actions on either kind
 * into gate calls. Every edit action first shows a parameters dialog through the view; only on OK
 * does it hand the gate call to PerformDbOperationAnisochronously with UpdateViewState and a
 * progress message. Modify and restore pass the dialog a new object built from the chosen one, not
 * the chosen object itself. companyObjects and companyGrpObjects keep the last loaded lists for
 * the WhetherThereAre checks and for OnApplyLatestDataModifications.
 */
#region Using

using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Invoker = System.Windows.Forms.MethodInvoker;

#endregion

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CompanyManagement
{
    public sealed class CompanyPresenter : ShowGrpTemplatePresenter<ICompanyView>
    {
        private readonly CompanyGate companyGate;
        private readonly CompanyGrpGate companyGrpGate;
        /// <summary>
        /// These are the last lists loaded from the gates and pushed to the view. Each load
        /// replaces them whole. WhetherThereAreItems and WhetherThereAreGrps read them.
        /// </summary>
        private List<CompanyGrp> companyGrpObjects;
        private List<Company> companyObjects;

        public CompanyPresenter(ICompanyView view)
            : base(view)
        {
            companyGate = new CompanyGate();
            companyGrpGate = new CompanyGrpGate();
            companyGrpObjects = new List<CompanyGrp>();
            companyObjects = new List<Company>();
        }

        #region Overrides

        /// <summary>
        /// The second argument is true here and false in the not-deleted load; that flag is the
        /// only difference between the two methods. With no group selected, nothing is loaded and
        /// the previous list stays in place.
        /// </summary>
        protected override void LoadDeletedItemRecordsAsync()
        {
            CompanyGrp chosenCompanyGrp = View.ChosenCompanyGrp;
            if (chosenCompanyGrp != null)
            {
                companyObjects = companyGate.GetCompanyObjects(chosenCompanyGrp, true);
                View.CompanyObjects = companyObjects;
            }
        }

        protected override void LoadNotDeletedItemRecordsAsync()
        {
            CompanyGrp chosenCompanyGrp = View.ChosenCompanyGrp;
            if (chosenCompanyGrp != null)
            {
                companyObjects = companyGate.GetCompanyObjects(chosenCompanyGrp, false);
                View.CompanyObjects = companyObjects;
            }
        }

        protected override void LoadGrpRecordsAsync()
        {
            // Unlike the company loads, this does not depend on a selected group; the whole group
            // list is fetched each time.
            companyGrpObjects = companyGrpGate.GetCompanyGrpObjects();
            View.CompanyGrpObjects = companyGrpObjects;
        }

        protected override void AddItem()
        {
            string captionText = UIResourceManager.GetString(7800);
            CompanyGrp chosenCompanyGrp = View.ChosenCompanyGrp;
            // The new company is attached to the selected group before the dialog opens, so with
            // no group selected AddItem does nothing at all.
            if (chosenCompanyGrp != null)
            {
                Company newCompany = new Company();
                newCompany.ParentGroup = chosenCompanyGrp;

                bool isOk = View.ShowAddModifyCompanyParametersForm(newCompany, SareaId, captionText);
                if (isOk)
                {
                    string progressMessage = UIResourceManager.GetString(7803);
                    Invoker invoker =
                        () => { companyGate.Add(newCompany); };

                    PerformDbOperationAnisochronously(
                        invoker, UpdateViewState, progressMessage);
                }

                // This reloads the group's non-deleted companies after the dialog closes, whether
                // or not it was confirmed.
                if (chosenCompanyGrp != null)
                {
                    companyObjects = companyGate.GetCompanyObjects(chosenCompanyGrp, false);
                    View.CompanyObjects = companyObjects;
                }
            }
        }

        protected override void DeleteItem()
        {
            // No dialog is shown before deleting; the chosen company goes straight into the Delete
            // call handed to PerformDbOperationAnisochronously.
            Company chosenCompany = View.ChosenCompany;
            if (chosenCompany != null)
            {
                string progressMessage = UIResourceManager.GetString(7805);
                Invoker invoker =
                    () => { companyGate.Delete(chosenCompany); };

                PerformDbOperationAnisochronously(
                    invoker, UpdateViewState, progressMessage);
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenCompany != null)
            {
                string captionText = UIResourceManager.GetString(7801);
                // The dialog edits this new Company built from the chosen one, and Modify receives
                // that same object.
                Company companyToModify = new Company(View.ChosenCompany);
                bool isOk = View.ShowAddModifyCompanyParametersForm(
                    companyToModify, SareaId, captionText);
                if (isOk)
                {
                    string progressMessage = UIResourceManager.GetString(7804);
                    Invoker invoker =
                        () => { companyGate.Modify(companyToModify); };

                    PerformDbOperationAnisochronously(
                        invoker, UpdateViewState, progressMessage);
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenCompany != null)
            {
                string captionText = UIResourceManager.GetString(7802);
                // Restoring goes through the same parameters dialog, so field changes made there
                // are part of the object given to Restore.
                Company companyToRestore = new Company(View.ChosenCompany);
                bool isOk = View.ShowAddModifyCompanyParametersForm(
                    companyToRestore, SareaId, captionText);

                if (isOk)
                {
                    string progressMessage = UIResourceManager.GetString(7806);
                    Invoker invoker =
                        () => { companyGate.Restore(companyToRestore); };

                    PerformDbOperationAnisochronously(
                        invoker, UpdateViewState, progressMessage);
                }
            }
        }

        protected override void AddGrp()
        {
            string captionText = UIResourceManager.GetString(7807);
            CompanyGrp chosenCompanyGrp = View.ChosenCompanyGrp;
            // Unlike AddItem, no group has to be selected. A null selection gives the new group a
            // null ParentGroup, so the dialog opens with the root box checked.
            CompanyGrp newCompanyGrp = new CompanyGrp();
            newCompanyGrp.ParentGroup = chosenCompanyGrp;

            bool isOk = View.ShowAddModifyCompanyGrpParametersForm(newCompanyGrp, captionText);
            if (isOk)
            {
                string progressMessage = UIResourceManager.GetString(7803);
                Invoker invoker =
                    () => { companyGrpGate.Add(newCompanyGrp); };

                PerformDbOperationAnisochronously(
                    invoker, UpdateViewState, progressMessage);
            }
        }

        protected override void DeleteGrp()
        {
            CompanyGrp companyGrp = View.ChosenCompanyGrp;
            if (companyGrp != null)
            {
                string progressMessage = UIResourceManager.GetString(7805);
                Invoker invoker =
                    () => { companyGrpGate.Delete(companyGrp); };

                PerformDbOperationAnisochronously(
                    invoker, UpdateViewState, progressMessage);
            }
        }

        protected override void RestoreGrp()
        {
            CompanyGrp currentCompanyGrp = View.ChosenCompanyGrp;
            if (currentCompanyGrp != null)
            {
                string captionText = UIResourceManager.GetString(7809);
                // Clone gives the dialog an object of its own, and Restore receives that edited
                // clone.
                CompanyGrp companyGrpToRestore = (CompanyGrp)currentCompanyGrp.Clone();

                bool isOk = View.ShowAddModifyCompanyGrpParametersForm(
                    companyGrpToRestore, captionText);

                if (isOk)
                {
                    string progressMessage = UIResourceManager.GetString(7806);
                    Invoker invoker =
                        () => { companyGrpGate.Restore(companyGrpToRestore); };

                    PerformDbOperationAnisochronously(
                        invoker, UpdateViewState, progressMessage);
                }
            }
        }

        protected override void ModifyGrp()
        {
            CompanyGrp currentCompanyGrp = View.ChosenCompanyGrp;
            if (currentCompanyGrp != null)
            {
                string captionText = UIResourceManager.GetString(7808);
                // As in RestoreGrp, the dialog edits the clone, and that clone is what Modify
                // gets.
                CompanyGrp companyGrpToModify = (CompanyGrp)currentCompanyGrp.Clone();
                bool isOk = View.ShowAddModifyCompanyGrpParametersForm(
                    companyGrpToModify, captionText);

                if (isOk)
                {
                    string progressMessage = UIResourceManager.GetString(7804);
                    Invoker invoker =
                        () => { companyGrpGate.Modify(companyGrpToModify); };

                    PerformDbOperationAnisochronously(
                        invoker, UpdateViewState, progressMessage);
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            // This is true only when the last loaded company list exists and has at least one
            // entry. An empty group gives false.
            return companyObjects != null &&
                   companyObjects.Count != 0;
        }

        protected override bool WhetherThereAreGrps()
        {
            return companyGrpObjects != null &&
                   companyGrpObjects.Count != 0;
        }

        protected override PermissionObject GetItemPermissionObject()
        {
            return PermissionObject.Company;
        }

        protected override PermissionObject GetGrpPermissionObject()
        {
            return PermissionObject.CompanyGrp;
        }

        protected override void OnApplyLatestDataModifications()
        {
            // UpdateList gets a new list holding the same entries. When it reports no change,
            // companyObjects and the view keep their previous list object.
            List<Company> notDeletedCompanyObjects = new List<Company>(companyObjects);
            bool hasBeenUpdated = ModificationManager.UpdateList(notDeletedCompanyObjects);
            if (hasBeenUpdated)
            {
                // The view and companyObjects both get the updated copy.
                companyObjects = notDeletedCompanyObjects;
                View.CompanyObjects = notDeletedCompanyObjects;
            }

            // Group changes are not merged in place; any such change triggers a full reload of the
            // group list.
            if (ModificationManager.IsThereAreCompanyGrpModifications())
            {
                LoadGrpRecordsAsync();
            }
        }

        #endregion
    }
}
