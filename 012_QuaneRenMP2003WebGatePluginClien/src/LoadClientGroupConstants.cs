namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    /// <summary>
    /// Константы для метода LoadClientGroup.
    /// </summary>
    public static class LoadClientGroupConstants
    {
        #region Public fields

        /// <summary>
        /// Имя метода из плагина.
        /// </summary>
        public static string ModuleName = "LoadClientGroup";

        /// <summary>
        /// Имя параметра, содержащего GUID группы клиентов.
        /// </summary>
        public static string GroupIdParameterName = "GroupId";

        #endregion
    }
}
