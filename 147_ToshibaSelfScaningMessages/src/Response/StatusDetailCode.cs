/*
 * Detail results; zero is success, and the other values choose the user message.
 */
namespace ToshibaSelfScaning.Messages.Response
{
    public enum StatusDetailCode
    {
        Successfully = 0,

        TransactionNotFound = 1,

        TransactionNotCorrect = 2,

        TransactionEmpty = 3,

        AuditCurrently = 4,
    }
}
