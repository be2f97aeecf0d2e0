namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    public class CreateCardConstants
    {
        #region Properties

        /// <summary>
        /// This is the operation name under which the card creation call is dispatched.
        /// </summary>
        public static string ModuleName = "CreateCard";

        /// <summary>
        /// Параметр с именем "CardCode".
        /// </summary>
        public static readonly string CardCodeParameterName = "CardCode";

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
        public static readonly string SAreaIdParameterName = "SAreaId";

        /// <summary>
        /// Параметр с именем "Password".
        /// </summary>
        public static readonly string PasswordParameterName = "Password";

        #endregion
    }
}
