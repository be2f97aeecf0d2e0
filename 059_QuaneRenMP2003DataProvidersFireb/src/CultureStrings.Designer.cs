namespace QuaneRen.MP2003.DataProviders.FirebirdDataProvider {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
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
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.DataProviders.FirebirdDataProvider.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        ///   Looks up a localized string similar to Не удалось прочитать кодировку базы данных.
        /// </summary>
        internal static string CharsetLoadError {
            get {
                return ResourceManager.GetString("CharsetLoadError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Колонка «{0}» не найдена.
        /// </summary>
        internal static string ColumnNotFound {
            get {
                return ResourceManager.GetString("ColumnNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to : соединение с БД не открыто.
        /// </summary>
        internal static string DBNotOpen {
            get {
                return ResourceManager.GetString("DBNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип параметра «{0}» не поддерживается.
        /// </summary>
        internal static string DbTypeNotSupported {
            get {
                return ResourceManager.GetString("DbTypeNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}: справочник «{1}» не существует.
        /// </summary>
        internal static string DirAbsent {
            get {
                return ResourceManager.GetString("DirAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Колонка «{0}» не найдена в справочнике «{1}».
        /// </summary>
        internal static string DirColumnNotFound {
            get {
                return ResourceManager.GetString("DirColumnNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Соединение с БД уже открыто. Перед повторным подключением его нужно закрыть.
        /// </summary>
        internal static string ErrAlreadyConnected {
            get {
                return ResourceManager.GetString("ErrAlreadyConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удается подтвердить транзакцию: транзакция не открыта.
        /// </summary>
        internal static string ErrCommit {
            get {
                return ResourceManager.GetString("ErrCommit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметры подключения к базе данных не заданы.
        /// </summary>
        internal static string ErrConnectionParam {
            get {
                return ResourceManager.GetString("ErrConnectionParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не заданы параметры подключения к базе данных: .
        /// </summary>
        internal static string ErrConnectionParamMissed {
            get {
                return ResourceManager.GetString("ErrConnectionParamMissed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Создание БД не поддерживается.
        /// </summary>
        internal static string ErrCreateDatabaseNotSupported {
            get {
                return ResourceManager.GetString("ErrCreateDatabaseNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удается получить версию сервера: соединение с БД не открыто.
        /// </summary>
        internal static string ErrDBVersion {
            get {
                return ResourceManager.GetString("ErrDBVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Удаление БД не поддерживается.
        /// </summary>
        internal static string ErrDeleteDatabaseNotSupported {
            get {
                return ResourceManager.GetString("ErrDeleteDatabaseNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при очистке справочника .
        /// </summary>
        internal static string ErrDirClear {
            get {
                return ResourceManager.GetString("ErrDirClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при чтении справочника .
        /// </summary>
        internal static string ErrDirRead {
            get {
                return ResourceManager.GetString("ErrDirRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при обновлении справочника .
        /// </summary>
        internal static string ErrDirUpdate {
            get {
                return ResourceManager.GetString("ErrDirUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задано имя поля для обновления справочника «{0}».
        /// </summary>
        internal static string ErrDirUpdateFieldNameEmpty {
            get {
                return ResourceManager.GetString("ErrDirUpdateFieldNameEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не заданы поля для обновления справочника «{0}».
        /// </summary>
        internal static string ErrDirUpdateFieldsEmpty {
            get {
                return ResourceManager.GetString("ErrDirUpdateFieldsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Количество записей для чтения не должно быть отрицательным: {0}.
        /// </summary>
        internal static string ErrInvalidRecCount {
            get {
                return ResourceManager.GetString("ErrInvalidRecCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка записи в системный журнал: соединение с БД не открыто.
        /// </summary>
        internal static string ErrLogWrite {
            get {
                return ResourceManager.GetString("ErrLogWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удается отметить прочитанные записи: у таблицы «{0}» нет первичного ключа.
        /// </summary>
        internal static string ErrMarkRead {
            get {
                return ResourceManager.GetString("ErrMarkRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при открытии потока чтения.
        /// </summary>
        internal static string ErrOpenRS {
            get {
                return ResourceManager.GetString("ErrOpenRS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при открытии потока чтения справочника .
        /// </summary>
        internal static string ErrOpenRSForDir {
            get {
                return ResourceManager.GetString("ErrOpenRSForDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при открытии потока записи в справочник .
        /// </summary>
        internal static string ErrOpenWS {
            get {
                return ResourceManager.GetString("ErrOpenWS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поток записи уже открыт, справочник «{0}».
        /// </summary>
        internal static string ErrOpenWSDir {
            get {
                return ResourceManager.GetString("ErrOpenWSDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to : у таблицы нет первичного ключа.
        /// </summary>
        internal static string ErrPKAbsent {
            get {
                return ResourceManager.GetString("ErrPKAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Колонка первичного ключа таблицы «{0}» не может быть игнорируемой.
        /// </summary>
        internal static string ErrPKIsIgnoredField {
            get {
                return ResourceManager.GetString("ErrPKIsIgnoredField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при резервировании кодов.
        /// </summary>
        internal static string ErrPKReserve {
            get {
                return ResourceManager.GetString("ErrPKReserve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Таблица «{0}» и поле «{1}» не найдены в таблице ключей {2}.
        /// </summary>
        internal static string ErrPKReserveColNotFound {
            get {
                return ResourceManager.GetString("ErrPKReserveColNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Количество резервируемых кодов должно быть больше нуля.
        /// </summary>
        internal static string ErrPKReserveNumZerro {
            get {
                return ResourceManager.GetString("ErrPKReserveNumZerro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при резервировании кодов: открыта внешняя транзакция.
        /// </summary>
        internal static string ErrPKReserveTransOpened {
            get {
                return ResourceManager.GetString("ErrPKReserveTransOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при синхронизации ключей.
        /// </summary>
        internal static string ErrPKSync {
            get {
                return ResourceManager.GetString("ErrPKSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Таблица «{0}»: колонка «{1}» не найдена.
        /// </summary>
        internal static string ErrPKSyncColNotFound {
            get {
                return ResourceManager.GetString("ErrPKSyncColNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Таблица «{0}»: колонка «{1}» имеет нечисловой тип {2}.
        /// </summary>
        internal static string ErrPKSyncColTypeInvalid {
            get {
                return ResourceManager.GetString("ErrPKSyncColTypeInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Таблица «{0}» не найдена.
        /// </summary>
        internal static string ErrPKSyncTableAbsent {
            get {
                return ResourceManager.GetString("ErrPKSyncTableAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Синхронизация ключей невозможна во внешней транзакции.
        /// </summary>
        internal static string ErrPKSyncTransOpen {
            get {
                return ResourceManager.GetString("ErrPKSyncTransOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка подготовки запроса.
        /// </summary>
        internal static string ErrPrepQuery {
            get {
                return ResourceManager.GetString("ErrPrepQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поток чтения не открыт.
        /// </summary>
        internal static string ErrRSNotOpen {
            get {
                return ResourceManager.GetString("ErrRSNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поток чтения уже открыт, справочник «{0}».
        /// </summary>
        internal static string ErrRSOpenDir {
            get {
                return ResourceManager.GetString("ErrRSOpenDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поток чтения уже открыт, запрос &quot;{0}&quot;.
        /// </summary>
        internal static string ErrRSOpenQuery {
            get {
                return ResourceManager.GetString("ErrRSOpenQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при удалении записей справочника .
        /// </summary>
        internal static string ErrRecordsDel {
            get {
                return ResourceManager.GetString("ErrRecordsDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при выполнении запроса: .
        /// </summary>
        internal static string ErrSQLExecute {
            get {
                return ResourceManager.GetString("ErrSQLExecute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметр &quot;{0}&quot; не найден: {1}.
        /// </summary>
        internal static string ErrSQLParamSearch {
            get {
                return ResourceManager.GetString("ErrSQLParamSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Таблица «{0}» не найдена.
        /// </summary>
        internal static string ErrSchemaDirNotFound {
            get {
                return ResourceManager.GetString("ErrSchemaDirNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Невозможно получить схему таблицы .
        /// </summary>
        internal static string ErrSchemaRetrieve {
            get {
                return ResourceManager.GetString("ErrSchemaRetrieve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to В базе данных нет таблицы системного журнала.
        /// </summary>
        internal static string ErrSyslogAbsent {
            get {
                return ResourceManager.GetString("ErrSyslogAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Таблица «{0}» не соответствует таблице БД «{1}».
        /// </summary>
        internal static string ErrTableMapping {
            get {
                return ResourceManager.GetString("ErrTableMapping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Операция не может быть выполнена: уже открыта транзакция.
        /// </summary>
        internal static string ErrTransAlreadyOpen {
            get {
                return ResourceManager.GetString("ErrTransAlreadyOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Операция не может быть выполнена до подключения к БД.
        /// </summary>
        internal static string ErrTransDBNotOpen {
            get {
                return ResourceManager.GetString("ErrTransDBNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Операция не может быть выполнена: открыт поток чтения.
        /// </summary>
        internal static string ErrTransRSOpen {
            get {
                return ResourceManager.GetString("ErrTransRSOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Операция не может быть выполнена: открыт поток записи.
        /// </summary>
        internal static string ErrTransWSOpen {
            get {
                return ResourceManager.GetString("ErrTransWSOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Значение «{0}» типа {1} не преобразуется в {2}: {3}.
        /// </summary>
        internal static string ErrTypeConverting {
            get {
                return ResourceManager.GetString("ErrTypeConverting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поток записи в справочник «{0}» не открыт.
        /// </summary>
        internal static string ErrWSDirWrite {
            get {
                return ResourceManager.GetString("ErrWSDirWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Таблица «{0}» не соответствует справочнику потока записи «{1}».
        /// </summary>
        internal static string ErrWSWriteSchema {
            get {
                return ResourceManager.GetString("ErrWSWriteSchema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не найдена таблица, на которую ссылается внешний ключ «{0}».
        /// </summary>
        internal static string FKRefNotFound {
            get {
                return ResourceManager.GetString("FKRefNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to В таблице «{0}» нет колонки «{1}».
        /// </summary>
        internal static string InputColAbsent {
            get {
                return ResourceManager.GetString("InputColAbsent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to : открыт поток чтения.
        /// </summary>
        internal static string RSAlreadyOpen {
            get {
                return ResourceManager.GetString("RSAlreadyOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неизвестный тип поля: .
        /// </summary>
        internal static string UnknownFldType {
            get {
                return ResourceManager.GetString("UnknownFldType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to : открыт поток записи.
        /// </summary>
        internal static string WSAlreadyOpen {
            get {
                return ResourceManager.GetString("WSAlreadyOpen", resourceCulture);
            }
        }
    }
}
