/*
 * Small checks on XmlNode text content that XmlParser runs before it reads element values.
 */
using System;
using System.Xml;

namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Parsing
{
    /// <summary>
    /// Отвечает за вспомогательную логику для XML.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Указывает содержит ли узел в себе другие узлы, кроме текстовых.
        /// </summary>
        public static bool HasNonTextSubNodes(XmlNode node)
        {
            if (!node.HasChildNodes)
                return false;

            // A single text child counts as plain text, so an Operator element with the text AND
            // gives false, while an element with any child element gives true.
            if (node.ChildNodes.Count == 1 && node.FirstChild.NodeType == XmlNodeType.Text)
                return false;

            return true;
        }

        public static bool CanGetTextValue(XmlNode node)
        {
            if (!node.HasChildNodes)
                return false;

            // Only the first child is tested, so a CDATA section or a child element in first place
            // makes the value unreadable.
            if (node.FirstChild.NodeType != XmlNodeType.Text)
                return false;

            return true;
        }

        /// <summary>
        /// Получает значение текстового элемента.
        /// </summary>
        public static string GetNodeValue(XmlNode node)
        {
            if(!XmlHelper.CanGetTextValue(node))
                throw new ArgumentException(CultureStrings.CanNotGetTextFromNode);

            return node.FirstChild.Value;
        }
    }
}
