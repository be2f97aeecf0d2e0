/*
 * Selects the session report IBank.SessionReport produces: short, full or operation register.
 */
namespace AlnoTec.BaseTypes
{
    public enum SessionReportTypeEnum
    {
        ShortReport, FullReport, OperationRegister
    }
}
