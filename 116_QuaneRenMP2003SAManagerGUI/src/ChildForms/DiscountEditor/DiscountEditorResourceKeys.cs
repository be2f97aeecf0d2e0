namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// Ключи строк UIResurces редактора скидок (сообщения презентера и панелей условий).
    /// </summary>
    public static class MessageCode
    {
        public const string LoadData = UIResIds.Query_LoadData;
        public const string InvalidCondition = "DiscountEditor_InvalidCondition";
    }

    public partial class UIResourceManager
    {
        /// <summary>
        /// Ключи строк UIResurces, которые панели условий скидки ищут по имени.
        /// </summary>
        public static class StringTags
        {
            public const string ReportArtSetCouponExpectedErr = "ReportArtSetCouponExpectedErr";
        }
    }
}
