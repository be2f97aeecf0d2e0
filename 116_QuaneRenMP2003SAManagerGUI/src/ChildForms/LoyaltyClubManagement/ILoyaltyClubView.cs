/*
 * Contract the loyalty club presenter drives: show the edit dialog and report whether it was
 * confirmed, replace the shown list, and read the selected club.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.LoyaltyClubManagement
{
    public interface ILoyaltyClubView : IShowTemplateView
    {
        bool ShowAddModifyLoyaltyClubParametersForm(LoyaltyClub loyaltyClub, List<Currency> currencies,
            List<AccountType> accountTypes, string captionText);
        List<LoyaltyClub> LoyaltyClubObjects { set; }
        LoyaltyClub ChosenItem { get; }
    }
}
