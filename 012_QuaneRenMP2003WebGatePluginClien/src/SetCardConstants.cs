namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    /// <summary>
    /// These parameters mirror CreateCardConstants, except that the card is identified by CardId
    /// rather than CardCode.
    /// </summary>
    public static class SetCardConstants
    {
        #region Properties
        /// <summary>
        /// Имя метода из плагина.
        /// </summary>
        public static readonly string ModuleName = "SetCard";

        /// <summary>
        /// Параметр с именем "CardId".
        /// </summary>
        public static readonly string CardIdParameterName = "CardId";

        /// <summary>
        /// Параметр с именем "CardName".
        /// </summary>
        public static readonly string CardNameParameterName = "CardName";

        /// <summary>
        /// Параметр с именем "IsPayment".
        /// </summary>
        public static readonly string IsPaymentParameterName = "IsPayment";

        /// <summary>
        /// Параметр с именем "IsLocked".
        /// </summary>
        public static readonly string IsLockedParameterName = "IsLocked";

        

        /// <summary>
        /// Параметр с именем "SAreaId".
        /// </summary>
        public static readonly string SAreaId = "SAreaId";

        /// <summary>
        /// Параметр с именем "Password".
        /// </summary>
        public static readonly string PasswordParameterName = "Password";

        #endregion
    }
}
