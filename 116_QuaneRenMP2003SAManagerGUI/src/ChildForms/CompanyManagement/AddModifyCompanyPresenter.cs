/*
 * Loads the price level list for the company dialog when the presenter starts. OnStart passes
 * LoadData, with a progress title from UIResourceManager, to PerformDbOperationAnisochronously.
 * LoadData then asks PriceLevelGate for the levels of SareaId and hands them to the view.
 */
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CompanyManagement
{
    public sealed class AddModifyCompanyPresenter : BasePresenter<IAddModifyCompanyView>
    {
        private readonly PriceLevelGate priceLevelGate;

        public AddModifyCompanyPresenter(IAddModifyCompanyView view) : base(view)
        {
            priceLevelGate = new PriceLevelGate();
        }

        protected override void OnStart()
        {
            string processBarTitleText = UIResourceManager.GetString(6902);
            PerformDbOperationAnisochronously(LoadData, processBarTitleText);
        }

        private void LoadData()
        {
            View.PriceLevelList = priceLevelGate.GetPriceLevelList(SareaId);
        }
    }
}
