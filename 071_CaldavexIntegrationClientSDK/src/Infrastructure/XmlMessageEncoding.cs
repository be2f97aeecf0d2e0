/*
 * Supplies the one UTF-8 encoding used to turn message text into bytes and back. Serialization and
 * signing share it, so both work on the same byte form of a message.
 */
using System.Text;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public static class XmlMessageEncoding
    {
        private static readonly Encoding Encoding = new UTF8Encoding(false); // UTF-8 без BOM

        public static Encoding Current => Encoding;

        public static byte[] GetBytes(string xmlMessage) => Current.GetBytes(xmlMessage);
        public static string GetString(byte[] xmlMessageBytes) => Current.GetString(xmlMessageBytes);
    }
}
