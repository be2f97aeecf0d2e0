/*
 * Gives typed access to the assembly's localized string resources. Each static property looks up
 * one named string through a single ResourceManager that is created on first use. The lookup uses
 * the culture held in Culture or, when that is null, the current thread's UI culture. Callers
 * mostly pass the result to string.Format, so the {0} and {1} placeholders in each text must match
 * the arguments they supply.
 */
namespace QuaneRen.MP2003.SyncService.MPSyncManager {
    /// <summary>
    ///   Класс ресурса со строковыми константами, с использованием строгого контроля типов и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и после этого перезапустите ResGen
    // с параметром /str или перестройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureString {
        
        /// <summary>
        /// Created on the first read of ResourceManager and reused by every property after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default, which makes GetString fall back to the current thread's
        /// CurrentUICulture; setting Culture changes the language of every property at once.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The constructor has an empty body; all members are static, so callers never need an
        /// instance.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureString() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Builds the manager only when none exists yet; the base name must match the
                // embedded resource's name, or lookups fail with MissingManifestResourceException.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.SyncService.MPSyncManager.CultureString", typeof(CultureString).Assembly);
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
                // Affects only later lookups; strings that were already fetched stay in the
                // language they were read in.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден файл конфигурации {0}.
        /// </summary>
        internal static string ConfigFileNotFound {
            get {
                // The text has one {0} slot for the configuration file name; GetString returns
                // null if the key is absent from every culture in the fallback chain.
                return ResourceManager.GetString("ConfigFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис выгрузки данных уже запущен.
        /// </summary>
        internal static string DataPumpAlreadyRunning {
            get {
                // Plain text with no placeholders, so it can be used directly without
                // string.Format.
                return ResourceManager.GetString("DataPumpAlreadyRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис синхронизации данных уже запущен.
        /// </summary>
        internal static string DataSyncAlreadyRunning {
            get {
                // Also a plain message with no format arguments.
                return ResourceManager.GetString("DataSyncAlreadyRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Соединение установлено. IP адрес: {0}.
        /// </summary>
        internal static string Dialed {
            get {
                // MPNotifyManager formats this with the IP address it reads from the RAS wrapper
                // after dialing.
                return ResourceManager.GetString("Dialed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется набор номера {0}....
        /// </summary>
        internal static string Dialing {
            get {
                // Formatted with the client's entry name just before that entry is dialed.
                return ResourceManager.GetString("Dialing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос на запуск синхронизации получен.
        /// </summary>
        internal static string NotifySyncRequestAccepted {
            get {
                // A fixed message with no placeholders.
                return ResourceManager.GetString("NotifySyncRequestAccepted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получен запрос на запуск синхронизации.
        /// </summary>
        internal static string NotifySyncRequestReceived {
            get {
                // A fixed message with no placeholders.
                return ResourceManager.GetString("NotifySyncRequestReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос на запуск синхронизации получен, но синхронизация уже выполняется.
        /// </summary>
        internal static string NotifySyncRequestRejected {
            get {
                // A fixed message with no placeholders; it covers a request that arrives while a
                // sync is already running.
                return ResourceManager.GetString("NotifySyncRequestRejected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не задан обязательный параметр {0}.
        /// </summary>
        internal static string ParamAbsent {
            get {
                // {0} takes the name of the required parameter that is missing.
                return ResourceManager.GetString("ParamAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Код ошибки Win32 = {0}.
        /// </summary>
        internal static string RASLastErrorCode {
            get {
                // Filled with rasWr.LastError as text and logged only when the caught exception is
                // a RASException.
                return ResourceManager.GetString("RASLastErrorCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Служба синхронизации торговой точки уже запущена.
        /// </summary>
        internal static string SAreaSyncAlreadyRunning {
            get {
                // Plain text without format arguments.
                return ResourceManager.GetString("SAreaSyncAlreadyRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Канал зарегистрирован.
        /// </summary>
        internal static string ScheduleChannelRegistered {
            get {
                // Logged after the TCP server channel object is built but before it is registered
                // with ChannelServices.
                return ResourceManager.GetString("ScheduleChannelRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется регистрация канала. Number: {0}.
        /// </summary>
        internal static string ScheduleChannelRegistering {
            get {
                // {0} receives the port number taken from the channel properties.
                return ResourceManager.GetString("ScheduleChannelRegistering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дерегистрация канала завершена.
        /// </summary>
        internal static string ScheduleChannelUnRegistered {
            get {
                // Logged only after ChannelServices.UnregisterChannel returns without throwing.
                return ResourceManager.GetString("ScheduleChannelUnRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется дерегистрация канала.
        /// </summary>
        internal static string ScheduleChannelUnRegistering {
            get {
                // Logged before the unregister call, so it appears even when unregistering then
                // fails.
                return ResourceManager.GetString("ScheduleChannelUnRegistering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно подключиться к службе клиента {0}. Служба не выполняется.
        /// </summary>
        internal static string ScheduleClientNotRunning {
            get {
                // {0} takes the quoted entry name, channel kind and connection parameter built by
                // ClientLogParam; logged when the remote client reports that it is not running.
                return ResourceManager.GetString("ScheduleClientNotRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Синхронизация {0} прервана.
        /// </summary>
        internal static string ScheduleSyncAborted {
            get {
                // Used when the client's final polled status is stTerminated.
                return ResourceManager.GetString("ScheduleSyncAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис уже запущен.
        /// </summary>
        internal static string ScheduleSyncAlreadyRunning {
            get {
                // Both Start overloads log this as an error and throw it inside an MPSyncException
                // while the worker thread is still alive.
                return ResourceManager.GetString("ScheduleSyncAlreadyRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текущая синхронизация: {0}.
        /// </summary>
        internal static string ScheduleSyncClientStarted {
            get {
                // {0} names the synchronization currently in progress.
                return ResourceManager.GetString("ScheduleSyncClientStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Синхронизация {0} успешно завершена.
        /// </summary>
        internal static string ScheduleSyncFinished {
            get {
                // Logged when the polled status ends as stFinishedOk.
                return ResourceManager.GetString("ScheduleSyncFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Синхронизация {0} завершилась с ошибками.
        /// </summary>
        internal static string ScheduleSyncFinishedErr {
            get {
                // Logged for any final status other than stFinishedOk and stTerminated; that case
                // also leads to another attempt while attempts remain.
                return ResourceManager.GetString("ScheduleSyncFinishedErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис запущен.
        /// </summary>
        internal static string ScheduleSyncManagerStarted {
            get {
                // Logged by Start right after the worker thread is launched.
                return ResourceManager.GetString("ScheduleSyncManagerStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Синхронизация16 не выполняется.
        /// </summary>
        internal static string ScheduleSyncNotRunning {
            get {
                // MPNotifyClient throws this text when SyncManager has no notifier to forward
                // calls to.
                return ResourceManager.GetString("ScheduleSyncNotRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис остановлен.
        /// </summary>
        internal static string ScheduleSyncStopped {
            get {
                // Logged by Stop only after the worker thread has exited.
                return ResourceManager.GetString("ScheduleSyncStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Синхронизация {0} прервана по таймауту.
        /// </summary>
        internal static string ScheduleSyncTimeout {
            get {
                // Logged when a remote call does not finish within the sixty-second wait, before
                // the channel is dropped and a retry is scheduled.
                return ResourceManager.GetString("ScheduleSyncTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cлужба синхронизации данных запущена.
        /// </summary>
        internal static string SyncManagerStarted {
            get {
                // A lifecycle status message with no placeholders.
                return ResourceManager.GetString("SyncManagerStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется запуск службы синхронизации данных.
        /// </summary>
        internal static string SyncManagerStarting {
            get {
                // A lifecycle status message with no placeholders.
                return ResourceManager.GetString("SyncManagerStarting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cлужба синхронизации данных остановлена.
        /// </summary>
        internal static string SyncManagerStopped {
            get {
                // A lifecycle status message with no placeholders.
                return ResourceManager.GetString("SyncManagerStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Останавливается служба синхронизации данных....
        /// </summary>
        internal static string SyncManagerStopping {
            get {
                // A lifecycle status message with no placeholders.
                return ResourceManager.GetString("SyncManagerStopping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос на запуск синхронизации {0} отправлен.
        /// </summary>
        internal static string SyncRequest {
            get {
                // {0} is ClientLogParam's description of the client; it is logged just before the
                // remote object is contacted.
                return ResourceManager.GetString("SyncRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В файле конфигурации изменился uri ресурса {0}.
        ///Значение изменено на {1}..
        /// </summary>
        internal static string URIChanged {
            get {
                // Takes two arguments: {0} for the resource whose URI changed and {1} for the new
                // value; the text spans two lines.
                return ResourceManager.GetString("URIChanged", resourceCulture);
            }
        }
    }
}
