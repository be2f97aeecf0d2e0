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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ProcessingCenter.Service.CultureStrings", typeof(CultureStrings).Assembly);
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
        ///   Looks up a localized string similar to Account action timeout..
        /// </summary>
        internal static string AccountActionTimeout {
            get {
                return ResourceManager.GetString("AccountActionTimeout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account already exists: {0}, {1}, {2}.
        /// </summary>
        internal static string AccountAlreadyExists {
            get {
                return ResourceManager.GetString("AccountAlreadyExists", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account client not found: {0}.
        /// </summary>
        internal static string AccountClientNotFound {
            get {
                return ResourceManager.GetString("AccountClientNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document read started..
        /// </summary>
        internal static string AccountDocReadStarted {
            get {
                return ResourceManager.GetString("AccountDocReadStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document root processing: {0}.
        /// </summary>
        internal static string AccountDocRootProcessing {
            get {
                return ResourceManager.GetString("AccountDocRootProcessing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document root processing finished: {0}, {1}, {2}, {3}.
        /// </summary>
        internal static string AccountDocRootProcessingFinished {
            get {
                return ResourceManager.GetString("AccountDocRootProcessingFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document root processing started..
        /// </summary>
        internal static string AccountDocRootProcessingStarted {
            get {
                return ResourceManager.GetString("AccountDocRootProcessingStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document send finished: {0}, {1}, {2}, {3}.
        /// </summary>
        internal static string AccountDocSendFinished {
            get {
                return ResourceManager.GetString("AccountDocSendFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document send started..
        /// </summary>
        internal static string AccountDocSendStarted {
            get {
                return ResourceManager.GetString("AccountDocSendStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document sync prepare finished: {0}, {1}, {2}.
        /// </summary>
        internal static string AccountDocSyncPrepareFinished {
            get {
                return ResourceManager.GetString("AccountDocSyncPrepareFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document sync prepare step started: {0}.
        /// </summary>
        internal static string AccountDocSyncPrepareStepStarted {
            get {
                return ResourceManager.GetString("AccountDocSyncPrepareStepStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document sync processing: {0}.
        /// </summary>
        internal static string AccountDocSyncProcessing {
            get {
                return ResourceManager.GetString("AccountDocSyncProcessing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document sync processing finished: {0}, {1}, {2}, {3}, {4}.
        /// </summary>
        internal static string AccountDocSyncProcessingFinished {
            get {
                return ResourceManager.GetString("AccountDocSyncProcessingFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document sync processing started..
        /// </summary>
        internal static string AccountDocSyncProcessingStarted {
            get {
                return ResourceManager.GetString("AccountDocSyncProcessingStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document turnover not supported: {0}.
        /// </summary>
        internal static string AccountDocTurnoverNotSupported {
            get {
                return ResourceManager.GetString("AccountDocTurnoverNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account document write finished: {0}, {1}, {2}, {3}, {4}.
        /// </summary>
        internal static string AccountDocWriteFinished {
            get {
                return ResourceManager.GetString("AccountDocWriteFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The account is locked..
        /// </summary>
        internal static string AccountIsBlocked {
            get {
                return ResourceManager.GetString("AccountIsBlocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account is closed..
        /// </summary>
        internal static string AccountIsClosed {
            get {
                return ResourceManager.GetString("AccountIsClosed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account max credit set denied..
        /// </summary>
        internal static string AccountMaxCreditSetDenied {
            get {
                return ResourceManager.GetString("AccountMaxCreditSetDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Not enough money to move from the account of client {0}.
        /// </summary>
        internal static string AccountMoveNotEnoughMoney {
            get {
                return ResourceManager.GetString("AccountMoveNotEnoughMoney", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account not found: {0}.
        /// </summary>
        internal static string AccountNotFound {
            get {
                return ResourceManager.GetString("AccountNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account receive finished: {0}, {1}, {2}, {3}.
        /// </summary>
        internal static string AccountReceiveFinished {
            get {
                return ResourceManager.GetString("AccountReceiveFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account receive started..
        /// </summary>
        internal static string AccountReceiveStarted {
            get {
                return ResourceManager.GetString("AccountReceiveStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account root processing: {0}.
        /// </summary>
        internal static string AccountRootProcessing {
            get {
                return ResourceManager.GetString("AccountRootProcessing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account root processing finished: {0}, {1}, {2}, {3}.
        /// </summary>
        internal static string AccountRootProcessingFinished {
            get {
                return ResourceManager.GetString("AccountRootProcessingFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account root processing started..
        /// </summary>
        internal static string AccountRootProcessingStarted {
            get {
                return ResourceManager.GetString("AccountRootProcessingStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account send finished: {0}, {1}, {2}, {3}.
        /// </summary>
        internal static string AccountSendFinished {
            get {
                return ResourceManager.GetString("AccountSendFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account send started..
        /// </summary>
        internal static string AccountSendStarted {
            get {
                return ResourceManager.GetString("AccountSendStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account service already running..
        /// </summary>
        internal static string AccountServiceAlreadyRunning {
            get {
                return ResourceManager.GetString("AccountServiceAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account service is stopping..
        /// </summary>
        internal static string AccountServiceIsStopping {
            get {
                return ResourceManager.GetString("AccountServiceIsStopping", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account service not running..
        /// </summary>
        internal static string AccountServiceNotRunning {
            get {
                return ResourceManager.GetString("AccountServiceNotRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account service started..
        /// </summary>
        internal static string AccountServiceStarted {
            get {
                return ResourceManager.GetString("AccountServiceStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account service starting..
        /// </summary>
        internal static string AccountServiceStarting {
            get {
                return ResourceManager.GetString("AccountServiceStarting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account service stopped..
        /// </summary>
        internal static string AccountServiceStopped {
            get {
                return ResourceManager.GetString("AccountServiceStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account service stopping..
        /// </summary>
        internal static string AccountServiceStopping {
            get {
                return ResourceManager.GetString("AccountServiceStopping", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Not enough money on the account of client {0}.
        /// </summary>
        internal static string AccountSubNotEnoughMoney {
            get {
                return ResourceManager.GetString("AccountSubNotEnoughMoney", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account thread already running..
        /// </summary>
        internal static string AccountThreadAlreadyRunning {
            get {
                return ResourceManager.GetString("AccountThreadAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account type not found: {0}.
        /// </summary>
        internal static string AccountTypeNotFound {
            get {
                return ResourceManager.GetString("AccountTypeNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account write finished: {0}, {1}, {2}, {3}, {4}.
        /// </summary>
        internal static string AccountWriteFinished {
            get {
                return ResourceManager.GetString("AccountWriteFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account write started: {0}.
        /// </summary>
        internal static string AccountWriteStarted {
            get {
                return ResourceManager.GetString("AccountWriteStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Accounts to refund not found..
        /// </summary>
        internal static string AccountsToRefundNotFound {
            get {
                return ResourceManager.GetString("AccountsToRefundNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Accumulation is bonus account type: {0}, {1}.
        /// </summary>
        internal static string AccumIsBonusAccountType {
            get {
                return ResourceManager.GetString("AccumIsBonusAccountType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Back account action not supported: {0}.
        /// </summary>
        internal static string BackAccountActionNotSupported {
            get {
                return ResourceManager.GetString("BackAccountActionNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Back document max packets exceed..
        /// </summary>
        internal static string BackDocMaxPacketsExceed {
            get {
                return ResourceManager.GetString("BackDocMaxPacketsExceed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Back document processing: {0}.
        /// </summary>
        internal static string BackDocumentProcessing {
            get {
                return ResourceManager.GetString("BackDocumentProcessing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Back document processing finished: {0}, {1}, {2}, {3}.
        /// </summary>
        internal static string BackDocumentProcessingFinished {
            get {
                return ResourceManager.GetString("BackDocumentProcessingFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Back document processing started..
        /// </summary>
        internal static string BackDocumentProcessingStarted {
            get {
                return ResourceManager.GetString("BackDocumentProcessingStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Bad SQL query: {0}.
        /// </summary>
        internal static string BadSQLQuery {
            get {
                return ResourceManager.GetString("BadSQLQuery", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Bonus and accumulation account type the same: {0}.
        /// </summary>
        internal static string BonusAndAccumAccountTypeTheSame {
            get {
                return ResourceManager.GetString("BonusAndAccumAccountTypeTheSame", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Bonus is accumulation account type: {0}, {1}.
        /// </summary>
        internal static string BonusIsAccumAccountType {
            get {
                return ResourceManager.GetString("BonusIsAccumAccountType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Can not cancel cancel document..
        /// </summary>
        internal static string CantCancelCancelDoc {
            get {
                return ResourceManager.GetString("CantCancelCancelDoc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Can not cancel refunded payment..
        /// </summary>
        internal static string CantCancelRefundedPayment {
            get {
                return ResourceManager.GetString("CantCancelRefundedPayment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Can not refund canceled payment..
        /// </summary>
        internal static string CantRefundCanceledPayment {
            get {
                return ResourceManager.GetString("CantRefundCanceledPayment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Change accounts read started..
        /// </summary>
        internal static string ChangeAccountsReadStarted {
            get {
                return ResourceManager.GetString("ChangeAccountsReadStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cleaning aborted..
        /// </summary>
        internal static string CleaningAborted {
            get {
                return ResourceManager.GetString("CleaningAborted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client account sync service already running..
        /// </summary>
        internal static string ClientAccountSyncServiceAlreadyRunning {
            get {
                return ResourceManager.GetString("ClientAccountSyncServiceAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client account sync service started..
        /// </summary>
        internal static string ClientAccountSyncServiceStarted {
            get {
                return ResourceManager.GetString("ClientAccountSyncServiceStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client account sync service starting..
        /// </summary>
        internal static string ClientAccountSyncServiceStarting {
            get {
                return ResourceManager.GetString("ClientAccountSyncServiceStarting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client account sync service stopped..
        /// </summary>
        internal static string ClientAccountSyncServiceStopped {
            get {
                return ResourceManager.GetString("ClientAccountSyncServiceStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client account sync service stopping..
        /// </summary>
        internal static string ClientAccountSyncServiceStopping {
            get {
                return ResourceManager.GetString("ClientAccountSyncServiceStopping", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client activity thread already running..
        /// </summary>
        internal static string ClientActivityThreadAlreadyRunning {
            get {
                return ResourceManager.GetString("ClientActivityThreadAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client group not found: {0}.
        /// </summary>
        internal static string ClientGrpNotFound {
            get {
                return ResourceManager.GetString("ClientGrpNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client info key is missing: {0}.
        /// </summary>
        internal static string ClientInfoKeyIsMissing {
            get {
                return ResourceManager.GetString("ClientInfoKeyIsMissing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client is anonymous for back trans: {0}.
        /// </summary>
        internal static string ClientIsAnonymousForBackTrans {
            get {
                return ResourceManager.GetString("ClientIsAnonymousForBackTrans", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client is locked: {0}.
        /// </summary>
        internal static string ClientIsLocked {
            get {
                return ResourceManager.GetString("ClientIsLocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client not found: {0}.
        /// </summary>
        internal static string ClientNotFound {
            get {
                return ResourceManager.GetString("ClientNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client or group not found: {0}.
        /// </summary>
        internal static string ClientOrGrpNotFound {
            get {
                return ResourceManager.GetString("ClientOrGrpNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client sum max packets exceed..
        /// </summary>
        internal static string ClientSumMaxPacketsExceed {
            get {
                return ResourceManager.GetString("ClientSumMaxPacketsExceed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client sum processing: {0}.
        /// </summary>
        internal static string ClientSumProcessing {
            get {
                return ResourceManager.GetString("ClientSumProcessing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client sum processing finished: {0}, {1}, {2}, {3}.
        /// </summary>
        internal static string ClientSumProcessingFinished {
            get {
                return ResourceManager.GetString("ClientSumProcessingFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client sum processing started..
        /// </summary>
        internal static string ClientSumProcessingStarted {
            get {
                return ResourceManager.GetString("ClientSumProcessingStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Close account not found: {0}.
        /// </summary>
        internal static string CloseAccountNotFound {
            get {
                return ResourceManager.GetString("CloseAccountNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Currency not found: {0}.
        /// </summary>
        internal static string CurrencyNotFound {
            get {
                return ResourceManager.GetString("CurrencyNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Discount card is locked: {0}.
        /// </summary>
        internal static string DCardIsLocked {
            get {
                return ResourceManager.GetString("DCardIsLocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Discount card is not payment: {0}.
        /// </summary>
        internal static string DCardIsNotPayment {
            get {
                return ResourceManager.GetString("DCardIsNotPayment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Discount card not found: {0}.
        /// </summary>
        internal static string DCardNotFound {
            get {
                return ResourceManager.GetString("DCardNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dir cleaning finished: {0}, {1}, {2}, {3}, {4}.
        /// </summary>
        internal static string DirCleaningFinished {
            get {
                return ResourceManager.GetString("DirCleaningFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dir cleaning started: {0}.
        /// </summary>
        internal static string DirCleaningStarted {
            get {
                return ResourceManager.GetString("DirCleaningStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dir cleaning started condition: {0}, {1}.
        /// </summary>
        internal static string DirCleaningStartedCondition {
            get {
                return ResourceManager.GetString("DirCleaningStartedCondition", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dir range process: {0}.
        /// </summary>
        internal static string DirRangeProcess {
            get {
                return ResourceManager.GetString("DirRangeProcess", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dir to del empty..
        /// </summary>
        internal static string DirToDelEmpty {
            get {
                return ResourceManager.GetString("DirToDelEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document to cancel not found..
        /// </summary>
        internal static string DocToCancelNotFound {
            get {
                return ResourceManager.GetString("DocToCancelNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document to refund big sum..
        /// </summary>
        internal static string DocToRefundBigSum {
            get {
                return ResourceManager.GetString("DocToRefundBigSum", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document to refund not complete..
        /// </summary>
        internal static string DocToRefundNotComplete {
            get {
                return ResourceManager.GetString("DocToRefundNotComplete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document to refund not found..
        /// </summary>
        internal static string DocToRefundNotFound {
            get {
                return ResourceManager.GetString("DocToRefundNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document already canceled..
        /// </summary>
        internal static string DocumentAlreadyCanceled {
            get {
                return ResourceManager.GetString("DocumentAlreadyCanceled", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document service already running..
        /// </summary>
        internal static string DocumentServiceAlreadyRunning {
            get {
                return ResourceManager.GetString("DocumentServiceAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error: close account has sum: {0}.
        /// </summary>
        internal static string ErrCloseAccountHasSum {
            get {
                return ResourceManager.GetString("ErrCloseAccountHasSum", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error: update num: {0}.
        /// </summary>
        internal static string ErrUpdateNum {
            get {
                return ResourceManager.GetString("ErrUpdateNum", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Firm not found: {0}.
        /// </summary>
        internal static string FirmNotFound {
            get {
                return ResourceManager.GetString("FirmNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Global account on local close denied..
        /// </summary>
        internal static string GlobalAccountOnLocalCloseDenied {
            get {
                return ResourceManager.GetString("GlobalAccountOnLocalCloseDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Global account on local create denied..
        /// </summary>
        internal static string GlobalAccountOnLocalCreateDenied {
            get {
                return ResourceManager.GetString("GlobalAccountOnLocalCreateDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Global account on local lock denied..
        /// </summary>
        internal static string GlobalAccountOnLocalLockDenied {
            get {
                return ResourceManager.GetString("GlobalAccountOnLocalLockDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Global account on local set max credit denied..
        /// </summary>
        internal static string GlobalAccountOnLocalSetMaxCreditDenied {
            get {
                return ResourceManager.GetString("GlobalAccountOnLocalSetMaxCreditDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Info cleaning..
        /// </summary>
        internal static string InfoCleaning {
            get {
                return ResourceManager.GetString("InfoCleaning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Info service stopped..
        /// </summary>
        internal static string InfoServiceStopped {
            get {
                return ResourceManager.GetString("InfoServiceStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Info start session wait..
        /// </summary>
        internal static string InfoStartSessionWait {
            get {
                return ResourceManager.GetString("InfoStartSessionWait", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Info sync cycle ask permission..
        /// </summary>
        internal static string InfoSyncCycleAskPermission {
            get {
                return ResourceManager.GetString("InfoSyncCycleAskPermission", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Info sync cycle confirmed..
        /// </summary>
        internal static string InfoSyncCycleConfirmed {
            get {
                return ResourceManager.GetString("InfoSyncCycleConfirmed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Info sync cycle wait..
        /// </summary>
        internal static string InfoSyncCycleWait {
            get {
                return ResourceManager.GetString("InfoSyncCycleWait", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid client sync status..
        /// </summary>
        internal static string InvalidClientSyncStatus {
            get {
                return ResourceManager.GetString("InvalidClientSyncStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid currency move..
        /// </summary>
        internal static string InvalidCurrencyMove {
            get {
                return ResourceManager.GetString("InvalidCurrencyMove", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid currency rate..
        /// </summary>
        internal static string InvalidCurrencyRate {
            get {
                return ResourceManager.GetString("InvalidCurrencyRate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid max credit..
        /// </summary>
        internal static string InvalidMaxCredit {
            get {
                return ResourceManager.GetString("InvalidMaxCredit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid pin code..
        /// </summary>
        internal static string InvalidPINCode {
            get {
                return ResourceManager.GetString("InvalidPINCode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid payment refund document currency..
        /// </summary>
        internal static string InvalidPaymentRefundDocCurrency {
            get {
                return ResourceManager.GetString("InvalidPaymentRefundDocCurrency", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid request val: {0}, {1}.
        /// </summary>
        internal static string InvalidRequestVal {
            get {
                return ResourceManager.GetString("InvalidRequestVal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Local account clear finished: {0}, {1}, {2}, {3}.
        /// </summary>
        internal static string LocalAccountClearFinished {
            get {
                return ResourceManager.GetString("LocalAccountClearFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Local account clear prepare finished: {0}.
        /// </summary>
        internal static string LocalAccountClearPrepareFinished {
            get {
                return ResourceManager.GetString("LocalAccountClearPrepareFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Local account clear prepare started: {0}.
        /// </summary>
        internal static string LocalAccountClearPrepareStarted {
            get {
                return ResourceManager.GetString("LocalAccountClearPrepareStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Local account clear started: {0}.
        /// </summary>
        internal static string LocalAccountClearStarted {
            get {
                return ResourceManager.GetString("LocalAccountClearStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Loyalty integration service started..
        /// </summary>
        internal static string LoyaltyIntegrationServiceStarted {
            get {
                return ResourceManager.GetString("LoyaltyIntegrationServiceStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Loyalty integration service starting..
        /// </summary>
        internal static string LoyaltyIntegrationServiceStarting {
            get {
                return ResourceManager.GetString("LoyaltyIntegrationServiceStarting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Loyalty integration service stopped..
        /// </summary>
        internal static string LoyaltyIntegrationServiceStopped {
            get {
                return ResourceManager.GetString("LoyaltyIntegrationServiceStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Loyalty integration service stopping..
        /// </summary>
        internal static string LoyaltyIntegrationServiceStopping {
            get {
                return ResourceManager.GetString("LoyaltyIntegrationServiceStopping", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Move sum too low..
        /// </summary>
        internal static string MoveSumTooLow {
            get {
                return ResourceManager.GetString("MoveSumTooLow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Non credit account set max credit denied: {0}.
        /// </summary>
        internal static string NonCreditAccountSetMaxCreditDenied {
            get {
                return ResourceManager.GetString("NonCreditAccountSetMaxCreditDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Object sync timeout..
        /// </summary>
        internal static string ObjectSyncTimeout {
            get {
                return ResourceManager.GetString("ObjectSyncTimeout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open account and add document name..
        /// </summary>
        internal static string OpenAccountAndAddDocName {
            get {
                return ResourceManager.GetString("OpenAccountAndAddDocName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Operation aborted..
        /// </summary>
        internal static string OperationAborted {
            get {
                return ResourceManager.GetString("OperationAborted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Parameters..
        /// </summary>
        internal static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Payment refund linked to invalid account..
        /// </summary>
        internal static string PaymentRefundLinkedToInvalidAccount {
            get {
                return ResourceManager.GetString("PaymentRefundLinkedToInvalidAccount", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Payment scheme is empty: {0}.
        /// </summary>
        internal static string PaymentSchemeIsEmpty {
            get {
                return ResourceManager.GetString("PaymentSchemeIsEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Primary keys list is empty: {0}.
        /// </summary>
        internal static string PrimaryKeysListIsEmpty {
            get {
                return ResourceManager.GetString("PrimaryKeysListIsEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Process thread already running..
        /// </summary>
        internal static string ProcessThreadAlreadyRunning {
            get {
                return ResourceManager.GetString("ProcessThreadAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing client not found..
        /// </summary>
        internal static string ProcessingClientNotFound {
            get {
                return ResourceManager.GetString("ProcessingClientNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing server already running..
        /// </summary>
        internal static string ProcessingServerAlreadyRunning {
            get {
                return ResourceManager.GetString("ProcessingServerAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing server started..
        /// </summary>
        internal static string ProcessingServerStarted {
            get {
                return ResourceManager.GetString("ProcessingServerStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing server starting..
        /// </summary>
        internal static string ProcessingServerStarting {
            get {
                return ResourceManager.GetString("ProcessingServerStarting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing server stopped..
        /// </summary>
        internal static string ProcessingServerStopped {
            get {
                return ResourceManager.GetString("ProcessingServerStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing server stopping..
        /// </summary>
        internal static string ProcessingServerStopping {
            get {
                return ResourceManager.GetString("ProcessingServerStopping", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Не удалось подключиться к Центру обработки.
        /// </summary>
        internal static string RefreshConnectionFailed {
            get {
                return ResourceManager.GetString("RefreshConnectionFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Refresh database connection..
        /// </summary>
        internal static string RefreshDBConnection {
            get {
                return ResourceManager.GetString("RefreshDBConnection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ошибка связи с Центром обработки.
        /// </summary>
        internal static string RemoteCallFailed {
            get {
                return ResourceManager.GetString("RemoteCallFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Центр обработки не ответил за отведенное время.
        /// </summary>
        internal static string RemoteCallTimeout {
            get {
                return ResourceManager.GetString("RemoteCallTimeout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Request key invalid combination..
        /// </summary>
        internal static string RequestKeyInvalidCombination {
            get {
                return ResourceManager.GetString("RequestKeyInvalidCombination", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Request key not found: {0}.
        /// </summary>
        internal static string RequestKeyNotFound {
            get {
                return ResourceManager.GetString("RequestKeyNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Request processing: {0}.
        /// </summary>
        internal static string RequestProcessing {
            get {
                return ResourceManager.GetString("RequestProcessing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Request processing finished: {0}, {1}, {2}, {3}.
        /// </summary>
        internal static string RequestProcessingFinished {
            get {
                return ResourceManager.GetString("RequestProcessingFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Request processing started..
        /// </summary>
        internal static string RequestProcessingStarted {
            get {
                return ResourceManager.GetString("RequestProcessingStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Root account sync max packets exceed..
        /// </summary>
        internal static string RootAccountSyncMaxPacketsExceed {
            get {
                return ResourceManager.GetString("RootAccountSyncMaxPacketsExceed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Root document sync max packets exceed..
        /// </summary>
        internal static string RootDocSyncMaxPacketsExceed {
            get {
                return ResourceManager.GetString("RootDocSyncMaxPacketsExceed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sales area not found: {0}.
        /// </summary>
        internal static string SAreaNotFound {
            get {
                return ResourceManager.GetString("SAreaNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scheme refund sum too low..
        /// </summary>
        internal static string SchemeRefundSumTooLow {
            get {
                return ResourceManager.GetString("SchemeRefundSumTooLow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Server account sync service already running..
        /// </summary>
        internal static string ServerAccountSyncServiceAlreadyRunning {
            get {
                return ResourceManager.GetString("ServerAccountSyncServiceAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Server account sync service not running..
        /// </summary>
        internal static string ServerAccountSyncServiceNotRunning {
            get {
                return ResourceManager.GetString("ServerAccountSyncServiceNotRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Server account sync service started..
        /// </summary>
        internal static string ServerAccountSyncServiceStarted {
            get {
                return ResourceManager.GetString("ServerAccountSyncServiceStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Server account sync service starting..
        /// </summary>
        internal static string ServerAccountSyncServiceStarting {
            get {
                return ResourceManager.GetString("ServerAccountSyncServiceStarting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Server account sync service stopped..
        /// </summary>
        internal static string ServerAccountSyncServiceStopped {
            get {
                return ResourceManager.GetString("ServerAccountSyncServiceStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Server account sync service stopping..
        /// </summary>
        internal static string ServerAccountSyncServiceStopping {
            get {
                return ResourceManager.GetString("ServerAccountSyncServiceStopping", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sync action timeout..
        /// </summary>
        internal static string SyncActionTimeout {
            get {
                return ResourceManager.GetString("SyncActionTimeout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sync suspended..
        /// </summary>
        internal static string SyncSuspended {
            get {
                return ResourceManager.GetString("SyncSuspended", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sync thread already running..
        /// </summary>
        internal static string SyncThreadAlreadyRunning {
            get {
                return ResourceManager.GetString("SyncThreadAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to System id doubling: {0}.
        /// </summary>
        internal static string SystemIDDoubling {
            get {
                return ResourceManager.GetString("SystemIDDoubling", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Too many similar global accounts: {0}.
        /// </summary>
        internal static string TooManySimilarGlobalAcounts {
            get {
                return ResourceManager.GetString("TooManySimilarGlobalAcounts", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Too many similar local accounts: {0}.
        /// </summary>
        internal static string TooManySimilarLocalAcounts {
            get {
                return ResourceManager.GetString("TooManySimilarLocalAcounts", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Transaction cancel linked account is blocked..
        /// </summary>
        internal static string TransCancelLinkedAccountIsBlocked {
            get {
                return ResourceManager.GetString("TransCancelLinkedAccountIsBlocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Transaction cancel linked account is closed..
        /// </summary>
        internal static string TransCancelLinkedAccountIsClosed {
            get {
                return ResourceManager.GetString("TransCancelLinkedAccountIsClosed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Transaction cancel linked account not found..
        /// </summary>
        internal static string TransCancelLinkedAccountNotFound {
            get {
                return ResourceManager.GetString("TransCancelLinkedAccountNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Transaction payment linked account is blocked..
        /// </summary>
        internal static string TransPaymentLinkedAccountIsBlocked {
            get {
                return ResourceManager.GetString("TransPaymentLinkedAccountIsBlocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Transaction payment linked account is closed..
        /// </summary>
        internal static string TransPaymentLinkedAccountIsClosed {
            get {
                return ResourceManager.GetString("TransPaymentLinkedAccountIsClosed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Transaction payment linked account not found..
        /// </summary>
        internal static string TransPaymentLinkedAccountNotFound {
            get {
                return ResourceManager.GetString("TransPaymentLinkedAccountNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Transaction payment refund not complete..
        /// </summary>
        internal static string TransPaymentRefundNotComplete {
            get {
                return ResourceManager.GetString("TransPaymentRefundNotComplete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Transaction to cancel not complete..
        /// </summary>
        internal static string TransToCancelNotComplete {
            get {
                return ResourceManager.GetString("TransToCancelNotComplete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The transaction would take the account below zero..
        /// </summary>
        internal static string TransactionAccountSubZerro {
            get {
                return ResourceManager.GetString("TransactionAccountSubZerro", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unknown account document: {0}.
        /// </summary>
        internal static string UnknownAccountDocument {
            get {
                return ResourceManager.GetString("UnknownAccountDocument", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unknown local request type: {0}.
        /// </summary>
        internal static string UnknownLocalRequestType {
            get {
                return ResourceManager.GetString("UnknownLocalRequestType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Update number not found: {0}.
        /// </summary>
        internal static string UpdateNumNotFound {
            get {
                return ResourceManager.GetString("UpdateNumNotFound", resourceCulture);
            }
        }
    }
}
