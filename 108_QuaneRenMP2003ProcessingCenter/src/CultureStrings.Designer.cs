namespace QuaneRen.MP2003.ProcessingCenter {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CultureStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ProcessingCenter.Settings.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to processing.
        /// </summary>
        internal static string DbDefaultName {
            get {
                return ResourceManager.GetString("DbDefaultName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Database integrity error: the request has no log record..
        /// </summary>
        internal static string DbIntegrityErrorNoRequestLogRecord {
            get {
                return ResourceManager.GetString("DbIntegrityErrorNoRequestLogRecord", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to processing.
        /// </summary>
        internal static string DefaultDbName {
            get {
                return ResourceManager.GetString("DefaultDbName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to sa.
        /// </summary>
        internal static string DefaultLogin {
            get {
                return ResourceManager.GetString("DefaultLogin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        internal static string DefaultPassword {
            get {
                return ResourceManager.GetString("DefaultPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 127.0.0.1.
        /// </summary>
        internal static string DefaultServerName {
            get {
                return ResourceManager.GetString("DefaultServerName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Only the root profile can be saved..
        /// </summary>
        internal static string OnlyRootProfileCanBeSaved {
            get {
                return ResourceManager.GetString("OnlyRootProfileCanBeSaved", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The parameter value is out of range..
        /// </summary>
        internal static string ParametrOutOfRange {
            get {
                return ResourceManager.GetString("ParametrOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account already exists..
        /// </summary>
        internal static string ProcessingServerAccountAlreadyExists {
            get {
                return ResourceManager.GetString("ProcessingServerAccountAlreadyExists", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account is blocked..
        /// </summary>
        internal static string ProcessingServerAccountIsBlocked {
            get {
                return ResourceManager.GetString("ProcessingServerAccountIsBlocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account is closed..
        /// </summary>
        internal static string ProcessingServerAccountIsClosed {
            get {
                return ResourceManager.GetString("ProcessingServerAccountIsClosed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account is not available..
        /// </summary>
        internal static string ProcessingServerAccountIsNotAvailable {
            get {
                return ResourceManager.GetString("ProcessingServerAccountIsNotAvailable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Not enough money on the account..
        /// </summary>
        internal static string ProcessingServerAccountNotEnoughMoney {
            get {
                return ResourceManager.GetString("ProcessingServerAccountNotEnoughMoney", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account not found..
        /// </summary>
        internal static string ProcessingServerAccountNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerAccountNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account type not found..
        /// </summary>
        internal static string ProcessingServerAccountTypeNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerAccountTypeNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Accounts to refund not found..
        /// </summary>
        internal static string ProcessingServerAccountsToRefundNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerAccountsToRefundNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A cancel document cannot be cancelled..
        /// </summary>
        internal static string ProcessingServerCantCancelCancelDoc {
            get {
                return ResourceManager.GetString("ProcessingServerCantCancelCancelDoc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The payment document cannot be cancelled..
        /// </summary>
        internal static string ProcessingServerCantCancelPaymentDoc {
            get {
                return ResourceManager.GetString("ProcessingServerCantCancelPaymentDoc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The payment refund document cannot be cancelled..
        /// </summary>
        internal static string ProcessingServerCantCancelPaymentRefundDoc {
            get {
                return ResourceManager.GetString("ProcessingServerCantCancelPaymentRefundDoc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client group not found..
        /// </summary>
        internal static string ProcessingServerClientGrpNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerClientGrpNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The client of the transaction is anonymous..
        /// </summary>
        internal static string ProcessingServerClientIsAnonymousForBackTrans {
            get {
                return ResourceManager.GetString("ProcessingServerClientIsAnonymousForBackTrans", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client is locked..
        /// </summary>
        internal static string ProcessingServerClientIsLocked {
            get {
                return ResourceManager.GetString("ProcessingServerClientIsLocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client not found..
        /// </summary>
        internal static string ProcessingServerClientNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerClientNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Currency not found..
        /// </summary>
        internal static string ProcessingServerCurrencyNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerCurrencyNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Discount card is locked..
        /// </summary>
        internal static string ProcessingServerDCardIsLocked {
            get {
                return ResourceManager.GetString("ProcessingServerDCardIsLocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Discount card is not payment..
        /// </summary>
        internal static string ProcessingServerDCardIsNotPayment {
            get {
                return ResourceManager.GetString("ProcessingServerDCardIsNotPayment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Discount card not found..
        /// </summary>
        internal static string ProcessingServerDCardNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerDCardNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document already canceled..
        /// </summary>
        internal static string ProcessingServerDocAlreadyCanceled {
            get {
                return ResourceManager.GetString("ProcessingServerDocAlreadyCanceled", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document not complete..
        /// </summary>
        internal static string ProcessingServerDocNotComplete {
            get {
                return ResourceManager.GetString("ProcessingServerDocNotComplete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document not found..
        /// </summary>
        internal static string ProcessingServerDocNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerDocNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The refund exceeds the document sum..
        /// </summary>
        internal static string ProcessingServerDocToRefundBigSum {
            get {
                return ResourceManager.GetString("ProcessingServerDocToRefundBigSum", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document to refund not complete..
        /// </summary>
        internal static string ProcessingServerDocToRefundNotComplete {
            get {
                return ResourceManager.GetString("ProcessingServerDocToRefundNotComplete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document to refund not found..
        /// </summary>
        internal static string ProcessingServerDocToRefundNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerDocToRefundNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Close account has sum..
        /// </summary>
        internal static string ProcessingServerErrCloseAccountHasSum {
            get {
                return ResourceManager.GetString("ProcessingServerErrCloseAccountHasSum", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Firm not found..
        /// </summary>
        internal static string ProcessingServerFirmNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerFirmNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid currency move..
        /// </summary>
        internal static string ProcessingServerInvalidCurrencyMove {
            get {
                return ResourceManager.GetString("ProcessingServerInvalidCurrencyMove", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid currency rate..
        /// </summary>
        internal static string ProcessingServerInvalidCurrencyRate {
            get {
                return ResourceManager.GetString("ProcessingServerInvalidCurrencyRate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid PIN code..
        /// </summary>
        internal static string ProcessingServerInvalidPINCode {
            get {
                return ResourceManager.GetString("ProcessingServerInvalidPINCode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Move sum too low..
        /// </summary>
        internal static string ProcessingServerMoveSumTooLow {
            get {
                return ResourceManager.GetString("ProcessingServerMoveSumTooLow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Operation aborted..
        /// </summary>
        internal static string ProcessingServerOperationAborted {
            get {
                return ResourceManager.GetString("ProcessingServerOperationAborted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Payment scheme is empty..
        /// </summary>
        internal static string ProcessingServerPaymentSchemeIsEmpty {
            get {
                return ResourceManager.GetString("ProcessingServerPaymentSchemeIsEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sales area not found..
        /// </summary>
        internal static string ProcessingServerSAreaNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerSAreaNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scheme refund sum too low..
        /// </summary>
        internal static string ProcessingServerSchemeRefundSumTooLow {
            get {
                return ResourceManager.GetString("ProcessingServerSchemeRefundSumTooLow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Too many similar global accounts..
        /// </summary>
        internal static string ProcessingServerTooManySimilarGlobalAcounts {
            get {
                return ResourceManager.GetString("ProcessingServerTooManySimilarGlobalAcounts", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Too many similar local accounts..
        /// </summary>
        internal static string ProcessingServerTooManySimilarLocalAcounts {
            get {
                return ResourceManager.GetString("ProcessingServerTooManySimilarLocalAcounts", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Transaction not found..
        /// </summary>
        internal static string ProcessingServerTransNotFound {
            get {
                return ResourceManager.GetString("ProcessingServerTransNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The transaction would take the account below zero..
        /// </summary>
        internal static string ProcessingServerTransactionAccountSubZerro {
            get {
                return ResourceManager.GetString("ProcessingServerTransactionAccountSubZerro", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unknown type..
        /// </summary>
        internal static string ProcessingServerUnknownType {
            get {
                return ResourceManager.GetString("ProcessingServerUnknownType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to There is no profile with this ID..
        /// </summary>
        internal static string ProfileIdIsOutOfRange {
            get {
                return ResourceManager.GetString("ProfileIdIsOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 127.0.0.1.
        /// </summary>
        internal static string ServerDefaultLocation {
            get {
                return ResourceManager.GetString("ServerDefaultLocation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to sa.
        /// </summary>
        internal static string ServerDefaultLogin {
            get {
                return ResourceManager.GetString("ServerDefaultLogin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        internal static string ServerDefaultPassword {
            get {
                return ResourceManager.GetString("ServerDefaultPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing Center.
        /// </summary>
        internal static string SystemNameDefaultValue {
            get {
                return ResourceManager.GetString("SystemNameDefaultValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to connect to the new database..
        /// </summary>
        internal static string UnableToConnectToTheNewDb {
            get {
                return ResourceManager.GetString("UnableToConnectToTheNewDb", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to get the database version..
        /// </summary>
        internal static string UnableToGetDbVersion {
            get {
                return ResourceManager.GetString("UnableToGetDbVersion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The database holds no data delivery profile..
        /// </summary>
        internal static string UserProfileAbsence {
            get {
                return ResourceManager.GetString("UserProfileAbsence", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A credit limit can not be set for this account type..
        /// </summary>
        internal static string ProcessingServerAccountMaxCreditSetDenied {
            get {
                return ResourceManager.GetString("ProcessingServerAccountMaxCreditSetDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The account action of the cash desk transaction is not supported..
        /// </summary>
        internal static string ProcessingServerBackAccountActionNotSupported {
            get {
                return ResourceManager.GetString("ProcessingServerBackAccountActionNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing of the cash desk document failed..
        /// </summary>
        internal static string ProcessingServerBackDocProcessingFailed {
            get {
                return ResourceManager.GetString("ProcessingServerBackDocProcessingFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A refunded payment can not be cancelled..
        /// </summary>
        internal static string ProcessingServerCantCancelRefundedPayment {
            get {
                return ResourceManager.GetString("ProcessingServerCantCancelRefundedPayment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A cancelled payment can not be refunded..
        /// </summary>
        internal static string ProcessingServerCantRefundCanceledPayment {
            get {
                return ResourceManager.GetString("ProcessingServerCantRefundCanceledPayment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A global account can not be closed on a local processing center..
        /// </summary>
        internal static string ProcessingServerGlobalAccountOnLocalCloseDenied {
            get {
                return ResourceManager.GetString("ProcessingServerGlobalAccountOnLocalCloseDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A global account can not be opened on a local processing center..
        /// </summary>
        internal static string ProcessingServerGlobalAccountOnLocalCreateDenied {
            get {
                return ResourceManager.GetString("ProcessingServerGlobalAccountOnLocalCreateDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A global account can not be locked on a local processing center..
        /// </summary>
        internal static string ProcessingServerGlobalAccountOnLocalLockDenied {
            get {
                return ResourceManager.GetString("ProcessingServerGlobalAccountOnLocalLockDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The credit limit of a global account can not be set on a local processing center..
        /// </summary>
        internal static string ProcessingServerGlobalAccountOnLocalSetMaxCreditDenied {
            get {
                return ResourceManager.GetString("ProcessingServerGlobalAccountOnLocalSetMaxCreditDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid cash desk account transaction..
        /// </summary>
        internal static string ProcessingServerInvalidBackAccountTrans {
            get {
                return ResourceManager.GetString("ProcessingServerInvalidBackAccountTrans", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A credit limit can be set only for a credit account..
        /// </summary>
        internal static string ProcessingServerNonCreditAccountSetMaxCreditDenied {
            get {
                return ResourceManager.GetString("ProcessingServerNonCreditAccountSetMaxCreditDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid combination of request keys..
        /// </summary>
        internal static string ProcessingServerRequestKeyInvalidCombination {
            get {
                return ResourceManager.GetString("ProcessingServerRequestKeyInvalidCombination", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unknown local request type..
        /// </summary>
        internal static string ProcessingServerUnknownLocalRequestType {
            get {
                return ResourceManager.GetString("ProcessingServerUnknownLocalRequestType", resourceCulture);
            }
        }
    }
}
