/*
 * Implements the IBank operations on top of BankOperations. Each public method creates a fresh
 * BankOperations from the stored library path, status callback and callback-mode flag, then fills
 * an Operation for one terminal command and runs it. It maps the resulting ResultOperation onto a
 * TransactionResult, or onto a bool in TestConnection. Only the three constructor values persist
 * between calls. Failures are mapped the same way in every method: a failure reported by the
 * terminal keeps its ResultCode and ResultText, while an exception becomes code -1 with the
 * exception message.
 */
using System;
using GarvaNix.BaseTypes;
using Error = GarvaNix.BaseTypes.Error;

namespace GarvaNix
{
    /// <summary>
    /// Velralin banking operation
    /// </summary>
    public class GtBank : IBank
    {
        /// <summary>
        /// These three values are copied into every BankOperations this class creates and are never
        /// changed after construction.
        /// </summary>
        private Action<string> _onStatusMessage;
        private bool _isCb;
        private string _eBringePath = "Путь к dll eBridgeLauncher";

        public GtBank(string eBringePath, Action<string> onStatusMessage, bool isCb)
        {
            _eBringePath = eBringePath;
            _onStatusMessage = onStatusMessage;
            _isCb = isCb;
        }

        /// <summary>
        /// Payment operation
        /// </summary>
        /// <param name="summ">Amount(in currency)</param>
        /// <param name="currency">Currency BNBR or USD</param>
        /// <returns>Transaction</returns>
        public TransactionResult Payment(decimal summ, string currency)
        {
            // A new BankOperations for each call gives every request its own buffers and response
            // builder.
            var bankOperations = new BankOperations(_eBringePath, _onStatusMessage, _isCb);
            // A sale sends amount and currency; OriginalCode and DetailReport stay unset, so
            // GenerateXml leaves those elements out.
            var op = new Operation
                         {
                             OperationType = OperationType.Sale,
                             Scenary = ScenaryType.Simple,
                             Amount = summ,
                             Currency = currency
                         };

            ResultOperation resultOperation = bankOperations.ExecuteBankOperation(op);

            // Summ and Currency echo the request values; OriginalCode, Check and CountCheckPrinted
            // come from the parsed response.
            var transaction = new TransactionResult
                                  {
                                      Type = BankOperationTypeEnum.Sale,
                                      Result = resultOperation.OperationResultType,
                                      Currency = currency,
                                      Summ = summ,
                                      OriginalCode = resultOperation.OriginalCode,
                                      Check = resultOperation.ChequeText,
                                      CountCheckPrinted = resultOperation.ChequeCount
                                  };

            // ExecuteBankOperation already marks exception results as Error, so the IsException
            // test leads to the same branch.
            if (resultOperation.OperationResultType == ResultType.Error || resultOperation.IsException)
            {
                // A terminal failure keeps the response code and text. An exception gives code -1
                // and the wrapper message, which names the operation and its parameters.
                transaction.Error = !resultOperation.IsException
                                        ? new Error
                                                     {
                                                         ErrorCode = resultOperation.ResultCode,
                                                         ErrorDescription = resultOperation.ResultText
                                                     }
                                        : new Error
                                                     {
                                                         ErrorCode = -1,
                                                         ErrorDescription = resultOperation.Exception.Message
                                                     };
                // The inner message is appended directly after the outer one with nothing between
                // them.
                if (resultOperation.Exception != null && resultOperation.Exception.InnerException != null)
                {
                    transaction.Error.ErrorDescription += (resultOperation.Exception.InnerException.Message);
                }

                // Result codes 200 to 299 inclusive set IsConfiscationCard. For example, 201 sets
                // it, while 199 and 300 do not.
                transaction.Error.IsConfiscationCard = (resultOperation.ResultCode >= 200 && resultOperation.ResultCode <= 299) ? true : false;
            }

            // ResponseCode is filled on success and failure alike. Format "0" writes whole
            // numbers, so an OriginalCode of 123456 becomes "123456".
            transaction.ResponseCode = new ResponseCode
                                           {
                                               ACode = resultOperation.OriginalCode.ToString("0"),
                                               Pan = resultOperation.CardNumber,
                                               RCode = resultOperation.ResultCode.ToString("0"),
                                               Check = resultOperation.ChequeText
                                           };

            return transaction;
        }

        /// <summary>
        /// Canceling the last successful operation
        /// </summary>
        /// <param name="aCode">Operation number</param>
        /// <returns>Transaction</returns>
        public TransactionResult PaymentCancel(decimal summ, string aCode, string currency)
        {
            // aCode is parsed with int.Parse before any terminal call. A non-numeric code throws
            // FormatException, null throws ArgumentNullException, and an out-of-range value throws
            // OverflowException; each escapes this method instead of becoming an error result.
            var bankOperations = new BankOperations(_eBringePath, _onStatusMessage, _isCb);
            // A reversal sends the amount, the currency and the original operation code, so
            // GenerateXml writes all three along with Scenary and OperationType.
            var op = new Operation
            {
                OperationType = OperationType.Reversal,
                Scenary = ScenaryType.Simple,
                Amount = summ,
                Currency = currency,
                OriginalCode = int.Parse(aCode)
            };

            ResultOperation resultOperation = bankOperations.ExecuteBankOperation(op);

            // Currency and Summ echo the request; OriginalCode comes from the response, not from
            // aCode.
            var transaction = new TransactionResult
            {
                Type = BankOperationTypeEnum.Reversal,
                Result = resultOperation.OperationResultType,
                OriginalCode = resultOperation.OriginalCode,
                Currency = currency,
                Summ = summ,
                Check = resultOperation.ChequeText,
                CountCheckPrinted = resultOperation.ChequeCount
            };

            // Only OperationResultType is checked here, and no confiscation flag or inner message
            // is added. Result already equals Error from the initializer, so the reassignment
            // leaves it unchanged.
            if (resultOperation.OperationResultType == ResultType.Error)
            {
                transaction.Result = ResultType.Error;
                transaction.Error = !resultOperation.IsException
                                        ? new Error
                                        {
                                            ErrorCode = resultOperation.ResultCode,
                                            ErrorDescription = resultOperation.ResultText
                                        }
                                        : new Error
                                        {
                                            ErrorCode = -1,
                                            ErrorDescription = resultOperation.Exception.Message
                                        };
            }

            // Built the same way as in Payment: codes are formatted with "0" and the card number
            // comes from CardNumber or CardNo.
            transaction.ResponseCode = new ResponseCode
            {
                ACode = resultOperation.OriginalCode.ToString("0"),
                Pan = resultOperation.CardNumber,
                RCode = resultOperation.ResultCode.ToString("0"),
                Check = resultOperation.ChequeText
            };

            return transaction;
        }

        /// <summary>
        /// Return
        /// </summary>
        /// <param name="summ">Amount</param>
        /// <param name="currency">Currency</param>
        /// <returns>Transaction</returns>
        public TransactionResult Return(decimal summ, string currency)
        {
            // A refund sends amount and currency only, with no OriginalCode element.
            var bankOperations = new BankOperations(_eBringePath, _onStatusMessage, _isCb);
            var op = new Operation
                         {
                             OperationType = OperationType.Return,
                             Scenary = ScenaryType.Simple,
                             Amount = summ,
                             Currency = currency
                         };

            ResultOperation resultOperation = bankOperations.ExecuteBankOperation(op);

            var transaction = new TransactionResult
                                  {
                                      Type = BankOperationTypeEnum.Return,
                                      Result = resultOperation.OperationResultType,
                                      Currency = currency,
                                      Summ = summ,
                                      OriginalCode = resultOperation.OriginalCode,
                                      Check = resultOperation.ChequeText,
                                      CountCheckPrinted = resultOperation.ChequeCount
                                  };

            // Exception results also reach this branch, because ExecuteBankOperation marks them as
            // Error.
            if (resultOperation.OperationResultType == ResultType.Error)
            {
                transaction.Error = !resultOperation.IsException
                                        ? new Error
                                        {
                                            ErrorCode = resultOperation.ResultCode,
                                            ErrorDescription = resultOperation.ResultText
                                        }
                                        : new Error
                                        {
                                            ErrorCode = -1,
                                            ErrorDescription = resultOperation.Exception.Message
                                        };
                // Same 200 to 299 confiscation range as Payment; no inner exception text is
                // appended here.
                transaction.Error.IsConfiscationCard = (resultOperation.ResultCode >= 200 && resultOperation.ResultCode <= 299) ? true : false;
            }

            // Filled on success and failure alike.
            transaction.ResponseCode = new ResponseCode
                                           {
                                               ACode = resultOperation.OriginalCode.ToString("0"),
                                               Pan = resultOperation.CardNumber,
                                               RCode = resultOperation.ResultCode.ToString("0"),
                                               Check = resultOperation.ChequeText
                                           };

            return transaction;
        }

        /// <summary>
        /// Undo the transaction
        /// </summary>
        /// <param name="transactionResult">transation (not used)</param>
        /// <returns>Transaction</returns>
        public TransactionResult RollbackTransaction(TransactionResult transactionResult)
        {
            // The transactionResult argument is not read. The request holds only ReverseLast and
            // the Simple scenario, so GenerateXml writes just Scenary and OperationType.
            var bankOperations = new BankOperations(_eBringePath, _onStatusMessage, _isCb);
            var op = new Operation
                         {
                             OperationType = OperationType.ReverseLast,
                             Scenary = ScenaryType.Simple
                         };

            ResultOperation resultOperation = bankOperations.ExecuteBankOperation(op);

            // Type, Summ, Currency and ResponseCode are not set, so they keep the
            // TransactionResult defaults.
            var transaction = new TransactionResult
                                  {
                                      Result = resultOperation.OperationResultType,
                                      Check = resultOperation.ChequeText,
                                      CountCheckPrinted = resultOperation.ChequeCount
                                  };

            // The error is mapped as in the other methods: terminal code and text, or -1 and the
            // exception message.
            if (resultOperation.OperationResultType == ResultType.Error)
            {
                transaction.Error = !resultOperation.IsException
                                        ? new Error
                                        {
                                            ErrorCode = resultOperation.ResultCode,
                                            ErrorDescription = resultOperation.ResultText
                                        }
                                        : new Error
                                        {
                                            ErrorCode = -1,
                                            ErrorDescription = resultOperation.Exception.Message
                                        };
            }

            return transaction;
        }

        /// <summary>
        /// Close day
        /// </summary>
        /// <returns>Transaction</returns>
        public TransactionResult SessionClose()
        {
            // CloseDay carries no optional fields.
            var bankOperations = new BankOperations(_eBringePath, _onStatusMessage, _isCb);
            var op = new Operation
                         {
                             OperationType = OperationType.CloseDay,
                             Scenary = ScenaryType.Simple
                         };

            ResultOperation resultOperation = bankOperations.ExecuteBankOperation(op);

            // Totals is copied from the parse and is set only when the response contained a Totals
            // element.
            var transaction = new TransactionResult
                                  {
                                      Result = resultOperation.OperationResultType,
                                      Totals = resultOperation.Total,
                                      Check = resultOperation.ChequeText,
                                      CountCheckPrinted = resultOperation.ChequeCount
                                  };

            if (resultOperation.OperationResultType == ResultType.Error)
            {
                transaction.Error = !resultOperation.IsException
                                        ? new Error
                                        {
                                            ErrorCode = resultOperation.ResultCode,
                                            ErrorDescription = resultOperation.ResultText
                                        }
                                        : new Error
                                        {
                                            ErrorCode = -1,
                                            ErrorDescription = resultOperation.Exception.Message
                                        };
            }

            return transaction;
        }

        /// <summary>
        /// Get report
        /// </summary>
        /// <param name="reportType">Type of report</param>
        /// <returns>Transaction</returns>
        public TransactionResult Report(ReportType reportType)
        {
            // FullReport maps to ChequeFull and every other ReportType maps to ChequeTotals;
            // GenerateXml writes the enum name into DetailReport.
            var bankOperations = new BankOperations(_eBringePath, _onStatusMessage, _isCb);
            var op = new Operation
                         {
                             OperationType = OperationType.DayReport,
                             Scenary = ScenaryType.Simple,
                             DetailReport = reportType == ReportType.FullReport ? DetailReportType.ChequeFull : DetailReportType.ChequeTotals
                         };

            ResultOperation resultOperation = bankOperations.ExecuteBankOperation(op);

            // Totals and the cheque text come from the report response, as in SessionClose.
            var transaction = new TransactionResult
                                  {
                                      Result = resultOperation.OperationResultType,
                                      Totals = resultOperation.Total,
                                      Check = resultOperation.ChequeText,
                                      CountCheckPrinted = resultOperation.ChequeCount
                                  };

            if (resultOperation.OperationResultType == ResultType.Error)
            {
                transaction.Error = !resultOperation.IsException
                                        ? new Error
                                        {
                                            ErrorCode = resultOperation.ResultCode,
                                            ErrorDescription = resultOperation.ResultText
                                        }
                                        : new Error
                                        {
                                            ErrorCode = -1,
                                            ErrorDescription = resultOperation.Exception.Message
                                        };
            }

            return transaction;
        }

        /// <summary>
        /// Проверка есть ли связь с терминалом
        /// </summary>
        /// <returns>true - если связь есть</returns>
        public bool TestConnection()
        {
            // Sends TestBank and returns true only when the terminal answers with ResultCode 0.
            var bankOperations = new BankOperations(_eBringePath, _onStatusMessage, _isCb);
            var op = new Operation
            {
                OperationType = OperationType.TestBank,
                Scenary = ScenaryType.Simple
            };

            var resultOperation = bankOperations.ExecuteBankOperation(op);

            // Load failures, missing exports and unparseable responses are caught in
            // ExecuteBankOperation and come back as Error, so they all give false.
            return resultOperation.OperationResultType == ResultType.Success;
        }

        public TransactionResult GetSummAcount(string currency)
        {
            // A balance request sends only the currency, so Amount, OriginalCode and DetailReport
            // are left out of the XML.
            var bankOperations = new BankOperations(_eBringePath, _onStatusMessage, _isCb);
            var op = new Operation
                         {
                             OperationType = OperationType.Balance,
                             Scenary = ScenaryType.Simple,
                             Currency = currency
                         };

            ResultOperation resultOperation = bankOperations.ExecuteBankOperation(op);

            // Mapped like SessionClose, with Totals taken from the parsed response.
            var transaction = new TransactionResult
                                  {
                                      Result = resultOperation.OperationResultType,
                                      Totals = resultOperation.Total,
                                      Check = resultOperation.ChequeText,
                                      CountCheckPrinted = resultOperation.ChequeCount
                                  };

            // As elsewhere, a terminal failure keeps its code and text, while an exception gives
            // -1 and the wrapper message.
            if (resultOperation.OperationResultType == ResultType.Error)
            {
                transaction.Error = !resultOperation.IsException
                                        ? new Error
                                        {
                                            ErrorCode = resultOperation.ResultCode,
                                            ErrorDescription = resultOperation.ResultText
                                        }
                                        : new Error
                                        {
                                            ErrorCode = -1,
                                            ErrorDescription = resultOperation.Exception.Message
                                        };
            }

            return transaction;
        }
    }
}
