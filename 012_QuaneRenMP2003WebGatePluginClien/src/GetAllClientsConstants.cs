/*
 * Holds only the GetAllClients module name; no parameter names are defined.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    public static class GetAllClientsConstants
    {
        public static string ModuleName = "GetAllClients";
    }
}
