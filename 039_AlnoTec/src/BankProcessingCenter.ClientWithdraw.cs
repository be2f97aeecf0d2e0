/*
 * Performs a cash withdrawal on the bank terminal through the processing client and reports the
 * outcome in a TransactionResult. The request uses the counter's current receipt number, and the
 * reply is checked against the amount sent. Every failure, whether thrown or answered by the host,
 * goes through ErrorInitial instead of propagating.
 */
using System;
using AlnoTec.BaseTypes;
using AlnoTec.Builders;
using AlnoTec.Builders.Enums;
using AlnoTec.ProcessingResponse;

namespace AlnoTec
{
    public partial class BankProcessingCenter
    {
        /// <summary>Выдача наличных</summary>
        /// <param name="summ">Сумма</param>
        /// <param name="nationalCurrency">Национальная валюта</param>
        public TransactionResult ClientWithdraw(int summ, string nationalCurrency)
        {
            var transactionResult = new TransactionResult { Type = BankOperationTypeEnum.Sale, Currency = nationalCurrency, Summ = summ };

            try
            {
                // Like a sale: the receipt number of the counter, the amount checked in the reply.
                var message = MessageBuilder.BuildMessage(OperationsTypesEnum.CashWithdrawal, _ecrNumber, _counterEcrRecNum.CurrentEcrRecNumber, summ, nationalCurrency);
                var responseCode = ProcessingResponseCode.ProcessingResponse(_trposClient.SendAndReceiveMessage(message), summ);

                // A mismatch between the amounts is recorded first. Because the approval branch
                // below also requires MatchTags, an approved reply with mismatched amounts never
                // becomes Success.
                if (!responseCode.MatchTags)
                    ErrorInitial(ref transactionResult, "Ошибка совпадения сумм в запросе и ответе!");

                if (responseCode.NotDefined || responseCode.ToAutoCancel)
                    ErrorInitial(ref transactionResult, "Ошибка! Результат операции не определен. Операция не выполнена!");
                else if (responseCode.Approved)
                {
                    if (responseCode.MatchTags)
                        transactionResult.Result = TransactionResultTypeEnum.Success;
                }
                else
                    ErrorInitial(ref transactionResult, $"Ошибка! Отказано! Операция не выполнена!{"Код " + responseCode.B9Code + " : " + responseCode.VisualHostResponse}");

                // The result is filled in even after an error. RCode is replaced with the
                // counter's receipt number, which this method does not advance.
                transactionResult.CheckNumber = responseCode.ACode;
                responseCode.RCode = _counterEcrRecNum.CurrentEcrRecNumber.ToString("0");
                transactionResult.ResponseCode = responseCode;
                transactionResult.CancelCheck = string.Empty;
                return transactionResult;
            }
            catch (Exception e)
            {
                // Exceptions from building, sending or parsing come back as an error result
                // instead of being thrown.
                ErrorInitial(ref transactionResult, e.Message);
                return transactionResult;
            }
        }
    }
}
