/*
 * Declares the contracts presenters use to drive two kinds of list windows: one with a single list
 * of records, and one with a group tree plus the records of the selected group. Each has a
 * SetState call that pushes button and display state, and events the view raises for user actions.
 */
using System;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views
{
    /// <summary>
    /// Окно одного списка: действия над записью и показ удалённых.
    /// </summary>
    public interface IShowTemplateView : IBaseView
    {
        void SetState(ViewState state);

        event EventHandler LoadData;
        event EventHandler AddItem;
        event EventHandler ModifyItem;
        event EventHandler DeleteItem;
        event EventHandler RestoreItem;
    }

    /// <summary>
    /// Окно групп и записей выбранной группы.
    /// </summary>
    public interface IShowGrpTemplateView : IBaseView
    {
        void SetState(GrpViewState state);

        event EventHandler LoadItemData;
        event EventHandler AddItem;
        event EventHandler ModifyItem;
        event EventHandler DeleteItem;
        event EventHandler RestoreItem;

        event EventHandler LoadGrpData;
        event EventHandler AddGrp;
        event EventHandler ModifyGrp;
        event EventHandler DeleteGrp;
        event EventHandler RestoreGrp;
        event EventHandler CurrentGrpChanged;
        event EventHandler ShowHideDeletedGrp;
    }
}
