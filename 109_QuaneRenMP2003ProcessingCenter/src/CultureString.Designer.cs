namespace QuaneRen.MP2003.ProcessingCenter {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан системой StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ResX и перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureString() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ProcessingCenter.CultureString", typeof(CultureString).Assembly);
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
        ///   Ищет локализованную строку, похожую на Запущен процесс по доставке данных.
        /// </summary>
        internal static string DataDeliveryStart {
            get {
                return ResourceManager.GetString("DataDeliveryStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка при сохранении параметров базы данных.
        /// </summary>
        internal static string DbParamSavingError {
            get {
                return ResourceManager.GetString("DbParamSavingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно считать параметры базы данных..
        /// </summary>
        internal static string DbSettingsLoadingError {
            get {
                return ResourceManager.GetString("DbSettingsLoadingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Код события должен находиться в пределах от {0} до {1}.
        /// </summary>
        internal static string EventCodeOutOfRange {
            get {
                return ResourceManager.GetString("EventCodeOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно создать экземпляр менеджера удаленных серверов..
        /// </summary>
        internal static string ManagerServerInstanceDoesntExist {
            get {
                return ResourceManager.GetString("ManagerServerInstanceDoesntExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запущен менеджер удаленных серверов как Главный.
        /// </summary>
        internal static string ManagerServerStartAsRoot {
            get {
                return ResourceManager.GetString("ManagerServerStartAsRoot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск менеджера удаленных серверов..
        /// </summary>
        internal static string ManagerServerStartBegin {
            get {
                return ResourceManager.GetString("ManagerServerStartBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конец запуска менеджера удаленных серверов.
        /// </summary>
        internal static string ManagerServerStartEnd {
            get {
                return ResourceManager.GetString("ManagerServerStartEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конец работы с менеджером удаленных серверов.
        /// </summary>
        internal static string ManagerServerStopEnd {
            get {
                return ResourceManager.GetString("ManagerServerStopEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заверщение работы с менеджером удаленных серверов..
        /// </summary>
        internal static string ManagerServerStopStart {
            get {
                return ResourceManager.GetString("ManagerServerStopStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запущен менеджер удаленных серверов как Дочерний.
        /// </summary>
        internal static string MangerServerStartAsChild {
            get {
                return ResourceManager.GetString("MangerServerStartAsChild", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла непредвиденная ошибка..
        /// </summary>
        internal static string OperationUnknownError {
            get {
                return ResourceManager.GetString("OperationUnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла непредвиденная ошибка при получении состояния сервера..
        /// </summary>
        internal static string RequestUnknownError {
            get {
                return ResourceManager.GetString("RequestUnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Работа сервера уже началась..
        /// </summary>
        internal static string ServerAlreadyRunning {
            get {
                return ResourceManager.GetString("ServerAlreadyRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Работа сервера уже остановлена..
        /// </summary>
        internal static string ServerAlreadyStopped {
            get {
                return ResourceManager.GetString("ServerAlreadyStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка при остановке сервера..
        /// </summary>
        internal static string ServerStoppingError {
            get {
                return ResourceManager.GetString("ServerStoppingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Менеджер серверов уже получил ссылку на внутренний Real настройек.
        /// </summary>
        internal static string ServerWasAlreadyinitialized {
            get {
                return ResourceManager.GetString("ServerWasAlreadyinitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Менеджер серверов не получил ссылку на внутренний Real настройек.
        /// </summary>
        internal static string ServerWasNotInitialized {
            get {
                return ResourceManager.GetString("ServerWasNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка сохранения настроек..
        /// </summary>
        internal static string SettingsSavingError {
            get {
                return ResourceManager.GetString("SettingsSavingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки сохранены..
        /// </summary>
        internal static string SettingsSavingSuccess {
            get {
                return ResourceManager.GetString("SettingsSavingSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Событие запуска доставки данных возникло до завершения события остановки доставки данных..
        /// </summary>
        internal static string SynchronizationLaunchEventFiresBeforeStopEventProceed {
            get {
                return ResourceManager.GetString("SynchronizationLaunchEventFiresBeforeStopEventProceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка регистрации канала.
        /// </summary>
        internal static string UnableToRegisterChannel {
            get {
                return ResourceManager.GetString("UnableToRegisterChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка запуска сервера..
        /// </summary>
        internal static string UnableToStartServer {
            get {
                return ResourceManager.GetString("UnableToStartServer", resourceCulture);
            }
        }
    }
}
