/*
 * Contract for a client form list screen. The caller pushes data in through write-only ClientForms
 * and reads the selection from ChosenClientForm. AddModifyClientFormParameters takes a form id and
 * a UserActionType and returns a bool.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement
{
    public interface IClientFormView : IShowTemplateView, IBaseView
    {
        List<ClientForm> ClientForms { set; }
        ClientForm ChosenClientForm { get; }
        bool AddModifyClientFormParameters(int clientFormId, UserActionType userActionType);
    }
}
