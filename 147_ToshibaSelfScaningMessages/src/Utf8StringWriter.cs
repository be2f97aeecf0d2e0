/*
 * StringWriter reports UTF-16 by default; reporting UTF-8 makes XmlSerializer write a utf-8 XML
 * declaration.
 */
namespace ToshibaSelfScaning.Messages
{
    using System.IO;
    using System.Text;

    public class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }
}
