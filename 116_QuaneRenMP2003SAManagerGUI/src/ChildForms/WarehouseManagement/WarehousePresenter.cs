#region Using

using System.Collections.Generic;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Invoker = System.Windows.Forms.MethodInvoker;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.WarehouseManagement;

#endregion

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.WarehouseManagement
{
    /// <summary>
    /// Presenter of the warehouse list: add, modify, delete and restore, like the currency presenter.
    /// </summary>
    public sealed class WarehousePresenter : ShowTemplatePresenter<IWarehouseView>
    {
        private readonly WarehouseGate warehouseGate;
        private List<Warehouse> warehouseObjects;

        public WarehousePresenter(IWarehouseView view)
            : base(view)
        {
            warehouseGate = new WarehouseGate();
            warehouseObjects = new List<Warehouse>();
        }

        #region Overrides

        protected override void LoadDeletedRecordsAsync()
        {
            warehouseObjects = warehouseGate.GetWarehouseObjects(true);
            View.WarehouseObjects = warehouseObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            warehouseObjects = warehouseGate.GetWarehouseObjects(false);
            View.WarehouseObjects = warehouseObjects;
        }

        protected override void AddItem()
        {
            string captionText = UIResourceManager.GetString((int)Keys.AddWarehouseCaptionText);
            Warehouse newWarehouse = new Warehouse();
            if (View.ShowAddModifyWarehouseParametersForm(newWarehouse, captionText))
            {
                string progressMessage = UIResourceManager.GetString((int)Keys.AddingNewItemMessage);
                Invoker invoker = () => { warehouseGate.Add(newWarehouse); };
                PerformDbOperationAnisochronously(invoker, ReloadAfterChange, progressMessage);
            }
        }

        protected override void DeleteItem()
        {
            Warehouse chosen = View.ChosenItem;
            if (chosen != null)
            {
                string progressMessage = UIResourceManager.GetString((int)Keys.DeletingItemMessage);
                Invoker invoker = () => { warehouseGate.Delete(chosen); };
                PerformDbOperationAnisochronously(invoker, ReloadAfterChange, progressMessage);
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                string captionText = UIResourceManager.GetString((int)Keys.ModifyWarehouseCaptionText);
                // The dialog edits a copy, so cancelling leaves the grid's object untouched.
                Warehouse warehouseToModify = new Warehouse(View.ChosenItem);
                if (View.ShowAddModifyWarehouseParametersForm(warehouseToModify, captionText))
                {
                    string progressMessage = UIResourceManager.GetString((int)Keys.ModifyingItemMessage);
                    Invoker invoker = () => { warehouseGate.Modify(warehouseToModify); };
                    PerformDbOperationAnisochronously(invoker, ReloadAfterChange, progressMessage);
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                string captionText = UIResourceManager.GetString((int)Keys.RestoreWarehouseCaptionText);
                Warehouse warehouseToRestore = new Warehouse(View.ChosenItem);
                if (View.ShowAddModifyWarehouseParametersForm(warehouseToRestore, captionText))
                {
                    string progressMessage = UIResourceManager.GetString((int)Keys.RestoringItemMessage);
                    Invoker invoker = () => { warehouseGate.Restore(warehouseToRestore); };
                    PerformDbOperationAnisochronously(invoker, ReloadAfterChange, progressMessage);
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            return warehouseObjects != null && warehouseObjects.Count != 0;
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.Warehouse;
        }

        /// <summary>A warehouse changed in another window reloads the shown list.</summary>
        protected override void OnApplyLatestDataModifications()
        {
            if (ModificationManager.IsTableModified("WAREHOUSE"))
                Reload();
        }

        #endregion

        private void ReloadAfterChange()
        {
            PerformDbOperationSynchronously(Reload);
        }

        private void Reload()
        {
            if (DeletedAreShown)
                LoadDeletedRecordsAsync();
            else
                LoadNotDeletedRecordsAsync();
            UpdateViewState();
        }
    }
}
