/*
 * Contract between the payment scheme presenter and its view. The presenter pushes the list in,
 * reads back the selected scheme, and asks the view to run the edit dialog.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymentSchemeManagement.Views
{
    public interface IPaymentSchemeView : IShowTemplateView
    {
        bool ShowAddModifyPaymentSchemeParametersForm(PaymentScheme paymentScheme, List<Currency> currencies,
            List<AccountType> accountTypes, string captionText);
        List<PaymentScheme> PaymentSchemeObjects { set; }
        PaymentScheme ChosenItem { get; }
    }
}
