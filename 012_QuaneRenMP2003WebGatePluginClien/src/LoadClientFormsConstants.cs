namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    /// <summary>
    /// Константы для метода LoadClientForms.
    /// </summary>
    public static class LoadClientFormsConstants
    {
        #region Public fields

        /// <summary>
        /// Имя метода из плагина.
        /// </summary>
        public static readonly string ModuleName = "LoadClientForms";

        /// <summary>
        /// Имя параметра с идентификатором зоны.
        /// </summary>
        public static readonly string SAreaId = "SAreaId";

        #endregion
    }
}
