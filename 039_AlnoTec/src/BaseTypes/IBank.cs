/*
 * Defines a disposable bank terminal contract in which payment, cancel, return and withdrawal each
 * return a TransactionResult, while session close and session reports return a SessionResult.
 */
using System;

namespace AlnoTec.BaseTypes
{
    public interface IBank:IDisposable
    {
        TransactionResult Payment(int summ, string nationalCurrency);

        /// <summary>
        /// Unlike Payment and Return, cancelling also takes a check number.
        /// </summary>
        TransactionResult PaymentCancel(int summ,string checkNumber,
            string nationalCurrency);

        TransactionResult Return(int summ, string nationalCurrency);

        /// <summary>
        /// Выдача наличных по карте.
        /// </summary>
        TransactionResult ClientWithdraw(int summ, string nationalCurrency);

        SessionResult SessionClose();

        SessionResult SessionReport(SessionReportTypeEnum reportType);

        bool TestConnection();

        int EcrNumber { get; set; }

        void Increment();

    }
}
