using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.WarehouseManagement
{
    public interface IWarehouseView : IShowTemplateView, IBaseView
    {
        bool ShowAddModifyWarehouseParametersForm(Warehouse warehouse, string captionText);
        List<Warehouse> WarehouseObjects { set; }
        Warehouse ChosenItem { get; }
    }
}
