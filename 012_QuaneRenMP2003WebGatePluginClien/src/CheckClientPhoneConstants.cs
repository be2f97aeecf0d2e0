/*
 * Names the CheckClientPhone module, its "Phone" parameter and the ClientExists result code.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants
{
    public static class CheckClientPhoneConstants
    {
        public static string ModuleName = "CheckClientPhone";
        public static string Phone = "Phone";

        public static int ClientExists = 1;
    }
}
