/*
 * Drives the tariff scheme list screen. It loads schemes from TarifSchemeGate into the view. For
 * add, modify and restore it opens the scheme dialog through the view, then runs the matching gate
 * call through PerformDbOperationAnisochronously with UpdateViewState as the follow-up. It keeps
 * two lists: the schemes shown, and the not-deleted tariff times the dialog offers. Both load
 * paths refresh them, and OnApplyLatestDataModifications reloads the tariff times when the TRFTIME
 * table has changed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifSchemeManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.TarifSchemeManagement;
using ProgressKeys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.TarifTimeManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifSchemeManagement.Presenters
{
    /// <summary>
    /// Presenter for the tariff scheme list (TarifSchemeGate); the dialog chooses among the tariff
    /// times not deleted.
    /// </summary>
    public sealed class TarifSchemePresenter : ShowTemplatePresenter<ITarifSchemeView>
    {
        private readonly TarifSchemeGate tarifSchemeGate;
        private readonly TarifTimeGate tarifTimeGate;
        private List<TarifScheme> tarifSchemeObjects;
        /// <summary>
        /// Always loaded with false, so the dialog offers only non-deleted tariff times whichever
        /// scheme list is shown.
        /// </summary>
        private List<TarifTime> tarifTimes;

        public TarifSchemePresenter(ITarifSchemeView view) : base(view)
        {
            tarifSchemeGate = new TarifSchemeGate();
            tarifTimeGate = new TarifTimeGate();
            tarifSchemeObjects = new List<TarifScheme>();
            tarifTimes = new List<TarifTime>();
        }

        /// <summary>
        /// Shows deleted schemes (true) but still reloads the non-deleted tariff times for the
        /// dialog.
        /// </summary>
        protected override void LoadDeletedRecordsAsync()
        {
            tarifTimes = tarifTimeGate.GetTarifTimeObjects(false);
            tarifSchemeObjects = tarifSchemeGate.GetTarifSchemeObjects(true);
            View.TarifSchemeObjects = tarifSchemeObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            tarifTimes = tarifTimeGate.GetTarifTimeObjects(false);
            tarifSchemeObjects = tarifSchemeGate.GetTarifSchemeObjects(false);
            View.TarifSchemeObjects = tarifSchemeObjects;
        }

        private bool Edit(TarifScheme tarifScheme, Keys caption)
        {
            // Passes the gate's IsNameUnique as the dialog's name check and looks up the caption
            // text from the resource key.
            return View.ShowAddModifyTarifSchemeParametersForm(tarifScheme, tarifTimes, tarifSchemeGate.IsNameUnique,
                UIResourceManager.GetString((int)caption));
        }

        protected override void AddItem()
        {
            TarifScheme newTarifScheme = new TarifScheme();
            // The gate call is queued only when the dialog returns true; a cancelled add saves
            // nothing.
            if (Edit(newTarifScheme, Keys.AddTrfSchemeCaptionText))
            {
                MethodInvoker add = () => tarifSchemeGate.Add(newTarifScheme);
                PerformDbOperationAnisochronously(add, UpdateViewState, UIResourceManager.GetString((int)ProgressKeys.AddingNewItemMessage));
            }
        }

        protected override void DeleteItem()
        {
            // Delete opens no dialog: the chosen row goes to the gate as it is, and nothing
            // happens when no row is chosen.
            TarifScheme tarifScheme = View.ChosenItem;
            if (tarifScheme != null)
            {
                MethodInvoker delete = () => tarifSchemeGate.Delete(tarifScheme);
                PerformDbOperationAnisochronously(delete, UpdateViewState, UIResourceManager.GetString((int)ProgressKeys.DeletingItemMessage));
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                // The dialog edits a new TarifScheme built from the chosen row, not the bound row
                // itself, and that new object is what the gate receives.
                TarifScheme tarifScheme = new TarifScheme(View.ChosenItem);
                if (Edit(tarifScheme, Keys.ModifyTrfSchemeCaptionText))
                {
                    MethodInvoker modify = () => tarifSchemeGate.Modify(tarifScheme);
                    PerformDbOperationAnisochronously(modify, UpdateViewState, UIResourceManager.GetString((int)ProgressKeys.ModifyingItemMessage));
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                TarifScheme tarifScheme = new TarifScheme(View.ChosenItem);
                // Restore also opens the dialog, so the scheme's values can be changed as it is
                // restored.
                if (Edit(tarifScheme, Keys.RestoreTrfSchemeCaptionText))
                {
                    MethodInvoker restore = () => tarifSchemeGate.Restore(tarifScheme);
                    PerformDbOperationAnisochronously(restore, UpdateViewState, UIResourceManager.GetString((int)ProgressKeys.RestoringItemMessage));
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            return tarifSchemeObjects != null && tarifSchemeObjects.Count != 0;
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.TrfScheme;
        }

        protected override void OnApplyLatestDataModifications()
        {
            if (ModificationManager.IsTableModified("TRFTIME"))
                tarifTimes = tarifTimeGate.GetTarifTimeObjects(false);
            // UpdateList works on a copy. The view and the field switch to the copy only when
            // UpdateList returns true; otherwise the shown list stays as it was.
            List<TarifScheme> list = new List<TarifScheme>(tarifSchemeObjects);
            if (ModificationManager.UpdateList(list))
            {
                View.TarifSchemeObjects = list;
                tarifSchemeObjects = list;
            }
        }
    }
}
