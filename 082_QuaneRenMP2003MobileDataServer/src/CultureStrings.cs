namespace QuaneRen.MP2003.MobileDataServer {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class CultureStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal CultureStrings() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuaneRen.MP2003.MobileDataServer.CultureStrings", typeof(CultureStrings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to Терминал уже добавлен.
        /// </summary>
        internal static string ClientAlredyAdded {
            get { return ResourceManager.GetString("ClientAlredyAdded", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Терминал не найден.
        /// </summary>
        internal static string ClientDoesNotExists {
            get { return ResourceManager.GetString("ClientDoesNotExists", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Идентификатор терминала должен быть уникальным.
        /// </summary>
        internal static string ClientMustBeUnique {
            get { return ResourceManager.GetString("ClientMustBeUnique", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Файл настроек повреждён.
        /// </summary>
        internal static string ConfigFileMalformed {
            get { return ResourceManager.GetString("ConfigFileMalformed", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Таблица настроек повреждена.
        /// </summary>
        internal static string ConfigTableMalformed {
            get { return ResourceManager.GetString("ConfigTableMalformed", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Подключение заблокировано.
        /// </summary>
        internal static string ConnectionBlocked {
            get { return ResourceManager.GetString("ConnectionBlocked", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Подключение запущено.
        /// </summary>
        internal static string ConnectionStarted {
            get { return ResourceManager.GetString("ConnectionStarted", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Подключение остановлено.
        /// </summary>
        internal static string ConnectionStoped {
            get { return ResourceManager.GetString("ConnectionStoped", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Очистка базы данных завершена.
        /// </summary>
        internal static string DBCleanUPStoped {
            get { return ResourceManager.GetString("DBCleanUPStoped", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Очистка базы данных начата.
        /// </summary>
        internal static string DBCleanUpStarted {
            get { return ResourceManager.GetString("DBCleanUpStarted", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to База данных не открыта.
        /// </summary>
        internal static string DBNotOpened {
            get { return ResourceManager.GetString("DBNotOpened", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Размер порции двоичных данных
        /// </summary>
        internal static string DataQuantBinaryParamName {
            get { return ResourceManager.GetString("DataQuantBinaryParamName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Размер порции данных
        /// </summary>
        internal static string DataQuantParamName {
            get { return ResourceManager.GetString("DataQuantParamName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Не удалось обновить настройки синхронизации.
        /// </summary>
        internal static string DataSyncUpdateFailed {
            get { return ResourceManager.GetString("DataSyncUpdateFailed", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Подключение устройства запущено: сначала остановите его.
        /// </summary>
        internal static string DeviceConnectionStarted {
            get { return ResourceManager.GetString("DeviceConnectionStarted", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Наибольшее число пакетов справочника
        /// </summary>
        internal static string DirMaxPacketsParamName {
            get { return ResourceManager.GetString("DirMaxPacketsParamName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Инфракрасный порт (IrDA)
        /// </summary>
        internal static string IrDAConnectionName {
            get { return ResourceManager.GetString("IrDAConnectionName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Режим лицензирования по списку не поддерживается.
        /// </summary>
        internal static string LicModeUseListNotSupported {
            get { return ResourceManager.GetString("LicModeUseListNotSupported", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Сервер мобильных устройств запускается.
        /// </summary>
        internal static string MDSSErviceStarting {
            get { return ResourceManager.GetString("MDSSErviceStarting", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Сервер мобильных устройств запущен.
        /// </summary>
        internal static string MDSServiceStarted {
            get { return ResourceManager.GetString("MDSServiceStarted", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Сервер мобильных устройств остановлен.
        /// </summary>
        internal static string MDSServiceStoped {
            get { return ResourceManager.GetString("MDSServiceStoped", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Сервер мобильных устройств останавливается.
        /// </summary>
        internal static string MDSServiceStoping {
            get { return ResourceManager.GetString("MDSServiceStoping", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Вызов должен выполняться из потока интерфейса.
        /// </summary>
        internal static string MustRunFromUIThread {
            get { return ResourceManager.GetString("MustRunFromUIThread", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Число повторных подключений
        /// </summary>
        internal static string NumReconnectParamName {
            get { return ResourceManager.GetString("NumReconnectParamName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Интервал между пакетами
        /// </summary>
        internal static string PacketsIntervalParamName {
            get { return ResourceManager.GetString("PacketsIntervalParamName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Интервал проверки связи
        /// </summary>
        internal static string PingParamName {
            get { return ResourceManager.GetString("PingParamName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Модуль уже запущен.
        /// </summary>
        internal static string PluginAlredyStarted {
            get { return ResourceManager.GetString("PluginAlredyStarted", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Модуль не поддерживает эту возможность.
        /// </summary>
        internal static string PluginDoesntSupportFeature {
            get { return ResourceManager.GetString("PluginDoesntSupportFeature", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Модуль остановлен из-за ошибки.
        /// </summary>
        internal static string PluginErrorStoped {
            get { return ResourceManager.GetString("PluginErrorStoped", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Модуль запущен.
        /// </summary>
        internal static string PluginStarted {
            get { return ResourceManager.GetString("PluginStarted", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Модуль остановлен.
        /// </summary>
        internal static string PluginStoped {
            get { return ResourceManager.GetString("PluginStoped", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Модуль ожидает действия пользователя.
        /// </summary>
        internal static string PluginUserWaiting {
            get { return ResourceManager.GetString("PluginUserWaiting", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Профиль не найден.
        /// </summary>
        internal static string ProfileNotFound {
            get { return ResourceManager.GetString("ProfileNotFound", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Время ожидания ответа
        /// </summary>
        internal static string ReplyTimeoutParamName {
            get { return ResourceManager.GetString("ReplyTimeoutParamName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Неверный список торговых площадок.
        /// </summary>
        internal static string SAreaParseFailed {
            get { return ResourceManager.GetString("SAreaParseFailed", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Служба уже запущена.
        /// </summary>
        internal static string ServiceAlredyStarted {
            get { return ResourceManager.GetString("ServiceAlredyStarted", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Служба не запущена.
        /// </summary>
        internal static string ServiceNotStarted {
            get { return ResourceManager.GetString("ServiceNotStarted", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Запрошена остановка службы.
        /// </summary>
        internal static string ServiceStopRequested {
            get { return ResourceManager.GetString("ServiceStopRequested", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Сетевое подключение (TCP)
        /// </summary>
        internal static string SocketConnectionName {
            get { return ResourceManager.GetString("SocketConnectionName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Время блокировки после ошибки сервера
        /// </summary>
        internal static string SrvErrorBlockingTimeParamName {
            get { return ResourceManager.GetString("SrvErrorBlockingTimeParamName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Системный профиль изменять нельзя.
        /// </summary>
        internal static string SystemProfileChangeNotAllowed {
            get { return ResourceManager.GetString("SystemProfileChangeNotAllowed", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Системный профиль сохранять нельзя.
        /// </summary>
        internal static string SystemProfileSaveNotAllowed {
            get { return ResourceManager.GetString("SystemProfileSaveNotAllowed", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Отправитель сообщений интерфейса не инициализирован.
        /// </summary>
        internal static string UISenderNotInitialized {
            get { return ResourceManager.GetString("UISenderNotInitialized", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Неизвестный терминал.
        /// </summary>
        internal static string UnknownClient {
            get { return ResourceManager.GetString("UnknownClient", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Значение параметра «{0}» должно быть больше единицы.
        /// </summary>
        internal static string ValueMustBeMoreThanOne {
            get { return ResourceManager.GetString("ValueMustBeMoreThanOne", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Значение параметра «{0}» должно быть положительным.
        /// </summary>
        internal static string ValueMustBePositive2 {
            get { return ResourceManager.GetString("ValueMustBePositive2", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Неверные данные расписания.
        /// </summary>
        internal static string WrongSchedulerData {
            get { return ResourceManager.GetString("WrongSchedulerData", resourceCulture); }
        }
    }
}
