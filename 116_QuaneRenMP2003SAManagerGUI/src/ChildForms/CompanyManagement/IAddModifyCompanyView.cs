/*
 * Contract for a company dialog view whose only own member accepts price levels.
 */
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CompanyManagement
{
    public interface IAddModifyCompanyView : IBaseView
    {
        PriceLevel[] PriceLevelList { set; }
    }
}
