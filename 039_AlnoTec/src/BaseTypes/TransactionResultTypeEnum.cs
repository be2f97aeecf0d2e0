/*
 * Two-state outcome of an IBank call; errors carry their details in Error.
 */
namespace AlnoTec.BaseTypes
{
    public enum TransactionResultTypeEnum
    {
        Success,
        Error
    }
}
