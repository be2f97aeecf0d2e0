/*
 * Horizontal alignment choices for a text line in a printed report.
 */
namespace AlnoTec.BaseTypes
{
    public enum ReportPrintTextAlign
    {
        Left,
        Center,
        Right
    }
}
