namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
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
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.CultureStrings", typeof(CultureStrings).Assembly);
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
        ///   Ищет локализованную строку, похожую на Приложение заблокировано пользователем..
        /// </summary>
        internal static string ApplicationBlockedByUser {
            get {
                return ResourceManager.GetString("ApplicationBlockedByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создание соединения ....
        /// </summary>
        internal static string ConnectionCreate {
            get {
                return ResourceManager.GetString("ConnectionCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить соединение?.
        /// </summary>
        internal static string ConnectionDeleteQuestion {
            get {
                return ResourceManager.GetString("ConnectionDeleteQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактирование соединения ....
        /// </summary>
        internal static string ConnectionEdit {
            get {
                return ResourceManager.GetString("ConnectionEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Соединение с именем &apos;{0}&apos; уже существует..
        /// </summary>
        internal static string ConnectionNameAlreadyExists {
            get {
                return ResourceManager.GetString("ConnectionNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаленные.
        /// </summary>
        internal static string ConnectionsDivisionName {
            get {
                return ResourceManager.GetString("ConnectionsDivisionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Файл соединений был поврежден..
        /// </summary>
        internal static string ConnectionsFileWasCorrupted {
            get {
                return ResourceManager.GetString("ConnectionsFileWasCorrupted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Соединение &apos;{0}&apos; имеет тип, отличный от типа системы. Все равно сохранить?.
        /// </summary>
        internal static string ConnectionSystemTypeQuestion {
            get {
                return ResourceManager.GetString("ConnectionSystemTypeQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введено некорректное значение параметра..
        /// </summary>
        internal static string IncorrectParameterValue {
            get {
                return ResourceManager.GetString("IncorrectParameterValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание передачи периодических данных с предприятия &apos;{0}&apos;..
        /// </summary>
        internal static string IslePeriodMonitor {
            get {
                return ResourceManager.GetString("IslePeriodMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка приложения....
        /// </summary>
        internal static string LoadingApplication {
            get {
                return ResourceManager.GetString("LoadingApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &apos;{0}&apos; Соединения..
        /// </summary>
        internal static string MainFormCaption {
            get {
                // The caption names the program in its '{0}'.
                return string.Format(ResourceManager.GetString("MainFormCaption", resourceCulture), System.Windows.Forms.Application.ProductName);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создание нового файла настроек....
        /// </summary>
        internal static string NewSettingsFileCreating {
            get {
                return ResourceManager.GetString("NewSettingsFileCreating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пароль и его подтверждение не совпадают..
        /// </summary>
        internal static string PasswordsAreDifferent {
            get {
                return ResourceManager.GetString("PasswordsAreDifferent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Попытка создать соединение типа &apos;{0}&apos;, но такого плагина в папке FoundPlugins не найдено.
        /// </summary>
        internal static string PluginAbsence {
            get {
                return ResourceManager.GetString("PluginAbsence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таймаут запроса на удаленном сервере не может быть меньше 300 секунд.
        /// </summary>
        internal static string RemoteTimeoutMinValueMessage {
            get {
                return ResourceManager.GetString("RemoteTimeoutMinValueMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка открытия конфигурационного файла. Файл поврежден..
        /// </summary>
        internal static string SettingsFileWasCorrupted {
            get {
                return ResourceManager.GetString("SettingsFileWasCorrupted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запущен другой экземпляр приложения..
        /// </summary>
        internal static string TwinApplicationInstanceExitance {
            get {
                return ResourceManager.GetString("TwinApplicationInstanceExitance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно подключиться к службе {0} на удаленном сервере.
        /// </summary>
        internal static string UnableToConnectToRemoteService {
            get {
                return ResourceManager.GetString("UnableToConnectToRemoteService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно загрузить конфигурационный файл: возможно он был поврежден..
        /// </summary>
        internal static string UnableToLaodSetings {
            get {
                return ResourceManager.GetString("UnableToLaodSetings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно запустить приложение..
        /// </summary>
        internal static string UnableToLaunchApplication {
            get {
                return ResourceManager.GetString("UnableToLaunchApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно прочитать файл соединений..
        /// </summary>
        internal static string UnableToLoadConnections {
            get {
                return ResourceManager.GetString("UnableToLoadConnections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно сохранить текущие соединения..
        /// </summary>
        internal static string UnableToSaveConnection {
            get {
                return ResourceManager.GetString("UnableToSaveConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неожиданная ошибка при попытке соединения. Подробное описание и стек-траст ошибки скопированы в буфер обмена..
        /// </summary>
        internal static string UnexpectedConnectionException {
            get {
                return ResourceManager.GetString("UnexpectedConnectionException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неопределенная ошибка.
        /// </summary>
        internal static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
    }
}
