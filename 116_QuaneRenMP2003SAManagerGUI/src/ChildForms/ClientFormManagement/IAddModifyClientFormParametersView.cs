/*
 * Contract for a dialog that the caller fills through write-only caption, client form and Sareas.
 * The caller also subscribes to SaveData and can call Close.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement
{
    public interface IAddModifyClientFormParametersView : IBaseView
    {
        string CaptionText { set; }
        ClientForm ClientForm { set; }
        List<SareaInformation> Sareas { set; }
        void Close();

        event EventHandler SaveData;
    }
}
