/*
 * Drives a view with a single list of records that can be added, deleted, modified and restored,
 * and switched between deleted and not-deleted records. At start the user's permissions are read
 * in the background, and the list is loaded afterwards. Enabled flags follow the mode and whether
 * records exist, while visibility follows permissions. Each handler rechecks the same rules before
 * it calls the subclass's abstract operation.
 */
using System;
using QuaneRen.MP2003.SAManager.Domain;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.Globals.UserPermission;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters
{
    public abstract class ShowTemplatePresenter<T> : BasePresenter<T>
        where T : IShowTemplateView
    {
        /// <summary>
        /// This changes only in View_LoadData. Subclasses can read it through DeletedAreShown but
        /// cannot set it.
        /// </summary>
        private bool deletedAreShown;
        private readonly CurrentUserGate currentUserGate;
        /// <summary>
        /// This stays null until UpdateViewState first runs. That happens before view events are
        /// attached, since they are attached only after the first operation finishes.
        /// </summary>
        private IPermissions userPermissions;

        protected bool DeletedAreShown
        {
            get { return deletedAreShown; }
        }

        protected abstract void LoadDeletedRecordsAsync();
        protected abstract void LoadNotDeletedRecordsAsync();
        protected abstract void AddItem();
        protected abstract void DeleteItem();
        protected abstract void RestoreItem();
        protected abstract void ModifyItem();
        protected abstract bool WhetherThereAreItems();
        
        protected abstract PermissionObject GetPrmissionObject();
        
        protected ShowTemplatePresenter(T view)
            : base(view)
        {
            deletedAreShown = false;
            currentUserGate = new CurrentUserGate();
        }

        protected override void OnStart()
        {
            string infoMessage = UIResourceManager.GetString(6902);
            // Permissions are read first, so the state built after loading already has them.
            // LoadData runs in the completion callback, outside the progress display and error
            // handling.
            PerformDbOperationAnisochronously(UpdateViewState, LoadData, infoMessage);
        }

        protected override void OnSubscribeEvents()
        {
            View.LoadData += View_LoadData;
            View.AddItem += View_AddItem;
            View.DeleteItem += View_DeleteItem;
            View.ModifyItem += View_ModifyItem;
            View.RestoreItem += View_RestoreItem;
        }

        protected override void OnUnsubscribeEvents()
        {
            View.LoadData -= View_LoadData;
            View.AddItem -= View_AddItem;
            View.DeleteItem -= View_DeleteItem;
            View.ModifyItem -= View_ModifyItem;
            View.RestoreItem -= View_RestoreItem;
        }

        private void LoadData()
        {
            if (deletedAreShown)
            {
                LoadDeletedRecordsAsync();
            }
            else
            {
                LoadNotDeletedRecordsAsync();
            }

            // Each load is followed by a fresh permission read and a new state for the view.
            UpdateViewState();
        }

        protected void UpdateViewState()
        {
            userPermissions = currentUserGate.GetPermissions(GetPrmissionObject());
            View.SetState(GetState());
        }

        private ViewState GetState()
        {
            ViewState state = new ViewState();

            // For example, in deleted mode with no records, Add, Delete, Modify and Restore are
            // all disabled. In normal mode with records present, Add, Delete and Modify are
            // enabled and Restore is not.
            bool weHaveItems = WhetherThereAreItems();
            state.ShowHideButtonText = GetShowHideButtonText();
            state.AddButtonIsEnabled = !deletedAreShown;
            state.DeleteButtonIsEnabled = (!deletedAreShown) && weHaveItems;
            state.ModifiButtonIsEnabled = (!deletedAreShown) && weHaveItems;
            state.RestoreButtonIsEnabled = deletedAreShown && weHaveItems;
            state.AddButtonIsVisible = userPermissions.MayCreate;
            state.DeleteButtonIsVisible = userPermissions.MayDelete;
            state.ModifiButtonIsVisible = userPermissions.MayModify;
            state.ShowHideDeletedButtonIsVisible = userPermissions.MayBrowseDeleted;
            state.RestoreDeletedButtonIsVisible = userPermissions.MayRestore;

            return state;
        }

        private string GetShowHideButtonText()
        {
            string text;
            if (deletedAreShown)
            {
                text = UIResourceManager.GetString(6900);
            }
            else
            {
                text = UIResourceManager.GetString(6901);
            }
            return text;
        }
        
        private void View_LoadData(object sender, System.EventArgs e)
        {
            // The mode is toggled on the event's thread before the reload is queued. Without
            // MayBrowseDeleted the event is ignored.
            if (userPermissions.MayBrowseDeleted)
            {
                deletedAreShown = !deletedAreShown;
                string infoMessage = UIResourceManager.GetString(6902);
                PerformDbOperationAnisochronously(LoadData, infoMessage);
            }
        }

        private void View_RestoreItem(object sender, System.EventArgs e)
        {
            // Restore needs deleted mode, at least one record and MayRestore, which matches the
            // button's enabled and visible rules.
            if (deletedAreShown && WhetherThereAreItems() && userPermissions.MayRestore)
            {
                RestoreItem();
            }
        }

        private void View_ModifyItem(object sender, System.EventArgs e)
        {
            if ((!deletedAreShown) && WhetherThereAreItems() && userPermissions.MayModify)
            {
                ModifyItem();
            }
        }

        private void View_DeleteItem(object sender, System.EventArgs e)
        {
            if ((!deletedAreShown) && WhetherThereAreItems() && userPermissions.MayDelete)
            {
                DeleteItem();
            }
        }

        private void View_AddItem(object sender, System.EventArgs e)
        {
            // Adding needs only normal mode and MayCreate, so an empty list still allows it.
            if ((!deletedAreShown) && userPermissions.MayCreate)
            {
                AddItem();
            }
        }
    }
}
