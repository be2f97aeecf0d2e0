namespace QuaneRen.MP2003.DBManager {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // средством на основе ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и перезапустите средство ResGen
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
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный данным классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.DBManager.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью данного класса ресурса со строгой типизацией.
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
        ///   Ищет локализованную строку, похожую на &lt;Перервать&gt;.
        /// </summary>
        internal static string AbortButtonName {
            get {
                return ResourceManager.GetString("AbortButtonName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Arc - неверные параметры.
        /// </summary>
        internal static string ArcParametersInvalid {
            get {
                return ResourceManager.GetString("ArcParametersInvalid", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Arc-сервер не инициализирован.
        /// </summary>
        internal static string ArcServiceNotInitialized {
            get {
                return ResourceManager.GetString("ArcServiceNotInitialized", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный SQL-запрос : .
        /// </summary>
        internal static string BadSQLQuery {
            get {
                return ResourceManager.GetString("BadSQLQuery", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Работа очистки прервана..
        /// </summary>
        internal static string CleaningAborted {
            get {
                return ResourceManager.GetString("CleaningAborted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистка клиентской базы...
        /// </summary>
        internal static string CleaningProgress {
            get {
                return ResourceManager.GetString("CleaningProgress", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Предыдущая работа очистки базы данных не завершилась.
        /// </summary>
        internal static string DBCleanerAlreadyRunning {
            get {
                return ResourceManager.GetString("DBCleanerAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на База данных закрыта.
        /// </summary>
        internal static string DBCleanerBaseNotOpen {
            get {
                return ResourceManager.GetString("DBCleanerBaseNotOpen", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистка базы данных завершена..
        /// </summary>
        internal static string DBCleanerFinished {
            get {
                return ResourceManager.GetString("DBCleanerFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистка базы данных началась..
        /// </summary>
        internal static string DBCleanerStarted {
            get {
                return ResourceManager.GetString("DBCleanerStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Типы БД в версии и в обрабатываемом файле различаются: .
        /// </summary>
        internal static string DBTypeDifferent {
            get {
                return ResourceManager.GetString("DBTypeDifferent", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на База данных не открыта.
        /// </summary>
        internal static string DBUpdatenotOpen {
            get {
                return ResourceManager.GetString("DBUpdatenotOpen", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отсутствует запись о версии базы данных.
        /// </summary>
        internal static string DBVersionAbsent {
            get {
                return ResourceManager.GetString("DBVersionAbsent", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистка каталога документов завершена..
        /// </summary>
        internal static string DirCleaningFinished {
            get {
                return ResourceManager.GetString("DirCleaningFinished", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистка каталога документов началась...
        /// </summary>
        internal static string DirCleaningStarted {
            get {
                return ResourceManager.GetString("DirCleaningStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск очистки каталога документов по условию (&lt; {0}).
        /// </summary>
        internal static string DirCleaningStartedCondition {
            get {
                return ResourceManager.GetString("DirCleaningStartedCondition", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обработка объекта «Диапазон каталога».
        /// </summary>
        internal static string DirRangeProcess {
            get {
                return ResourceManager.GetString("DirRangeProcess", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Чтение каталога {0}.
        /// </summary>
        internal static string DirReading {
            get {
                return ResourceManager.GetString("DirReading", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Будет удален каталог {0}, т.к. в нем нет включённых пакетов.
        /// </summary>
        internal static string DirToDelEmpty {
            get {
                return ResourceManager.GetString("DirToDelEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на {0}Нельзя удалить файл {1}, т.к. для него есть запись в таблице складских документов {2}.
        /// </summary>
        internal static string DocPacketDelDenied {
            get {
                return ResourceManager.GetString("DocPacketDelDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обработка объекта «Пакет складских документов».
        /// </summary>
        internal static string DocPacketVerifyingProcess {
            get {
                return ResourceManager.GetString("DocPacketVerifyingProcess", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Попытка открыть открытый файл {0}.
        /// </summary>
        internal static string FileAlreadyOpen {
            get {
                return ResourceManager.GetString("FileAlreadyOpen", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Файл не найден {0}.
        /// </summary>
        internal static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Файл не открыт.
        /// </summary>
        internal static string FileNotOpen {
            get {
                return ResourceManager.GetString("FileNotOpen", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Запись не задержана - файл открыт для чтения {0}.
        /// </summary>
        internal static string FileOpenForRead {
            get {
                return ResourceManager.GetString("FileOpenForRead", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден скрипт (.csv) созданной базы данных..
        /// </summary>
        internal static string NewDBScriptNotFound {
            get {
                return ResourceManager.GetString("NewDBScriptNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден &quot;схемный&quot; скрипт создаваемой базы данных..
        /// </summary>
        internal static string NewDBScriptNotFoundFull {
            get {
                return ResourceManager.GetString("NewDBScriptNotFoundFull", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на {0}Нельзя удалить файл {1}, т.к. для него есть запись в таблице пакетов - {2}.
        /// </summary>
        internal static string PacketDelDenied {
            get {
                return ResourceManager.GetString("PacketDelDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на {0}Нельзя удалить файл {1}, т.к. для него есть запись в таблице пакетов расширения - {2}.
        /// </summary>
        internal static string PacketDelDeniedExt {
            get {
                return ResourceManager.GetString("PacketDelDeniedExt", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры:.
        /// </summary>
        internal static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обработка объекта «Запись каталога».
        /// </summary>
        internal static string RecVerifyingProcess {
            get {
                return ResourceManager.GetString("RecVerifyingProcess", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обработка объекта «Пакет ТП».
        /// </summary>
        internal static string SalesPacketVerifyingProcess {
            get {
                return ResourceManager.GetString("SalesPacketVerifyingProcess", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден &quot;схемный&quot; скрипт создаваемой базы данных SchemaScript {0}.
        /// </summary>
        internal static string SchemaScriptItemNotFound {
            get {
                return ResourceManager.GetString("SchemaScriptItemNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден скрипт создаваемой базы данных UpdateScript {0}.
        /// </summary>
        internal static string UpdateScriptItemNotFound {
            get {
                return ResourceManager.GetString("UpdateScriptItemNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неправильный формат версии {0}.
        /// </summary>
        internal static string VersionFormatInvalid {
            get {
                return ResourceManager.GetString("VersionFormatInvalid", resourceCulture);
            }
        }
    }
}
