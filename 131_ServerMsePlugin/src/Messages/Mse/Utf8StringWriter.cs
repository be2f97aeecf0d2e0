/*
 * A StringWriter whose Encoding reports UTF-8 instead of the base class's UTF-16, so writers that
 * read this property declare UTF-8.
 */
using System.Text;
using System.IO;

namespace ServerMsePlugin.Messages.Mse
{
    /// <summary>
    /// Работа с кодировкой UTF-8
    /// </summary>
    public class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding
        {
            get
            {
                return Encoding.UTF8;
            }
        }
    }
}
