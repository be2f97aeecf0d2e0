namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    /// <summary>
    /// Общие константы, использующиеся в плагине для клиентских форм.
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>
        /// GUID плагина для клиентских форм.
        /// </summary>
        public static readonly string PluginGuid = "548D5D61-0055-4a85-9784-6B2E4544104E";

        /// <summary>
        /// Наименование Cookie, в которой содержится GUID сеанса.
        /// </summary>
        public static readonly string GuidCookieName = "UserFormsSessionGuid";
        
        /// <summary>
        /// Результат успешного выполнения. Значение равно 0.
        /// </summary>
        public static readonly int SuccessCode = 0;
        
        /// <summary>
        /// Код, обозначающий необходимость авторизации.
        /// </summary>
        public static readonly int AuthenticationIsNeeded = 7;
    }
}
