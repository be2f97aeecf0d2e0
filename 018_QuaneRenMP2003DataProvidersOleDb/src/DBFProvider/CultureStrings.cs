namespace QuaneRen.MP2003.DataProviders.OleDbProviders.DBFProvider {
    using System.Reflection;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // посредством такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen,
    // либо перестройте свой проект VS.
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
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The manager is created on first use and then reused. Two threads racing here
                    // may each build one, and the last assignment wins; either instance reads the
                    // same embedded resources.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.DataProviders.OleDbProviders.DBFProvider.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                // Every string property below goes through this cached instance, so resources are
                // looked up by this base name in this assembly only.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            // Null until set, in which case ResourceManager falls back to the thread's
            // CurrentUICulture for each lookup.
            get {
                return resourceCulture;
            }
            set {
                // This affects every later lookup through this class in the whole process, not
                // just the calling thread.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Колонка {0} не найдена.
        /// </summary>
        internal static string ColumnNotFound {
            get {
                // The text holds a {0} placeholder, so callers are expected to pass it through
                // String.Format with the column name.
                return ResourceManager.GetString("ColumnNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Соединение с БД на задано..
        /// </summary>
        internal static string DBNotOpen {
            get {
                return ResourceManager.GetString("DBNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не задано имя директории..
        /// </summary>
        internal static string DirAbsent {
            get {
                return ResourceManager.GetString("DirAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не задано имя директории..
        /// </summary>
        internal static string DirColumnNotFound {
            // The lookup key differs from DirAbsent, so the two messages can be worded apart in
            // the .ResX without touching callers.
            get {
                return ResourceManager.GetString("DirColumnNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Уже есть активное соединение с БД..
        /// </summary>
        internal static string ErrAlreadyConnected {
            get {
                return ResourceManager.GetString("ErrAlreadyConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу триггернуть транзакцию..
        /// </summary>
        internal static string ErrCommit {
            get {
                return ResourceManager.GetString("ErrCommit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка установки параметра {0} соединения с БД со значением {1}..
        /// </summary>
        internal static string ErrConnectionParam {
            get {
                // Two placeholders: {0} is the parameter name and {1} its value, in that order.
                return ResourceManager.GetString("ErrConnectionParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не заданы необходимые параметры соединения с БД..
        /// </summary>
        internal static string ErrConnectionParamMissed {
            get {
                return ResourceManager.GetString("ErrConnectionParamMissed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Создание базы данных не поддерживается..
        /// </summary>
        internal static string ErrCreateDatabaseNotSupported {
            get {
                return ResourceManager.GetString("ErrCreateDatabaseNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не удается распознать версию базы данных..
        /// </summary>
        internal static string ErrDBVersion {
            get {
                return ResourceManager.GetString("ErrDBVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Удаление БД не поддерживается..
        /// </summary>
        internal static string ErrDeleteDatabaseNotSupported {
            get {
                return ResourceManager.GetString("ErrDeleteDatabaseNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу очистить директорию {0}..
        /// </summary>
        internal static string ErrDirClear {
            get {
                return ResourceManager.GetString("ErrDirClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка создания директории {0}..
        /// </summary>
        internal static string ErrDirCreating {
            get {
                return ResourceManager.GetString("ErrDirCreating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу прочитать запись из таблицы {0}..
        /// </summary>
        internal static string ErrDirRead {
            get {
                return ResourceManager.GetString("ErrDirRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка обновления записи в таблице {0}..
        /// </summary>
        internal static string ErrDirUpdate {
            get {
                return ResourceManager.GetString("ErrDirUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не задано имя поля для обновления в таблице {0}..
        /// </summary>
        internal static string ErrDirUpdateFieldNameEmpty {
            get {
                return ResourceManager.GetString("ErrDirUpdateFieldNameEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не заданы обновляемые поля для обновления в таблице {0}..
        /// </summary>
        internal static string ErrDirUpdateFieldsEmpty {
            get {
                return ResourceManager.GetString("ErrDirUpdateFieldsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Кол-во записей для вывода задано не корректно ({0} записей)..
        /// </summary>
        internal static string ErrInvalidRecCount {
            // DataBaseReadStream.ReadRecords formats this with the requested batch size when it is
            // negative.
            get {
                return ResourceManager.GetString("ErrInvalidRecCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка записи в журнал: {0}..
        /// </summary>
        internal static string ErrLogWrite {
            get {
                return ResourceManager.GetString("ErrLogWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу отметить записи как прочитанные..
        /// </summary>
        internal static string ErrMarkRead {
            get {
                return ResourceManager.GetString("ErrMarkRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу открыть поток чтения для запроса {0}..
        /// </summary>
        internal static string ErrOpenRS {
            get {
                return ResourceManager.GetString("ErrOpenRS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу открыть поток чтения для просмотра {0}..
        /// </summary>
        internal static string ErrOpenRSForDir {
            get {
                return ResourceManager.GetString("ErrOpenRSForDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу открыть поток записи для запроса {0}.
        /// </summary>
        internal static string ErrOpenWS {
            get {
                return ResourceManager.GetString("ErrOpenWS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу открыть поток записи для просмотра {0}..
        /// </summary>
        internal static string ErrOpenWSDir {
            get {
                return ResourceManager.GetString("ErrOpenWSDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Задано неккоректное значение первичного ключа..
        /// </summary>
        internal static string ErrPKAbsent {
            get {
                return ResourceManager.GetString("ErrPKAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Поле первичного ключа {0} входит в игнорируемые при обновлениях..
        /// </summary>
        internal static string ErrPKIsIgnoredField {
            get {
                return ResourceManager.GetString("ErrPKIsIgnoredField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка резервирования первичного ключа для таблицы {0}..
        /// </summary>
        internal static string ErrPKReserve {
            get {
                return ResourceManager.GetString("ErrPKReserve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не найдена колонка  с информацией о резервировании первичного ключа для таблицы {0}.
        /// </summary>
        internal static string ErrPKReserveColNotFound {
            get {
                return ResourceManager.GetString("ErrPKReserveColNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Генератор первичного ключа для таблицы не поддерживается..
        /// </summary>
        internal static string ErrPKReserveNotSupported {
            get {
                return ResourceManager.GetString("ErrPKReserveNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запрос на резервирование {0} записей первичных ключей не корректен..
        /// </summary>
        internal static string ErrPKReserveNumZerro {
            get {
                return ResourceManager.GetString("ErrPKReserveNumZerro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не найдена таблица {0} для зарезервированного первичного ключа.
        /// </summary>
        internal static string ErrPKReserveTableAbsent {
            get {
                return ResourceManager.GetString("ErrPKReserveTableAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу зарезервировать первичный ключ. Не завершена предыдущая транзакция..
        /// </summary>
        internal static string ErrPKReserveTransOpened {
            get {
                return ResourceManager.GetString("ErrPKReserveTransOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка обновления ключа в таблице {0} по справочнику {1}..
        /// </summary>
        internal static string ErrPKSync {
            // {0} is the table being updated and {1} the directory it is synced from.
            get {
                return ResourceManager.GetString("ErrPKSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не найдена колонка для синхронизации ключа в таблице {0} по справочнику {1}..
        /// </summary>
        internal static string ErrPKSyncColNotFound {
            get {
                return ResourceManager.GetString("ErrPKSyncColNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверный тип данных обновляемой колонки таблицы {0} по справочнику {1}, может привести к сбою всей синхронизации..
        /// </summary>
        internal static string ErrPKSyncColTypeInvalid {
            get {
                return ResourceManager.GetString("ErrPKSyncColTypeInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Синхронизация первичных ключей не поддерживается..
        /// </summary>
        internal static string ErrPKSyncNotSupported {
            get {
                return ResourceManager.GetString("ErrPKSyncNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Синхронизация прервана из-за отсутствия записи Id={0} в таблице {1}.
        /// </summary>
        internal static string ErrPKSyncRecNotFound {
            get {
                return ResourceManager.GetString("ErrPKSyncRecNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не найдена таблица {0} для инициалирования синхронизации первичных ключей.
        /// </summary>
        internal static string ErrPKSyncTableAbsent {
            get {
                return ResourceManager.GetString("ErrPKSyncTableAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу соинхронизировать первичный ключ. Не завершена предыдущая транзакция..
        /// </summary>
        internal static string ErrPKSyncTransOpen {
            get {
                return ResourceManager.GetString("ErrPKSyncTransOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу подготовить выражение {0}..
        /// </summary>
        internal static string ErrPrepQuery {
            get {
                return ResourceManager.GetString("ErrPrepQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не корректное значение таймаут {0}..
        /// </summary>
        internal static string ErrQueryTimeoutInvalid {
            get {
                return ResourceManager.GetString("ErrQueryTimeoutInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нельзя изменить таймаут запросов при открытом потоке чтения..
        /// </summary>
        internal static string ErrQueryTimeoutRSOpen {
            get {
                return ResourceManager.GetString("ErrQueryTimeoutRSOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нельзя изменить таймаут запросов при открытом потоке записи..
        /// </summary>
        internal static string ErrQueryTimeoutWSOpen {
            get {
                return ResourceManager.GetString("ErrQueryTimeoutWSOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка удаления записей из таблицы {0}..
        /// </summary>
        internal static string ErrRecordsDel {
            get {
                return ResourceManager.GetString("ErrRecordsDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет открытого потока чтения..
        /// </summary>
        internal static string ErrRSNotOpen {
            // ReadRecords throws with this text when called before any Open succeeded or after
            // Close.
            get {
                return ResourceManager.GetString("ErrRSNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу создать поток просмотра записей справочника {0}..
        /// </summary>
        internal static string ErrRSOpenDir {
            // Used by the directory overload of Open when a reader is already open; {0} receives
            // the directory name.
            get {
                return ResourceManager.GetString("ErrRSOpenDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу создать поток чтения запроса {0}..
        /// </summary>
        internal static string ErrRSOpenQuery {
            // Used by the query overloads of Open when a reader is already open; {0} receives the
            // query text.
            get {
                return ResourceManager.GetString("ErrRSOpenQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет имени справочника/таблицы для получения SCHEMA..
        /// </summary>
        internal static string ErrSchemaDirNotFound {
            get {
                return ResourceManager.GetString("ErrSchemaDirNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка получения схемы для справочника/таблицы {0}..
        /// </summary>
        internal static string ErrSchemaRetrieve {
            get {
                return ResourceManager.GetString("ErrSchemaRetrieve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка выполнения SQL-запроса {0}..
        /// </summary>
        internal static string ErrSQLExecute {
            get {
                return ResourceManager.GetString("ErrSQLExecute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка поиска значения первичного ключа по SQL-запросу {0}..
        /// </summary>
        internal static string ErrSQLParamSearch {
            get {
                return ResourceManager.GetString("ErrSQLParamSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отсутствует syslog.xml. Запись в журнал невозможна..
        /// </summary>
        internal static string ErrSyslogAbsent {
            get {
                return ResourceManager.GetString("ErrSyslogAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Таблица для чтения/записи - {0}.
        /// </summary>
        internal static string ErrTableMapping {
            get {
                return ResourceManager.GetString("ErrTableMapping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нье могу открыть транзакцию. Другая уже открыта..
        /// </summary>
        internal static string ErrTransAlreadyOpen {
            get {
                return ResourceManager.GetString("ErrTransAlreadyOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нельзя начать транзакцию без соединения с БД..
        /// </summary>
        internal static string ErrTransDBNotOpen {
            get {
                return ResourceManager.GetString("ErrTransDBNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нельзя начать транзакцию при открытом потоке чтения..
        /// </summary>
        internal static string ErrTransRSOpen {
            get {
                return ResourceManager.GetString("ErrTransRSOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нельзя начать транзакцию при открытом потоке записи..
        /// </summary>
        internal static string ErrTransWSOpen {
            get {
                return ResourceManager.GetString("ErrTransWSOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не корректное возрващаемое значение при конвертации типа данных для поля {0}, возвращен тип {1}..
        /// </summary>
        internal static string ErrTypeConverting {
            // {0} is the field name and {1} the returned type name.
            get {
                return ResourceManager.GetString("ErrTypeConverting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка обновления справочника {0}. Очистите директорию {1}..
        /// </summary>
        internal static string ErrUpdateDir {
            // {0} is the directory and {1} the folder path to clear, so the argument order
            // matters.
            get {
                return ResourceManager.GetString("ErrUpdateDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка записи в справочник {0}..
        /// </summary>
        internal static string ErrWSDirWrite {
            get {
                return ResourceManager.GetString("ErrWSDirWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка записи отсутствующей схемы для справочника {0}..
        /// </summary>
        internal static string ErrWSWriteSchema {
            get {
                return ResourceManager.GetString("ErrWSWriteSchema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Во входной таблице отсутствует колонка {0}..
        /// </summary>
        internal static string InputColAbsent {
            get {
                return ResourceManager.GetString("InputColAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу открыть новый поток чтения - уже есть открытый..
        /// </summary>
        internal static string RSAlreadyOpen {
            get {
                return ResourceManager.GetString("RSAlreadyOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запись в системный журнал не поддерживается. Сообщение: {0}.
        /// </summary>
        internal static string SysLogNotSupported {
            get {
                return ResourceManager.GetString("SysLogNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет поддержки логического типа данных для колонки {0}.
        /// </summary>
        internal static string UnknownFldType {
            get {
                return ResourceManager.GetString("UnknownFldType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не могу открыть новый поток записи - уже есть открытый..
        /// </summary>
        internal static string WSAlreadyOpen {
            get {
                return ResourceManager.GetString("WSAlreadyOpen", resourceCulture);
            }
        }
    }
}
