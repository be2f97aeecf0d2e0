/*
 * Root of the XML message hierarchy; every message carries its protocol version as a Version
 * element, set by derived constructors.
 */
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public abstract class XmlProtocolMessage
    {
        #region Constructor

        protected XmlProtocolMessage(string version)
        {
            Version = version;
        }

        #endregion

        /// <summary>
        /// Версия протокола
        /// </summary>
        [XmlElement]
        public string Version { get; set; }
    }
}
