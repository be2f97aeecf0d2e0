namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    /// <summary>
    /// Константы для метода LoadClientFormItems.
    /// </summary>
    public static class LoadClientFormItemsConstants
    {
        #region Properties

        /// <summary>
        /// Имя метода из плагина.
        /// </summary>
        public static readonly string ModuleName = "LoadClientFormItems";

        /// <summary>
        /// Параметр с именем "ClientFormId".
        /// </summary>
        public static readonly string ClientFormIdParameterName = "ClientFormId";

        #endregion
    }
}
