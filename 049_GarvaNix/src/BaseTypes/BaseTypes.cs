/*
 * Enumerations for report kinds and bank operation types used across the bank layer.
 */
namespace GarvaNix.BaseTypes 
{
    public enum DetailReportType
    {
        ChequeTotals = 0,
        ChequeFull=1
    }

    public enum BankOperationTypeEnum
    {
        Sale = 0,
        Reversal = 1,
        Return = 2
    }

    internal enum OperationType
    {
        /// <summary>
        /// Sale, Reversal and Return share the numbers 0 to 2 with BankOperationTypeEnum.
        /// </summary>
        Sale = 0,
        Reversal = 1,
        Return = 2,
        Balance = 3,
        CloseDay = 4,
        DayReport = 5,
        TestBank = 6,
        ReverseLast = 7
    }

    public enum ReportType
    {
        ShortReport,
        FullReport,
        OperationRegister
    }
}
