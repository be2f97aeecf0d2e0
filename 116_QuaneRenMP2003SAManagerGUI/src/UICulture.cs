namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// Ключи строк UIResurces, которые окна берут по имени.
    /// </summary>
    public static class UICulture
    {
        public const string MANAGERS_CL_NAME_COLUMNHEADERTEXT = "MANAGERS_CL_NAME_COLUMNHEADERTEXT";
        public const string MANAGERS_FORM_CLNT_TESTVALUE_ERROR_MSG = "MANAGERS_FORM_CLNT_TESTVALUE_ERROR_MSG";
    }
}
