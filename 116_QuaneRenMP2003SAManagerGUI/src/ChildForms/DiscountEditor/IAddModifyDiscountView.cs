using System;

using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    /// <summary>
    /// Окно редактирования скидки, как его видит <see cref="AddModifyDiscountPresenter"/>:
    /// запросы справочных данных (ответ кладётся в аргументы) и список уровней цен.
    /// </summary>
    public interface IAddModifyDiscountView : IBaseView
    {
        event EventHandler<NeedArticleInfoEventArgs> NeedArticleInfo;
        event EventHandler<NeedArticleGroupInfoEventArgs> NeedArticleGroupInfo;
        event EventHandler<NeedClientGroupInfoEventArgs> NeedClientGroupInfo;
        event EventHandler<NeedSareaInfoListEventArgs> NeedSareaInfoList;
        event EventHandler<NeedPriceLevelInfoListEventArgs> NeedPriceLevelList;
        event EventHandler<NeedDiscountArtInfoEventArgs> NeedDiscountArtInfo;
        event EventHandler<NeedDiscountClientInfoEventArgs> NeedDiscountClientInfo;

        PriceLevel[] PriceLevelList { set; }
    }
}
