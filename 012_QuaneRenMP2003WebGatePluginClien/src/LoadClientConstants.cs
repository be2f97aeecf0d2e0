namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    /// <summary>
    /// Константы для метода LoadClient.
    /// </summary>
    public static class LoadClientConstants
    {
        #region Public fields

        /// <summary>
        /// Имя метода из плагина.
        /// </summary>
        public static string ModuleName = "LoadClient";

        #endregion
    }
}
