/*
 * Contract the bonus presenter uses: a write-only list, the selected bonus or null, and a dialog
 * returning true on confirmation.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusManagement
{
    public interface IBonusView : IShowTemplateView
    {
        bool ShowAddModifyBonusParametersForm(Bonus bonus, string captionText);
        List<Bonus> BonusObjects { set; }
        Bonus ChosenItem { get; }

    }
}
