/*
 * Internal list of terminal operation kinds, including sale, cancel, settlement and reports.
 */
namespace AlnoTec.Builders.Enums
{
    internal enum OperationsTypesEnum
    {
        AutoCancel,
        Sale,
        Cancel,
        Refund,
        Settlement,
        PinpadTest,
        ReadJournal,
        Report,
        CashWithdrawal
    }
}
