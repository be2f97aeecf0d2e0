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
