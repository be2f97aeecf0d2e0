using System;

using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    // Запросы панелей условий к форме скидки (и формы к презентеру): что нужно, в аргументах;
    // ответ обработчик кладёт в те же аргументы.

    /// <summary>Нужны товары по кодам.</summary>
    public class NeedArticleInfoEventArgs : EventArgs
    {
        public NeedArticleInfoEventArgs(int[] artCodes)
        {
            ArtCodes = artCodes;
        }

        public int[] ArtCodes { get; private set; }
        public ArticleInformation[] ArtInfo { get; set; }
    }

    /// <summary>Нужны группы товаров по ключам.</summary>
    public class NeedArticleGroupInfoEventArgs : EventArgs
    {
        public NeedArticleGroupInfoEventArgs(int[] artGroupCodes)
        {
            ArtGroupCodes = artGroupCodes;
        }

        public int[] ArtGroupCodes { get; private set; }
        public ArticleGroupInformation[] ArtGroupInfo { get; set; }
    }

    /// <summary>Нужны группы клиентов по ключам.</summary>
    public class NeedClientGroupInfoEventArgs : EventArgs
    {
        public NeedClientGroupInfoEventArgs(int[] clntGroupsId)
        {
            ClntGroupsId = clntGroupsId;
        }

        public int[] ClntGroupsId { get; private set; }
        public ClientGroupInformation[] ClntGroupInfo { get; set; }
    }

    /// <summary>Нужны скидки клиента (DISC) по ключам.</summary>
    public class NeedDiscountClientInfoEventArgs : EventArgs
    {
        public NeedDiscountClientInfoEventArgs(int[] discountsId)
        {
            DiscountsId = discountsId;
        }

        public int[] DiscountsId { get; private set; }
        public DiscViewInfo[] DiscsInfo { get; set; }
    }

    /// <summary>Нужны скидки товара (DISCOFFER) по ключам.</summary>
    public class NeedDiscountArtInfoEventArgs : EventArgs
    {
        public NeedDiscountArtInfoEventArgs(int[] discountsId)
        {
            DiscountsId = discountsId;
        }

        public int[] DiscountsId { get; private set; }
        public DiscViewInfo[] DiscOffersInfo { get; set; }
    }

    /// <summary>Нужен список точек продаж.</summary>
    public class NeedSareaInfoListEventArgs : EventArgs
    {
        public SareaInformation[] SariaList { get; set; }
    }

    /// <summary>Нужен список уровней цен.</summary>
    public class NeedPriceLevelInfoListEventArgs : EventArgs
    {
        public PriceLevel[] PriceLevelList { get; set; }
    }

    /// <summary>Выбрать товары для условия; null — выбор отменён.</summary>
    public class NeedAddArticleEventArgs : EventArgs
    {
        public ArticleInformation[] ArtInfo { get; set; }
    }

    /// <summary>Выбрать группы товаров для условия; null — выбор отменён.</summary>
    public class NeedAddArticleGroupEventArgs : EventArgs
    {
        public ArticleGroupInformation[] ArtGroupInfo { get; set; }
    }

    /// <summary>Выбрать группы клиентов для условия; null — выбор отменён.</summary>
    public class NeedAddClientGroupEventArgs : EventArgs
    {
        public ClientGroupInformation[] ClntGroupInfo { get; set; }
    }

    /// <summary>Выбрать скидки клиента для условия; null — выбор отменён.</summary>
    public class NeedAddDiscountClientEventArgs : EventArgs
    {
        public DiscViewInfo[] DiscountClientInfo { get; set; }
    }

    /// <summary>Выбрать скидки товара для условия; null — выбор отменён.</summary>
    public class NeedAddDiscountArtEventArgs : EventArgs
    {
        public DiscViewInfo[] DiscountArtInfo { get; set; }
    }

    /// <summary>Выбрать значения расширенного свойства лояльности; null — выбор отменён.</summary>
    public class NeedAddLoyExtValueEventArgs : EventArgs
    {
        public string LoyExtValues { get; set; }
    }

    /// <summary>Ввести значения онлайн-купонов; null — ввод отменён.</summary>
    public class NeedAddOnlineCuponValueEventArgs : EventArgs
    {
        public string OnlineCuponValues { get; set; }
    }
}
