/*
 * Contract between the message set presenter and its grid view: set the list, read the chosen set,
 * and run the edit dialog, which returns true on OK.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Views
{
    public interface IMsgSubCondView : IShowTemplateView
    {
        bool ShowAddModifyMsgSubCondParametersForm(MsgSubCond msgSubCond, string captionText);
        List<MsgSubCond> MsgSubCondObjects { set; }
        MsgSubCond ChosenItem { get; }
    }
}
