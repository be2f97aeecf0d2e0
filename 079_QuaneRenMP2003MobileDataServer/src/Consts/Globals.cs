/*
 * Static strings naming the IP address, IP port and IrDA connection keys.
 */
namespace QuaneRen.MP2003.MobileDataServer.Consts {
	internal static class Globals {
		internal static string IPAddress = "IPAddress";
		internal static string IPPort = "IPPort";
		internal static string IrDAConnection = "IrDaConnection";
	}
}
