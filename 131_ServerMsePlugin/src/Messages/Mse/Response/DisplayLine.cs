using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// One line of an item's display text. Value-type members are always serialized, so an unset
    /// Quantity or amount goes out as 0 rather than being left out.
    /// </summary>
    public class DisplayLine
    {
        /// <summary>
        /// The type of line to be displayed.
        /// </summary>
        [XmlAttribute("LineType")]
        public LineType LineType { get; set; }

        /// <summary>
        /// An integer defining the line number to show the information on.
        /// </summary>
        [XmlElement("LineNumber")]
        public int LineNumber { get; set; }

        /// <summary>
        /// Geometry of the text display line
        /// </summary>
        [XmlElement("AlignmentType")]
        public AlignmentType AlignmentType { get; set; }

        /// <summary>
        /// Text to be displayed. The display may wrap it if necessary.
        /// </summary>
        [XmlElement("Description")]
        public string Description { get; set; }

        /// <summary>
        /// An integer defining the ordinal number of the item among the purchases
        /// </summary>
        [XmlElement("Count")]
        public int Count { get; set; }

        /// <summary>
        /// Quantity of the item.
        /// </summary>
        [XmlElement("Quantity")]
        public decimal Quantity { get; set; }

        /// <summary>
        /// The amount that should be displayed in the amount field of the item line.
        /// </summary>
        [XmlElement("DisplayAmount")]
        public decimal DisplayAmount { get; set; }

        /// <summary>
        /// The amount that should be displayed in the discount field of the item line.
        /// </summary>
        [XmlElement("DisplayDiscount")]
        public decimal DisplayDiscount { get; set; }
    }
}
