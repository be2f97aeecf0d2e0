namespace QuaneRen.MP2003.ScaleManager {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    internal class CultureStrings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal CultureStrings() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ScaleManager.CultureStrings", typeof(CultureStrings).Assembly);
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
        ///   Ищет локализованную строку, похожую на Все весы
        /// </summary>
        internal static string AllScalesNodeName {
            get {
                return ResourceManager.GetString("AllScalesNodeName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось изменить автозапуск программы.
        /// </summary>
        internal static string AutorunSaveError {
            get {
                return ResourceManager.GetString("AutorunSaveError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отменить сделанные изменения?
        /// </summary>
        internal static string ChangesCancelConfirm {
            get {
                return ResourceManager.GetString("ChangesCancelConfirm", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется очистка старых записей.
        /// </summary>
        internal static string CleaningIsRunning {
            get {
                return ResourceManager.GetString("CleaningIsRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить старые записи журналов?
        /// </summary>
        internal static string ClearRecordsConfirm {
            get {
                return ResourceManager.GetString("ClearRecordsConfirm", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверное описание колонок списка весов.
        /// </summary>
        internal static string ColumnInfoInvalid {
            get {
                return ResourceManager.GetString("ColumnInfoInvalid", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Колонка "{0}" не найдена.
        /// </summary>
        internal static string ColumnNotFound {
            get {
                return ResourceManager.GetString("ColumnNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден файл настроек {0}.
        /// </summary>
        internal static string ConfigFileNotFound {
            get {
                return ResourceManager.GetString("ConfigFileNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить весы "{0}"?
        /// </summary>
        internal static string ConfirmScaleDel {
            get {
                return ResourceManager.GetString("ConfirmScaleDel", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось подключиться к базе данных.
        /// </summary>
        internal static string ConnTestFailed {
            get {
                return ResourceManager.GetString("ConnTestFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключение к базе данных выполнено.
        /// </summary>
        internal static string ConnTestOK {
            get {
                return ResourceManager.GetString("ConnTestOK", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание базы данных...
        /// </summary>
        internal static string DBConnWaitStarted {
            get {
                return ResourceManager.GetString("DBConnWaitStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание базы данных: {0} мин {1} с...
        /// </summary>
        internal static string DBConnWaiting {
            get {
                return ResourceManager.GetString("DBConnWaiting", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключение к базе данных...
        /// </summary>
        internal static string DBConnecting {
            get {
                return ResourceManager.GetString("DBConnecting", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка подключения к базе данных.
        /// </summary>
        internal static string DBConnectionError {
            get {
                return ResourceManager.GetString("DBConnectionError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка базы данных.
        /// </summary>
        internal static string DBError {
            get {
                return ResourceManager.GetString("DBError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при работе с базой данных.
        /// </summary>
        internal static string DBError2 {
            get {
                return ResourceManager.GetString("DBError2", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия локальной базы {0} ниже требуемой {1}.
        /// </summary>
        internal static string DBLocalVersionLess {
            get {
                return ResourceManager.GetString("DBLocalVersionLess", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия локальной базы {0} выше поддерживаемой {1}.
        /// </summary>
        internal static string DBLocalVersionMore {
            get {
                return ResourceManager.GetString("DBLocalVersionMore", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите имя пользователя базы данных.
        /// </summary>
        internal static string DBLoginEmpty {
            get {
                return ResourceManager.GetString("DBLoginEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите базу данных.
        /// </summary>
        internal static string DBNameEmpty {
            get {
                return ResourceManager.GetString("DBNameEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите сервер базы данных.
        /// </summary>
        internal static string DBServerEmpty {
            get {
                return ResourceManager.GetString("DBServerEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка версии базы данных.
        /// </summary>
        internal static string DBUpdateChecking {
            get {
                return ResourceManager.GetString("DBUpdateChecking", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на База данных обновлена с версии {0} до версии {1}.
        /// </summary>
        internal static string DBUpdated {
            get {
                return ResourceManager.GetString("DBUpdated", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновление базы данных...
        /// </summary>
        internal static string DBUpdateing {
            get {
                return ResourceManager.GetString("DBUpdateing", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не задана база данных источника.
        /// </summary>
        internal static string DataPumpDBAbsent {
            get {
                return ResourceManager.GetString("DataPumpDBAbsent", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбросить номера обновлений справочников насоса данных?
        /// </summary>
        internal static string DataPumpDirUNClear {
            get {
                return ResourceManager.GetString("DataPumpDirUNClear", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Номера обновлений справочников насоса данных сброшены.
        /// </summary>
        internal static string DataPumpDirUNCleared {
            get {
                return ResourceManager.GetString("DataPumpDirUNCleared", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Список параметров насоса данных пуст.
        /// </summary>
        internal static string DataPumpParamListEmpty {
            get {
                return ResourceManager.GetString("DataPumpParamListEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Размер пакета данных
        /// </summary>
        internal static string DataQuantParamName {
            get {
                return ResourceManager.GetString("DataQuantParamName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбросить номера обновлений справочников синхронизации?
        /// </summary>
        internal static string DataSyncDirUNClear {
            get {
                return ResourceManager.GetString("DataSyncDirUNClear", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Номера обновлений справочников синхронизации сброшены.
        /// </summary>
        internal static string DataSyncDirUNCleared {
            get {
                return ResourceManager.GetString("DataSyncDirUNCleared", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Дата и время
        /// </summary>
        internal static string DateTimeColumnName {
            get {
                return ResourceManager.GetString("DateTimeColumnName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отдел
        /// </summary>
        internal static string DepartFld {
            get {
                return ResourceManager.GetString("DepartFld", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Описание
        /// </summary>
        internal static string DescrColumnName {
            get {
                return ResourceManager.GetString("DescrColumnName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Наибольшее число пакетов справочника
        /// </summary>
        internal static string DirMaxPacketsParamName {
            get {
                return ResourceManager.GetString("DirMaxPacketsParamName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите папку базы данных
        /// </summary>
        internal static string DirPathSelect {
            get {
                return ResourceManager.GetString("DirPathSelect", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отключенные весы
        /// </summary>
        internal static string DisableScalesNodeName {
            get {
                return ResourceManager.GetString("DisableScalesNodeName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось начать новый файл журнала.
        /// </summary>
        internal static string ErrLogSplit {
            get {
                return ResourceManager.GetString("ErrLogSplit", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка загрузки параметров.
        /// </summary>
        internal static string ErrParamInit {
            get {
                return ResourceManager.GetString("ErrParamInit", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка
        /// </summary>
        internal static string ErrorFld {
            get {
                return ResourceManager.GetString("ErrorFld", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Весы не привязаны к отделу.
        /// </summary>
        internal static string ErrorScalesNotMapped {
            get {
                return ResourceManager.GetString("ErrorScalesNotMapped", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неизвестный тип базы выгрузки данных.
        /// </summary>
        internal static string ExportDataTypeUnknown {
            get {
                return ResourceManager.GetString("ExportDataTypeUnknown", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный IP-адрес весов.
        /// </summary>
        internal static string InvalidIPAddressSelected {
            get {
                return ResourceManager.GetString("InvalidIPAddressSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный период повтора сообщений.
        /// </summary>
        internal static string InvalidMessageRepeatTime {
            get {
                return ResourceManager.GetString("InvalidMessageRepeatTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный порт весов.
        /// </summary>
        internal static string InvalidPortSelected {
            get {
                return ResourceManager.GetString("InvalidPortSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверная пауза между письмами о весах.
        /// </summary>
        internal static string InvalidScaleMailSendPause {
            get {
                return ResourceManager.GetString("InvalidScaleMailSendPause", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный период отправки писем о весах.
        /// </summary>
        internal static string InvalidScaleMailSendPeriod {
            get {
                return ResourceManager.GetString("InvalidScaleMailSendPeriod", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Последняя загрузка
        /// </summary>
        internal static string LastSyncTimeFld {
            get {
                return ResourceManager.GetString("LastSyncTimeFld", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Превышено число лицензированных подключений.
        /// </summary>
        internal static string LicConnectionsExceed {
            get {
                return ResourceManager.GetString("LicConnectionsExceed", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Лицензия не найдена. Установить лицензию?
        /// </summary>
        internal static string LicInstallQuestion {
            get {
                return ResourceManager.GetString("LicInstallQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось запустить менеджер лицензий.
        /// </summary>
        internal static string LicManagerLoadError {
            get {
                return ResourceManager.GetString("LicManagerLoadError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Попытка {0}: нет связи с базой данных ({1}).
        /// </summary>
        internal static string LocalDBReconnectError {
            get {
                return ResourceManager.GetString("LocalDBReconnectError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Связь с локальной базой данных восстановлена.
        /// </summary>
        internal static string LocalDBReconnected {
            get {
                return ResourceManager.GetString("LocalDBReconnected", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите адрес отправителя писем.
        /// </summary>
        internal static string MailFromEmpty {
            get {
                return ResourceManager.GetString("MailFromEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Тестовое письмо отправлено.
        /// </summary>
        internal static string MailTestSent {
            get {
                return ResourceManager.GetString("MailTestSent", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось отправить тестовое письмо.
        /// </summary>
        internal static string MailTestSentFailed {
            get {
                return ResourceManager.GetString("MailTestSentFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Менеджер весов: тестовое письмо
        /// </summary>
        internal static string MailTestSubject {
            get {
                return ResourceManager.GetString("MailTestSubject", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите адрес получателя писем.
        /// </summary>
        internal static string MailToEmpty {
            get {
                return ResourceManager.GetString("MailToEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите файл маски обмена.
        /// </summary>
        internal static string MaskEmpty {
            get {
                return ResourceManager.GetString("MaskEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Маска обмена устарела и требует обновления.
        /// </summary>
        internal static string MaskNeedUpdate {
            get {
                return ResourceManager.GetString("MaskNeedUpdate", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Сообщение
        /// </summary>
        internal static string MessageFld {
            get {
                return ResourceManager.GetString("MessageFld", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Модель
        /// </summary>
        internal static string ModelNameFld {
            get {
                return ResourceManager.GetString("ModelNameFld", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Включите насос данных.
        /// </summary>
        internal static string NeedDataPump {
            get {
                return ResourceManager.GetString("NeedDataPump", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменения вступят в силу после перезапуска программы.
        /// </summary>
        internal static string NeedReboot {
            get {
                return ResourceManager.GetString("NeedReboot", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Программа будет перезапущена.
        /// </summary>
        internal static string NeedReboot2 {
            get {
                return ResourceManager.GetString("NeedReboot2", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Начат новый файл журнала.
        /// </summary>
        internal static string NewFileLogStarted {
            get {
                return ResourceManager.GetString("NewFileLogStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Число попыток подключения
        /// </summary>
        internal static string NumReconnectParamName {
            get {
                return ResourceManager.GetString("NumReconnectParamName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Пауза между пакетами, мс
        /// </summary>
        internal static string PacketsIntervalParamName {
            get {
                return ResourceManager.GetString("PacketsIntervalParamName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр
        /// </summary>
        internal static string ParamColumnName {
            get {
                return ResourceManager.GetString("ParamColumnName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры
        /// </summary>
        internal static string ParamFld {
            get {
                return ResourceManager.GetString("ParamFld", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка параметров...
        /// </summary>
        internal static string ParamLoading {
            get {
                return ResourceManager.GetString("ParamLoading", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Период должен быть числом.
        /// </summary>
        internal static string PeriodMustBeNumeric {
            get {
                return ResourceManager.GetString("PeriodMustBeNumeric", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Период проверки связи, с
        /// </summary>
        internal static string PingParamName {
            get {
                return ResourceManager.GetString("PingParamName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на База источника совпадает с локальной базой.
        /// </summary>
        internal static string PumpDBEqual {
            get {
                return ResourceManager.GetString("PumpDBEqual", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Насос данных: 
        /// </summary>
        internal static string PumpInfoCaption {
            get {
                return ResourceManager.GetString("PumpInfoCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не заданы параметры насоса данных.
        /// </summary>
        internal static string PumpParamEmpty {
            get {
                return ResourceManager.GetString("PumpParamEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Перезапуск программы.
        /// </summary>
        internal static string Rebooting {
            get {
                return ResourceManager.GetString("Rebooting", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неизвестный тип базы приема данных.
        /// </summary>
        internal static string ReceiveDataTypeUnknown {
            get {
                return ResourceManager.GetString("ReceiveDataTypeUnknown", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Время ожидания ответа, с
        /// </summary>
        internal static string ReplyTimeoutParamName {
            get {
                return ResourceManager.GetString("ReplyTimeoutParamName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистить весы торговой зоны и загрузить заново?
        /// </summary>
        internal static string SAreaClearAsk {
            get {
                return ResourceManager.GetString("SAreaClearAsk", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Коды торговых зон должны быть целыми числами через запятую.
        /// </summary>
        internal static string SAreaIDsInvalid {
            get {
                return ResourceManager.GetString("SAreaIDsInvalid", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на <не выбрана>
        /// </summary>
        internal static string SAreaNotSel {
            get {
                return ResourceManager.GetString("SAreaNotSel", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите торговую зону.
        /// </summary>
        internal static string SAreaNotSelected {
            get {
                return ResourceManager.GetString("SAreaNotSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузить весы торговой зоны заново?
        /// </summary>
        internal static string SAreaReloadConfirm {
            get {
                return ResourceManager.GetString("SAreaReloadConfirm", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистить весы отдела и загрузить заново?
        /// </summary>
        internal static string SDeptClearAsk {
            get {
                return ResourceManager.GetString("SDeptClearAsk", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отдел весов не загружен.
        /// </summary>
        internal static string SDeptLoadErr {
            get {
                return ResourceManager.GetString("SDeptLoadErr", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на <не выбран>
        /// </summary>
        internal static string SDeptNotSel {
            get {
                return ResourceManager.GetString("SDeptNotSel", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите отдел.
        /// </summary>
        internal static string SDeptNotSelected {
            get {
                return ResourceManager.GetString("SDeptNotSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузить весы отдела заново?
        /// </summary>
        internal static string SDeptReloadConfirm {
            get {
                return ResourceManager.GetString("SDeptReloadConfirm", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите сервер SMTP.
        /// </summary>
        internal static string SMTPServerEmpty {
            get {
                return ResourceManager.GetString("SMTPServerEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Весы этой модели на порту COM{0} уже есть.
        /// </summary>
        internal static string ScaleCOMExists {
            get {
                return ResourceManager.GetString("ScaleCOMExists", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистить весы и загрузить заново?
        /// </summary>
        internal static string ScaleClearAsk {
            get {
                return ResourceManager.GetString("ScaleClearAsk", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Код
        /// </summary>
        internal static string ScaleDataArtCode {
            get {
                return ResourceManager.GetString("ScaleDataArtCode", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Наименование
        /// </summary>
        internal static string ScaleDataArtName {
            get {
                return ResourceManager.GetString("ScaleDataArtName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Краткое наименование
        /// </summary>
        internal static string ScaleDataArtSName {
            get {
                return ResourceManager.GetString("ScaleDataArtSName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удален
        /// </summary>
        internal static string ScaleDataDeleted {
            get {
                return ResourceManager.GetString("ScaleDataDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не загружен
        /// </summary>
        internal static string ScaleDataDirty {
            get {
                return ResourceManager.GetString("ScaleDataDirty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Цена
        /// </summary>
        internal static string ScaleDataPrice {
            get {
                return ResourceManager.GetString("ScaleDataPrice", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Драйвер весов не найден в списке.
        /// </summary>
        internal static string ScaleDrvNotFoundInList {
            get {
                return ResourceManager.GetString("ScaleDrvNotFoundInList", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите модель весов.
        /// </summary>
        internal static string ScaleDrvNotSelected {
            get {
                return ResourceManager.GetString("ScaleDrvNotSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите число циклов до перезагрузки весов.
        /// </summary>
        internal static string ScaleHaltReloadCyclesEmpty {
            get {
                return ResourceManager.GetString("ScaleHaltReloadCyclesEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Весы этой модели с адресом {0} уже есть.
        /// </summary>
        internal static string ScaleIPExists {
            get {
                return ResourceManager.GetString("ScaleIPExists", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Весы: 
        /// </summary>
        internal static string ScaleInfoCaption {
            get {
                return ResourceManager.GetString("ScaleInfoCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Список весов пуст.
        /// </summary>
        internal static string ScaleListEmpty {
            get {
                return ResourceManager.GetString("ScaleListEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите шаблон письма о весах.
        /// </summary>
        internal static string ScaleMailPatternIsEmpty {
            get {
                return ResourceManager.GetString("ScaleMailPatternIsEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Менеджер весов уже запущен.
        /// </summary>
        internal static string ScaleMgrAlreadyRunning {
            get {
                return ResourceManager.GetString("ScaleMgrAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Менеджер весов: обмен запущен
        /// </summary>
        internal static string ScaleMgrStarted {
            get {
                return ResourceManager.GetString("ScaleMgrStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Менеджер весов: обмен остановлен
        /// </summary>
        internal static string ScaleMgrStopped {
            get {
                return ResourceManager.GetString("ScaleMgrStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Остановка обмена...
        /// </summary>
        internal static string ScaleMgrStopping {
            get {
                return ResourceManager.GetString("ScaleMgrStopping", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Непредвиденная ошибка менеджера весов.
        /// </summary>
        internal static string ScaleMgrUnknownError {
            get {
                return ResourceManager.GetString("ScaleMgrUnknownError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите название весов.
        /// </summary>
        internal static string ScaleNameEmpty {
            get {
                return ResourceManager.GetString("ScaleNameEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Название
        /// </summary>
        internal static string ScaleNameFld {
            get {
                return ResourceManager.GetString("ScaleNameFld", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Весы "{0}" будут очищены и загружены заново.
        /// </summary>
        internal static string ScaleSetClearStatus {
            get {
                return ResourceManager.GetString("ScaleSetClearStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Включены
        /// </summary>
        internal static string ScalesActiveInfo {
            get {
                return ResourceManager.GetString("ScalesActiveInfo", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при добавлении весов.
        /// </summary>
        internal static string ScalesCreatingErr {
            get {
                return ResourceManager.GetString("ScalesCreatingErr", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при удалении весов.
        /// </summary>
        internal static string ScalesDeletingErr {
            get {
                return ResourceManager.GetString("ScalesDeletingErr", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдено ни одного драйвера весов.
        /// </summary>
        internal static string ScalesDriverListEmpty {
            get {
                return ResourceManager.GetString("ScalesDriverListEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при изменении весов.
        /// </summary>
        internal static string ScalesEditingErr {
            get {
                return ResourceManager.GetString("ScalesEditingErr", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Список весов выгружен.
        /// </summary>
        internal static string ScalesExported {
            get {
                return ResourceManager.GetString("ScalesExported", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Список весов загружен.
        /// </summary>
        internal static string ScalesImported {
            get {
                return ResourceManager.GetString("ScalesImported", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Список весов загружен; пропущено весов, которые уже есть: {0}.
        /// </summary>
        internal static string ScalesImportedWrn {
            get {
                return ResourceManager.GetString("ScalesImportedWrn", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отключены
        /// </summary>
        internal static string ScalesNotActiveInfo {
            get {
                return ResourceManager.GetString("ScalesNotActiveInfo", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на В файле нет списка весов.
        /// </summary>
        internal static string ScalesNotFoundInTable {
            get {
                return ResourceManager.GetString("ScalesNotFoundInTable", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите весы.
        /// </summary>
        internal static string ScalesNotSelected {
            get {
                return ResourceManager.GetString("ScalesNotSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Весы с ошибками
        /// </summary>
        internal static string ScalesWithErrorNodeName {
            get {
                return ResourceManager.GetString("ScalesWithErrorNodeName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при сохранении настроек.
        /// </summary>
        internal static string SettingsSaveError {
            get {
                return ResourceManager.GetString("SettingsSaveError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Блокировка после ошибки сервера, с
        /// </summary>
        internal static string SrvErrorBlockingTimeParamName {
            get {
                return ResourceManager.GetString("SrvErrorBlockingTimeParamName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Состояние
        /// </summary>
        internal static string StateFld {
            get {
                return ResourceManager.GetString("StateFld", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обмен остановлен для очистки старых записей.
        /// </summary>
        internal static string StopForOldRecCleaning {
            get {
                return ResourceManager.GetString("StopForOldRecCleaning", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обмен остановлен
        /// </summary>
        internal static string SyncStopped {
            get {
                return ResourceManager.GetString("SyncStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обмен с весами выключен в настройках.
        /// </summary>
        internal static string SyncTurnedOff {
            get {
                return ResourceManager.GetString("SyncTurnedOff", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите код системы.
        /// </summary>
        internal static string SystemIDEmpty {
            get {
                return ResourceManager.GetString("SystemIDEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Вход в систему
        /// </summary>
        internal static string SystemLogin {
            get {
                return ResourceManager.GetString("SystemLogin", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите название системы.
        /// </summary>
        internal static string SystemNameEmpty {
            get {
                return ResourceManager.GetString("SystemNameEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменение весов
        /// </summary>
        internal static string TitleScalesEdit {
            get {
                return ResourceManager.GetString("TitleScalesEdit", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Новые весы
        /// </summary>
        internal static string TitleScalesNew {
            get {
                return ResourceManager.GetString("TitleScalesNew", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неизвестный тип базы данных.
        /// </summary>
        internal static string UnknownDBType {
            get {
                return ResourceManager.GetString("UnknownDBType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неизвестный источник насоса данных.
        /// </summary>
        internal static string UnknownDataPump {
            get {
                return ResourceManager.GetString("UnknownDataPump", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Непредвиденная ошибка.
        /// </summary>
        internal static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение
        /// </summary>
        internal static string ValueColumnName {
            get {
                return ResourceManager.GetString("ValueColumnName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение "{0}" должно быть больше единицы.
        /// </summary>
        internal static string ValueMustBeMoreThanOne {
            get {
                return ResourceManager.GetString("ValueMustBeMoreThanOne", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение должно быть числом.
        /// </summary>
        internal static string ValueMustBeNumeric {
            get {
                return ResourceManager.GetString("ValueMustBeNumeric", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение "{0}" должно быть числом.
        /// </summary>
        internal static string ValueMustBeNumeric2 {
            get {
                return ResourceManager.GetString("ValueMustBeNumeric2", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение "{0}" должно быть положительным.
        /// </summary>
        internal static string ValueMustBePositive2 {
            get {
                return ResourceManager.GetString("ValueMustBePositive2", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия {0}
        /// </summary>
        internal static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Список весов в файле пуст.
        /// </summary>
        internal static string XmlScalesListEmpty {
            get {
                return ResourceManager.GetString("XmlScalesListEmpty", resourceCulture);
            }
        }
    }
}
