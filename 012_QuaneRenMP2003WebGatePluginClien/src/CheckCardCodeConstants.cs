/*
 * Names the CheckCardCode module, its "CardCode" parameter and the CardExists result code.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    public static class CheckCardCodeConstants
    {
        public static string ModuleName = "CheckCardCode";
        public static string CardCode = "CardCode";

        public static int CardExists = 1;
    }
}
