/*
 * Encodes a terminal request as nested TLV. Each field is text turned into bytes and wrapped under
 * its tag, the fields are joined, and the whole body is wrapped once more under the Request tag.
 * The operation code and the cash desk number are always present. The other fields depend on their
 * arguments, and the report type depends on the operation.
 */
using System;
using System.Collections.Generic;
using AlnoTec.BaseTypes;
using AlnoTec.Builders.Enums;
using AlnoTec.TLVDecoding;

namespace AlnoTec.Builders
{
    /// <summary>
    /// Builds the request message of one operation.
    /// </summary>
    internal static class MessageBuilder
    {
        /// <summary>Сообщение запроса</summary>
        /// <param name="operation">Операция</param>
        /// <param name="ecrNumber">Номер кассы</param>
        /// <param name="ecrRecNumber">Номер чека кассы; 0 - не посылается</param>
        /// <param name="summ">Сумма в копейках; 0 - не посылается</param>
        /// <param name="currency">Валюта; пусто - не посылается</param>
        /// <param name="reportType">Тип отчета (для отчета)</param>
        internal static byte[] BuildMessage(OperationsTypesEnum operation, int ecrNumber, int ecrRecNumber = 0, int summ = 0,
            string currency = null, SessionReportTypeEnum reportType = SessionReportTypeEnum.ShortReport)
        {
            List<byte> body = new List<byte>();

            // The field order is fixed: operation, cash desk, receipt number, amount, currency,
            // report type.
            Add(body, MessageTags.Operation, OperationCode(operation));
            Add(body, MessageTags.EcrNumber, ecrNumber.ToString("0"));

            if (ecrRecNumber > 0)
                Add(body, MessageTags.EcrRecNumber, ecrRecNumber.ToString("0"));

            // Example: 1500 kopecks goes out as the text "1500", because the "0" format writes
            // digits only. A negative amount is left out, just like zero.
            if (summ > 0)
                Add(body, MessageTags.Amount, summ.ToString("0"));

            if (!string.IsNullOrEmpty(currency))
                Add(body, MessageTags.Currency, currency);

            if (operation == OperationsTypesEnum.Report)
                Add(body, MessageTags.ReportType, ((int)reportType).ToString("0"));

            return TlvDataObject.Encode(MessageTags.Request, body.ToArray());
        }

        private static void Add(List<byte> body, int tag, string value)
        {
            // Each field becomes a complete tag-length-value block appended to the body.
            body.AddRange(TlvDataObject.Encode(tag, HelperOperations.StringToByte(value)));
        }

        private static string OperationCode(OperationsTypesEnum operation)
        {
            switch (operation)
            {
                case OperationsTypesEnum.Sale: return OperationCodes.Sale;
                case OperationsTypesEnum.Refund: return OperationCodes.Refund;
                case OperationsTypesEnum.Cancel: return OperationCodes.Cancel;
                case OperationsTypesEnum.AutoCancel: return OperationCodes.AutoCancel;
                case OperationsTypesEnum.Settlement: return OperationCodes.Settlement;
                case OperationsTypesEnum.Report: return OperationCodes.Report;
                case OperationsTypesEnum.PinpadTest: return OperationCodes.PinpadTest;
                case OperationsTypesEnum.ReadJournal: return OperationCodes.ReadJournal;
                case OperationsTypesEnum.CashWithdrawal: return OperationCodes.CashWithdrawal;
            }
            // An operation without a code in the list above is refused here, before any byte is
            // encoded.
            throw new ArgumentOutOfRangeException("operation");
        }
    }
}
