/*
 * Adds serialization of the inherited Pays list to DiscountRequest.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Request;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable]
    [XmlRoot(nameof(DiscountRequest))]
    public class DiscountRequest22 : DiscountRequest
    {
        /// <summary>
        /// Written as a Pays element wrapping one Pay element per item. The getter and setter share
        /// the same list as Pays.
        /// </summary>
        [XmlArray("Pays")]
        [XmlArrayItem("Pay")]
        public List<RequestPay22> PaysSerialized
        {
            get { return Pays; }
            set
            {
                Pays = value;
            }
        }
    }
}
