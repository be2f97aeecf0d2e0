using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// This class defines a request to the host indicating a end of the session.
    /// </summary>
    [XmlRoot("HostEndShoppingTripRequest", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostEndShoppingTripRequest : HostStartShoppingTripRequest
    {
        
    }
}
