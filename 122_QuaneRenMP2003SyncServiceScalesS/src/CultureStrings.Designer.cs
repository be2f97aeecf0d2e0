namespace QuaneRen.MP2003.SyncService.ScalesSyncManager {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str илил перестройте свой проект VS.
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
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.SyncService.ScalesSyncManager.CultureStrings", typeof(CultureStrings).Assembly);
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
        ///   Ищет локализованную строку, похожую на Выполняется перенос данных артикулов в Анализатор экспорта...
        /// </summary>
        internal static string ArtExDelParseProgress {
            get {
                return ResourceManager.GetString("ArtExDelParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется перенос данных артикулов в Анализатор экспорта для подразделения {0}...
        /// </summary>
        internal static string ArtExParseProgress {
            get {
                return ResourceManager.GetString("ArtExParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных артикулов отменен...
        /// </summary>
        internal static string ArtExParseStarted {
            get {
                return ResourceManager.GetString("ArtExParseStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Свойства "{0}" не назначены весы "{1}".
        /// </summary>
        internal static string ArtNumNotSet {
            get {
                return ResourceManager.GetString("ArtNumNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется присвоение номеров артикулам для подразделения {0}...
        /// </summary>
        internal static string ArtNumParseProgress {
            get {
                return ResourceManager.GetString("ArtNumParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется перенос данных артикулов...
        /// </summary>
        internal static string ArtParseProgress {
            get {
                return ResourceManager.GetString("ArtParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных артикулов в весы начался...
        /// </summary>
        internal static string ArtParseStarted {
            get {
                return ResourceManager.GetString("ArtParseStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пустой запрос на подключение.
        /// </summary>
        internal static string ConnRequestEmpty {
            get {
                return ResourceManager.GetString("ConnRequestEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экземпляр DataPump уже запущен..
        /// </summary>
        internal static string DataPumpAreadyRunning {
            get {
                return ResourceManager.GetString("DataPumpAreadyRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена версия справочника {0}..
        /// </summary>
        internal static string DirVersionNotFound {
            get {
                return ResourceManager.GetString("DirVersionNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется подключение к {0}...
        /// </summary>
        internal static string DrvConnecting {
            get {
                return ResourceManager.GetString("DrvConnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переподключение к {0} выполнено...
        /// </summary>
        internal static string DrvReconnected {
            get {
                return ResourceManager.GetString("DrvReconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключение к {0} прервалось, выполняется переподключение....
        /// </summary>
        internal static string DrvReconnectStarted {
            get {
                return ResourceManager.GetString("DrvReconnectStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется перенос данных текстовых данных в Анализатор экспорта...
        /// </summary>
        internal static string ETxtExParseProgress {
            get {
                return ResourceManager.GetString("ETxtExParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных текстовых данных в Анализатор экспорта отменен...
        /// </summary>
        internal static string ETxtExParseStarted {
            get {
                return ResourceManager.GetString("ETxtExParseStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется перенос данных текстовых данных...
        /// </summary>
        internal static string ETxtObsoleteParseProgress {
            get {
                return ResourceManager.GetString("ETxtObsoleteParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных текстовых данных в Анализатор экспорта для подразделения {0}...
        /// </summary>
        internal static string ETxtParseProgress {
            get {
                return ResourceManager.GetString("ETxtParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных текстовых данных в весы начался...
        /// </summary>
        internal static string ETxtParseStarted {
            get {
                return ResourceManager.GetString("ETxtParseStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на EParseFixedKeys - Выполняется перенос данных магазинов в файл...
        /// </summary>
        internal static string FixedKeysParseProgress {
            get {
                return ResourceManager.GetString("FixedKeysParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на EParseFixedKeys - Перенос данных магазинов в файл отменен...
        /// </summary>
        internal static string FixedKeysParseStarted {
            get {
                return ResourceManager.GetString("FixedKeysParseStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Генератор для справочника {0}, кода подразделения {1} не найден..
        /// </summary>
        internal static string GenNotFound {
            get {
                return ResourceManager.GetString("GenNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Генератор для справочника {0}, кода подразделения {1} не подготовлен..
        /// </summary>
        internal static string GenNotPrepared {
            get {
                return ResourceManager.GetString("GenNotPrepared", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Номер {0} справочника {1} для подразделения с кодом {2} не найден в списке неиспользованных номеров..
        /// </summary>
        internal static string GenNumberNotFound {
            get {
                return ResourceManager.GetString("GenNumberNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Идет подготовка генератора номеров для справочника {0}, код подразделения {1} ....
        /// </summary>
        internal static string GenPrepare {
            get {
                return ResourceManager.GetString("GenPrepare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Системная ошибка. Обратитесь в техподдержку (список весов с ошибками статуса - {0})..
        /// </summary>
        internal static string InvalidScaleStatus {
            get {
                return ResourceManager.GetString("InvalidScaleStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Свойство с кодом {0} не найдено в коллекции..
        /// </summary>
        internal static string ParamNotFound {
            get {
                return ResourceManager.GetString("ParamNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных весов прерван по наступлению рабочего времени...
        /// </summary>
        internal static string ParseBreakedByUse {
            get {
                return ResourceManager.GetString("ParseBreakedByUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Повтор переноса данных в весы по запросу...
        /// </summary>
        internal static string ParseCycleRequest {
            get {
                return ResourceManager.GetString("ParseCycleRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление неиспользуемых данных весов...
        /// </summary>
        internal static string ParseDelUnused {
            get {
                return ResourceManager.GetString("ParseDelUnused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных весов завершен...
        /// </summary>
        internal static string ParseFinished {
            get {
                return ResourceManager.GetString("ParseFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сопоставление данных по весам...
        /// </summary>
        internal static string ParseMapScales {
            get {
                return ResourceManager.GetString("ParseMapScales", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос на парсинг получен...
        /// </summary>
        internal static string ParseRequestAccepted {
            get {
                return ResourceManager.GetString("ParseRequestAccepted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экземпляр сервиса парсинга уже запущен...
        /// </summary>
        internal static string ParserServiceAlreadyRun {
            get {
                return ResourceManager.GetString("ParserServiceAlreadyRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис парсинга данных весов запущен...
        /// </summary>
        internal static string ParserServiceStarted {
            get {
                return ResourceManager.GetString("ParserServiceStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис парсинга данных весов запускается....
        /// </summary>
        internal static string ParserServiceStarting {
            get {
                return ResourceManager.GetString("ParserServiceStarting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис парсинга данных весов остановлен...
        /// </summary>
        internal static string ParserServiceStopped {
            get {
                return ResourceManager.GetString("ParserServiceStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис парсинга данных весов останавливается....
        /// </summary>
        internal static string ParserServiceStopping {
            get {
                return ResourceManager.GetString("ParserServiceStopping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных в весы начался...
        /// </summary>
        internal static string ParseStarted {
            get {
                return ResourceManager.GetString("ParseStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных весов отменен по требованию пользователя...
        /// </summary>
        internal static string ParseStoppedByUser {
            get {
                return ResourceManager.GetString("ParseStoppedByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание перед повторным парсингом....
        /// </summary>
        internal static string ParseWaitCycle {
            get {
                return ResourceManager.GetString("ParseWaitCycle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка применения настроек пре-парсера весов {0} файлов увеличили после пре-парсинга (файл {1})..
        /// </summary>
        internal static string PostParserScaleError {
            get {
                return ResourceManager.GetString("PostParserScaleError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Необходимо проверить весы {0} ({1}).
        /// </summary>
        internal static string ProblemScaleMailFormat {
            get {
                return ResourceManager.GetString("ProblemScaleMailFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется перенос данных групп свойств...
        /// </summary>
        internal static string PropGrpParseProgress {
            get {
                return ResourceManager.GetString("PropGrpParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных групп свойств в весы начался...
        /// </summary>
        internal static string PropGrpParseStarted {
            get {
                return ResourceManager.GetString("PropGrpParseStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось установить требуемое число соединений с {0}..
        /// </summary>
        internal static string ReserveConnFailed {
            get {
                return ResourceManager.GetString("ReserveConnFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена область магазина по подразделению {0}..
        /// </summary>
        internal static string SAreaForSDeptNotFound {
            get {
                return ResourceManager.GetString("SAreaForSDeptNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется очистка данных с весов {0}...
        /// </summary>
        internal static string ScaleDataClear {
            get {
                return ResourceManager.GetString("ScaleDataClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистка данных с весов {0} успешно выполнена...
        /// </summary>
        internal static string ScaleDataClearedLog {
            get {
                return ResourceManager.GetString("ScaleDataClearedLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется очистка данных весов...
        /// </summary>
        internal static string ScaleDataClearLog {
            get {
                return ResourceManager.GetString("ScaleDataClearLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ScaleDataSyncMgr уже запущен..
        /// </summary>
        internal static string ScaleDataSyncMgrAlreayStarted {
            get {
                return ResourceManager.GetString("ScaleDataSyncMgrAlreayStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ScaleDataSyncMgr запущен..
        /// </summary>
        internal static string ScaleDataSyncMgrStarted {
            get {
                return ResourceManager.GetString("ScaleDataSyncMgrStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ScaleDataSyncMgr запускается....
        /// </summary>
        internal static string ScaleDataSyncMgrStarting {
            get {
                return ResourceManager.GetString("ScaleDataSyncMgrStarting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ScaleDataSyncMgr остановлен..
        /// </summary>
        internal static string ScaleDataSyncMgrStopped {
            get {
                return ResourceManager.GetString("ScaleDataSyncMgrStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ScaleDataSyncMgr останавливается ....
        /// </summary>
        internal static string ScaleDataSyncMgrStopping {
            get {
                return ResourceManager.GetString("ScaleDataSyncMgrStopping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется отправка файлов настроек весов...
        /// </summary>
        internal static string ScaleDirInfoSending {
            get {
                return ResourceManager.GetString("ScaleDirInfoSending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется отправка файлов настроек весов {0}-{1}...
        /// </summary>
        internal static string ScaleDirInfoSendingProcess {
            get {
                return ResourceManager.GetString("ScaleDirInfoSendingProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнена отправка файлов настроек весов...
        /// </summary>
        internal static string ScaleDirInfoSent {
            get {
                return ResourceManager.GetString("ScaleDirInfoSent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется отправка файлов справочника {0}...
        /// </summary>
        internal static string ScaleDirSending {
            get {
                return ResourceManager.GetString("ScaleDirSending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнена отправка файлов справочника {0}...
        /// </summary>
        internal static string ScaleDirSent {
            get {
                return ResourceManager.GetString("ScaleDirSent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Весам с кодом(ами) {0} отправлена команда на очистку данных весов..
        /// </summary>
        internal static string ScaleManualClearCmd {
            get {
                return ResourceManager.GetString("ScaleManualClearCmd", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Ищет локализованную строку, похожую на Весы {1} ({0}) запущены на очистку данных весов..
        /// </summary>
        internal static string ScaleManualClearStarted {
            get {
                return ResourceManager.GetString("ScaleManualClearStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Весы {0} ({1}) перестали отвечать на запросы..
        /// </summary>
        internal static string ScalePingError {
            get {
                return ResourceManager.GetString("ScalePingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на предварительный.
        /// </summary>
        internal static string ScalePref {
            get {
                return ResourceManager.GetString("ScalePref", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Весы для обновления не найдены..
        /// </summary>
        internal static string ScalesNotFound {
            get {
                return ResourceManager.GetString("ScalesNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Парсинг прерван пользователем..
        /// </summary>
        internal static string ScaleSyncAbortedByUser {
            get {
                return ResourceManager.GetString("ScaleSyncAbortedByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на  Продолжаем перенос данных весов..
        /// </summary>
        internal static string ScaleSyncContinue {
            get {
                return ResourceManager.GetString("ScaleSyncContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перемещение файлов на весы уже выполняется..
        /// </summary>
        internal static string ScaleSyncIsRunning {
            get {
                return ResourceManager.GetString("ScaleSyncIsRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется отправка файлов таблиц весов...
        /// </summary>
        internal static string ScaleTableSend {
            get {
                return ResourceManager.GetString("ScaleTableSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка записи файла на весы {0}..
        /// </summary>
        internal static string ScaleWriteError {
            get {
                return ResourceManager.GetString("ScaleWriteError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис запущен..
        /// </summary>
        internal static string ServiceStarted {
            get {
                return ResourceManager.GetString("ServiceStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис остановлен..
        /// </summary>
        internal static string ServiceStopped {
            get {
                return ResourceManager.GetString("ServiceStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перемещение подготовленнных файлов на весы по требованию пользователя...
        /// </summary>
        internal static string SyncAbortedByUser {
            get {
                return ResourceManager.GetString("SyncAbortedByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Менеджер синхронизации запущен....
        /// </summary>
        internal static string SyncManagerStarted {
            get {
                return ResourceManager.GetString("SyncManagerStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Менеджер синхронизации запускается....
        /// </summary>
        internal static string SyncManagerStarting {
            get {
                return ResourceManager.GetString("SyncManagerStarting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Менеджер синхронизации остановлен. От синхронизации необходимо отказаться..
        /// </summary>
        internal static string SyncManagerStopped {
            get {
                return ResourceManager.GetString("SyncManagerStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Менеджер синхронизации останавливается ....
        /// </summary>
        internal static string SyncManagerStopping {
            get {
                return ResourceManager.GetString("SyncManagerStopping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Системная ошибка. Обратитесь в техподдержку.(весам {0} запрещается устанавливать статус {1}).
        /// </summary>
        internal static string SyncScalesSetStatusDenied {
            get {
                return ResourceManager.GetString("SyncScalesSetStatusDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется перенос данных тары в Анализатор экспорта...
        /// </summary>
        internal static string TareExParseProgress {
            get {
                return ResourceManager.GetString("TareExParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных тары в Анализатор экспорта отменен...
        /// </summary>
        internal static string TareExParseStarted {
            get {
                return ResourceManager.GetString("TareExParseStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется перенос данных тары...
        /// </summary>
        internal static string TareObsoleteParseProgress {
            get {
                return ResourceManager.GetString("TareObsoleteParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется перенос данных тары в Анализатор экспорта для подразделения {0}...
        /// </summary>
        internal static string TareParseProgress {
            get {
                return ResourceManager.GetString("TareParseProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенос данных тары в весы начался...
        /// </summary>
        internal static string TareParseStarted {
            get {
                return ResourceManager.GetString("TareParseStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание разрешения менеджера синхронизации данных весов...
        /// </summary>
        internal static string WaitingForSyncPermition {
            get {
                return ResourceManager.GetString("WaitingForSyncPermition", resourceCulture);
            }
        }
    }
}
