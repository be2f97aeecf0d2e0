/*
 * Groups a client ID, a station ID and a context ID into one small value type with three public
 * fields.
 */
namespace QuaneRen.MP2003.MobileDataServer.ProxyManager {
    using MobileDataServer;
    using MobileDataServer.Devices.IO.Device;
    using MobileDataServer.Proxy;

    internal struct SessionKey {
        public string clientID;
        public string stationID;
        public int contextID;
    }
}
