using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Views
{
    public interface IMsgSubView : IShowTemplateView
    {
        /// <summary>
        /// clients: the message service's clients, ClientId - ClientName; msgSubConds: the message sets
        /// the subscription may name.
        /// </summary>
        bool ShowAddModifyMsgSubParametersForm(MsgSub msgSub, Dictionary<string, string> clients,
            List<MsgSubCond> msgSubConds, string captionText);
        List<MsgSub> MsgSubObjects { set; }
        MsgSub ChosenItem { get; }
    }
}
