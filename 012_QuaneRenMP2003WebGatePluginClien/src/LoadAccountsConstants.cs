namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    /// <summary>
    /// Константы для метода LoadAccounts.
    /// </summary>
    public static class LoadAccountsConstants
    {
        #region Properties

        /// <summary>
        /// Имя метода из плагина.
        /// </summary>
        public static readonly string ModuleName = "LoadAccounts";

        #endregion
    }
}
