namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    public static class LogOutConstants
    {
        #region Properties

        /// <summary>
        /// Имя метода из плагина.
        /// </summary>
        public static readonly string ModuleName = "LogOut";

        #endregion
    }
}
