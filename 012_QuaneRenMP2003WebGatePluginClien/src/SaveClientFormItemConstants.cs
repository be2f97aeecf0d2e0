namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    /// <summary>
    /// Константы для метода SaveClientFormItem.
    /// </summary>
    public static class SaveClientFormItemConstants
    {
        #region Properties

        /// <summary>
        /// Имя метода из плагина.
        /// </summary>
        public static readonly string ModuleName = "SaveClientFormItem";

        /// <summary>
        /// Имя параметра с данными.
        /// </summary>
        public static readonly string ItemsParameterName = "Items";

        /// <summary>
        /// Имя параметра с идентификатором формы.
        /// </summary>
        public static readonly string ClientFormIDParameterName = "ClientFormID";

        /// <summary>
        /// Имя параметра с идентификатором зоны.
        /// </summary>
        public static readonly string SAreaId = "SAreaId";

        #endregion
    }
}
