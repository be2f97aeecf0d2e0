/*
 * Drives the tariff time list screen. It loads deleted or non-deleted tariff times from
 * TarifTimeGate into the view. For add, modify and restore it opens the tariff time dialog through
 * the view, then runs the gate call through PerformDbOperationAnisochronously with UpdateViewState
 * afterwards. tarifTimeObjects mirrors what the view shows and decides whether there are items.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.TarifTimeManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifTimeManagement
{
    /// <summary>
    /// Presenter for the tariff time list (TarifTimeGate), after the account type screen's.
    /// </summary>
    public sealed class TarifTimePresenter : ShowTemplatePresenter<ITarifTimeView>
    {
        private readonly TarifTimeGate tarifTimeGate;
        /// <summary>
        /// Starts empty rather than null and is replaced, never changed in place, on every load or
        /// merge.
        /// </summary>
        private List<TarifTime> tarifTimeObjects;

        public TarifTimePresenter(ITarifTimeView view) : base(view)
        {
            tarifTimeGate = new TarifTimeGate();
            tarifTimeObjects = new List<TarifTime>();
        }

        protected override void LoadDeletedRecordsAsync()
        {
            tarifTimeObjects = tarifTimeGate.GetTarifTimeObjects(true);
            View.TarifTimeObjects = tarifTimeObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            tarifTimeObjects = tarifTimeGate.GetTarifTimeObjects(false);
            View.TarifTimeObjects = tarifTimeObjects;
        }

        protected override void AddItem()
        {
            TarifTime newTarifTime = new TarifTime();
            // The dialog fills the new object, and the gate call is queued only after the dialog
            // returns true.
            if (View.ShowAddModifyTarifTimeParametersForm(newTarifTime, UIResourceManager.GetString((int)Keys.AddTrfTimeCaptionText)))
            {
                MethodInvoker add = () => tarifTimeGate.Add(newTarifTime);
                PerformDbOperationAnisochronously(add, UpdateViewState, UIResourceManager.GetString((int)Keys.AddingNewItemMessage));
            }
        }

        protected override void DeleteItem()
        {
            // Delete opens no dialog: the chosen row goes straight to the gate, and nothing
            // happens when no row is chosen.
            TarifTime tarifTime = View.ChosenItem;
            if (tarifTime != null)
            {
                MethodInvoker delete = () => tarifTimeGate.Delete(tarifTime);
                PerformDbOperationAnisochronously(delete, UpdateViewState, UIResourceManager.GetString((int)Keys.DeletingItemMessage));
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                // The dialog edits a new TarifTime built from the chosen row, and the gate
                // receives that new object rather than the bound row.
                TarifTime tarifTime = new TarifTime(View.ChosenItem);
                if (View.ShowAddModifyTarifTimeParametersForm(tarifTime, UIResourceManager.GetString((int)Keys.ModifyTrfTimeCaptionText)))
                {
                    MethodInvoker modify = () => tarifTimeGate.Modify(tarifTime);
                    PerformDbOperationAnisochronously(modify, UpdateViewState, UIResourceManager.GetString((int)Keys.ModifyingItemMessage));
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                TarifTime tarifTime = new TarifTime(View.ChosenItem);
                // Restore opens the dialog too, with the restore caption, so the values can be
                // changed while restoring.
                if (View.ShowAddModifyTarifTimeParametersForm(tarifTime, UIResourceManager.GetString((int)Keys.RestoreTrfTimeCaptionText)))
                {
                    MethodInvoker restore = () => tarifTimeGate.Restore(tarifTime);
                    PerformDbOperationAnisochronously(restore, UpdateViewState, UIResourceManager.GetString((int)Keys.RestoringItemMessage));
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            // False for an empty list, for example after loading a list with no deleted tariff
            // times.
            return tarifTimeObjects != null && tarifTimeObjects.Count != 0;
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.TrfTime;
        }

        protected override void OnApplyLatestDataModifications()
        {
            // UpdateList runs on a copy, and the view and the field take the copy only when
            // UpdateList returns true.
            List<TarifTime> list = new List<TarifTime>(tarifTimeObjects);
            if (ModificationManager.UpdateList(list))
            {
                View.TarifTimeObjects = list;
                tarifTimeObjects = list;
            }
        }
    }
}
