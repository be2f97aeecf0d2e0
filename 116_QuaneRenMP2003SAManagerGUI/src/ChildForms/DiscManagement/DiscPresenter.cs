/*
 * Presenter for the Disc list screen: it reads Disc records through DiscGate, keeps the last
 * loaded list in discObjects and pushes that list to IDiscView. Each load is decided by the view's
 * name filter and by whether deleted or not deleted records are shown, and the view's FindData
 * event repeats it. Add, modify and restore first show the parameters dialog on a Disc. Only on OK
 * do they hand a gate call, UpdateViewState and a wait caption to
 * PerformDbOperationAnisochronously. Delete skips the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscManagement
{
    public sealed class DiscPresenter : ShowTemplatePresenter<IDiscView>
    {
        //private fields
        #region private fields

        private readonly DiscGate discGate;
        /// <summary>
        /// Last list loaded from the gate. WhetherThereAreItems and OnApplyLatestDataModifications
        /// read it, and each load or applied modification replaces it along with the view's list.
        /// </summary>
        private List<Disc> discObjects;

        #endregion

        //constructor
        #region Constructor

        public DiscPresenter(IDiscView view)
            : base(view)
        {
            discGate = new DiscGate();
            // Starting with an empty list makes WhetherThereAreItems return false and gives
            // OnApplyLatestDataModifications a list to copy before the first load.
            discObjects = new List<Disc>();
        }

        #endregion

        //protected methods
        #region protected methods

        protected override void OnSubscribeEvents()
        {
            // Base subscriptions are made first. FindData is then added so the view's find button
            // reloads with the current filter.
            base.OnSubscribeEvents();
            View.FindData += View_FindData;
        }

        protected override void OnUnsubscribeEvents()
        {
            base.OnUnsubscribeEvents();

            // Pairs with the subscription above, so the view stops calling this presenter once
            // unsubscribed.
            View.FindData -= View_FindData;
        }

        protected override void LoadDeletedRecordsAsync()
        {
            // The argument true asks the gate for deleted records, narrowed by the trimmed name
            // text. The result becomes both the field and the view's data.
            discObjects = discGate.GetDiscObjects(true, View.DiscNameFilter);
            View.DiscObjects = discObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            // Same as the deleted load but with false, giving the not deleted records.
            discObjects = discGate.GetDiscObjects(false, View.DiscNameFilter);
            View.DiscObjects = discObjects;
        }

        protected override void AddItem()
        {
            // Each action uses its own pair of resource ids, one for the dialog caption and one
            // for the wait caption.
            string captionText = UIResourceManager.GetString(7400);
            Disc newDisc = new Disc();

            // The gate is only called when this returns true, meaning the dialog closed with OK.
            // On cancel nothing is sent.
            bool result = View.ShowAddModifyDiscParametersForm(newDisc, captionText);

            if (result)
            {
                string waitCaptionText = UIResourceManager.GetString(7403);

                // The gate call is wrapped so the helper below decides when it runs and gets
                // UpdateViewState as its follow-up. newDisc is captured as the dialog left it.
                MethodInvoker methInvAdd = delegate
                {
                    discGate.Add(newDisc);
                };

                PerformDbOperationAnisochronously(methInvAdd, UpdateViewState, waitCaptionText);
            }
        }

        protected override void DeleteItem()
        {
            // Delete acts on the chosen row with no dialog. With no row chosen, ChosenItem is null
            // and nothing happens.
            Disc discToDelete = View.ChosenItem;

            if (discToDelete != null)
            {
                string waitCaptionText = UIResourceManager.GetString(7405);

                MethodInvoker methInvDelete = delegate
                {
                    discGate.Delete(discToDelete);
                };

                PerformDbOperationAnisochronously(methInvDelete, UpdateViewState, waitCaptionText);
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                string captionText = UIResourceManager.GetString(7401);

                // The dialog edits a new Disc built from the chosen item, not the bound row
                // object, and that new object is what the gate receives.
                Disc discToModify = new Disc(View.ChosenItem);

                bool result = View.ShowAddModifyDiscParametersForm(discToModify, captionText);

                if (result)
                {
                    string waitCaptionText = UIResourceManager.GetString(7404);

                    MethodInvoker methInvModify = delegate
                    {
                        discGate.Modify(discToModify);
                    };

                    PerformDbOperationAnisochronously(methInvModify, UpdateViewState, waitCaptionText);
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                string captionText = UIResourceManager.GetString(7402);

                Disc discToRestore = new Disc(View.ChosenItem);

                // Restore shows the same parameters dialog as modify, so values can change while
                // restoring. Cancel sends nothing to the gate.
                bool result = View.ShowAddModifyDiscParametersForm(discToRestore, captionText);

                if (result)
                {
                    string waitCaptionText = UIResourceManager.GetString(7406);

                    MethodInvoker methInvRestore = delegate
                    {
                        discGate.Restore(discToRestore);
                    };

                    PerformDbOperationAnisochronously(methInvRestore, UpdateViewState, waitCaptionText);
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            // False for a null or empty list. For example, a filter matching no records gives
            // Count 0 and false.
            return ((discObjects != null) && (discObjects.Count != 0));
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.Discount;
        }

        protected override void OnApplyLatestDataModifications()
        {
            // A new List with the same elements is passed, not the list object the view is bound
            // to.
            List<Disc> refreshredDiscObjects = new List<Disc>(discObjects);

            bool modificationsExist = ModificationManager.UpdateList(refreshredDiscObjects);

            // Only when UpdateList reports a change do the view and the field switch, both to the
            // same updated list.
            if (modificationsExist)
            {
                View.DiscObjects = refreshredDiscObjects;
                discObjects = refreshredDiscObjects;
            }
        }

        #endregion

        //private methods
        #region private methods

        private void View_FindData(object sender, EventArgs e)
        {
            // DeletedAreShown picks the load, so Find keeps the current mode and only the name
            // filter changes.
            if (DeletedAreShown)
            {
                LoadDeletedRecordsAsync();
            }
            else
            {
                LoadNotDeletedRecordsAsync();
            }
        }

        #endregion
    }
}
