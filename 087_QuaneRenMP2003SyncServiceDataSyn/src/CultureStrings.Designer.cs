namespace QuaneRen.MP2003.SyncService.DataSync {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически сформирован классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureStrings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.SyncService.DataSync.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client already registered .
        /// </summary>
        internal static string ClientAlreadyRegistered {
            get {
                return ResourceManager.GetString("ClientAlreadyRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client not registered .
        /// </summary>
        internal static string ClientNotRegistered {
            get {
                return ResourceManager.GetString("ClientNotRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client not registered .
        /// </summary>
        internal static string ClientNotRegistered2 {
            get {
                return ResourceManager.GetString("ClientNotRegistered2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client registered .
        /// </summary>
        internal static string ClientRegistered {
            get {
                return ResourceManager.GetString("ClientRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client registering .
        /// </summary>
        internal static string ClientRegistering {
            get {
                return ResourceManager.GetString("ClientRegistering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на All clients resumed .
        /// </summary>
        internal static string ClientsResumed {
            get {
                return ResourceManager.GetString("ClientsResumed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на All clients have been suspended .
        /// </summary>
        internal static string ClientsSuspended {
            get {
                return ResourceManager.GetString("ClientsSuspended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на All clients are suspending .
        /// </summary>
        internal static string ClientsSuspending {
            get {
                return ResourceManager.GetString("ClientsSuspending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client =&apos;{0}&apos; is not registered or registration is expired!
        ///Request={1}.
        /// </summary>
        internal static string ClientSyncBlocked {
            get {
                return ResourceManager.GetString("ClientSyncBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Synchronization has been suspended for Client =&apos;{0}&apos;.
        /// </summary>
        internal static string ClientSyncSuspended {
            get {
                return ResourceManager.GetString("ClientSyncSuspended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client unregistered .
        /// </summary>
        internal static string ClientUnRegistered {
            get {
                return ResourceManager.GetString("ClientUnRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client unregistering .
        /// </summary>
        internal static string ClientUnRegistering {
            get {
                return ResourceManager.GetString("ClientUnRegistering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client unregistering .
        /// </summary>
        internal static string ClientUnRegistering2 {
            get {
                return ResourceManager.GetString("ClientUnRegistering2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Config param is not found {0}.
        /// </summary>
        internal static string ConfigParamNotFound {
            get {
                return ResourceManager.GetString("ConfigParamNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data server deals maximum 50 clients and hence kernel license cannot be added..
        /// </summary>
        internal static string DataServerSmallEditionConnectionExcedeed {
            get {
                return ResourceManager.GetString("DataServerSmallEditionConnectionExcedeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на KDM.DataServer.
        /// </summary>
        internal static string DataServerSmallEditionTypeName {
            get {
                return ResourceManager.GetString("DataServerSmallEditionTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DB access denied .
        /// </summary>
        internal static string DBAccessDenied {
            get {
                return ResourceManager.GetString("DBAccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Directory received .
        /// </summary>
        internal static string DirReceived {
            get {
                return ResourceManager.GetString("DirReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Directory received (status={0}) .
        /// </summary>
        internal static string DirReceivedStatus {
            get {
                return ResourceManager.GetString("DirReceivedStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Directory receive started .
        /// </summary>
        internal static string DirReceiveStarted {
            get {
                return ResourceManager.GetString("DirReceiveStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Directory receiving (ver={0}) .
        /// </summary>
        internal static string DirReceiving {
            get {
                return ResourceManager.GetString("DirReceiving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Directory sending (ver={0}) .
        /// </summary>
        internal static string DirSending {
            get {
                return ResourceManager.GetString("DirSending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Directory send started .
        /// </summary>
        internal static string DirSendStarted {
            get {
                return ResourceManager.GetString("DirSendStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Directory sent .
        /// </summary>
        internal static string DirSent {
            get {
                return ResourceManager.GetString("DirSent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Directory confirmed (status={0}) .
        /// </summary>
        internal static string DirSentStatus {
            get {
                return ResourceManager.GetString("DirSentStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error confirm {0}:version(s)=&gt;{1}! .
        /// </summary>
        internal static string ErrConfirmStatus {
            get {
                return ResourceManager.GetString("ErrConfirmStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error client checking .
        /// </summary>
        internal static string ErrPing {
            get {
                return ResourceManager.GetString("ErrPing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error send post command {0}! .
        /// </summary>
        internal static string ErrPostCommand {
            get {
                return ResourceManager.GetString("ErrPostCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error=&gt;{0},ClientID={1}, File={2} .
        /// </summary>
        internal static string LastRecordError {
            get {
                return ResourceManager.GetString("LastRecordError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Connections licensed={0}, already set={1}, requested={2}, exceed =&gt; request denyed!.
        /// </summary>
        internal static string LicConnectionsExceed {
            get {
                return ResourceManager.GetString("LicConnectionsExceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This {2} Client has only {0} licensed connections.
        ///You have {1} active connections and are requesting more.
        ///This exceeds your licensed capacity.
        ///Please request a new license..
        /// </summary>
        internal static string LicConnectionsExceedSpecified {
            get {
                return ResourceManager.GetString("LicConnectionsExceedSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid number of connections.
        /// </summary>
        internal static string LicConnectionsInvalid {
            get {
                return ResourceManager.GetString("LicConnectionsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client will be denyed this kind of license! Min count connections=5.
        /// </summary>
        internal static string LicFewConnections {
            get {
                return ResourceManager.GetString("LicFewConnections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на MobileAdviser.
        /// </summary>
        internal static string MobileAdviserTypeName {
            get {
                return ResourceManager.GetString("MobileAdviserTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на MobileWaiter.
        /// </summary>
        internal static string MobileWaiterTypeName {
            get {
                return ResourceManager.GetString("MobileWaiterTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Param is not found {0}!.
        /// </summary>
        internal static string ParamNotFound {
            get {
                return ResourceManager.GetString("ParamNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на PDTServer.
        /// </summary>
        internal static string PDTSystemTypeName {
            get {
                return ResourceManager.GetString("PDTSystemTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data not available  (Error=&gt;{0}, ClientID={1}, DataVer={2}, ClientName={3}, ClientType={4})! .
        /// </summary>
        internal static string PingDBError {
            get {
                return ResourceManager.GetString("PingDBError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data not available in SArea (Error=&gt;{0}, ClientID={1}, DataVer={2}, ClientDataVer={3}, ClientName={4}, ClientType={5})! .
        /// </summary>
        internal static string PingSAreaError {
            get {
                return ResourceManager.GetString("PingSAreaError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Connections licensed={0}, already set={1}, processing={2}, exceed =&gt; request denyed!.
        /// </summary>
        internal static string ProcessingLicConnectionsExceed {
            get {
                return ResourceManager.GetString("ProcessingLicConnectionsExceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error register client {0}! .
        /// </summary>
        internal static string RegClientSAreaError {
            get {
                return ResourceManager.GetString("RegClientSAreaError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Param is not found {0}! .
        /// </summary>
        internal static string RegParamNotFound {
            get {
                return ResourceManager.GetString("RegParamNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ReportMailer.
        /// </summary>
        internal static string ReportMailerTypeName {
            get {
                return ResourceManager.GetString("ReportMailerTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Operation not supported for SArea!.
        /// </summary>
        internal static string SAreaNotSupported {
            get {
                return ResourceManager.GetString("SAreaNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Session not active .
        /// </summary>
        internal static string SessionNotActive {
            get {
                return ResourceManager.GetString("SessionNotActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data server is intended for a maximum of 50 clients. Cannot add new client.
        /// </summary>
        internal static string SmallEditionDataServerDenied {
            get {
                return ResourceManager.GetString("SmallEditionDataServerDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This client has only 10 licensed connections. Requests to add more client licenses are denied..
        /// </summary>
        internal static string SmallEditionLicDenied {
            get {
                return ResourceManager.GetString("SmallEditionLicDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Connections licensed={0}, already set={1}, processing={2}, exceed =&gt; request denyed!.
        /// </summary>
        internal static string SmallEditionProcessingLicConnectionsExceed {
            get {
                return ResourceManager.GetString("SmallEditionProcessingLicConnectionsExceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Syncronization is already running .
        /// </summary>
        internal static string SyncAlreadyRunning {
            get {
                return ResourceManager.GetString("SyncAlreadyRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Start () can be called only after Stop ().
        /// </summary>
        internal static string SyncNotRunning {
            get {
                return ResourceManager.GetString("SyncNotRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Syncronization started .
        /// </summary>
        internal static string SyncStarted {
            get {
                return ResourceManager.GetString("SyncStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Syncronization started .
        /// </summary>
        internal static string SyncStarted2 {
            get {
                return ResourceManager.GetString("SyncStarted2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Syncronization starting .
        /// </summary>
        internal static string SyncStarting {
            get {
                return ResourceManager.GetString("SyncStarting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Syncronization stopped .
        /// </summary>
        internal static string SyncStopped {
            get {
                return ResourceManager.GetString("SyncStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Syncronization stopping .
        /// </summary>
        internal static string SyncStopping {
            get {
                return ResourceManager.GetString("SyncStopping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на WebReports.
        /// </summary>
        internal static string WebReportsTypeName {
            get {
                return ResourceManager.GetString("WebReportsTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Syncronization is not running .
        /// </summary>
        internal static string WrnSyncNotRunning {
            get {
                return ResourceManager.GetString("WrnSyncNotRunning", resourceCulture);
            }
        }
    }
}
