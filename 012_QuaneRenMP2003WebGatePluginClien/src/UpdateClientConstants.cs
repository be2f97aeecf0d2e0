namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    public static class UpdateClientConstants
    {
        /// <summary>
        /// Unlike CreateClientWithCard, which uses "Name", the name parameter of this operation is
        /// "ClientName".
        /// </summary>
        public static string ModuleName = "UpdateClient";

        /// <summary>
        /// Параметр с именем "ClientName".
        /// </summary>
        public static string ClientName = "ClientName";

        /// <summary>
        /// Параметр с именем "BlockingFlag".
        /// </summary>
        public static string BlockingFlag = "BlockingFlag";

        /// <summary>
        /// Параметр с именем "SAreaId".
        /// </summary>
        public static string SAreaId = "SAreaId";

        /// <summary>
        /// Параметр с именем "EMail".
        /// </summary>
        public static string EMail = "EMail";

        /// <summary>
        /// Параметр с именем "Phone".
        /// </summary>
        public static string Phone = "Phone";

        /// <summary>
        /// Параметр с именем "Birthday".
        /// </summary>
        public static string Birthday = "Birthday";

        /// <summary>
        /// Параметр с именем "GroupId".
        /// </summary>
        public static string GroupId = "GroupId";
    }
}
