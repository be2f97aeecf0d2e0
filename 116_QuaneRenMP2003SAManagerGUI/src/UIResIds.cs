namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// Ключи строк UIResurces для окон с презентерами (запросы к базе, рассылка).
    /// </summary>
    public static class UIResIds
    {
        public const string Query_LoadData = "Query_LoadData";
        public const string Query_ClientChange = "Query_ClientChange";
        public const string Query_SendEMail = "Query_SendEMail";

        // Бонусные акции (BonusOfferPresenter).
        public const string BonusOfferAddNewParameters = "BonusOfferAddNewParameters";
        public const string BonusOfferModifyParameters = "BonusOfferModifyParameters";
        public const string BonusOfferRestore = "BonusOfferRestore";
        public const string Operation_NewBonusOffer = "Operation_NewBonusOffer";
        public const string Operation_ModifyBonusOffer = "Operation_ModifyBonusOffer";
        public const string Operation_DeleteBonusOffer = "Operation_DeleteBonusOffer";
        public const string Operation_RestoreBonusOffer = "Operation_RestoreBonusOffer";
    }

    /// <summary>
    /// Ключи строк UIResurces окна изменения фирмы.
    /// </summary>
    public static class UIResourceKeys
    {
        public const string AddingNewFirmFormText = "AddingNewFirmFormText";
        public const string ModifyingFirmFormText = "ModifyingFirmFormText";
        public const string ErrorAboutEmptyFirmNameFirmFormText = "ErrorAboutEmptyFirmNameFirmFormText";
        public const string ErrorAboutEmptyCurrencyFirmFormText = "ErrorAboutEmptyCurrencyFirmFormText";
        public const string ErrorAboutEmptyLoyaltyClubFirmFormText = "ErrorAboutEmptyLoyaltyClubFirmFormText";
        public const string ErrorAboutUseDeletedFirmFormText = "ErrorAboutUseDeletedFirmFormText";
        public const string ErrorAboutDubFirmFormText = "ErrorAboutDubFirmFormText";
        public const string ErrorAboutUseUnDeletedFirmFormText = "ErrorAboutUseUnDeletedFirmFormText";
        public const string ErrorAboutUseDubFirmFormText = "ErrorAboutUseDubFirmFormText";
    }
}
