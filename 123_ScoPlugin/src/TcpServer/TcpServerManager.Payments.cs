/*
 * Handles the payment and refund requests of a self-checkout TCP server against one shared current
 * receipt, _curentReceipt. A payment runs in two steps. Payment stores the request's parameters
 * under its PaymentKey and starts cash or card payments at once. GetPayment is then polled with
 * the same key to supply a gift certificate number or QR code when asked, to cancel a running bank
 * terminal operation, and to report Wait until the receipt stops paying; both hold _syncPayment,
 * so a start and a poll never overlap. The assistant operations log in by barcode, check the
 * self-service permission, and either undo payments on an open receipt or find a refund receipt
 * and load it by index as the new current receipt.
 */
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using System;
using System.Collections.Generic;
using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using ScoPlugin.Common.BaseTypes.Response.Results;
using ScoPlugin.Exceptions;
using ScoPlugin.ReceiptWrapper;
using QuaneRen.Globals;
using System.Threading;
using Newtonsoft.Json;
using ReceiptType = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptType;

namespace ScoPlugin.TcpServer
{
    public partial class TcpServerManager
    {
        #region Methods

        /// <summary>
        /// Polls, completes or cancels the payment stored by Payment under param.PaymentKey, and
        /// reports its message, QR code and status.
        /// </summary>
        private GetPaymentResult GetPayment(GetPaymentParams param)
        {
            // Shares the lock with Payment, so a poll never reads the receipt while a start is
            // changing it.
            lock (_syncPayment)
            {
                // RequiredParam survives only on the early returns that ask for a certificate
                // number or QR code; every other path overwrites it with Wait or Successful.
                var answer = new GetPaymentResult { ResultType = ResultType.RequiredParam };

                if (!_domainCommon.IsOpenWorkDay)
                {
                    throw new ScoException(ErrorType.ShiftClosed,
                        "Операция не допустима на закрытой смене!") { IsUser = true };
                }

                // Re-applies the session's cashier before the receipt is touched; the assistant
                // operations below log in with an assistant barcode instead.
                _domainCommon.SetCashier(_domainCommon.SessionInfo.CashierId);

                // Only existence and the Sale type are checked here, not IsOpen as in Payment.
                if (_curentReceipt == null || _curentReceipt.ReceiptType != ReceiptType.Sale)
                {
                    throw new ScoException(ErrorType.Base,
                        "Нет доступного чека!")
                    {
                        IsUser = true
                    };
                }

                // A key is known only after Payment stored it, and Payment removes it again when
                // its start fails, so polls for such a key end here.
                if (!_curentReceipt.PaymentParams.ContainsKey(param.PaymentKey))
                {
                    throw new ScoException(ErrorType.Base,
                        "Данная оплата не была инициализоварована!")
                    {
                        IsUser = true
                    };
                }

                var paymentParam = _curentReceipt.PaymentParams[param.PaymentKey];

                // List.Find returns null when no entry matches; Payment refused unknown ids before
                // storing these parameters, so a match is expected while _paymentTypes is
                // unchanged.
                var paymentType = _paymentTypes.Find((p) => { return p.PaymentId == paymentParam.PaymentId; });

                //Отменяем
                if (param.IsCancel)
                {
                    // On cancel, a running bank terminal operation is stopped before the status is
                    // read, so the answer reflects the stopped state.
                    var bankTerminalManager = _curentReceipt.BankTerminal;

                    if (bankTerminalManager != null && bankTerminalManager.IsExecuted)
                    {
                        bankTerminalManager.StopPayment();

                        // Waits at most 600 × 100 ms, about 60 seconds, for the terminal to
                        // finish; after that the status is reported whatever the terminal state.
                        for (int i = 0; bankTerminalManager.IsExecuted && i < 600; i++)
                        {
                            Thread.Sleep(100);
                        }
                    }
                }

                // Starts a payment from a poll only once per key and never on cancel; the
                // StartPayments entry added after a start keeps later polls out of this branch.
                if (!_curentReceipt.StartPayments.ContainsKey(param.PaymentKey) && !param.IsCancel)
                {
                    if (paymentType.PaymentType == PaymentType.GiftCertificate)
                    {
                        // An empty or missing additional value means the certificate number has
                        // not been supplied yet.
                        if (!string.IsNullOrEmpty(param.AddParameter?.Value))
                        {
                            var code = param.AddParameter.Value;

                            //Проверка  сертификата на сумму остатка
                            MPBankTerminalManager bankTerminalManager = null;

                            try
                            {
                                // Borrows the certificate terminal's manager; the finally block
                                // gives it back even when the balance check throws.
                                bankTerminalManager =
                                    _domainCommon.DeviceManager.BankTerminalHolder.GetBankTerminalManager(
                                        _domainCommon.CertificateTerminal);

                                var accountInfo =
                                    bankTerminalManager.GetAccountsInfo(code);

                                // Without account data the balance is unknown, so the payment is
                                // refused; the manager is still freed in finally.
                                if (accountInfo == null || accountInfo.Length == 0)
                                {
                                    throw new ScoException(ErrorType.Base, "Не удается установить остаток сертификата!")
                                    {
                                        IsUser = true
                                    };
                                }

                                // Balances come in hundredths, so they are divided by 100 and the
                                // sum is capped to that. Example: DecimalAmount 150000 gives 1500;
                                // a requested 2000 becomes 1500 and the rest stays due, while a
                                // requested 1000 is kept.
                                if (paymentParam.Sum >
                                    accountInfo[0].AccountSumma.DecimalAmount / 100)
                                {
                                    paymentParam.Sum =
                                        accountInfo[0].AccountSumma.DecimalAmount / 100;
                                }
                            }
                            finally
                            {
                                if (bankTerminalManager != null)
                                {
                                    _domainCommon.DeviceManager.BankTerminalHolder.FreeBankTerminalManager(
                                        bankTerminalManager);
                                }
                            }

                            // The error text is read before ResetReceiptError clears the receipt
                            // error, so the thrown message still carries it.
                            if (
                                !_curentReceipt.PaymentNotWhile(
                                    _paymentTypes.Find((p) => { return p.PaymentId == paymentParam.PaymentId; })
                                        .CashDeskPaymentType,
                                    paymentParam.Sum, false, out var processed, code))
                            {
                                var error = GetErrorMessage();
                                _curentReceipt.ResetReceiptError(false);
                                throw new ScoException(ErrorType.Base, error)
                                {
                                    IsUser = true
                                };
                            }

                            // Dictionary.Add throws on a duplicate key, but this branch runs only
                            // when the key is absent.
                            _curentReceipt.StartPayments.Add(param.PaymentKey, true);
                        }
                        else
                        {
                            // Key 1 asks the client to repeat GetPayment with the certificate
                            // number in AddParameter.
                            answer.AddParameter = new AddParam()
                            {
                                Key = 1,
                                Name = "Номер подарочного сертификата"
                            };
                            return answer;
                        }
                    }
                    else if (paymentType.PaymentType == PaymentType.QrPhone)
                    {
                        // QR payments take the scanned code as-is, with no balance check and no
                        // cap on the sum.
                        if (!string.IsNullOrEmpty(param.AddParameter?.Value))
                        {
                            var code = param.AddParameter.Value;

                            if (!_curentReceipt.PaymentNotWhile(
                                _paymentTypes.Find((p) => { return p.PaymentId == paymentParam.PaymentId; })
                                    .CashDeskPaymentType,
                                paymentParam.Sum, false, out var processed, code))
                            {
                                var error = GetErrorMessage();
                                _curentReceipt.ResetReceiptError(false);
                                throw new ScoException(ErrorType.Base, error)
                                {
                                    IsUser = true
                                };
                            }

                            _curentReceipt.StartPayments.Add(param.PaymentKey, true);
                        }
                        else
                        {
                            // Asks the client to repeat GetPayment with the QR code in
                            // AddParameter.
                            answer.AddParameter = new AddParam()
                            {
                                Key = 1,
                                Name = "Qr-код"
                            };
                            return answer;
                        }
                    }
                    else if (paymentType.PaymentType == PaymentType.Card)
                    {
                        // Blocks in 100 ms steps, holding _syncPayment, until the receipt has a
                        // bank terminal code or reports a payment error; only a poll that has not
                        // started this key reaches this loop.
                        while (string.IsNullOrEmpty(_curentReceipt.BankTerminalCode) && !_curentReceipt.GetPaymentError())
                        {
                            Thread.Sleep(100);
                        }
                    }
                }

                //Сообщение с сертификатом
                var messageBankTermial = _curentReceipt.BankTerminalMessage;

                // Bank terminal text is passed on for every type except cash.
                if (!string.IsNullOrEmpty(messageBankTermial))
                {
                    if (paymentType.PaymentType != PaymentType.Cash)
                    {
                        answer.Message = messageBankTermial;
                    }
                }

                //Qr код для платежа
                var qr = _curentReceipt.BankTerminalCode;
                // A non-empty code is sent so the client can show it for the QR payment.
                if (!string.IsNullOrEmpty(qr))
                {
                    answer.QrCode = qr;
                }

                // The client is expected to keep polling while the answer is Wait.
                if (_curentReceipt.IsPaymenting)
                {
                    answer.ResultType = ResultType.Wait;
                }
                else
                {
                    answer.ResultType = ResultType.Successful;
                }

                //Проверка на ошибки
                if (_curentReceipt.RestSum != 0 && _curentReceipt.GetPaymentError())
                {
                    throw new ScoException(ErrorType.Base, GetErrorMessage())
                    {
                        IsUser = true
                    };
                }

                return answer;
            }
        }

        /// <summary>
        /// Registers a payment under param.PaymentKey; cash and card are started here, other types
        /// answer RequiredParam and continue through GetPayment.
        /// </summary>
        private PaymentResult Payment(PaymentParams param)
        {
            lock (_syncPayment)
            {
                // PaymetRequestKey echoes the key the client has to use for the GetPayment polls.
                var answer = new PaymentResult
                {
                    ResultType = ResultType.Successful,
                    PaymetRequestKey = param.PaymentKey
                };

                if (!_domainCommon.IsOpenWorkDay)
                {
                    throw new ScoException(ErrorType.ShiftClosed,
                        "Операция не допустима на закрытой смене!") { IsUser = true };
                }

                // A shift running longer than 24 hours blocks new payments; GetPayment does not
                // check this, so polls of running payments still work.
                if (_domainCommon.IsWorkDayExceed)
                {
                    throw new ScoException(ErrorType.ShiftClosed,
                        "Смена превысила 24 часа!") { IsUser = true };
                }

                _domainCommon.SetCashier(_domainCommon.SessionInfo.CashierId);

                if ((_curentReceipt == null || !_curentReceipt.IsOpen) || _curentReceipt.ReceiptType != ReceiptType.Sale)
                {
                    throw new ScoException(ErrorType.PaymentProcess,
                        "Нет открытого чека!") { IsUser = true };
                }

                var paymentType = _paymentTypes.Find((p) => { return p.PaymentId == param.PaymentId; });

                // An unknown PaymentId is reported with IsUser false, unlike the other refusals
                // here.
                if (paymentType == null)
                {
                    throw new ScoException(ErrorType.PaymentProcess,
                        "Не удается установить тип платежа!")
                    { IsUser = false };
                }

                // A repeated request with the same key replaces the stored parameters, so later
                // polls use the newest sum and type.
                if (_curentReceipt.PaymentParams.ContainsKey(param.PaymentKey))
                {
                    _curentReceipt.PaymentParams[param.PaymentKey] = param;
                }
                else
                {
                    _curentReceipt.PaymentParams.Add(param.PaymentKey, param);
                }

                // Postponing is allowed only on a receipt with no payments yet; it returns
                // Successful without entering payment mode or recording a start.
                if (paymentType.PaymentType == PaymentType.Postponed)
                {
                    if (_curentReceipt.Payments.Length > 0)
                        throw new ScoException(ErrorType.Base,
                                "В чеке уже есть оплаты!");

                    try
                    {
                        // The file is written before the domain save; a failure is logged and
                        // reported as this payment type being unavailable.
                        SavePostponedReceiptInFile();
                    }
                    catch(Exception e)
                    {
                        Log.Write(e, this);
                        throw new ScoException(ErrorType.Base,
                            "Данный тип оплаты недоступен!") { IsUser = true };
                    }

                    // GetErrorMessage may give null, so an empty text is used instead.
                    if (!_domainCommon.SavePostponedReceipt())
                    {
                        throw new ScoException(ErrorType.Base,
                            GetErrorMessage() ?? "");
                    }

                    return answer;
                }

                // Payment mode is switched on once and left on for later payments on the same
                // receipt.
                if (!_curentReceipt.IsPaymentMode)
                {
                    _curentReceipt.IsPaymentMode = true;
                }

                // Only these types start at once; gift certificates, QR payments and other types
                // fall to RequiredParam below.
                if (paymentType.PaymentType == PaymentType.Postponed || paymentType.PaymentType == PaymentType.Cash ||
                    paymentType.PaymentType == PaymentType.Card || paymentType.PaymentType == PaymentType.Card)
                {
                    // A key that was already started is not paid again; its state is reported.
                    if (_curentReceipt.StartPayments.ContainsKey(param.PaymentKey))
                    {
                        // Repeated requests for a started key just report Wait or Successful, with
                        // no second payment.
                        if (_curentReceipt.IsPaymenting)
                        {
                            answer.ResultType = ResultType.Wait;
                        }
                        return answer;
                    }

                    // Starts the payment for the stored sum; the processed flag is not read.
                    if (
                        !_curentReceipt.PaymentNotWhile(
                            _paymentTypes.Find((p) => { return p.PaymentId == param.PaymentId; })
                                .CashDeskPaymentType, param.Sum, false, out var processed))
                    {
                        // The message is read before the reset clears the receipt error.
                        var error = GetErrorMessage();
                        _curentReceipt.ResetReceiptError(false);
                        // The key of a start that failed is dropped, so a poll of it is refused
                        // instead of waiting for a payment that never began.
                        _curentReceipt.PaymentParams.Remove(param.PaymentKey);
                        throw new ScoException(ErrorType.Base, error)
                        {
                            IsUser = true
                        };
                    }

                    // Wait tells the client to poll GetPayment until the receipt finishes paying.
                    if (_curentReceipt.IsPaymenting)
                    {
                        answer.ResultType = ResultType.Wait;
                    }

                    // An error found right after a successful start throws before StartPayments is
                    // updated, while the key stays in PaymentParams.
                    if (_curentReceipt.GetPaymentError())
                    {
                        throw new ScoException(ErrorType.Base, GetErrorMessage())
                        {
                            IsUser = true
                        };
                    }

                    // A key that was already started has returned above, so each key is added once.
                    _curentReceipt.StartPayments.Add(param.PaymentKey, true);
                }
                else
                {
                    // Tells the client to continue with GetPayment, which asks for the certificate
                    // number or QR code.
                    answer.ResultType = ResultType.RequiredParam;
                }

                return answer;
            }
        }

        /// <summary>
        /// Removes payments from the open sale receipt after an assistant logs in with a barcode
        /// that holds the self-service permission.
        /// </summary>
        private CancelPaymentResult CancelPayment(CancelPaymentParams param)
        {
            var answer = new CancelPaymentResult { ResultType = ResultType.Successful };

            try
            {
                // Login failures surface as AssistantNotFound with the domain's message.
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException e)
            {
                throw new ScoException(ErrorType.AssistantNotFound, e.Message);
            }

            // The permission is checked for the cashier now logged in, so the assistant's rights
            // decide.
            if (!_domainCommon.CheckPermission(CashierPermissions.PermitWorkingOnCashDeskServiceDesk))
            {
                throw new ScoException(ErrorType.Rights,
                    "Кассир не имеет права работать на кассе самообслуживания!");
            }

            // Only an open sale receipt can be processed here; refund receipts go through
            // CancelPaymentRefundReceipt.
            if ((_curentReceipt == null || !_curentReceipt.IsOpen) || _curentReceipt.ReceiptType != ReceiptType.Sale)
            {
                throw new ScoException(ErrorType.PaymentProcess,
                    "Отсутствует чек для отмены оплаты оплаты!");
            }

            // With no payments nothing is called and the answer is still Successful.
            if (_curentReceipt.Payments.Length > 0)
            {
                // Calls the receipt's Payment with no payment type, a zero sum and the third flag
                // set; a failure is reported with the receipt's message after its error is reset.
                if (!_curentReceipt.Payment(null, 0, true, false, out var processed))
                {
                    var error = GetErrorMessage();
                    _curentReceipt.ResetReceiptError(false);
                    throw new ScoException(ErrorType.PaymentProcess, error);
                }
            }

            return answer;
        }

        /// <summary>
        /// Same steps as CancelPayment, but for an open refund receipt.
        /// </summary>
        private CancelPaymentRefundReceiptResult CancelPaymentRefundReceipt(CancelPaymentRefundReceiptParams param)
        {
            var answer = new CancelPaymentRefundReceiptResult { ResultType = ResultType.Successful };

            try
            {
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException e)
            {
                throw new ScoException(ErrorType.AssistantNotFound, e.Message);
            }

            if (!_domainCommon.CheckPermission(CashierPermissions.PermitWorkingOnCashDeskServiceDesk))
            {
                throw new ScoException(ErrorType.Rights,
                    "Кассир не имеет права работать на кассе самообслуживания!");
            }

            // The only difference from CancelPayment: the receipt must be a refund.
            if ((_curentReceipt == null || !_curentReceipt.IsOpen) || _curentReceipt.ReceiptType != ReceiptType.Refund)
            {
                throw new ScoException(ErrorType.PaymentProcess,
                    "Отсутствует чек для отмены оплаты оплаты!");
            }

            if (_curentReceipt.Payments.Length > 0)
            {
                if (!_curentReceipt.Payment(null, 0, true, false, out var processed))
                {
                    var error = GetErrorMessage();
                    _curentReceipt.ResetReceiptError(false);
                    throw new ScoException(ErrorType.PaymentProcess, error);
                }
            }

            return answer;
        }

        /// <summary>
        /// Lists receipts that can be refunded for a cash desk id and fiscal number, after an
        /// assistant login, the permission check and the shift checks.
        /// </summary>
        private FindRefundReceiptResult FindRefundReceipt(FindRefundReceiptParams param)
        {
            var answer = new FindRefundReceiptResult
            {
                ResultType = ResultType.Successful,
                Receipts = new List<FindRefundReceipt>()
            };

            try
            {
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException e)
            {
                throw new ScoException(ErrorType.AssistantNotFound, e.Message);
            }

            if (!_domainCommon.CheckPermission(CashierPermissions.PermitWorkingOnCashDeskServiceDesk))
            {
                throw new ScoException(ErrorType.Rights,
                    "Кассир не имеет права работать на кассе самообслуживания!");
            }

            if (!_domainCommon.IsOpenWorkDay)
            {
                throw new ScoException(ErrorType.ShiftClosed,
                    "Операция не допустима на закрытой смене!") { IsUser = true };
            }

            if (_domainCommon.IsWorkDayExceed)
            {
                throw new ScoException(ErrorType.ShiftClosed,
                        "Смена превысила 24 часа!")
                {
                    IsUser = true
                };
            }

            // A sale with items is refused rather than dropped, so the assistant has to cancel it
            // on purpose.
            if (_curentReceipt != null && _curentReceipt.IsOpen &&
                _curentReceipt.ReceiptType == ReceiptType.Sale &&
                _curentReceipt.ReceiptItems.Length > 0)
            {
                throw new ScoException(ErrorType.Base, "Открыт чек продажи, его необходимо отменить!");
            }

            // An open receipt without sale items is cancelled before the search; the error is
            // reset before each attempt, and a second failure throws.
            if (_curentReceipt != null && _curentReceipt.IsOpen)
            {
                _curentReceipt.ResetReceiptError(false);
                if (!_curentReceipt.CancelReceipt(out var processed))
                {
                    _curentReceipt.ResetReceiptError(false);
                    if (!_curentReceipt.CancelReceipt(out processed))
                    {
                        _curentReceipt.ResetReceiptError(false);
                        throw new ScoException(ErrorType.Base, GetErrorMessage() ?? "");
                    }
                }
            }

            // No result, null or empty, is reported as ReceiptNotFound.
            var list = _domainCommon.FindRefundScoServer(param.CashDeslId, param.FRecNum);

            if (list == null || list.Count == 0)
            {
                throw new ScoException(ErrorType.ReceiptNotFound,
                    "Чек не найден!");
            }

            // Each found receipt gets its position in the list as Id, 0, 1, 2 and so on;
            // SelectRefundReceipt parses it back into that index.
            var i = 0;
            foreach (RefundReceiptCaption item in list)
            {
                // CloseTime joins Date and Time with no separator and parses them with the exact
                // format dd.MM.yyyyHH:mm:ss, which throws a FormatException for other layouts; Sum
                // divides hundredths by 100, so 12345 gives 123.45.
                answer.Receipts.Add(new FindRefundReceipt()
                {
                    CashDeskId = item.CashDeskId,
                    CloseTime = DateTime.ParseExact(item.Date + item.Time, "dd.MM.yyyyHH:mm:ss", null),
                    FRecNum = item.FiscalNumber,
                    Sum = item.Summa.DecimalAmount / 100,
                    Id = i.ToString()
                });
                i++;
            }

            return answer;
        }

        /// <summary>
        /// Loads the refund receipt chosen from FindRefundReceipt's list and makes it the current
        /// receipt.
        /// </summary>
        private SelectRefundReceiptResult SelectRefundReceipt(SelectRefundReceiptParams param)
        {
            var answer = new SelectRefundReceiptResult { ResultType = ResultType.Successful };

            try
            {
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException e)
            {
                throw new ScoException(ErrorType.AssistantNotFound, e.Message);
            }

            if (!_domainCommon.CheckPermission(CashierPermissions.PermitWorkingOnCashDeskServiceDesk))
            {
                throw new ScoException(ErrorType.Rights,
                    "Кассир не имеет права работать на кассе самообслуживания!");
            }

            // Same guard as in FindRefundReceipt: a sale with items must be cancelled by the
            // assistant first.
            if (_curentReceipt != null && _curentReceipt.IsOpen &&
                _curentReceipt.ReceiptType == ReceiptType.Sale &&
                _curentReceipt.ReceiptItems.Length > 0)
            {
                throw new ScoException(ErrorType.Base, "Открыт чек продажи, его необходимо отменить!");
            }

            // Cancels an open empty receipt up to twice, resetting the receipt error before each
            // attempt, so the refund starts on a clean slate.
            if (_curentReceipt != null && _curentReceipt.IsOpen)
            {
                _curentReceipt.ResetReceiptError(false);
                if (!_curentReceipt.CancelReceipt(out var processed))
                {
                    _curentReceipt.ResetReceiptError(false);
                    if (!_curentReceipt.CancelReceipt(out processed))
                    {
                        _curentReceipt.ResetReceiptError(false);
                        throw new ScoException(ErrorType.Base, GetErrorMessage() ?? "");
                    }
                }
            }

            // Id is the list index given by FindRefundReceipt; int.Parse throws on text that is
            // not a whole number.
            var identifier = int.Parse(param.Id);
            _domainCommon.LoadRefundScoServer(identifier);
            // The new refund receipt replaces _curentReceipt at once, even when it then turns out
            // not to be open.
            _curentReceipt = new SimpleReceipt(SystemType.ScoServer, _domainCommon, ReceiptType.Refund);

            // A refund receipt that did not open is reported as not found.
            if (!_curentReceipt.IsOpen)
            {
                throw new ScoException(ErrorType.ReceiptNotFound,
                    "Не найден чек возврата!");
            }

            return answer;
        }
        #endregion
    }
}
