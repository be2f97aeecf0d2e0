/*
 * Presenter for the disc offer child form that loads disc offers from DiscOfferGate, filtered by
 * the view's disc name filter and by whether deleted records are shown, and hands them to the
 * view. Add, modify, delete and restore each build a MethodInvoker around one gate call and pass
 * it, with a status text from UIResourceManager, to the base PerformDbOperationAnisochronously,
 * which receives UpdateViewState as the follow-up. The discOfferObjects field holds the last
 * loaded or merged list and is shared by the item check and the modification merge.
 */
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscOfferManagement
{
    public sealed class DiscOfferPresenter : ShowTemplatePresenter<IDiscOfferView>
    {
        readonly DiscOfferGate discOfferGate;
        /// <summary>
        /// Starts as an empty list, so WhetherThereAreItems returns false and
        /// OnApplyLatestDataModifications copies nothing before the first search.
        /// </summary>
        List<DiscOffer> discOfferObjects;

        public DiscOfferPresenter(IDiscOfferView view) : base(view)
        {
            discOfferGate = new DiscOfferGate();
            discOfferObjects = new List<DiscOffer>();
        }

        protected override void OnSubscribeEvents()
        {
            base.OnSubscribeEvents();
            // OnUnsubscribeEvents removes this same handler, so the pair keeps View_FindData from
            // being attached twice.
            View.FindData += View_FindData;
        }

        protected override void OnUnsubscribeEvents()
        {
            base.OnUnsubscribeEvents();
            View.FindData -= View_FindData;
        }

        void View_FindData(object sender, EventArgs e)
        {
            // DeletedAreShown comes from the base presenter and chooses which record set a search
            // reloads.
            if (DeletedAreShown)
            {
                LoadDeletedRecordsAsync();
            }
            else
            {
                LoadNotDeletedRecordsAsync();
            }
        }

        protected override void LoadDeletedRecordsAsync()
        {
            // Passing true asks the gate for deleted records; the field and the view receive the
            // same list instance.
            discOfferObjects = discOfferGate.GetDiscOfferObjects(true, View.DiscNameFilter);
            View.DiscOfferObjects = discOfferObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            discOfferObjects = discOfferGate.GetDiscOfferObjects(false, View.DiscNameFilter);
            View.DiscOfferObjects = discOfferObjects;
        }

        protected override void AddItem()
        {
            string caption = UIResourceManager.GetString(7300);
            // A new empty DiscOffer is filled in by the dialog and is sent to the gate only when
            // the dialog returns true.
            DiscOffer newDiscOffer = new DiscOffer();
            bool wantsToAdd = View.ShowAddModifyDiscOfferParametersForm(newDiscOffer, caption);
            if (wantsToAdd)
            {
                string operationText = UIResourceManager.GetString(7303);
                // The delegate captures newDiscOffer and is run by the base helper together with
                // operationText, with UpdateViewState passed as the follow-up.
                MethodInvoker method = delegate
                {
                    discOfferGate.Add(newDiscOffer);
                };
                PerformDbOperationAnisochronously(method, UpdateViewState, operationText);
            }
        }

        protected override void DeleteItem()
        {
            DiscOffer discOffer = View.ChosenItem;
            // With no chosen item nothing happens; unlike modify and restore, delete opens no
            // parameters dialog first.
            if (discOffer != null)
            {
                string operationText = UIResourceManager.GetString(7305);
                MethodInvoker method = delegate
                {
                    discOfferGate.Delete(discOffer);
                };
                PerformDbOperationAnisochronously(method, UpdateViewState, operationText);
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                string caption = UIResourceManager.GetString(7301);
                // Editing a copy leaves the item shown in the list untouched if the user cancels
                // the dialog.
                DiscOffer discOfferToModify = new DiscOffer(View.ChosenItem);
                bool wantsToModify = View.ShowAddModifyDiscOfferParametersForm(discOfferToModify, caption);
                if (wantsToModify)
                {
                    string operationText = UIResourceManager.GetString(7304);
                    MethodInvoker method = delegate
                    {
                        discOfferGate.Modify(discOfferToModify);
                    };
                    PerformDbOperationAnisochronously(method, UpdateViewState, operationText);
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                string caption = UIResourceManager.GetString(7302);
                DiscOffer discOfferToRestore = new DiscOffer(View.ChosenItem);
                // Restore also goes through the parameters dialog, so the user can change values
                // before restoring, and cancelling skips the gate call.
                bool wantsToRestore = View.ShowAddModifyDiscOfferParametersForm(discOfferToRestore, caption);
                if (wantsToRestore)
                {
                    string operationText = UIResourceManager.GetString(7306);
                    MethodInvoker method = delegate
                    {
                        discOfferGate.Restore(discOfferToRestore);
                    };
                    PerformDbOperationAnisochronously(method, UpdateViewState, operationText);
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            // Returns false for both a null list and an empty one.
            return (discOfferObjects != null && discOfferObjects.Count != 0);
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.SpecialOffer;
        }

        protected override void OnApplyLatestDataModifications()
        {
            // UpdateList works on a new list, so when it reports no change, the field and the view
            // keep their current list.
            List<DiscOffer> discOffers = new List<DiscOffer>(discOfferObjects);
            bool discOffersChanged = ModificationManager.UpdateList(discOffers);
            if (discOffersChanged)
            {
                View.DiscOfferObjects = discOffers;
                discOfferObjects = discOffers;
            }
        }
    }
}
