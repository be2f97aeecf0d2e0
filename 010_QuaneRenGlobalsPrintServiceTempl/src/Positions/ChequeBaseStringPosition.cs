/*
 * Text position that prints its text cut to a fixed length, optionally shifted right by leading
 * spaces. PositionLength and Indent check each other on every change, and GetDataForPrint applies
 * the cut first, then the indent, cutting again to the length.
 */
using System;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Positions {
    [Serializable]
    public abstract class ChequeBaseStringPosition : ChequeBasePosition {
        public ChequeBaseStringPosition()
            : this("") {
        }

        public ChequeBaseStringPosition(string groupName)
            : base(groupName) {
            // Starts at the -1 marker: the length counts as unset and the PositionLength getter
            // throws until a value is assigned.
            positionLength = defaultLength;
        }

        private void CheckProperties(int ind, int length) {
            // No check is made while the length is unset or the indent is zero; otherwise an
            // indent past the length throws, e.g. length 10 with indent 12.
            if(length == defaultLength || ind == 0) return;
            if(ind > length)
                throw new ChequeTemplateException(CultureStrings.IndentMoreThanLength);
        }

        protected string IndentString(string str, int maxLength) {
            // Prefixes indent spaces and cuts back to maxLength, so the text's tail is lost:
            // "Coffee lat" with indent 2 and maxLength 10 becomes "  Coffee l".
            string temp = new string(' ', indent) + str;
            if(temp.Length > maxLength)
                return temp.Substring(0, maxLength);
            else
                return temp;
        }

        private const int defaultLength = -1;
        private int positionLength;

        private int indent = 0;

        protected virtual string Text {
            get {
                return text;
            }
            set {
                if(value == text) return;
                text = value;
            }
        }
        private string text;

        internal int PositionLength {
            get {
                if(positionLength == defaultLength)
                    throw new ChequeTemplateException(CultureStrings.LengthNotSet);
                return positionLength;
            }
            set {
                // The check on non-positive values runs before the equality test, so assigning -1
                // never puts the length back into the unset state.
                if(value <= 0)
                    throw new ArgumentOutOfRangeException("value");
                if(value == positionLength) return;
                CheckProperties(indent, value);
                positionLength = value;
            }
        }

        internal int Indent {
            get {
                return indent;
            }
            set {
                if(value < 0)
                    throw new ArgumentOutOfRangeException("value");
                if(value == indent) return;
                CheckProperties(value, positionLength);
                indent = value;
            }
        }

        internal override PageItemType ItemType {
            get {
                return PageItemType.Text;
            }
        }

        internal override object GetDataForPrint(FontRatio fontRatio) {
            string resultStr;
            // Text must be set to a non-null string first. For example, "Coffee latte" with length
            // 10 prints as "Coffee lat".
            if(text.Length > PositionLength)
                resultStr = text.Substring(0, PositionLength);
            else resultStr = text;
            if(Indent > 0)
                resultStr = IndentString(resultStr, PositionLength);
            return resultStr;
        }
    }

}
