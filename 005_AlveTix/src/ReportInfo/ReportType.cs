/*
 * Keys for report numbers, with explicit values grouped as 1–3 and 201–204.
 */
namespace AlveTix.ReportInfo
{
    public enum ReportType
    {
        GoodsReport = 1,
        CashierReport=2,
        SectionReport=3,
        OrderCount = 201, 
        OrderSum = 202,
        OrderCorrectionCount = 203, 
        OrderCorrectionSum = 204,
    }
}
