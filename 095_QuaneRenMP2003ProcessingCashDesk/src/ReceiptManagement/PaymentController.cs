using System;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.PaymentManagement
{
    /// <summary>
    /// Оплата картой в кассе процессинга. Своего банковского терминала касса не открывает (097
    /// BankTerminalManager): операцию проводит терминал бэк-офиса, а касса записывает её результат -
    /// кассир подтверждает, что операция на сумму проведена. Параметры операции (вид, сумма и её номер,
    /// по которому её потом отменяют или возвращают) остаются в PaymentInfo.PaymentParameters.
    /// </summary>
    public class PaymentController : CommonController
    {
        public PaymentController(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Оплата суммы картой (документ docType печатается после неё).
        /// </summary>
        public void Payment(PaymentInfo paymentInfo, PrintDocType docType)
        {
            Execute(paymentInfo, TransactionType.Payment, CultureStrings.BankTerminalPaymentQuestion);
        }

        /// <summary>
        /// Возврат суммы на карту.
        /// </summary>
        public void RefundPayment(PaymentInfo paymentInfo, PrintDocType docType)
        {
            Execute(paymentInfo, TransactionType.Refund, CultureStrings.BankTerminalRefundQuestion);
        }

        /// <summary>
        /// Отмена оплаты картой.
        /// </summary>
        public void CancelPayment(PaymentInfo paymentInfo, PrintDocType docType)
        {
            Execute(paymentInfo, TransactionType.Cancel, CultureStrings.BankTerminalCancelQuestion);
        }

        /// <summary>
        /// Сумма должна быть больше нуля; кассир отказался подтвердить операцию - MPControllerException.
        /// </summary>
        private void Execute(PaymentInfo paymentInfo, TransactionType transactionType, string question)
        {
            if (paymentInfo.Sum <= new Money(0))
                throw new MPControllerException(CultureStrings.PaymentSumNotSpecified);

            if (!MessageService.ShowQuestion(String.Format(question, paymentInfo.Sum)))
                throw new MPControllerException(CultureStrings.BankTerminalOperationCanceled);

            PaymentParameters parameters = new PaymentParameters(paymentInfo.Sum, String.Empty, String.Empty,
                                                                 String.Empty, String.Empty, transactionType);
            parameters.TransactionInfo = Guid.NewGuid().ToString();
            paymentInfo.PaymentParameters = parameters;
        }
    }
}
