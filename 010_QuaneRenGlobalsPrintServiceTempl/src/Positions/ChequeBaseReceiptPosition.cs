/*
 * Lays out one receipt row as the article name followed by right-aligned columns, fitted to a line
 * width that comes from PositionLength and the font's width ratio. Subclasses supply the captions,
 * and the internal width and flag properties must be set before GetDataForPrint runs. When the row
 * does not fit, the name is shortened first and then the column block is cut. A simple position
 * skips all of this and uses the base class output.
 */
using System;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Positions {
    /// <summary>
    /// A receipt row in columns: name, quantity, price, item discount, worth. The body sets the
    /// column widths and which columns are printed.
    /// </summary>
    [Serializable]
    public abstract class ChequeBaseReceiptPosition : ChequeBaseStringPosition {
        public ChequeBaseReceiptPosition()
            : this("") {
        }

        public ChequeBaseReceiptPosition(string groupName)
            : base(groupName) {
        }

        protected abstract string NameString { get; }

        protected abstract string PriceName { get; }

        protected abstract string QuantityName { get; }

        protected abstract string WorthName { get; }

        protected abstract string DiscountName { get; }

        /// <summary>
        /// The widths are in characters, and each printed column takes exactly its width.
        /// </summary>
        private int quantityLength;
        private int priceLength;
        private int worthLength;
        private int discountItemLength;
        private bool printPrice;
        private bool printWorth;
        private bool printDiscountItem;
        private bool printArtNameNewLine;
        private bool simpleReceiptPosition;

        internal int QuantityLength {
            get {
                return quantityLength;
            }
            set {
                quantityLength = value;
            }
        }

        internal int PriceLength {
            get {
                return priceLength;
            }
            set {
                priceLength = value;
            }
        }

        internal virtual int WorthLength {
            get {
                return worthLength;
            }
            set {
                worthLength = value;
            }
        }

        internal int DiscountItemLength {
            get {
                return discountItemLength;
            }
            set {
                discountItemLength = value;
            }
        }

        internal bool PrintPrice {
            get {
                return printPrice;
            }
            set {
                printPrice = value;
            }
        }

        internal bool PrintWorth {
            get {
                return printWorth;
            }
            set {
                printWorth = value;
            }
        }

        internal bool PrintDiscountItem {
            get {
                return printDiscountItem;
            }
            set {
                printDiscountItem = value;
            }
        }

        /// <summary>
        /// The name is printed on a row of its own, so this row holds the columns only.
        /// </summary>
        internal bool PrintArtNameNewLine {
            get {
                return printArtNameNewLine;
            }
            set {
                printArtNameNewLine = value;
            }
        }

        /// <summary>
        /// The row is its Text, not columns.
        /// </summary>
        internal bool SimpleReceiptPosition {
            get {
                return simpleReceiptPosition;
            }
            set {
                simpleReceiptPosition = value;
            }
        }

        /// <summary>
        /// Right-aligns a value by padding it on the left, or keeps only its left part when it is
        /// too long. For example "12.5" at width 6 gives "  12.5", and "123456789" gives "123456".
        /// The length must not be negative, or Substring throws.
        /// </summary>
        private static string Column(string value, int length) {
            if(value.Length > length)
                return value.Substring(0, length);
            return new string(' ', length - value.Length) + value;
        }

        internal override object GetDataForPrint(FontRatio fontRatio) {
            if(SimpleReceiptPosition)
                return base.GetDataForPrint(fontRatio);

            FontRatioSize ratio = TemplateHelper.GetFontRatio(FontSizeType, fontRatio);
            // The line length in characters is rounded down, for example PositionLength 40 with
            // RatioW 2.0 gives 20.
            int lineLength = (int) Math.Floor(PositionLength / ratio.RatioW);
            // The quantity column is always printed. The others follow in a fixed order: price,
            // discount, worth.
            string columns = Column(QuantityName, QuantityLength);
            if(PrintPrice)
                columns += Column(PriceName, PriceLength);
            if(PrintDiscountItem)
                columns += Column(DiscountName, DiscountItemLength);
            if(PrintWorth)
                columns += Column(WorthName, WorthLength);
            // When the name goes on a row of its own, the columns are simply right-aligned across
            // this row.
            string name = PrintArtNameNewLine ? string.Empty : NameString;
            // The gap between the name and the columns. For example lineLength 32, Indent 0, 20
            // column characters and an 8-character name give a gap of 4.
            int space = lineLength - Indent - columns.Length - name.Length;
            if(space < 0) {
                // The name gives way first, then the columns are cut on the right.
                int cut = Math.Min(name.Length, -space);
                name = name.Substring(0, name.Length - cut);
                space += cut;
                if(space < 0)
                    columns = columns.Substring(0, Math.Max(0, columns.Length + space));
                space = 0;
            }
            Text = name + new string(' ', space) + columns;
            // IndentString receives the full line length. Indent characters were already reserved
            // when the gap was computed.
            if(Indent > 0)
                return IndentString(Text, lineLength);
            return Text;
        }
    }
}
