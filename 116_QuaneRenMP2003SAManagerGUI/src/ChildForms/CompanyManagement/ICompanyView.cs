/*
 * Contract for a screen showing companies and company groups. Both lists are write-only, and the
 * chosen company and group are read back. Two methods open add-or-modify dialogs with a caption
 * and return a bool.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CompanyManagement
{
    public interface ICompanyView : IShowGrpTemplateView, IBaseView
    {
        List<CompanyGrp> CompanyGrpObjects { set; }
        List<Company> CompanyObjects { set; }
        Company ChosenCompany { get; }
        CompanyGrp ChosenCompanyGrp { get; }
        bool ShowAddModifyCompanyParametersForm(Company company, int? sareaId, string captionText);
        bool ShowAddModifyCompanyGrpParametersForm(CompanyGrp companyGrp, string captionText);
    }
}
