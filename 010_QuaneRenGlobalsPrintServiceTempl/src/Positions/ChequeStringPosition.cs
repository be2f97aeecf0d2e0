using System;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Positions {
    [Serializable]
    public class ChequeStringPosition : ChequeBaseStringPosition {
        /// <summary>
        /// Text is assigned after the base constructor has left the length unset, so PositionLength
        /// must be given before printing.
        /// </summary>
        public ChequeStringPosition(string positionText) {
            Text = positionText;
        }
    }
}
