/*
 * A report text entry whose text and alignment are fixed at construction, and whose PrintType is
 * always Text.
 */
namespace AlnoTec.BaseTypes
{
    public class ReportPrintText : IPrintReport
    {
        private readonly string _text;
        private readonly ReportPrintTextAlign _align;

        public string Text
        {
            get { return _text; }
        }

        public ReportPrintTextAlign Align
        {
            get { return _align; }
        }

        public ReportPrintText(string text, ReportPrintTextAlign align)
        {
            _text = text;
            _align = align;
        }

        /// <summary>
        /// Returns a constant, so every instance reports Text whatever its content.
        /// </summary>
        public ReportPrintType PrintType
        {
            get { return ReportPrintType.Text; }

        }
    }
}
