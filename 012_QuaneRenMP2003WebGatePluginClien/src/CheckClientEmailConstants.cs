/*
 * Names the CheckClientEmail module, its "EMail" parameter (capital M) and the ClientExists result
 * code.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    public static class CheckClientEmailConstants
    {
        public static string ModuleName = "CheckClientEmail";
        public static string Email = "EMail";

        public static int ClientExists = 1;
    }
}
