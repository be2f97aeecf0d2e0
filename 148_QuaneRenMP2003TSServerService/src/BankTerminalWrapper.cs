/*
 * Adapts a Device whose driver is a bank terminal into payment, cancel and init calls.
 * ExecuteTransaction and Init lock the driver object and pass the call straight through.
 * SafePayment and SafeCancel build a card-number parameter, pick a transaction type from the
 * cash-desk payment type and go through ExecuteTransaction, turning every failure into a logged
 * null or false instead of an exception. The lock object is the same driver instance that Device
 * and DeviceWrapper lock on, so a terminal call never overlaps an open, close or state read of
 * that device. The nested lock in SafeCancel is allowed because Monitor locks are re-entrant.
 */
using System;

using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.TSServer;

namespace QuaneRen.MP2003.TSServer.Service
{
    /// <summary>
    /// Обертка устройства для работы с банковским терминалом.
    /// </summary>
    internal sealed class BankTerminalWrapper : DeviceWrapper
    {
        public BankTerminalWrapper(Device device)
            : base(device)
        {
            // The base constructor has already stored device by now; these checks still reject a
            // null device or a driver that is not an IBankTerminal, so TypedDevice is non-null for
            // the life of the wrapper.
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if ((device.Driver as IBankTerminal) == null)
            {
                throw new ArgumentNullException("invalid device type");
            }
        }

        public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters)
        {
            lock (TypedDevice)
            {
                return TypedDevice.ExecuteTransaction(summa, paymentParameters, transactionType, extParameters, summa.DecimalAmount / 100, 0, 2);
            }
        }

        public void Init(int sareaId, int systemId, int currencyId, int deviceId)
        {
            lock (TypedDevice)
            {
                TypedDevice.Init(sareaId, systemId, currencyId, deviceId);
            }
        }

        /// <summary>
        /// Попытаться провести транзакцию оплаты по карте.
        /// </summary>
        /// <param name="cardCode">номер карты.</param>
        /// <param name="receiptSum">сумма</param>
        /// <param name="notEnoughMoney">TRUE - если на карте недостаточно средств, FALSE - операция прошла успешно либо не удалась по иной причине</param>
        /// <returns></returns>
        public PaymentParameters SafePayment(string cardCode, Money receiptSum, CashDeskPaymentType paymentType, out bool notEnoughMoney)
        {
            // Reset first so every return path, including the generic catch, leaves a defined
            // value; only the 147005 branch below sets it true.
            notEnoughMoney = false;

            try
            {
                // The card number travels as an extra transaction parameter of kind
                // CardExternalNumberParameterKind.
                TransactionInfoParameter parameterHolder = new TransactionInfoParameter(CardExternalNumberParameterKind, string.Empty, false);
                parameterHolder.Value = cardCode;

                TransactionType transactionType = TypeConventer.ToPaymentTransactionType(paymentType);
                // No earlier payment parameters are passed here; SafeCancel later passes the ones
                // this method returned.
                return ExecuteTransaction(receiptSum, null, transactionType, new TransactionInfoParameter[] { parameterHolder });
            }
            catch (DeviceException ex)
            {
                // Only a DeviceException wrapping a ProcessingException carries a
                // processing-center error code; any other shape still returns null with
                // notEnoughMoney false.
                if (ex.InnerException != null && ex.InnerException is ProcessingException)
                {
                    ProcessingException processingException = (ProcessingException)(ex.InnerException as ProcessingException);
                    if (processingException.ErrorCode == 147005)
                    {
                        // На карте недостаточно средств.
                        notEnoughMoney = true;
                    }
                }

                Log.Write(ex, Log.MessageType.CriticalError, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.TerminalError));
                return null;
            }
            catch (Exception ex)
            {
                // Non-device failures are logged under a separate fatal-error code; the caller
                // sees the same null either way.
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.TerminalFatalError));
                return null;
            }
        }

        /// <summary>
        /// Убеждаемся что пользователь заплатил машине именно нашй картой через наш банк. И делаем сторно транзакций.
        /// </summary>
        /// <param name="paymentParameters"></param>
        /// <returns></returns>
        public bool SafeCancel(PaymentParameters paymentParameters, CashDeskPaymentType paymentType)
        {
            // A null paymentParameters fails inside the try when CardNumber is read, ends in the
            // generic catch and returns false.
            try
            {
                lock (TypedDevice)
                {
                    // The refund type for the payment type is the default; if the terminal reports
                    // it can run TTOfflineRefund, the cancel type for the same payment type
                    // replaces it.
                    TransactionType transactionType = TypeConventer.ToRefundTransactionType(paymentType);
                    if (TypedDevice.CanExecuteTransaction(TransactionType.TTOfflineRefund))
                    {
                        transactionType = TypeConventer.ToCancelTransactionType(paymentType);
                    }

                    TransactionInfoParameter parameterHolder = new TransactionInfoParameter(CardExternalNumberParameterKind, string.Empty, false);
                    parameterHolder.Value = paymentParameters.CardNumber;

                    // The amount comes from the original payment parameters, not from a separate
                    // argument.
                    PaymentParameters device_payment_result = ExecuteTransaction(paymentParameters.Summa, paymentParameters, transactionType, new TransactionInfoParameter[] { parameterHolder });
                    // Success means the terminal returned result parameters; a null result gives
                    // false without any log entry.
                    return device_payment_result != null;
                }
            }
            catch (DeviceException ex)
            {
                if (ex.InnerException != null && ex.InnerException is ProcessingException)
                {
                    ProcessingException processingException = (ProcessingException)(ex.InnerException as ProcessingException);
                    // This code returns true before the log call, so it is never logged as an
                    // error.
                    if (processingException.ErrorCode == 147007) // ERROR_TRANSACTION_NOT_FOUND
                    {
                        return true;
                    }
                }

                Log.Write(ex, Log.MessageType.CriticalError, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.TerminalError));
                return false;
            }
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.TerminalFatalError));
                return false;
            }
        }

        private IBankTerminal TypedDevice
        {
            // Cast on each access from Device.Driver; the constructor guarantees the cast
            // succeeds.
            get { return Device.Driver as IBankTerminal; }
        }

        /// <summary>
        /// Parameter kind under which the card number is passed by both SafePayment and SafeCancel.
        /// </summary>
        private const int CardExternalNumberParameterKind = 100000;
    }
}
