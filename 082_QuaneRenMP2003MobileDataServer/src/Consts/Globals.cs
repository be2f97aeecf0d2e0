/*
 * Holds connection parameter names and one fixed IrDA value. The fields are static rather than
 * const, so code can reassign them at run time.
 */
namespace QuaneRen.MP2003.MobileDataServer.Consts
{
    internal static class Globals
    {
        internal static class ConnectionParameters
        {
            internal static string IPAddress = "IPAddress";
            internal static string IPPort = "IPPort";
            internal static string IrDAConnection = "IrDaConnection";

            internal static string IrDAConnectionValue = "MDSIRSERVICE";
        }
    }
}
