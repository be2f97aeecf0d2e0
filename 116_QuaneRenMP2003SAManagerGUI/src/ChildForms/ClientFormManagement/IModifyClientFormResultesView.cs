/*
 * Contract for a dialog that receives client forms through a write-only list, raises SaveData, and
 * can be closed by its caller.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement
{
    public interface IModifyClientFormResultesView : IBaseView
    {
        List<ClientForm> ClientForms { set; }
        void Close();

        event EventHandler SaveData;
    }
}
