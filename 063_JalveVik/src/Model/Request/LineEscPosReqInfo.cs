/*
 * One line for GetLinesEscPos, which switches on LineType and reads only the fields that type
 * needs. Text lines use Text or Line1/Line2, centered text uses Symbol, barcodes use Barcode with
 * the QR or Code128 settings, and the remaining types use Image or raw EscPos bytes.
 */
using System.Drawing;
using JalveVik.Model.Enum;

namespace JalveVik.Model.Request
{
    /// <summary>
    /// Строка нефискального документа (ESC/POS)
    /// </summary>
    public class LineEscPosReqInfo
    {
        public LineEscPosReqInfo(LineEscPosType lineType)
        {
            LineType = lineType;
        }

        public LineEscPosType LineType { get; set; }
        /// <summary>
        /// Text containing the {bold} marker prints bold, with the marker removed, whatever IsBold
        /// says.
        /// </summary>
        public string Text { get; set; }
        // Левая и правая части строки
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public bool IsBold { get; set; }
        // Символ заполнения строки по центру
        public char Symbol { get; set; } = ' ';
        public string Barcode { get; set; }
        /// <summary>
        /// PrintingPosition is shared by QR and Code128 lines, and the builders reset the position
        /// to 0 after either barcode.
        /// </summary>
        public byte QrModule { get; set; } = 5;
        public byte PrintingPosition { get; set; } = 1;
        public byte Code128HorizontalSize { get; set; } = 2;
        public byte Code128Height { get; set; } = 50;
        public byte Code128PrintingCharPosition { get; set; } = 2;
        public Bitmap Image { get; set; }
        public byte[] EscPos { get; set; }
    }
}
