/*
 * Serializes the inherited DirectDiscountRequest content under a CalculateRequest root element.
 */
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot("CalculateRequest")]
    public class CalculateRequest30 : DirectDiscountRequest
    {
    }
}
