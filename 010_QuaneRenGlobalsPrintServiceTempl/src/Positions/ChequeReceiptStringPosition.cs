/*
 * Free-text receipt row: the text goes into Text, all five column strings are empty, and the row
 * is marked with SimpleReceiptPosition. Any rendering difference comes from the base, which reads
 * that flag.
 */
using System;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Positions {
    [Serializable]
    public sealed class ChequeReceiptStringPosition : ChequeBaseReceiptPosition {
        public ChequeReceiptStringPosition(string positionText) {
            Text = positionText;
            SimpleReceiptPosition = true;
        }

        protected override string NameString {
            get {
                return string.Empty;
            }
        }

        protected override string PriceName {
            get {
                return string.Empty;
            }
        }

        protected override string QuantityName {
            get {
                return string.Empty;
            }
        }

        protected override string WorthName {
            get {
                return string.Empty;
            }
        }

        protected override string DiscountName {
            get {
                return string.Empty;
            }
        }
    }
}
