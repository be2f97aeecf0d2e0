/*
 * Marks a report entry, telling its kind through PrintType.
 */
namespace AlnoTec.BaseTypes
{
    public interface IPrintReport
    {
        ReportPrintType PrintType { get; } 
    }
}
