/*
 * Carries the connection parameters for the remote service used in Mobile Proxy mode;
 * OperServerProxy finds an instance in the shared operation settings under the full SettingsProxy
 * type name and passes SrvParams to DeviceClientFactory.Instance when it opens its connection.
 */
using System.Net.Sockets;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket;
using static QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice.SocketClient;

namespace QuaneRen.MP2003.MobileDataServer.ProxyDomains.ProxyDomain
{
    /// <summary>
    /// Contains parameters of remote service runned in Mobile Proxy Mode
    /// </summary>
    public class SettingsProxy
    {
        private Params srvParams;
                
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="srvParams">Parameters of the chained service</param>
        public SettingsProxy(Params srvParams)
        {
            this.srvParams = srvParams;            
        }

        /// <summary>
        /// Gets proxy service parameters
        /// </summary>
        public Params SrvParams
        {
            get { return srvParams; }
        }        
    }
}
