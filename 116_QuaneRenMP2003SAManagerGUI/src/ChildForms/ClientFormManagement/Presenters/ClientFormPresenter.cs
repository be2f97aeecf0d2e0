/*
 * Fills the ShowTemplatePresenter hooks for the questionnaire list. Records load through
 * ClientFormManagementGate, deleted ones or current ones, into clientForms and the view. Add,
 * modify and restore open the view's dialog and reload only when it returns true; delete calls the
 * gate directly. Every reload keeps the mode chosen by DeletedAreShown and then calls
 * UpdateViewState. A change to the CLNTFORM table reported by ModificationManager also triggers a
 * reload.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Invoker = System.Windows.Forms.MethodInvoker;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Presenters
{
    /// <summary>
    /// Presenter of the questionnaire list: the dialog adds, modifies and restores (its presenter
    /// saves); delete marks the chosen questionnaire deleted.
    /// </summary>
    public sealed class ClientFormPresenter : ShowTemplatePresenter<IClientFormView>
    {
        private readonly ClientFormManagementGate gate = new ClientFormManagementGate();
        /// <summary>
        /// The last loaded list, read by WhetherThereAreItems. It starts empty, so there are no
        /// items before the first load.
        /// </summary>
        private List<ClientForm> clientForms = new List<ClientForm>();

        public ClientFormPresenter(IClientFormView view)
            : base(view)
        {
        }

        protected override void LoadDeletedRecordsAsync()
        {
            // Passing true loads the deleted questionnaires; LoadNotDeletedRecordsAsync passes
            // false.
            clientForms = gate.GetClientFormObjects(true);
            View.ClientForms = clientForms;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            clientForms = gate.GetClientFormObjects(false);
            View.ClientForms = clientForms;
        }

        protected override void AddItem()
        {
            // The id -1 is never looked up, because the dialog presenter skips the gate for Add.
            if (View.AddModifyClientFormParameters(-1, UserActionType.Add))
                ReloadAfterChange();
        }

        protected override void DeleteItem()
        {
            ClientForm chosen = View.ChosenClientForm;
            // With no selection, the delete does nothing.
            if (chosen != null)
                PerformDbOperationAnisochronously(() => gate.Delete(chosen), ReloadAfterChange);
        }

        protected override void ModifyItem()
        {
            ClientForm chosen = View.ChosenClientForm;
            // The && short-circuits, so with no selection the dialog is never opened.
            if (chosen != null && View.AddModifyClientFormParameters(chosen.Id, UserActionType.Modify))
                ReloadAfterChange();
        }

        protected override void RestoreItem()
        {
            ClientForm chosen = View.ChosenClientForm;
            if (chosen != null && View.AddModifyClientFormParameters(chosen.Id, UserActionType.Restore))
                ReloadAfterChange();
        }

        protected override bool WhetherThereAreItems()
        {
            // A null or empty list counts as no items.
            return clientForms != null && clientForms.Count != 0;
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.ClientForm;
        }

        protected override void OnApplyLatestDataModifications()
        {
            // Other tables' changes are ignored; only the CLNTFORM key causes a reload.
            if (ModificationManager.IsTableModified("CLNTFORM"))
                Reload();
        }

        private void ReloadAfterChange()
        {
            // Reload runs inside PerformDbOperationSynchronously. The loaders it calls, despite
            // their Async names, run within this operation.
            PerformDbOperationSynchronously(Reload);
        }

        private void Reload()
        {
            // The reload stays in the mode currently shown, deleted or not deleted.
            if (DeletedAreShown)
                LoadDeletedRecordsAsync();
            else
                LoadNotDeletedRecordsAsync();
            // This runs after clientForms is replaced, so the view state reflects the new list.
            UpdateViewState();
        }
    }
}
