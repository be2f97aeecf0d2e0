using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusOfferManagement
{
    public interface IBonusOfferView : IShowTemplateView
    {
        bool ShowAddModifyBonusOfferParametersForm(BonusOffer bonusOffer, string captionText);
        List<BonusOffer> BonusOfferObjects { set; }
        BonusOffer ChosenItem { get; }
    }
}
