/*
 * This is the contract the tariff time presenter uses: set the list, read the chosen row (null
 * when there is none), and open the edit dialog, which returns true on OK.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifTimeManagement
{
    public interface ITarifTimeView : IShowTemplateView
    {
        bool ShowAddModifyTarifTimeParametersForm(TarifTime tarifTime, string captionText);
        List<TarifTime> TarifTimeObjects { set; }
        TarifTime ChosenItem { get; }
    }
}
