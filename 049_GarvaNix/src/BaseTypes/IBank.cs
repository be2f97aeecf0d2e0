/*
 * Contract for a bank connection. Money operations take an amount and a currency code and return a
 * TransactionResult, as do shift closing, reports and balance queries.
 */
namespace GarvaNix.BaseTypes
{
    public interface IBank
    {
        TransactionResult Payment(decimal summ, string currency);

        TransactionResult PaymentCancel(decimal summ, string acode, string currency);

        TransactionResult Return(decimal summ, string currency);
        TransactionResult RollbackTransaction(TransactionResult transactionResult);

        TransactionResult SessionClose();

        TransactionResult Report(ReportType reportType);

        bool TestConnection();

        TransactionResult GetSummAcount(string currency);
    }
}
