/*
 * Adds an optional offline flag to the 2.2 discount request.
 */
using System;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable]
    [XmlRoot(nameof(DiscountRequest))]
    public class DiscountRequest30 : DiscountRequest22
    {
        [XmlIgnore]
        public bool? IsOffline { get; set; }

        [XmlAttribute]
        public string Offline
        {
            // Writes lowercase true or false; a null value omits the attribute.
            get { return IsOffline?.ToString().ToLower(); }
            set
            {
                if (value == null)
                {
                    IsOffline = null;
                    return;
                }
                // bool.Parse accepts true or false in any letter case; 1 or 0 throws
                // FormatException.
                IsOffline = bool.Parse(value);
            }
        }
    }
}
