/*
 * Drives a card-acquiring terminal over the network. Each public operation builds a request with
 * MessageBuilder, sends it through the shared TrposClient and parses the reply with
 * ProcessingResponseCode. It then maps the parsed flags onto a TransactionResult or SessionResult.
 * Sale, refund and settlement first handle a reply asking for an automatic cancel: they cancel the
 * current receipt number, which on approval advances the shared counter, then resend the original
 * request once. Cancelling a sale addresses the caller's receipt number and can fall back to
 * reading the terminal journal. Most failures come back inside the result, but Return rethrows.
 */
using System;
using AlnoTec.BaseTypes;
using AlnoTec.Builders.Enums;
using AlnoTec.Configuration;
using AlnoTec.ProcessingResponse;
using AlnoTec.Builders;

namespace AlnoTec
{
    /// <summary>Интерфейс работы с эквайринговым терминалом</summary>
    public partial class BankProcessingCenter : IBank, IDisposable
    {
        #region Fields

        /// <summary>Класс для работы по сети с эквайринговым терминалом</summary>
        private readonly TrposClient _trposClient;

        /// <summary>Номер пин-падов</summary>
        private int _ecrNumber;

        /// <summary>
        /// Receipt-number counter shared by Payment, Return, SessionClose and AutomaticCancel. Its
        /// current value numbers new requests and is copied into RCode of sale and refund results.
        /// </summary>
        private readonly CounterEcrRecNumber _counterEcrRecNum;

        #endregion

        #region Methods

        /// <summary>
        /// Payment and Return do not advance the counter themselves. The next request reuses the
        /// current number until this method or an approved auto-cancel advances it.
        /// </summary>
        public void Increment()
        {
            _counterEcrRecNum.Increment();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Terminal number placed in every request. The constructor does not set it, so requests
        /// carry 0 until a value is assigned.
        /// </summary>
        public int EcrNumber
        {
            get { return _ecrNumber; }
            set { _ecrNumber = value; }
        }

        #endregion

        #region ctor

        /// <summary>Интерфейс работы с эквайринговым терминалом</summary>
        /// <param name="configurationInfo">Конфигурации</param>
        public BankProcessingCenter(TrposConfigurationInfo configurationInfo)
        {
            // The client is created once from the configured address, port and timer interval and
            // is reused by every operation. Each instance gets its own counter.
            _trposClient = new TrposClient(configurationInfo.IpAddress, configurationInfo.Port, configurationInfo.TimerInterval);
            _counterEcrRecNum = new CounterEcrRecNumber();
        }
        #endregion

        #region IBank

        /// <summary>Оплата</summary>
        /// <param name="summ">Сумма</param>
        /// <param name="nationalCurrency">национальная валюта</param>
        public TransactionResult Payment(int summ, string nationalCurrency)
        {
            // Stays empty unless an auto-cancel is approved. It ends up in CancelCheck.
            var currentCheck = string.Empty;
            // Type, currency and amount are filled in up front, so every error path still returns
            // them.
            var transactionResult = new TransactionResult { Type = BankOperationTypeEnum.Sale, Currency = nationalCurrency, Summ = summ };

            try
            {
                var message = MessageBuilder.BuildMessage(OperationsTypesEnum.Sale, _ecrNumber, _counterEcrRecNum.CurrentEcrRecNumber, summ, nationalCurrency);

                // Sale and cancel pass the amount to the parser. Return, settlement and report do
                // not, and never consult MatchTags.
                var responseCode = ProcessingResponseCode.ProcessingResponse(_trposClient.SendAndReceiveMessage(message), summ);

                // A mismatch only marks the result as an error and does not stop processing. A
                // later Approved branch checks the amount again before it sets Success.
                if (!responseCode.MatchTags)
                    ErrorInitial(ref transactionResult, "Ошибка совпадения сумм в запросе и ответе!");

                // The whole if/else below is the single statement under this if. A resent request
                // whose reply again asks for an auto-cancel is not cancelled a second time.
                if (responseCode.ToAutoCancel)


                    if (AutomaticCancel(_ecrNumber, _counterEcrRecNum.CurrentEcrRecNumber, out currentCheck))
                    {
                        // The sale is rebuilt rather than reused because AutomaticCancel has just
                        // advanced the receipt number.
                        message = MessageBuilder.BuildMessage(OperationsTypesEnum.Sale, _ecrNumber, _counterEcrRecNum.CurrentEcrRecNumber, summ, nationalCurrency);
                        responseCode = ProcessingResponseCode.ProcessingResponse(
                            _trposClient.SendAndReceiveMessage(message), summ);
                    }
                    else
                    {
                        ErrorInitial(ref transactionResult, "Ошибка! Автоотмена не выполнена!");
                        // Returns early, so ResponseCode, CheckNumber and CancelCheck stay unset.
                        return transactionResult;
                    }

                // NotDefined is tested first. Only an approved reply whose amount also matches
                // becomes Success; anything else is a decline whose text carries B9Code and
                // VisualHostResponse.
                if (responseCode.NotDefined)
                    ErrorInitial(ref transactionResult, "Ошибка! Результат операции не определен. Операция не выполнена!");
                else
                    if (responseCode.Approved)
                        if (responseCode.MatchTags)
                            transactionResult.Result = TransactionResultTypeEnum.Success;
                        else
                            ErrorInitial(ref transactionResult, "Ошибка совпадения сумм в запросе и ответе!");
                    else
                        ErrorInitial(ref transactionResult, $"Ошибка! Отказано! Операция не выполнена!{"Код " + responseCode.B9Code + " : " + responseCode.VisualHostResponse}");

                // ACode becomes the check number. RCode is then overwritten with the counter value
                // as a plain integer string, for example 17 gives "17", the form PaymentCancel
                // parses back with Int32.Parse.
                transactionResult.CheckNumber = responseCode.ACode;
                responseCode.RCode = _counterEcrRecNum.CurrentEcrRecNumber.ToString("0");
                transactionResult.ResponseCode = responseCode;
                transactionResult.CancelCheck = currentCheck;

                return transactionResult;
            }
            catch (Exception e)
            {
                // Network, build and parse exceptions all end here. The returned result holds only
                // the fields set before the failure, plus the exception message.
                ErrorInitial(ref transactionResult, e.Message);

                return transactionResult;
            }
        }


        /// <summary>Отмена оплаты (продажи)</summary>
        /// <param name="summ">Сумма оплаты</param>
        /// <param name="rCode">Номер транзакции</param>
        /// <param name="nationalCurrency">Национальная валюта</param>
        public TransactionResult PaymentCancel(int summ, string rCode, string nationalCurrency)
        {
            // CheckNumber is preset to the caller's receipt number, so it is kept even on error.
            var transactionResult = new TransactionResult { Type = BankOperationTypeEnum.Reversal, CheckNumber = rCode, Currency = nationalCurrency, Summ = summ };

            try
            {
                // A non-numeric rCode makes Int32.Parse throw, which the catch below turns into an
                // error result. Currency is lower-cased here, unlike the other operations, and the
                // shared counter is neither used nor advanced.
                var message = MessageBuilder.BuildMessage(OperationsTypesEnum.Cancel, _ecrNumber, Int32.Parse(rCode), summ, nationalCurrency.ToLower());

                var responseCode = ProcessingResponseCode.ProcessingResponse(_trposClient.SendAndReceiveMessage(message), summ);

                if (!responseCode.MatchTags)
                    ErrorInitial(ref transactionResult, "Ошибка совпадения сумм в запросе и ответе!");

                // The order of checks matters. Approved gives Success only when the amounts match.
                // NotDefined gives an error. A reply that does not allow the next operation gives
                // an error with the same text. Only the remaining case consults the journal.
                if (responseCode.Approved)
                {
                    if (responseCode.MatchTags)
                        transactionResult.Result = TransactionResultTypeEnum.Success;
                }
                else
                    if (responseCode.NotDefined)
                    ErrorInitial(ref transactionResult, $"Ошибка! Результат операции не определен. Операция не выполнена!{"Код " + responseCode.B9Code + " : " + responseCode.VisualHostResponse}");
                else
                        if (!responseCode.ToNextOperation)
                    ErrorInitial(ref transactionResult, $"Ошибка! Результат операции не определен. Операция не выполнена!{"Код " + responseCode.B9Code + " : " + responseCode.VisualHostResponse}");
                else
                {
                    // Looks up the original receipt number in the terminal journal. An approved
                    // entry replaces the cancel reply and counts as Success without a second
                    // amount check.
                    var response = ReadJournal(_ecrNumber, Int32.Parse(rCode));

                    if (response.Approved)
                    {
                        transactionResult.Result = TransactionResultTypeEnum.Success;
                        responseCode = response;
                    }
                    else
                        ErrorInitial(ref transactionResult, "Ошибка! Обратитесь к администартору! Операция не выполнена!");
                }

                // RCode reports the caller's receipt number, not the counter.
                responseCode.RCode = rCode;
                transactionResult.ResponseCode = responseCode;
                return transactionResult;
            }
            catch (Exception e)
            {
                ErrorInitial(ref transactionResult, e.Message);

                return transactionResult;
            }
        }


        /// <summary>Возврат товара</summary>
        /// <param name="summ">Сумма возврата</param>
        /// <param name="nationalCurrency">Национальная валюта</param>
        public TransactionResult Return(int summ, string nationalCurrency)
        {
            // Refund follows the sale flow but has no amount check and a different exception path.
            var transactionResult = new TransactionResult { Type = BankOperationTypeEnum.Return, Currency = nationalCurrency, Summ = summ };
            var currentCheck = string.Empty;

            try
            {
                var message = MessageBuilder.BuildMessage(OperationsTypesEnum.Refund, _ecrNumber, _counterEcrRecNum.CurrentEcrRecNumber, summ, nationalCurrency);

                // No amount is passed, so MatchTags plays no part in the outcome.
                var responseCode = ProcessingResponseCode.ProcessingResponse(_trposClient.SendAndReceiveMessage(message));

                if (responseCode.ToAutoCancel)
                    if (AutomaticCancel(_ecrNumber, _counterEcrRecNum.CurrentEcrRecNumber, out currentCheck))
                    {
                        // Rebuilt with the receipt number as advanced by the auto-cancel.
                        message = MessageBuilder.BuildMessage(OperationsTypesEnum.Refund, _ecrNumber, _counterEcrRecNum.CurrentEcrRecNumber, summ, nationalCurrency);
                        responseCode = ProcessingResponseCode.ProcessingResponse(_trposClient.SendAndReceiveMessage(message));
                    }
                    else
                    {
                        ErrorInitial(ref transactionResult, "Ошибка! Автоотмена не выполнена!");
                        return transactionResult;
                    }

                // Same decision order as the sale, minus the amount check.
                if (responseCode.NotDefined)
                    ErrorInitial(ref transactionResult, "Ошибка! Результат операции не определен. Операция не выполнена!");
                else
                    if (responseCode.Approved)
                        transactionResult.Result = TransactionResultTypeEnum.Success;
                    else
                        ErrorInitial(ref transactionResult, $"Ошибка! Отказано! Операция не выполнена!{"Код " + responseCode.B9Code + " : " + responseCode.VisualHostResponse}");

                // Uses the same check-number and RCode mapping as Payment.
                transactionResult.CheckNumber = responseCode.ACode;
                responseCode.RCode = _counterEcrRecNum.CurrentEcrRecNumber.ToString("0");
                transactionResult.ResponseCode = responseCode;
                transactionResult.CancelCheck = currentCheck;
                return transactionResult;
            }
            catch (Exception e)
            {
                ErrorInitial(ref transactionResult, e.Message);

                // Unlike the other operations, the exception is rethrown. The caller gets the
                // exception and never sees the result marked just above.
                throw;
            }

        }


        /// <summary>Закрытие операционного дня</summary>
        /// <returns>SessionResult</returns>
        public SessionResult SessionClose()
        {
            // The result starts with no Check; it is set only from a non-empty reply.
            var sessionResult = new SessionResult();
            var currentCheck = string.Empty;

            try
            {
                // Settlement carries the terminal number and current receipt number but no amount
                // or currency.
                var message = MessageBuilder.BuildMessage(OperationsTypesEnum.Settlement, _ecrNumber, _counterEcrRecNum.CurrentEcrRecNumber);

                var responseCode = ProcessingResponseCode.ProcessingResponse(_trposClient.SendAndReceiveMessage(message));

                // Uses the same single-retry auto-cancel pattern as Payment, here resending the
                // settlement request.
                if (responseCode.ToAutoCancel)

                    if (AutomaticCancel(_ecrNumber, _counterEcrRecNum.CurrentEcrRecNumber, out currentCheck))
                    {
                        message = MessageBuilder.BuildMessage(OperationsTypesEnum.Settlement, _ecrNumber, _counterEcrRecNum.CurrentEcrRecNumber);
                        responseCode = ProcessingResponseCode.ProcessingResponse(_trposClient.SendAndReceiveMessage(message));
                    }
                    else
                    {
                        ErrorCloseSession(ref sessionResult, "Ошибка! Автоотмена не выполнена!");
                        return sessionResult;
                    }

                if (responseCode.NotDefined)
                    ErrorCloseSession(ref sessionResult, "Ошибка! Результат операции не определен! Операция не выполнена!");
                else
                    if (responseCode.Approved)
                    sessionResult.Result = TransactionResultTypeEnum.Success;
                else
                    ErrorCloseSession(ref sessionResult, "Ошибка! Отказано!");

                // An empty or null check from the terminal leaves sessionResult.Check at its
                // initial value.
                if (!string.IsNullOrEmpty(responseCode.Check))
                    sessionResult.Check = responseCode.Check;

                sessionResult.ResponseCode = responseCode;
                sessionResult.CancelCheck = currentCheck;

                return sessionResult;
            }
            catch (Exception)
            {
                // The exception message is dropped and replaced by a fixed text.
                ErrorCloseSession(ref sessionResult, "Ошибка! Отчет по карточкам не закрыт!");

                return sessionResult;
            }
        }


        /// <summary>Отчет текущей сессии</summary>
        /// <param name="reportType">Тип отчета</param>
        /// <returns>SessionResult</returns>
        public SessionResult SessionReport(SessionReportTypeEnum reportType)
        {
            var sessionResult = new SessionResult();

            try
            {
                // The named argument skips the receipt number, so the report request carries only
                // the terminal number and report type.
                var message = MessageBuilder.BuildMessage(OperationsTypesEnum.Report, _ecrNumber, reportType: reportType);

                var responseCode = ProcessingResponseCode.ProcessingResponse(_trposClient.SendAndReceiveMessage(message));

                if (responseCode.NotDefined)
                    ErrorCloseSession(ref sessionResult, "Ошибка! Результат операции не определен! Операция не выполнена!");
                else
                    if (responseCode.Approved)
                    sessionResult.Result = TransactionResultTypeEnum.Success;
                else
                    ErrorCloseSession(ref sessionResult, "Ошибка отчета!");

                // As in SessionClose, the check text is copied only when the terminal returned
                // one.
                if (!string.IsNullOrEmpty(responseCode.Check))
                    sessionResult.Check = responseCode.Check;

                sessionResult.ResponseCode = responseCode;

                return sessionResult;
            }
            catch (Exception)
            {
                // As in SessionClose, the exception message is replaced by a fixed error text.
                ErrorCloseSession(ref sessionResult, "Ошибка отчета!");

                return sessionResult;
            }
        }


        /// <summary>
        /// Sends a pin-pad test and reports true only for an approved reply. Any exception,
        /// including a network failure, gives false.
        /// </summary>
        public bool TestConnection()
        {
            try
            {
                var message = MessageBuilder.BuildMessage(OperationsTypesEnum.PinpadTest, _ecrNumber);
                var resultTest = ProcessingResponseCode.ProcessingResponse(_trposClient.SendAndReceiveMessage(message));

                return resultTest.Approved;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Empty, so disposing releases nothing held by this instance.
        /// </summary>
        public void Dispose()
        { }

        #endregion

        #region Private methods

        /// <summary>Выполнение автоотмены</summary>
        /// <param name="ecrNumber">Номер терминала</param>
        /// <param name="ecrRecNumber">Номер операции</param>
        /// <param name="check">Чек</param>
        /// <returns>Выполнена или нет автоотмена</returns>
        private bool AutomaticCancel(int ecrNumber, int ecrRecNumber, out string check)
        {
            // An out parameter must be assigned before any return, so it starts empty and stays so
            // on every failure path.
            check = string.Empty;

            try
            {
                var message = MessageBuilder.BuildMessage(OperationsTypesEnum.AutoCancel, ecrNumber, ecrRecNumber);

                var responseCode = ProcessingResponseCode.ProcessingResponse(_trposClient.SendAndReceiveMessage(message));

                if (responseCode.Approved)
                {
                    // Advancing here means the caller's retried request is built with a new
                    // receipt number rather than the cancelled one. The terminal's check text goes
                    // back through the out parameter.
                    _counterEcrRecNum.Increment();
                    check = responseCode.Check;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                // An exception counts the same as a refusal, and the caller then returns its
                // "auto-cancel not done" error.
                return false;
            }
        }


        /// <summary>
        /// чтение журнала
        /// </summary>
        private ResponseCode ReadJournal(int ecrNumber, int ecrRecNumber)
        {
            // No try block here, so a send or parse exception propagates to PaymentCancel's catch.
            var message = MessageBuilder.BuildMessage(OperationsTypesEnum.ReadJournal, ecrNumber, ecrRecNumber);


            return ProcessingResponseCode.ProcessingResponse(_trposClient.SendAndReceiveMessage(message));
        }


        /// <summary>Ошибка подготовки</summary>
        private static void ErrorInitial(ref TransactionResult transactionResult, string message)
        {
            // Overwrites both fields on each call, so a later error replaces an earlier one. For
            // example, an amount mismatch followed by a decline leaves only the decline text.
            transactionResult.Result = TransactionResultTypeEnum.Error;
            transactionResult.Error = new Error { ErrorDescription = message };
        }


        /// <summary>Ошибка подготовки</summary>
        private static void ErrorCloseSession(ref SessionResult sessionResult, string message)
        {
            // Overwrites both fields for session results, so the last recorded error wins, as in
            // ErrorInitial.
            sessionResult.Result = TransactionResultTypeEnum.Error;
            sessionResult.Error = new Error { ErrorDescription = message };
        }

        #endregion

    }
}
