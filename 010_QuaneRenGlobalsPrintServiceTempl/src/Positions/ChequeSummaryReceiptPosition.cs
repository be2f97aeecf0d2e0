/*
 * Summary row (discount, sum or total) of a receipt, which prints a localized caption on the left
 * and the amount right-aligned. GetPositionTypeName picks the caption in the constructor, and
 * GetDataForPrint fits both into the line width scaled by the font ratio.
 */
using QuaneRen.Globals.Units;
using System;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Positions {
    [Serializable]
    sealed class ChequeSummaryReceiptPosition : ChequeReceiptPosition {
        private ReceiptSummaryPositionType positionType;

        internal ChequeSummaryReceiptPosition(ReceiptSummaryPositionType positionType, Money price)
            : this(positionType, price, "") {
        }

        internal ChequeSummaryReceiptPosition(ReceiptSummaryPositionType positionType, Money price, string groupName)
            : base(GetPositionTypeName(positionType), new Quantity(), groupName) {
            ArticleSum = price;
            // At most 10 characters of the amount column are kept, including its leading space.
            WorthLength = 10;
            this.positionType = positionType;
        }

        private static string GetPositionTypeName(ReceiptSummaryPositionType type) {
            switch(type) {
                case ReceiptSummaryPositionType.Discount:
                    return CultureStrings.DiscountReceiptPosition;
                case ReceiptSummaryPositionType.Sum:
                    return CultureStrings.SumReceiptPosition;
                case ReceiptSummaryPositionType.Total:
                    return CultureStrings.TotalSumReceiptPosition;
                default:
                    // Any value other than the three summary kinds fails during construction.
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        internal ReceiptSummaryPositionType PositionType {
            get {
                return positionType;
            }
        }

        internal override object GetDataForPrint(FontRatio fontRatio) {
            FontRatioSize ratio = TemplateHelper.GetFontRatio(FontSizeType, fontRatio);
            string worth = WorthName;
            if(worth.Length > WorthLength)
                worth = worth.Substring(0, WorthLength);
            // Width in characters is PositionLength divided by the font width ratio and rounded
            // down. For example, 40 / 2 = 20; minus indent 0, a 7-character worth and a
            // 5-character name leaves 8 padding spaces.
            int space = (int) Math.Floor(PositionLength / ratio.RatioW) - Indent - worth.Length - NameString.Length;
            string name = NameString;
            // A negative space means the line is too narrow; the name is cut by the deficit, and
            // an exception is thrown if the name is shorter than the deficit.
            if(space < 0 && name.Length < Math.Abs(space))
                throw new TemplateException("invalid template width");
            if(space < 0) {
                name = name.Substring(0, name.Length - Math.Abs(space));
                space = 0;
            }
            // Text is overwritten on every call, so the stored text always matches the most recent
            // layout.
            Text = name + new string(' ', space) + worth;
            return Text;
        }

        internal override int WorthLength {
            get {
                return base.WorthLength;
            }
            set {
                base.WorthLength = value;
            }
        }
    }
}
