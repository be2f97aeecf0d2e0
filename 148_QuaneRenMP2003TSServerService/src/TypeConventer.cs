/*
 * Maps a cash desk payment type to the bank terminal transaction type for a payment, a cancel or a
 * refund, with one method per operation. Each method supports the same three payment types: credit
 * card, cheque and stored value.
 */
using System;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.TSServer.Service
{
    internal static class TypeConventer
    {
        public static TransactionType ToPaymentTransactionType(CashDeskPaymentType paymentType)
        {
            // Example: Cheque gives PaymentCheque here, ChequeCancel from ToCancelTransactionType
            // and ChequeRefund from ToRefundTransactionType.
            switch (paymentType)
            {
                case CashDeskPaymentType.CreditCard:
                    return TransactionType.Payment;

                case CashDeskPaymentType.Cheque:
                    return TransactionType.PaymentCheque;

                case CashDeskPaymentType.StoredValue:
                    return TransactionType.SVPayment;

                // Any other payment type, including a value outside the enum, throws a TSException
                // whose message names the type, and the cancel and refund methods do the same.
                default:
                    throw new TSException(string.Format(CultureStrings.PaymentTransactionTypeNotSupported, paymentType.ToString()));
            }
        }


        public static TransactionType ToCancelTransactionType(CashDeskPaymentType paymentType)
        {
            switch (paymentType)
            {
                case CashDeskPaymentType.CreditCard:
                    return TransactionType.PaymentCancel;

                case CashDeskPaymentType.Cheque:
                    return TransactionType.ChequeCancel;

                case CashDeskPaymentType.StoredValue:
                    return TransactionType.SVCancel;

                default:
                    throw new TSException(String.Format(CultureStrings.CancelTransactionTypeNotSupported, paymentType.ToString()));
            }
        }


        public static TransactionType ToRefundTransactionType(CashDeskPaymentType paymentType)
        {
            switch (paymentType)
            {
                case CashDeskPaymentType.CreditCard:
                    return TransactionType.Refund;

                case CashDeskPaymentType.Cheque:
                    return TransactionType.ChequeRefund;

                case CashDeskPaymentType.StoredValue:
                    return TransactionType.SVRefund;

                default:
                    throw new TSException(String.Format(CultureStrings.RefundTransactionTypeNotSupported, paymentType.ToString()));
            }
        }
    }
}
