/*
 * Contract the sale offer presenter uses to push the offer list, read the selected offer, and run
 * the edit dialog, which reports whether it was confirmed.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.SaleOfferManagement
{
    public interface ISaleOfferView : IShowTemplateView
    {
        bool ShowAddModifySaleOfferParametersForm(SaleOffer saleOffer, string captionText);
        List<SaleOffer> SaleOfferObjects { set; }
        SaleOffer ChosenItem { get; }
    }
}
