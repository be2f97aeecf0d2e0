/*
 * Contract for a currency list screen. Currencies are pushed in through write-only CurrencyObjects
 * and the selection is read from ChosenItem. The add-or-modify dialog method takes a currency, a
 * caption and an isEnabledId flag, and returns a bool.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CurrencyManagement
{
    public interface ICurrencyView : IShowTemplateView, IBaseView
    {
        bool ShowAddModifyCurrencyParametersForm(Currency currency, string captionText, bool isEnabledId);
        List<QuaneRen.MP2003.SAManager.Domain.Objects.Currency> CurrencyObjects { set; }
        QuaneRen.MP2003.SAManager.Domain.Objects.Currency ChosenItem { get; }
    }
}
