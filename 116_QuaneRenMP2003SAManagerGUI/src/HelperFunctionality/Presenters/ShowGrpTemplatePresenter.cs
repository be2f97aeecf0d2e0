/*
 * Drives a view that lists groups and the items of the current group. Each list supports add,
 * delete, modify and restore, and can switch between deleted and not-deleted records. At start the
 * user's permissions are read in the background, and then groups and items are loaded. The state
 * sent to the view enables buttons by mode and by whether records exist, and shows them by
 * permission. Each view handler checks the same rules before it calls the subclass's abstract
 * operation.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters
{
    public abstract class ShowGrpTemplatePresenter<T> : BasePresenter<T> where T : IShowGrpTemplateView
    {
        /// <summary>
        /// When this is true, items are in deleted mode, where restore is the only action that can
        /// be enabled.
        /// </summary>
        private bool _deletedAreShown;
        private bool _deletedGrpAreShown;
        private readonly CurrentUserGate currentUserGate;
        /// <summary>
        /// These stay null until UpdateViewState runs. Handlers read them, and view events are
        /// attached only after the first operation, OnStart's UpdateViewState, has finished.
        /// </summary>
        private IPermissions userPermissionsItem;
        private IPermissions userPermissionsGrp;

        public bool DeletedAreShown { get { return _deletedAreShown; } set { _deletedAreShown = value; } }
        public event Action<bool> DeletedGrpAreShownChanged;
        public bool DeletedGrpAreShown
        {
            get { return _deletedGrpAreShown; }
            set
            {
                // Subscribers receive the new value before it is stored, so reading the property
                // inside a handler still gives the old value.
                if (DeletedGrpAreShownChanged != null)
                    DeletedGrpAreShownChanged(value);
                _deletedGrpAreShown = value;
            }
        }
        protected abstract void LoadDeletedItemRecordsAsync();
        protected abstract void LoadNotDeletedItemRecordsAsync();
        protected abstract void AddItem();
        protected abstract void DeleteItem();
        protected abstract void RestoreItem();
        protected abstract void ModifyItem();
        protected abstract PermissionObject GetItemPermissionObject();

        protected abstract void LoadGrpRecordsAsync();
        protected abstract void AddGrp();
        protected abstract void DeleteGrp();
        protected abstract void RestoreGrp();
        protected abstract void ModifyGrp();
        protected abstract PermissionObject GetGrpPermissionObject();

        protected abstract bool WhetherThereAreItems();
        protected abstract bool WhetherThereAreGrps();

        protected ShowGrpTemplatePresenter(T view)
            : base(view)
        {
            _deletedAreShown = false;
            _deletedGrpAreShown = false;
            currentUserGate = new CurrentUserGate();
        }

        protected override void OnStart()
        {
            string infoMessage = UIResourceManager.GetString(6902);
            // UpdateViewState runs inside the progress and error-handling wrapper. StartLoadData
            // runs afterwards in the completion callback, outside that wrapper.
            PerformDbOperationAnisochronously(UpdateViewState, StartLoadData, infoMessage);
        }

        protected override void OnSubscribeEvents()
        {
            View.LoadItemData += View_LoadItemData;
            View.AddItem += View_AddItem;
            View.DeleteItem += View_DeleteItem;
            View.ModifyItem += View_ModifyItem;
            View.RestoreItem += View_RestoreItem;
            View.LoadGrpData += View_LoadGrpData;
            View.AddGrp += View_AddGrp;
            View.DeleteGrp += View_DeleteGrp;
            View.ModifyGrp += View_ModifyGrp;
            View.RestoreGrp += View_RestoreGrp;
            View.CurrentGrpChanged += View_CurrentGrpChanged;
            View.ShowHideDeletedGrp += View_ShowHideDeletedGrp;
        }

        protected override void OnUnsubscribeEvents()
        {
            View.LoadItemData -= View_LoadItemData;
            View.AddItem -= View_AddItem;
            View.DeleteItem -= View_DeleteItem;
            View.ModifyItem -= View_ModifyItem;
            View.RestoreItem -= View_RestoreItem;
            View.LoadGrpData -= View_LoadGrpData;
            View.AddGrp -= View_AddGrp;
            View.DeleteGrp -= View_DeleteGrp;
            View.ModifyGrp -= View_ModifyGrp;
            View.RestoreGrp -= View_RestoreGrp;
            View.CurrentGrpChanged -= View_CurrentGrpChanged;
            View.ShowHideDeletedGrp -= View_ShowHideDeletedGrp;
        }

        /// <summary>
        /// Refreshing after the load rereads permissions and sets the enabled buttons from the
        /// groups that were just loaded.
        /// </summary>
        private void LoadGrpData()
        {
            LoadGrpRecordsAsync();
            UpdateViewState();
        }

        private void LoadItemData()
        {
            if (DeletedAreShown)
            {
                LoadDeletedItemRecordsAsync();
            }
            else
            {
                LoadNotDeletedItemRecordsAsync();
            }

            UpdateViewState();
        }

        protected void UpdateViewState()
        {
            userPermissionsItem = currentUserGate.GetPermissions(GetItemPermissionObject());
            userPermissionsGrp = currentUserGate.GetPermissions(GetGrpPermissionObject());
            View.SetState(GetState());
        }

        private void StartLoadData()
        {
            // Groups load before items. Each load ends with its own UpdateViewState, so the state
            // is computed twice.
            LoadGrpData();
            LoadItemData();
        }

        private GrpViewState GetState()
        {
            GrpViewState viewState = new GrpViewState();

            // For example, in deleted mode with items present, Add, Delete and Modify are disabled
            // and only Restore is enabled. In normal mode with no items, only Add is enabled.
            // Visibility depends on permissions alone.
            bool weHaveItems = WhetherThereAreItems();
            viewState.ShowHideButtonText = GetShowHideButtonText();
            viewState.AddButtonIsEnabled = !DeletedAreShown;
            viewState.DeleteButtonIsEnabled = (!DeletedAreShown) && weHaveItems;
            viewState.ModifiButtonIsEnabled = (!DeletedAreShown) && weHaveItems;
            viewState.RestoreButtonIsEnabled = DeletedAreShown && weHaveItems;
            viewState.AddButtonIsVisible = userPermissionsItem.MayCreate;
            viewState.DeleteButtonIsVisible = userPermissionsItem.MayDelete;
            viewState.ModifiButtonIsVisible = userPermissionsItem.MayModify;
            viewState.ShowHideDeletedButtonIsVisible = userPermissionsItem.MayBrowseDeleted;
            viewState.RestoreDeletedButtonIsVisible = userPermissionsItem.MayRestore;

            bool weHaveGrps = WhetherThereAreGrps();
            viewState.ShowHideGrpButtonText = GetShowHideGrpButtonText();
            viewState.AddGrpButtonIsEnabled = !DeletedGrpAreShown;
            viewState.DeleteGrpButtonIsEnabled = (!DeletedGrpAreShown) && weHaveGrps;
            viewState.ModifiGrpButtonIsEnabled = (!DeletedGrpAreShown) && weHaveGrps;
            viewState.RestoreGrpButtonIsEnabled = DeletedGrpAreShown && weHaveGrps;
            viewState.ShowDeletedGroup = DeletedGrpAreShown;
            viewState.AddGrpButtonIsVisible = userPermissionsGrp.MayCreate;
            viewState.DeleteGrpButtonIsVisible = userPermissionsGrp.MayDelete;
            viewState.ModifiGrpButtonIsVisible = userPermissionsGrp.MayModify;
            viewState.ShowHideDeletedGrpButtonIsVisible = userPermissionsGrp.MayBrowseDeleted;
            viewState.RestoreDeletedGrpButtonIsVisible = userPermissionsGrp.MayRestore;

            return viewState;
        }

        private string GetShowHideButtonText()
        {
            string text;
            // Resource 6900 is used while deleted records are shown, and 6901 otherwise.
            if (DeletedAreShown)
            {
                text = UIResourceManager.GetString(6900);
            }
            else
            {
                text = UIResourceManager.GetString(6901);
            }
            return text;
        }

        private string GetShowHideGrpButtonText()
        {
            string text;
            if (DeletedGrpAreShown)
            {
                text = UIResourceManager.GetString(6900);
            }
            else
            {
                text = UIResourceManager.GetString(6901);
            }
            return text;
        }

        private void View_LoadItemData(object sender, System.EventArgs e)
        {
            // This handler toggles item deleted mode and then reloads. The flag is flipped on the
            // event's thread before the reload is queued. Without MayBrowseDeleted the event is
            // ignored.
            if (userPermissionsItem.MayBrowseDeleted)
            {
                DeletedAreShown = !DeletedAreShown;
                string infoMessage = UIResourceManager.GetString(6902);
                PerformDbOperationAnisochronously(LoadItemData, infoMessage);
            }
        }

        private void View_RestoreItem(object sender, System.EventArgs e)
        {
            // Each action handler repeats the enable and visibility rules from GetState. An event
            // raised while its button is disabled or hidden therefore does nothing.
            if (DeletedAreShown && WhetherThereAreItems() && userPermissionsItem.MayRestore)
            {
                RestoreItem();
            }
        }

        private void View_ModifyItem(object sender, System.EventArgs e)
        {
            if ((!DeletedAreShown) && WhetherThereAreItems() && userPermissionsItem.MayModify)
            {
                ModifyItem();
            }
        }

        private void View_DeleteItem(object sender, System.EventArgs e)
        {
            if ((!DeletedAreShown) && WhetherThereAreItems() && userPermissionsItem.MayDelete)
            {
                DeleteItem();
            }
        }

        private void View_AddItem(object sender, System.EventArgs e)
        {
            // Adding needs only normal mode and MayCreate, so it works on an empty list.
            if ((!DeletedAreShown) && userPermissionsItem.MayCreate)
            {
                AddItem();
            }
        }

        private void View_LoadGrpData(object sender, System.EventArgs e)
        {
            if (userPermissionsGrp.MayBrowseDeleted)
            {
                // This toggles the group mode, raising DeletedGrpAreShownChanged, and reloads
                // groups in the background.
                DeletedGrpAreShown = !DeletedGrpAreShown;
                string infoMessage = UIResourceManager.GetString(6902);
                PerformDbOperationAnisochronously(LoadGrpData, infoMessage);
            }
        }

        private void View_CurrentGrpChanged(object sender, System.EventArgs e)
        {
            // Changing the current group reloads the items in the current mode without any
            // permission check.
            string infoMessage = UIResourceManager.GetString(6902);
            PerformDbOperationAnisochronously(LoadItemData, infoMessage);
        }

        private void View_RestoreGrp(object sender, System.EventArgs e)
        {
            if (DeletedGrpAreShown && WhetherThereAreGrps() && userPermissionsGrp.MayRestore)
            {
                RestoreGrp();
            }
        }

        private void View_ModifyGrp(object sender, System.EventArgs e)
        {
            if ((!DeletedGrpAreShown) && WhetherThereAreGrps() && userPermissionsGrp.MayModify)
            {
                ModifyGrp();
            }
        }

        private void View_DeleteGrp(object sender, System.EventArgs e)
        {
            if ((!DeletedGrpAreShown) && WhetherThereAreGrps() && userPermissionsGrp.MayDelete)
            {
                DeleteGrp();
            }
        }

        private void View_AddGrp(object sender, System.EventArgs e)
        {
            if ((!DeletedGrpAreShown) && userPermissionsGrp.MayCreate)
            {
                AddGrp();
            }
        }

        private void View_ShowHideDeletedGrp(object sender, System.EventArgs e)
        {
            // Unlike View_LoadGrpData, this toggles the group mode and refreshes the buttons
            // without reloading groups.
            if (userPermissionsGrp.MayBrowseDeleted)
            {
                DeletedGrpAreShown = !DeletedGrpAreShown;
                UpdateViewState();
            }
        }
    }
}
