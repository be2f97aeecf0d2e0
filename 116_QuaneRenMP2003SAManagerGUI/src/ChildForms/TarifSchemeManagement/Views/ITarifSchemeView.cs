using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifSchemeManagement.Views
{
    public interface ITarifSchemeView : IShowTemplateView
    {
        /// <summary>
        /// The scheme is edited in place when the user confirms; tarifTimes are the times it may use,
        /// isNameUnique tells whether no other scheme has the name.
        /// </summary>
        bool ShowAddModifyTarifSchemeParametersForm(TarifScheme tarifScheme, List<TarifTime> tarifTimes,
            System.Predicate<TarifScheme> isNameUnique, string captionText);
        List<TarifScheme> TarifSchemeObjects { set; }
        TarifScheme ChosenItem { get; }
    }
}
