/*
 * Presenter for the sale offer list. It loads deleted or live offers from SaleOfferGate into
 * saleOfferObjects and the view. For add, modify and restore it first runs the view's dialog, and
 * only on confirmation passes the gate call to PerformDbOperationAnisochronously with
 * UpdateViewState as the follow-up. Delete goes straight to the gate with the chosen offer. The
 * cached list also answers WhetherThereAreItems.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.SaleOfferManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.SaleOfferManagement
{
    /// <summary>
    /// Presenter for the sale offer list (SaleOfferGate), after the bonus screen's: the discount
    /// editor edits a copy.
    /// </summary>
    public sealed class SaleOfferPresenter : ShowTemplatePresenter<ISaleOfferView>
    {
        private readonly SaleOfferGate saleOfferGate;
        /// <summary>
        /// Holds the last list handed to the view; WhetherThereAreItems and
        /// OnApplyLatestDataModifications both read it.
        /// </summary>
        private List<SaleOffer> saleOfferObjects;

        public SaleOfferPresenter(ISaleOfferView view) : base(view)
        {
            saleOfferGate = new SaleOfferGate();
            saleOfferObjects = new List<SaleOffer>();
        }

        protected override void LoadDeletedRecordsAsync()
        {
            // true asks the gate for deleted offers, and the other loader passes false for live
            // ones. The field and the view always receive the same list.
            saleOfferObjects = saleOfferGate.GetSaleOfferObjects(true);
            View.SaleOfferObjects = saleOfferObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            saleOfferObjects = saleOfferGate.GetSaleOfferObjects(false);
            View.SaleOfferObjects = saleOfferObjects;
        }

        protected override void AddItem()
        {
            SaleOffer newSaleOffer = new SaleOffer();
            // The gate is called only when the dialog returns true; a cancelled dialog adds
            // nothing.
            if (View.ShowAddModifySaleOfferParametersForm(newSaleOffer, UIResourceManager.GetString((int)Keys.AddSaleOfferCaptionText)))
            {
                MethodInvoker add = () => saleOfferGate.Add(newSaleOffer);
                PerformDbOperationAnisochronously(add, UpdateViewState, UIResourceManager.GetString((int)Keys.AddingNewItemMessage));
            }
        }

        protected override void DeleteItem()
        {
            SaleOffer saleOffer = View.ChosenItem;
            // Null means nothing is selected, for example when the list is empty, so nothing is
            // deleted.
            if (saleOffer != null)
            {
                MethodInvoker delete = () => saleOfferGate.Delete(saleOffer);
                PerformDbOperationAnisochronously(delete, UpdateViewState, UIResourceManager.GetString((int)Keys.DeletingItemMessage));
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                // The dialog edits a SaleOffer built from the chosen item, not the item bound to
                // the grid.
                SaleOffer saleOffer = new SaleOffer(View.ChosenItem);
                if (View.ShowAddModifySaleOfferParametersForm(saleOffer, UIResourceManager.GetString((int)Keys.ModifySaleOfferCaptionText)))
                {
                    MethodInvoker modify = () => saleOfferGate.Modify(saleOffer);
                    PerformDbOperationAnisochronously(modify, UpdateViewState, UIResourceManager.GetString((int)Keys.ModifyingItemMessage));
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                SaleOffer saleOffer = new SaleOffer(View.ChosenItem);
                // Restore also runs the edit dialog first, and it restores only when the dialog is
                // confirmed.
                if (View.ShowAddModifySaleOfferParametersForm(saleOffer, UIResourceManager.GetString((int)Keys.RestoreSaleOfferCaptionText)))
                {
                    MethodInvoker restore = () => saleOfferGate.Restore(saleOffer);
                    PerformDbOperationAnisochronously(restore, UpdateViewState, UIResourceManager.GetString((int)Keys.RestoringItemMessage));
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            // Both null and empty count as having no items.
            return saleOfferObjects != null && saleOfferObjects.Count != 0;
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.SaleOfferForm;
        }

        protected override void OnApplyLatestDataModifications()
        {
            // UpdateList works on a new list. The view and the field receive it only when
            // UpdateList returns true; otherwise both keep the old list.
            List<SaleOffer> list = new List<SaleOffer>(saleOfferObjects);
            if (ModificationManager.UpdateList(list))
            {
                View.SaleOfferObjects = list;
                saleOfferObjects = list;
            }
        }
    }
}
