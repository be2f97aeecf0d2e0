namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    public static class CreateClientWithCardConstants
    {
        /// <summary>
        /// This is the operation name. Result codes 9 and 10 below are specific to this operation.
        /// </summary>
        public static string ModuleName = "CreateClientWithCard";

        /// <summary>
        /// Параметр с именем "GroupId".
        /// </summary>
        public static string ClientGroup = "GroupId";

        /// <summary>
        /// Параметр с именем "Name".
        /// </summary>
        public static string ClientName = "Name";

        /// <summary>
        /// Параметр с именем "Birthday".
        /// </summary>
        public static string Birthday = "Birthday";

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
        /// Параметр с именем "Login".
        /// </summary>
        public static string Login = "Login";

        /// <summary>
        /// Параметр с именем "Password".
        /// </summary>
        public static string Password = "Password";

        /// <summary>
        /// Значение кода с описанием «Логин уже используется».
        /// </summary>
        public static int LoginInUseResultCode = 9;

        /// <summary>
        /// Значение кода с описанием «Группа не найдена».
        /// </summary>
        public static int GroupNotFound = 10;
    }
}
