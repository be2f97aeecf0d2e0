/*
 * Contract for a disc offer list screen that mirrors the disc screen. Offers are pushed in
 * write-only, and ChosenItem and a filter named DiscNameFilter are read back. FindData is an event
 * for the caller.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscOfferManagement
{
    public interface IDiscOfferView : IShowTemplateView, IBaseView
    {
        bool ShowAddModifyDiscOfferParametersForm(DiscOffer discOffer, string captionText);
        List<DiscOffer> DiscOfferObjects { set; }
        DiscOffer ChosenItem { get; }
        string DiscNameFilter { get; }

        event EventHandler FindData;
    }
}
