/*
 * Kinds of report entry an IPrintReport can report; ReportPrintText uses Text.
 */
namespace AlnoTec.BaseTypes
{
    public enum ReportPrintType
    {
        Text,
        Quantity,
        Price,
        Integer

    }
}
