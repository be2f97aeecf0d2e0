using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.AccountTypeManagement
{
    public interface IAccountTypeView : IShowTemplateView
    {
        bool ShowAddModifyAccountTypeParametersForm(AccountType accountType, string captionText);
        List<AccountType> AccountTypeObjects { set; }
        AccountType ChosenItem { get; }
    }
}
