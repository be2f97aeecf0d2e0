/*
 * Turns a processing-server problem code of type LogEventCodes.ProcessingServer, the same type
 * that ProblemRequest.ProblemType holds, into a description for display. The single static method
 * keeps no state of its own and only reads CultureStrings properties, one per listed code. Every
 * code named in the switch returns its own text at once. Any other value, such as a member added
 * to the enum later or an integer cast to the enum that names no member, reaches the default
 * branch and gets the generic unknown-type text instead of an exception.
 */
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.RequestEntities
{
    /// <summary>
    /// Вспомогательный класс, который предназначен для получения
    /// информации об обрабатываемых запросах.
    /// </summary>
    public static class RequestInfoHelper
    {
        /// <summary>
        /// Получить текстовое описание типа проблемы обработки запроса
        /// </summary>
        /// <param name="problemType">Тип проблемы с запросом.</param>
        /// <returns>Текст описания типа проблемы обработки запроса</returns>
        public static string GetRequestProblemTypeDescription(
            LogEventCodes.ProcessingServer problemType)
        {
            // Each case returns at once, so no break is needed, nothing falls through and the
            // order of the cases does not change any result. Case labels are compared by the
            // underlying enum value, so if two members of LogEventCodes.ProcessingServer share a
            // number, listing both is a compile error rather than a silent overlap.
            switch (problemType)
            {
                // Each text property is named ProcessingServer plus the code in Pascal case, e.g.
                // ACCOUNT_NOT_FOUND gives ProcessingServerAccountNotFound, which is how to find
                // the text for a code; two spellings differ, with DCARD written as DCard and
                // PIN_CODE as PINCode.
                case LogEventCodes.ProcessingServer.ACCOUNT_NOT_FOUND:
                    return CultureStrings.ProcessingServerAccountNotFound;
                case LogEventCodes.ProcessingServer.ACCOUNT_IS_CLOSED:
                    return CultureStrings.ProcessingServerAccountIsClosed;
                case LogEventCodes.ProcessingServer.ACCOUNT_IS_BLOCKED:
                    return CultureStrings.ProcessingServerAccountIsBlocked;
                case LogEventCodes.ProcessingServer.ACCOUNT_NOT_ENOUGH_MONEY:
                    return CultureStrings.ProcessingServerAccountNotEnoughMoney;
                case LogEventCodes.ProcessingServer.TRANSACTION_ACCOUNT_SUB_ZERRO:
                    return CultureStrings.ProcessingServerTransactionAccountSubZerro;
                // DOC_NOT_FOUND and DOC_NOT_COMPLETE concern the document itself and map to texts
                // separate from DOC_TO_REFUND_NOT_FOUND and DOC_TO_REFUND_NOT_COMPLETE further
                // down; swapping these cases changes what the user reads.
                case LogEventCodes.ProcessingServer.DOC_NOT_FOUND:
                    return CultureStrings.ProcessingServerDocNotFound;
                case LogEventCodes.ProcessingServer.TRANS_NOT_FOUND:
                    return CultureStrings.ProcessingServerTransNotFound;
                case LogEventCodes.ProcessingServer.DOC_NOT_COMPLETE:
                    return CultureStrings.ProcessingServerDocNotComplete;
                case LogEventCodes.ProcessingServer.DOC_ALREADY_CANCELED:
                    return CultureStrings.ProcessingServerDocAlreadyCanceled;
                case LogEventCodes.ProcessingServer.CLIENT_NOT_FOUND:
                    return CultureStrings.ProcessingServerClientNotFound;
                case LogEventCodes.ProcessingServer.ERR_CLOSE_ACCOUNT_HAS_SUM:
                    return CultureStrings.ProcessingServerErrCloseAccountHasSum;
                case LogEventCodes.ProcessingServer.GLOBAL_ACCOUNT_ON_LOCAL_CLOSE_DENIED:
                    // The line break after CultureStrings is layout only, and the return is still
                    // one property read. This is the first of four GLOBAL_ACCOUNT_ON_LOCAL_* codes
                    // (close, create, lock, set max credit), which are not adjacent, so the whole
                    // switch must be searched when one is added or changed.
                    return CultureStrings.
                        ProcessingServerGlobalAccountOnLocalCloseDenied;
                case LogEventCodes.ProcessingServer.GLOBAL_ACCOUNT_ON_LOCAL_CREATE_DENIED:
                    return CultureStrings.
                        ProcessingServerGlobalAccountOnLocalCreateDenied;
                case LogEventCodes.ProcessingServer.INVALID_CURRENCY_MOVE:
                    return CultureStrings.ProcessingServerInvalidCurrencyMove;
                case LogEventCodes.ProcessingServer.CURRENCY_NOT_FOUND:
                    return CultureStrings.ProcessingServerCurrencyNotFound;
                case LogEventCodes.ProcessingServer.ACCOUNT_TYPE_NOT_FOUND:
                    return CultureStrings.ProcessingServerAccountTypeNotFound;
                case LogEventCodes.ProcessingServer.CLIENT_GRP_NOT_FOUND:
                    return CultureStrings.ProcessingServerClientGrpNotFound;
                case LogEventCodes.ProcessingServer.ACCOUNT_ALREADY_EXISTS:
                    return CultureStrings.ProcessingServerAccountAlreadyExists;
                // The three DCARD codes tell apart a card that is missing, one that is not a
                // payment card and one that is locked, each with its own text.
                case LogEventCodes.ProcessingServer.DCARD_NOT_FOUND:
                    return CultureStrings.ProcessingServerDCardNotFound;
                case LogEventCodes.ProcessingServer.DCARD_IS_NOT_PAYMENT:
                    return CultureStrings.ProcessingServerDCardIsNotPayment;
                case LogEventCodes.ProcessingServer.DCARD_IS_LOCKED:
                    return CultureStrings.ProcessingServerDCardIsLocked;
                case LogEventCodes.ProcessingServer.PAYMENT_SCHEME_IS_EMPTY:
                    return CultureStrings.ProcessingServerPaymentSchemeIsEmpty;
                case LogEventCodes.ProcessingServer.S_AREA_NOT_FOUND:
                    return CultureStrings.ProcessingServerSAreaNotFound;
                case LogEventCodes.ProcessingServer.FIRM_NOT_FOUND:
                    return CultureStrings.ProcessingServerFirmNotFound;
                // The global and local variants of too many similar accounts are separate codes
                // with separate texts, so the description tells global from local.
                case LogEventCodes.ProcessingServer.TOO_MANY_SIMILAR_GLOBAL_ACOUNTS:
                    return CultureStrings.ProcessingServerTooManySimilarGlobalAcounts;
                case LogEventCodes.ProcessingServer.TOO_MANY_SIMILAR_LOCAL_ACOUNTS:
                    return CultureStrings.ProcessingServerTooManySimilarLocalAcounts;
                case LogEventCodes.ProcessingServer.CLIENT_IS_ANONYMOUS_FOR_BACK_TRANS:
                    return CultureStrings.ProcessingServerClientIsAnonymousForBackTrans;
                case LogEventCodes.ProcessingServer.INVALID_PIN_CODE:
                    return CultureStrings.ProcessingServerInvalidPINCode;
                case LogEventCodes.ProcessingServer.ACCOUNT_IS_NOT_AVAILABLE:
                    return CultureStrings.ProcessingServerAccountIsNotAvailable;
                // Four codes about the document or accounts to refund start here, and
                // SCHEME_REFUND_SUM_TOO_LOW further down belongs with them; each returns a text of
                // its own.
                case LogEventCodes.ProcessingServer.DOC_TO_REFUND_NOT_FOUND:
                    return CultureStrings.ProcessingServerDocToRefundNotFound;
                case LogEventCodes.ProcessingServer.DOC_TO_REFUND_NOT_COMPLETE:
                    return CultureStrings.ProcessingServerDocToRefundNotComplete;
                case LogEventCodes.ProcessingServer.ACCOUNTS_TO_REFUND_NOT_FOUND:
                    return CultureStrings.ProcessingServerAccountsToRefundNotFound;
                case LogEventCodes.ProcessingServer.DOC_TO_REFUND_BIG_SUM:
                    return CultureStrings.ProcessingServerDocToRefundBigSum;
                // The three CANT_CANCEL_* codes here differ by the kind of document being
                // cancelled (payment, payment refund, cancel). They are kept apart from
                // CANT_CANCEL_REFUNDED_PAYMENT and CANT_REFUND_CANCELED_PAYMENT below, a mirrored
                // pair with two distinct texts.
                case LogEventCodes.ProcessingServer.CANT_CANCEL_PAYMENT_DOC:
                    return CultureStrings.ProcessingServerCantCancelPaymentDoc;
                case LogEventCodes.ProcessingServer.CANT_CANCEL_PAYMENT_REFUND_DOC:
                    return CultureStrings.ProcessingServerCantCancelPaymentRefundDoc;
                case LogEventCodes.ProcessingServer.CANT_CANCEL_CANCEL_DOC:
                    return CultureStrings.ProcessingServerCantCancelCancelDoc;
                case LogEventCodes.ProcessingServer.MOVE_SUM_TOO_LOW:
                    return CultureStrings.ProcessingServerMoveSumTooLow;
                case LogEventCodes.ProcessingServer.INVALID_CURRENCY_RATE:
                    return CultureStrings.ProcessingServerInvalidCurrencyRate;
                case LogEventCodes.ProcessingServer.SCHEME_REFUND_SUM_TOO_LOW:
                    return CultureStrings.ProcessingServerSchemeRefundSumTooLow;
                case LogEventCodes.ProcessingServer.GLOBAL_ACCOUNT_ON_LOCAL_LOCK_DENIED:
                    return CultureStrings.
                        ProcessingServerGlobalAccountOnLocalLockDenied;
                case LogEventCodes.ProcessingServer.CANT_CANCEL_REFUNDED_PAYMENT:
                    return CultureStrings.
                        ProcessingServerCantCancelRefundedPayment;
                case LogEventCodes.ProcessingServer.CANT_REFUND_CANCELED_PAYMENT:
                    return CultureStrings.
                        ProcessingServerCantRefundCanceledPayment;
                case LogEventCodes.ProcessingServer.OPERATION_ABORTED:
                    return CultureStrings.ProcessingServerOperationAborted;
                case LogEventCodes.ProcessingServer.GLOBAL_ACCOUNT_ON_LOCAL_SET_MAX_CREDIT_DENIED:
                    return CultureStrings.
                        ProcessingServerGlobalAccountOnLocalSetMaxCreditDenied;
                // NON_CREDIT_ACCOUNT_SET_MAX_CREDIT_DENIED and ACCOUNT_MAX_CREDIT_SET_DENIED a few
                // lines below are separate codes from the global-on-local max-credit denial just
                // above, each with its own text.
                case LogEventCodes.ProcessingServer.NON_CREDIT_ACCOUNT_SET_MAX_CREDIT_DENIED:
                    return CultureStrings.
                        ProcessingServerNonCreditAccountSetMaxCreditDenied;
                case LogEventCodes.ProcessingServer.CLIENT_IS_LOCKED:
                    return CultureStrings.ProcessingServerClientIsLocked;
                case LogEventCodes.ProcessingServer.ACCOUNT_MAX_CREDIT_SET_DENIED:
                    return CultureStrings.
                        ProcessingServerAccountMaxCreditSetDenied;
                // UNKNOWN_LOCAL_REQUEST_TYPE is a listed code with its own text,
                // ProcessingServerUnknownLocalRequestType. It is not the default branch's
                // ProcessingServerUnknownType, which covers codes with no case.
                case LogEventCodes.ProcessingServer.UNKNOWN_LOCAL_REQUEST_TYPE:
                    return CultureStrings.
                        ProcessingServerUnknownLocalRequestType;
                case LogEventCodes.ProcessingServer.BACK_DOC_PROCESSING_FAILED:
                    return CultureStrings.
                        ProcessingServerBackDocProcessingFailed;
                case LogEventCodes.ProcessingServer.REQUEST_KEY_INVALID_COMBINATION:
                    return CultureStrings.
                        ProcessingServerRequestKeyInvalidCombination;
                case LogEventCodes.ProcessingServer.INVALID_BACK_ACCOUNT_TRANS:
                    return CultureStrings.
                        ProcessingServerInvalidBackAccountTrans;
                case LogEventCodes.ProcessingServer.BACK_ACCOUNT_ACTION_NOT_SUPPORTED:
                    return CultureStrings.
                        ProcessingServerBackAccountActionNotSupported;

                // неизвестное значение
                default:
                    // Reached for any value with no case above. Because it returns a generic text
                    // rather than throwing, callers get a description for any input, and a newly
                    // added enum member shows this text until a case is written for it.
                    return CultureStrings.ProcessingServerUnknownType;
            }
        }
    }
}
