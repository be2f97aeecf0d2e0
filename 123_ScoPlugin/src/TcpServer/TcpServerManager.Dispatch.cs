/*
 * Dispatches one request to its handler and wraps the outcome in a reply. The caller passes both
 * the request already read as Request<BaseParams> and the raw JSON text it came from. The parsed
 * object supplies only Method and RequestKey, and the raw text is read again into the typed
 * request each method needs before its Parameters go to the handler. Handler results are stored as
 * BaseResult in response.Result. Failures reach response.Error through two catch blocks: one keeps
 * a ScoException's ErrorType, message and IsUser, the other reports any other exception as
 * ErrorType.Base.
 */
using Newtonsoft.Json;
using ScoPlugin.Common.BaseTypes;
using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Requests;
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using ScoPlugin.Common.BaseTypes.Response;
using ScoPlugin.Common.BaseTypes.Response.Results;
using ScoPlugin.Exceptions;
using System;

namespace ScoPlugin.TcpServer
{
    public partial class TcpServerManager
    {
        /// <summary>
        /// Builds one reply per request. The reply always carries the request's Method and
        /// RequestKey, so the caller can match it to its request even when it holds an error.
        /// Exceptions never leave this method; every failure is turned into response.Error, and the
        /// reply is returned either way.
        /// </summary>
        private Response<BaseResult> RunMethod(Request<BaseParams> request, string reqStrData)
        {
            // Created before the try so that both catch blocks write their Error onto this same
            // object, which is the one returned. Nothing else of the incoming request is used; its
            // Parameters are ignored in favour of the typed copy read from reqStrData.
            var response = new Response<BaseResult>(request.Method, request.RequestKey);
            try
            {
                // Dispatch is by Method only. reqStrData is deserialized a second time into the
                // Request type for that method, so the fields in Parameters must match the
                // parameter class named in each case. A field that does not match is left at its
                // default value instead of being reported.
                switch (request.Method)
                {
                    // CheckWorkDay, GetCashDeskSettings, GetPackages and GetQuickSearch take no
                    // parameters, so reqStrData is not read for them.
                    case MethodType.GetWorkDayState:
                        // The handler's return value is stored as it is. A null result is stored
                        // as null with Error unset, so the reply looks successful but carries no
                        // result.
                        var checkWorkDayResult = GetWorkDayState();
                        response.Result = checkWorkDayResult;
                        break;
                    case MethodType.CheckAssistant:
                        // Deserialization errors in this case and the ones like it are not wrapped
                        // here. They reach the generic catch at the bottom and come back as
                        // ScoError with IsUser left unset.
                        var checkAssistantRequest =
                            JsonConvert.DeserializeObject<Request<CheckAssistantParams>>(reqStrData);
                        // If reqStrData is the JSON literal null, DeserializeObject returns null,
                        // and reading Parameters throws NullReferenceException, which the generic
                        // catch reports under ErrorType.Base. Whatever Parameters holds, including
                        // null, is passed on without any check here, so validating it is left to
                        // each handler.
                        var checkAssistantResult = CheckAssistant(checkAssistantRequest.Parameters);
                        response.Result = checkAssistantResult;
                        break;
                    case MethodType.CloseWorkDay:
                        // Every case uses its own variable names because all switch sections share
                        // one scope. Declaring the same local name, such as result, in two cases
                        // would not compile.
                        var closeWorkDayRequest =
                            JsonConvert.DeserializeObject<Request<CloseWorkDayParams>>(reqStrData);
                        var closeWorkDayResult = CloseWorkDay(closeWorkDayRequest.Parameters);
                        response.Result = closeWorkDayResult;
                        break;
                    case MethodType.OpenWorkDay:
                        var openWorkDayRequest =
                            JsonConvert.DeserializeObject<Request<OpenWorkDayParams>>(reqStrData);
                        var openWorkDayResult = OpenWorkDay(openWorkDayRequest.Parameters);
                        response.Result = openWorkDayResult;
                        break;
                    case MethodType.GetCashDeskSettings:
                        // The raw text is skipped on this path, so even a Parameters field that
                        // would fail to parse for other methods cannot make this call fail.
                        var getCashDeskSettingsResult = GetCashDeskSettings();
                        response.Result = getCashDeskSettingsResult;
                        break;
                    case MethodType.XReport:
                        var xReportRequest =
                            JsonConvert.DeserializeObject<Request<XReportParams>>(reqStrData);
                        var xReportResult = XReport(xReportRequest.Parameters);
                        response.Result = xReportResult;
                        break;
                    case MethodType.GetPackages:
                        var getPackagesResult = GetPackages();
                        response.Result = getPackagesResult;
                        break;
                    case MethodType.GetQuickSearch:
                        var getQuickSearchResult = GetQuickSearch();
                        response.Result = getQuickSearchResult;
                        break;
                    case MethodType.GetQuickSearchArtInfo:
                        var getQuickSearchArtInfoRequest = JsonConvert.DeserializeObject<Request<GetQuickSearchArtInfoParams>>(reqStrData);
                        var getQuickSearchArtInfoResult = GetQuickSearchArtInfo(getQuickSearchArtInfoRequest.Parameters);
                        response.Result = getQuickSearchArtInfoResult;
                        break;
                    case MethodType.TestReceipt:
                        var testReceiptRequest =
                            JsonConvert.DeserializeObject<Request<TestReceiptParams>>(reqStrData);
                        var testReceiptResult = TestReceipt(testReceiptRequest.Parameters);
                        response.Result = testReceiptResult;
                        break;
                    case MethodType.GetInfo:
                        var getInfoRequest =
                            JsonConvert.DeserializeObject<Request<GetInfoParams>>(reqStrData);
                        var getInfoResult = GetInfo(getInfoRequest.Parameters);
                        response.Result = getInfoResult;
                        break;
                    case MethodType.GetLastRecNumber:
                        var getLastRecNumberRequest =
                            JsonConvert.DeserializeObject<Request<GetLastRecNumberParams>>(reqStrData);
                        var getLastRecNumberResult = GetLastRecNumber(getLastRecNumberRequest.Parameters);
                        response.Result = getLastRecNumberResult;
                        break;
                    // This case reads the request but never passes it on. The reply always has
                    // ResultType.Error in its result, while response.Error stays empty.
                    case MethodType.ReceiptStateValidate:
                        // Deserialization still runs here. JSON that cannot be read as
                        // Request<ReceiptStateValidateParams> therefore produces an error in
                        // response.Error from the generic catch, instead of the fixed result
                        // below. The parsed value itself is not used.
                        var receiptStateValidateRequest =
                             JsonConvert.DeserializeObject<Request<ReceiptStateValidateParams>>(reqStrData);
                       
                        // The error state is carried only inside the result object, so a caller
                        // that checks only response.Error will treat this reply as a success.
                        response.Result = new ReceiptStateValidateResult() { ResultType = ResultType.Error };
                        break;
                    case MethodType.AddDiscount:
                        var addDiscountRequest =
                            JsonConvert.DeserializeObject<Request<AddDiscountParams>>(reqStrData);
                        var addDiscountResult = AddDiscount(addDiscountRequest.Parameters);
                        response.Result = addDiscountResult;
                        break;
                    case MethodType.ValidationMarkingCode:
                        var ValidationMarkingCodeRequest =
                           JsonConvert.DeserializeObject<Request<ValidationMarkingCodeParams>>(reqStrData);
                        var ValidationMarkingCodeResult = ValidationMarkingCode(ValidationMarkingCodeRequest.Parameters);
                        response.Result = ValidationMarkingCodeResult;
                        break;
                    case MethodType.AddArts:
                        var addArtsRequest =
                            JsonConvert.DeserializeObject<Request<AddArtsParams>>(reqStrData);
                        var addArtsResult = AddArts(addArtsRequest.Parameters);
                        response.Result = addArtsResult;
                        break;
                    case MethodType.CancelReceipt:
                        var cancelReceiptRequest =
                            JsonConvert.DeserializeObject<Request<CancelReceiptParams>>(reqStrData);
                        var cancelReceiptResult = CancelReceipt(cancelReceiptRequest.Parameters);
                        response.Result = cancelReceiptResult;
                        break;
                    case MethodType.PostponeReceipt:
                        var postponeReceiptRequest =
                            JsonConvert.DeserializeObject<Request<PostponeReceiptParams>>(reqStrData);
                        var postponeReceiptResult = PostponeReceipt(postponeReceiptRequest.Parameters);
                        response.Result = postponeReceiptResult;
                        break;
                    case MethodType.GetCurrentReceipt:
                        var getCurrentReceiptRequest =
                            JsonConvert.DeserializeObject<Request<GetCurrentReceiptParams>>(reqStrData);
                        var getCurrentReceiptResult = GetCurrentReceipt(getCurrentReceiptRequest.Parameters);
                        response.Result = getCurrentReceiptResult;
                        break;
                    case MethodType.VoidReceipt:
                        var voidReceiptRequest =
                            JsonConvert.DeserializeObject<Request<VoidReceiptParams>>(reqStrData);
                        var voidReceiptResult = VoidReceipt(voidReceiptRequest.Parameters);
                        response.Result = voidReceiptResult;
                        break;
                    case MethodType.SetArtGroupParams:
                        var setArtGroupRequest =
                            JsonConvert.DeserializeObject<Request<SetArtGroupParams>>(reqStrData);
                        var setArtGroupResult = SetArtGroupParams(setArtGroupRequest.Parameters);
                        response.Result = setArtGroupResult;
                        break;
                    case MethodType.CancelDiscount:
                        var cancelDiscountRequest =
                            JsonConvert.DeserializeObject<Request<CancelDiscountParams>>(reqStrData);
                        var cancelDiscountResult = CancelDiscount(cancelDiscountRequest.Parameters);
                        response.Result = cancelDiscountResult;
                        break;
                    case MethodType.CopyReceipt:
                        var copyReceiptRequest =
                            JsonConvert.DeserializeObject<Request<CopyReceiptParams>>(reqStrData);
                        var copyReceiptResult = CopyReceipt(copyReceiptRequest.Parameters);
                        response.Result = copyReceiptResult;
                        break;
                    case MethodType.OperationBankTerminal:
                        var operationBankTerminalRequest =
                            JsonConvert.DeserializeObject<Request<OperationBankTerminalParams>>(reqStrData);
                        var operationBankTerminalResult = OperationBankTerminal(operationBankTerminalRequest.Parameters);
                        response.Result = operationBankTerminalResult;
                        break;

                    case MethodType.EditReceipItem:
                        var editReceipItemRequest =
                            JsonConvert.DeserializeObject<Request<EditReceipItemParams>>(reqStrData);
                        var editReceipItemResult = EditReceipItem(editReceipItemRequest.Parameters);
                        response.Result = editReceipItemResult;
                        break;
                    // The MethodType member is named EditQtyInCurrentItem, while the parameter
                    // class and handler carry EditQtyInCurrentReceipItem. This case is the only
                    // link between the two names, so renaming either side means updating it here.
                    case MethodType.EditQtyInCurrentItem:
                        var editQtyInCurrentReceipItemRequest =
                            JsonConvert.DeserializeObject<Request<EditQtyInCurrentReceipItemParams>>(reqStrData);
                        var editQtyInCurrentReceipItemResult = EditQtyInCurrentReceipItem(editQtyInCurrentReceipItemRequest.Parameters);
                        response.Result = editQtyInCurrentReceipItemResult;
                        break;

                    // Payment is the only case besides GetPayment with its own try. It turns any
                    // failure that is not a ScoException, including a deserialization error, into
                    // a ScoException with IsUser set. The outer handler then copies IsUser into
                    // the reply. Without this wrapping, such failures would reach the generic
                    // catch and lose the IsUser flag.
                    case MethodType.Payment:
                        try
                        {
                            var paymentRequest =
                                JsonConvert.DeserializeObject<Request<PaymentParams>>(reqStrData);
                            var paymentResult = Payment(paymentRequest.Parameters);
                            response.Result = paymentResult;
                        }
                        catch (Exceptions.ScoException)
                        {
                            // Rethrown unchanged so that a ScoException raised inside the handler
                            // keeps its own ErrorType, message and IsUser. Without this clause,
                            // the catch below would rewrap it as ErrorType.Base with IsUser true.
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // ex.Message becomes the message in the reply and the original
                            // exception is kept as the inner exception. The ErrorType is always
                            // ScoError, whatever the original failure was.
                            throw new ScoException(ErrorType.Base, ex.Message, ex) { IsUser = true }; ;
                        }
                        // Reached only when the payment handler returned normally; both catch
                        // clauses above leave the switch by throwing to the outer handlers.
                        break;
                    // This uses the same wrapping as Payment, so failures while reading a payment
                    // state also come back with IsUser set.
                    case MethodType.GetPayment:
                        try
                        {
                            var getPaymentRequest =
                               JsonConvert.DeserializeObject<Request<GetPaymentParams>>(reqStrData);
                            var getPaymentResult = GetPayment(getPaymentRequest.Parameters);
                            response.Result = getPaymentResult;
                        }
                        catch (Exceptions.ScoException)
                        {
                            // As with Payment, an existing ScoException passes through with its
                            // own IsUser value, which may be false.
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // Example: GetPayment JSON that Newtonsoft cannot read raises a JSON
                            // exception. It arrives in the reply as Key Base with that exception's
                            // message and IsUser true.
                            throw new ScoException(ErrorType.Base, ex.Message, ex) { IsUser = true }; ;
                        }
                        break;


                    case MethodType.CancelPayment:
                        var cancelPaymentRequest =
                            JsonConvert.DeserializeObject<Request<CancelPaymentParams>>(reqStrData);
                        // CancelPayment has no wrapping of its own. Its failures of other types
                        // reach the generic catch with IsUser unset, unlike Payment and
                        // GetPayment.
                        var cancelPaymentResult = CancelPayment(cancelPaymentRequest.Parameters);
                        response.Result = cancelPaymentResult;
                        break;
                    case MethodType.CloseReceipt:
                        var closeReceiptRequest =
                            JsonConvert.DeserializeObject<Request<CloseReceiptParams>>(reqStrData);
                        var closeReceiptResult = CloseReceipt(closeReceiptRequest.Parameters);
                        response.Result = closeReceiptResult;
                        break;

                    // The refund cases below follow the sale pattern exactly: read the typed
                    // request, call the handler, store its result. None has extra error handling,
                    // so IsUser is set only by a ScoException the handler throws itself.
                    case MethodType.FindRefundReceipt:
                        var findRefundReceiptRequest =
                            JsonConvert.DeserializeObject<Request<FindRefundReceiptParams>>(reqStrData);
                        var findRefundReceiptResult = FindRefundReceipt(findRefundReceiptRequest.Parameters);
                        response.Result = findRefundReceiptResult;
                        break;
                    case MethodType.SelectRefundReceipt:
                        var selectRefundReceiptRequest =
                            JsonConvert.DeserializeObject<Request<SelectRefundReceiptParams>>(reqStrData);
                        var selectRefundReceiptResult = SelectRefundReceipt(selectRefundReceiptRequest.Parameters);
                        response.Result = selectRefundReceiptResult;
                        break;
                    case MethodType.GetCurrentRefundReceipt:
                        var getCurrentRefundReceiptRequest =
                            JsonConvert.DeserializeObject<Request<GetCurrentRefundReceiptParams>>(reqStrData);
                        var getCurrentRefundReceiptResult = GetCurrentRefundReceipt(getCurrentRefundReceiptRequest.Parameters);
                        response.Result = getCurrentRefundReceiptResult;
                        break;
                    case MethodType.ValidationMarkingCodeRefund:
                        var ValidationMarkingCodeRefundRequest =
                            JsonConvert.DeserializeObject<Request<ValidationMarkingCodeRefundParams>>(reqStrData);
                        var ValidationMarkingCodeRefundResult = ValidationMarkingCodeRefund(ValidationMarkingCodeRefundRequest.Parameters);
                        response.Result = ValidationMarkingCodeRefundResult;
                        break;
                    case MethodType.SelectItemRefundReceipt:
                        var selectItemRefundReceiptRequest =
                            JsonConvert.DeserializeObject<Request<SelectItemRefundReceiptParams>>(reqStrData);
                        var selectItemRefundReceiptResult = SelectItemRefundReceipt(selectItemRefundReceiptRequest.Parameters);
                        response.Result = selectItemRefundReceiptResult;
                        break;
                    case MethodType.PaymentRefundReceipt:
                        var paymentRefundReceiptRequest =
                            JsonConvert.DeserializeObject<Request<PaymentRefundReceiptParams>>(reqStrData);
                        var paymentRefundReceiptResult = PaymentRefundReceipt(paymentRefundReceiptRequest.Parameters);
                        response.Result = paymentRefundReceiptResult;
                        break;
                    case MethodType.CancelPaymentRefundReceipt:
                        var cancelPaymentRefundReceiptRequest =
                            JsonConvert.DeserializeObject<Request<CancelPaymentRefundReceiptParams>>(reqStrData);
                        var cancelPaymentRefundReceiptResult = CancelPaymentRefundReceipt(cancelPaymentRefundReceiptRequest.Parameters);
                        response.Result = cancelPaymentRefundReceiptResult;
                        break;
                    case MethodType.GetPaymentRefundReceipt:
                        var getPaymentRefundReceiptRequest =
                            JsonConvert.DeserializeObject<Request<GetPaymentRefundReceiptParams>>(reqStrData);
                        var getPaymentRefundReceiptResult = GetPaymentRefundReceipt(getPaymentRefundReceiptRequest.Parameters);
                        response.Result = getPaymentRefundReceiptResult;
                        break;
                    case MethodType.ClearQtyInCurrentItem:
                        var clearQtyInCurrentItemRequest =
                            JsonConvert.DeserializeObject<Request<ClearQtyInCurrentItemParams>>(reqStrData);
                        var clearQtyInCurrentItemResult = ClearQtyInCurrentItem(clearQtyInCurrentItemRequest.Parameters);
                        response.Result = clearQtyInCurrentItemResult;
                        break;
                    // An unknown or unmapped Method sets an error without throwing, so no handler
                    // runs and Result stays unset. Any new MethodType needs its own case here, or
                    // requests of that type will be answered with this error.
                    default:
                        // IsUser keeps its default here. The message is fixed text and does not
                        // name the unknown method, although the reply's Method field still carries
                        // it.
                        response.Error = new Error
                        {
                            Key = ErrorType.Base,
                            Message = $"Неизвестный тип запроса!"
                        };
                        break;
                }

            }
            catch (ScoException ex)
            {
                // Listed before the general catch because C# rejects a catch for Exception placed
                // ahead of a more specific type. Only ErrorType, message and IsUser are copied;
                // any inner exception, such as the one Payment attaches, does not reach the reply.
                response.Error = new Error
                {
                    Key = ex.ErrorType,
                    Message = ex.Message,
                    IsUser = ex.IsUser
                };
            }
            catch (Exception ex)
            {
                // Any other failure, such as a JSON error or a NullReferenceException from a
                // handler, becomes Key Base with the exception's own message. IsUser is not set,
                // and the stack trace and inner exceptions are dropped from the reply.
                response.Error = new Error
                {
                    Key = ErrorType.Base,
                    Message = ex.Message
                };
            }
            // When an exception occurs, Result may already hold a value or may be unset. The reply
            // is built from response.Error, and Result is not cleared.
            return response;
        }
    }
}
