/*
 * Implements receipt-related request handlers of the TCP server manager: adding a discount card,
 * bringing the shared current receipt into a usable state, reporting the last fiscal receipt
 * number and checking a product marking code. AddDiscount and ValidationMarkingCode both call
 * ReceiptStateValidate for a sales receipt before they touch the shared _curentReceipt field, and
 * they turn a Question result into a ScoException. ReceiptStateValidate and its variant
 * ReceiptStateValidateEmpty cancel or replace _curentReceipt when its type does not match the
 * request. When a cancel fails in a way that needs an operator answer, they return a Question, and
 * a later call carrying QuestionResult applies that answer and retries. Failures are reported by
 * throwing ScoException with an ErrorType and, in places, the IsUser flag.
 */
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using ScoPlugin.Common.BaseTypes.Response.Results;
using ScoPlugin.ReceiptWrapper;
using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Response;
using ScoPlugin.Exceptions;
using System;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using ReceiptType = ScoPlugin.Common.BaseTypes.Enums.ReceiptType;
using DomainReceiptType = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptType;

// ReSharper disable SuggestVarOrType_SimpleTypes
// ReSharper disable SuggestVarOrType_Elsewhere
namespace ScoPlugin.TcpServer
{
    // ReSharper disable once InconsistentNaming
    public partial class TcpServerManager
    {
        /// <summary>
        /// Applies a scanned discount card to the current sales receipt. This request carries no
        /// answer to a question, so a Question result from validation is turned into an error and
        /// the caller never receives a Question.
        /// </summary>
        private AddDiscountResult AddDiscount(AddDiscountParams param)
        {
            ReceiptStateValidateResult receiptStateValidateResult = ReceiptStateValidate(
                new ReceiptStateValidateParams
                {
                    ReceiptType = ReceiptType.Sales
                });

            if (receiptStateValidateResult.ResultType == ResultType.Question)
                throw new ScoException(ErrorType.Base, receiptStateValidateResult.QuestionMessage);

            // Validation may leave a receipt object that is not open yet; it is opened here so the
            // card can be attached.
            if (!_curentReceipt.IsOpen)
                _curentReceipt.Open();

            // A discount is accepted only before payment starts; a receipt with one or more
            // payments is rejected.
            if (_curentReceipt.Payments.Length > 0)
                throw new ScoException(ErrorType.Base, "В чеке уже есть оплаты!") {IsUser = false};

            if (_curentReceipt.AddDiscountCard(param.DiscountBarcode))
                return new AddDiscountResult {ResultType = ResultType.Successful};

            // AddDiscountCard returned false; the reason is read back through GetErrorMessage and
            // reported with IsUser set.
            throw new ScoException(ErrorType.Base, GetErrorMessage()) {IsUser = true};
        }

        /// <summary>
        /// Makes _curentReceipt match the requested receipt type, but only while a work day is
        /// open; with no open work day it changes nothing and reports Successful. It returns
        /// Question when a cancel fails with sended set and the caller has supplied no answer. A
        /// call carrying QuestionResult applies the answer through ResetReceiptError and runs the
        /// check again. Other cancel failures throw, except for refund receipts, which are
        /// discarded.
        /// </summary>
        private ReceiptStateValidateResult ReceiptStateValidate(ReceiptStateValidateParams param)
        {
            if (_domainCommon.IsOpenWorkDay)
            {
                // With no assistant barcode the session cashier is selected again; otherwise the
                // assistant logs in, so the receipt work below runs under that operator.
                if (string.IsNullOrEmpty(param.AssistantBarcode))
                    _domainCommon.SetCashier(_domainCommon.SessionInfo.CashierId);
                else
                    _domainCommon.Login(param.AssistantBarcode);
                // When the current receipt already has the requested type nothing is done; for
                // example, a second Sales request with an existing sale receipt falls straight
                // through to Successful.
                if (_curentReceipt == null || _curentReceipt.ReceiptType != GetReceipType(param.ReceiptType))
                {
                    // Only an open receipt of another type is cancelled; a receipt that is not
                    // open is simply replaced below.
                    if (_curentReceipt != null && _curentReceipt.IsOpen &&
                        _curentReceipt.ReceiptType != GetReceipType(param.ReceiptType))
                        if (!_curentReceipt.CancelReceipt(out bool sended))
                        {
                            // A failed cancel that reports sended as true is turned into a
                            // question for the operator rather than an error.
                            if (sended)
                            {
                                if (param.QuestionResult != null)
                                {
                                    // The answer is applied, cleared so the recursive call cannot
                                    // reuse it, and validation runs again; the recursive call's
                                    // result is returned as this call's result.
                                    _curentReceipt.ResetReceiptError(param.QuestionResult.Value);
                                    param.QuestionResult = null;
                                    return ReceiptStateValidate(param);
                                }
                                else
                                {
                                    return new ReceiptStateValidateResult
                                    {
                                        ResultType = ResultType.Question, QuestionMessage = GetErrorMessage()
                                    };
                                }
                            }
                            else
                            {
                                // A failed refund cancel without sended is handled by creating a
                                // fresh refund receipt object, cancelling through it and dropping
                                // the reference, so no exception is thrown for refunds; the result
                                // of that second cancel is not checked.
                                if (_curentReceipt.ReceiptType == DomainReceiptType.Refund)
                                {
                                    _curentReceipt = new SimpleReceipt(SystemType.CashDesk, _domainCommon,
                                        DomainReceiptType.Refund);
                                    _curentReceipt.CancelReceipt(out sended);
                                    _curentReceipt = null;
                                }
                                else
                                {
                                    // A non-refund receipt that cannot be cancelled stops
                                    // validation with the message from GetErrorMessage.
                                    throw new ScoException(ErrorType.Base, GetErrorMessage());
                                }
                            }
                        }

                    // A new sale receipt object is created at this point whatever type was
                    // requested. If it already reports IsOpen, it is cancelled and then recreated,
                    // so that on success validation ends with a new sale receipt.
                    _curentReceipt = new SimpleReceipt(SystemType.CashDesk, _domainCommon, DomainReceiptType.Sale);
                    if (_curentReceipt.IsOpen)
                        if (_curentReceipt.CancelReceipt(out bool sended))
                        {
                            _curentReceipt = new SimpleReceipt(SystemType.CashDesk, _domainCommon, DomainReceiptType.Sale);
                        }
                        else if (sended)
                        {
                            // Same question-and-retry handling as for the mismatched receipt
                            // above: the answer is applied and cleared before the recursive call.
                            if (param.QuestionResult != null)
                            {
                                _curentReceipt.ResetReceiptError(param.QuestionResult.Value);
                                param.QuestionResult = null;
                                return ReceiptStateValidate(param);
                            }
                            else
                            {
                                return new ReceiptStateValidateResult
                                {
                                    ResultType = ResultType.Question, QuestionMessage = GetErrorMessage()
                                };
                            }
                        }
                        else
                        {
                            throw new ScoException(ErrorType.Base, GetErrorMessage());
                        }
                }
            }

            return new ReceiptStateValidateResult {ResultType = ResultType.Successful};
        }

        /// <summary>
        /// Follows the same flow as ReceiptStateValidate, except that a receipt is cancelled only
        /// when it has no items, meaning ReceiptItems is null or empty. A mismatched or open
        /// receipt that holds items is not cancelled, yet _curentReceipt is still replaced by a new
        /// sale receipt and the result is Successful. The question retry calls ReceiptStateValidate
        /// rather than this method, so the retried pass cancels regardless of items.
        /// </summary>
        private ReceiptStateValidateResult ReceiptStateValidateEmpty(ReceiptStateValidateParams param)
        {
            if (_domainCommon.IsOpenWorkDay)
            {
                if (string.IsNullOrEmpty(param.AssistantBarcode))
                    _domainCommon.SetCashier(_domainCommon.SessionInfo.CashierId);
                else
                    _domainCommon.Login(param.AssistantBarcode);
                if (_curentReceipt == null || _curentReceipt.ReceiptType != GetReceipType(param.ReceiptType))
                {
                    // The empty-items check sits inside the type check, so both conditions must
                    // hold before a cancel is attempted.
                    if (_curentReceipt != null && _curentReceipt.IsOpen &&
                        _curentReceipt.ReceiptType != GetReceipType(param.ReceiptType))
                        if (_curentReceipt.ReceiptItems == null || _curentReceipt.ReceiptItems.Length == 0)
                            if (!_curentReceipt.CancelReceipt(out bool sended))
                            {
                                if (sended)
                                {
                                    if (param.QuestionResult != null)
                                    {
                                        _curentReceipt.ResetReceiptError(param.QuestionResult.Value);
                                        param.QuestionResult = null;
                                        return ReceiptStateValidate(param);
                                    }
                                    else
                                    {
                                        return new ReceiptStateValidateResult
                                        {
                                            ResultType = ResultType.Question, QuestionMessage = GetErrorMessage()
                                        };
                                    }
                                }
                                else
                                {
                                    if (_curentReceipt.ReceiptType == DomainReceiptType.Refund)
                                    {
                                        _curentReceipt = new SimpleReceipt(SystemType.CashDesk, _domainCommon,
                                            DomainReceiptType.Refund);
                                        _curentReceipt.CancelReceipt(out sended);
                                        _curentReceipt = null;
                                    }
                                    else
                                    {
                                        throw new ScoException(ErrorType.Base, GetErrorMessage());
                                    }
                                }
                            }

                    _curentReceipt = new SimpleReceipt(SystemType.CashDesk, _domainCommon, DomainReceiptType.Sale);
                    // Here too the open receipt is cancelled only if it has no items; an open
                    // receipt with items is kept and the method reports Successful.
                    if (_curentReceipt.IsOpen)
                        if (_curentReceipt.ReceiptItems == null || _curentReceipt.ReceiptItems.Length == 0)
                            if (_curentReceipt.CancelReceipt(out bool sended))
                            {
                                _curentReceipt = new SimpleReceipt(SystemType.CashDesk, _domainCommon, DomainReceiptType.Sale);
                            }
                            else if (sended)
                            {
                                if (param.QuestionResult != null)
                                {
                                    _curentReceipt.ResetReceiptError(param.QuestionResult.Value);
                                    param.QuestionResult = null;
                                    return ReceiptStateValidate(param);
                                }
                                else
                                {
                                    return new ReceiptStateValidateResult
                                    {
                                        ResultType = ResultType.Question, QuestionMessage = GetErrorMessage()
                                    };
                                }
                            }
                            else
                            {
                                throw new ScoException(ErrorType.Base, GetErrorMessage());
                            }
                }
            }

            return new ReceiptStateValidateResult {ResultType = ResultType.Successful};
        }

        /// <summary>
        /// Returns the last fiscal receipt number after checking the operator. A domain login
        /// failure is rethrown as a Rights error carrying its message, and an operator without the
        /// WorkOnSSK permission is refused with a Rights error too. Unlike the other handlers here,
        /// it does not validate or touch _curentReceipt.
        /// </summary>
        private GetLastRecNumberResult GetLastRecNumber(GetLastRecNumberParams param)
        {
            try
            {
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException ex)
            {
                throw new ScoException(ErrorType.Rights, ex.Message);
            }

            if (!_domainCommon.CheckPermission(CashierPermissions.WorkOnSSK))
                throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
            return new GetLastRecNumberResult() {ResultType = ResultType.Successful, FiscalReceiptNumber = _domainCommon.LastRecNum};
        }

        /// <summary>
        /// Checks the marking code scanned for an article. After receipt validation, the article is
        /// looked up by barcode, and its pack flags select the check. NeedSiEnter, NeedUkzEnter and
        /// NeedSiOrUkzEnter are tested in that order, so only the first flag that is set applies.
        /// An article with none of these flags passes with no code at all.
        /// </summary>
        private ValidationMarkingCodeResult ValidationMarkingCode(ValidationMarkingCodeParams param)
        {
            ReceiptStateValidateResult receiptStateValidateResult = ReceiptStateValidate(
                new ReceiptStateValidateParams()
                {
                    ReceiptType = ReceiptType.Sales
                });

            if (receiptStateValidateResult.ResultType == ResultType.Question)
                throw new ScoException(ErrorType.Base, receiptStateValidateResult.QuestionMessage);

            string art = param.Art.Barcode;
            Article article;
            try
            {
                // A ScoException from the lookup is rethrown unchanged, so the barcode prefix is
                // not added twice. Any other exception is wrapped as a Base error whose message
                // starts with the barcode in square brackets.
                if (!_domainCommon.GetArtInfo(art, out article))
                    throw new ScoException(ErrorType.Base, $"[{art}] " + GetErrorMessage());
            }
            catch (ScoException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new ScoException(ErrorType.Base, $"[{art}] " + e.Message);
            }

            if (article.Pack.NeedSiEnter)
            {
                string si = param.MarkingCode;
                if (string.IsNullOrEmpty(si))
                    throw new ScoException(ErrorType.Base, "Необходимо просканировать код маркировки товара!")
                        { IsUser = true };
                // The article card must carry a GTIN; a value made only of whitespace counts as
                // missing.
                if (string.IsNullOrEmpty(article.Gtin.Trim()))
                    throw new ScoException(ErrorType.Base, "Не задан GTIN в карточке маркируемого товара!");
                // A null SiRegex in the cash profile gives a null match, which falls into the
                // invalid-scan branch, so an unset pattern rejects every code.
                Match match = _domainCommon.CurrentCashProfile.Parameters.SiRegex?.Match(si);
                if (match?.Success == true)
                {
                    // If the pattern has no named gtin group, or the group captured nothing, Value
                    // is empty and the GTIN comparison is skipped. Only a captured, non-empty GTIN
                    // that differs from the article's GTIN is rejected.
                    string gtin = match.Groups["gtin"]?.Value;
                    if (!string.IsNullOrEmpty(gtin) && gtin != article.Gtin)
                        throw new ScoException(ErrorType.Base, "Код маркировки не соответствует даному товару!")
                            { IsUser = true };
                }
                else
                    throw new ScoException(ErrorType.Base, "Код маркировки просканирован неверно!") { IsUser = true };
                // Duplicates are searched for only when the receipt is open.
                if (_curentReceipt.IsOpen && _curentReceipt.ContainsSi(si))
                    throw new ScoException(ErrorType.Base, "Код маркировки уже был отсканирован в данном чеке!")
                        { IsUser = true };
            }
            else if (article.Pack.NeedUkzEnter)
            {
                string ukz = param.MarkingCode;
                if (string.IsNullOrEmpty(ukz))
                    throw new ScoException(ErrorType.Base, "Необходимо просканировать код маркировки товара!")
                        { IsUser = true };
                if (string.IsNullOrEmpty(article.Gtin.Trim()))
                    throw new ScoException(ErrorType.Base, "Не задан GTIN в карточке маркируемого товара!");
                // This branch only checks the code against UkzRegex and takes no GTIN from it. The
                // GTIN check above therefore only requires that the card has a GTIN.
                Match match = _domainCommon.CurrentCashProfile.Parameters.UkzRegex?.Match(ukz);
                if (match?.Success != true)
                    throw new ScoException(ErrorType.Base, "Код маркировки отсканирован неверно!") { IsUser = true };
                if (_curentReceipt.IsOpen && _curentReceipt.ContainsUkz(ukz))
                    throw new ScoException(ErrorType.Base, "Код маркировки уже был отсканирован в данном чеке!")
                        { IsUser = true };
            }
            else if (article.Pack.NeedSiOrUkzEnter)
            {
                string si = param.MarkingCode;
                if (string.IsNullOrEmpty(si))
                    throw new ScoException(ErrorType.Base, "Необходимо просканировать код маркировки товара!")
                        { IsUser = true };
                if (string.IsNullOrEmpty(article.Gtin.Trim()))
                    throw new ScoException(ErrorType.Base, "Не задан GTIN в карточке маркируемого товара!");
                // The code is tried against SiRegex first and only then against UkzRegex. A code
                // that matches both patterns is treated as Si, GTIN comparison included.
                Match match = _domainCommon.CurrentCashProfile.Parameters.SiRegex?.Match(si);
                if (match?.Success == true)
                {
                    string gtin = match.Groups["gtin"]?.Value;
                    if (!string.IsNullOrEmpty(gtin) && gtin != article.Gtin)
                        throw new ScoException(ErrorType.Base, "Код маркировки не соответствует даному товару!")
                            { IsUser = true };
                    // Unlike the single-kind branches, the duplicate checks in this branch do not
                    // test IsOpen first.
                    if (_curentReceipt.ContainsSi(si))
                        throw new ScoException(ErrorType.Base, "Код маркировки уже был отсканирован в данном чеке!")
                            { IsUser = true };
                }
                else if (_domainCommon.CurrentCashProfile.Parameters.UkzRegex?.Match(si)?.Success == true)
                {
                    if (_curentReceipt.ContainsUkz(si))
                        throw new ScoException(ErrorType.Base, "Код маркировки уже был отсканирован в данном чеке!")
                            { IsUser = true };
                }
                else
                    throw new ScoException(ErrorType.Base, "Код маркировки просканирован неверно!") { IsUser = true };
            }

            // Success only means the code passed these checks; nothing is added to the receipt
            // here.
            return new ValidationMarkingCodeResult {ResultType = ResultType.Successful};
        }
    }
}
