using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    ///<summary>
    /// This class defines a request to the host indicating to cancel the transanction entirely.
    ///</summary>
    [XmlRoot("HostCancelShoppingTripRequest", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostCancelShoppingTripRequest : HostStartShoppingTripRequest
    {

    }
}
