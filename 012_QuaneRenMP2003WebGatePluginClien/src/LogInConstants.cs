/*
 * Names the LogIn module, its card code and PIN parameters, and the LoginFailedCode result code.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    public static class LogInConstants
    {
        public static string ModuleName = "LogIn";
        public static string CardCodeParameterName = "CardCode";
        public static string CardPinParameterName = "CardPin";

        public static int LoginFailedCode = 13;
    }
}
