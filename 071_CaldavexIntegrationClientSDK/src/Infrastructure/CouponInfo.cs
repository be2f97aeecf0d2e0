/*
 * Coupon entry serialized as an element that carries its number in a Number attribute; through the
 * interface the number can only be set.
 */
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Request;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public class CouponInfo : IRequestCoupon
    {
        [XmlAttribute]
        public string Number { get; set; }

        string IRequestCoupon.Number
        {
            set
            {
               this.Number = value;
            }
        }
    }
}
