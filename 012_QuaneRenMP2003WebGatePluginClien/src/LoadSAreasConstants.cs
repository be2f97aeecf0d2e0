namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    public static class LoadSAreasConstants
    {
        #region Properties

        /// <summary>
        /// Имя метода из плагина.
        /// </summary>
        public static readonly string ModuleName = "LoadSAreas";

        #endregion
    }
}
