/*
 * Holds only the GetCards module name; no parameter names are defined.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    public static class GetCardsConstants
    {
        public static string ModuleName = "GetCards";
    }
}
