namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class CultureStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CultureStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.PrintServer.PrintServerPlugin.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Принтер с таким наименованием уже есть..
        /// </summary>
        internal static string DeviceNameAlreadyExists {
            get {
                return ResourceManager.GetString("DeviceNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Принтеры.
        /// </summary>
        internal static string EditPrintersActionName {
            get {
                return ResourceManager.GetString("EditPrintersActionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Журнал.
        /// </summary>
        internal static string JournalDivisionName {
            get {
                return ResourceManager.GetString("JournalDivisionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пробная печать.
        /// </summary>
        internal static string PintTestPageActionName {
            get {
                return ResourceManager.GetString("PintTestPageActionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Управление сервером печати.
        /// </summary>
        internal static string PluginDescription {
            get {
                return ResourceManager.GetString("PluginDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сервер печати.
        /// </summary>
        internal static string PluginName {
            get {
                return ResourceManager.GetString("PluginName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удалось подключиться к серверу печати..
        /// </summary>
        internal static string RemoteServerConnectionError {
            get {
                return ResourceManager.GetString("RemoteServerConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Подключение к серверу печати установлено..
        /// </summary>
        internal static string RemoteServerConnectionSucceed {
            get {
                return ResourceManager.GetString("RemoteServerConnectionSucceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка сервера печати..
        /// </summary>
        internal static string RemoteServerError {
            get {
                return ResourceManager.GetString("RemoteServerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сервер печати запущен..
        /// </summary>
        internal static string RemoteServerLaunchSucceed {
            get {
                return ResourceManager.GetString("RemoteServerLaunchSucceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сервер печати остановлен..
        /// </summary>
        internal static string RemoteServerStopSucceed {
            get {
                return ResourceManager.GetString("RemoteServerStopSucceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сервер печати не отвечает..
        /// </summary>
        internal static string RemoteServerTimeout {
            get {
                return ResourceManager.GetString("RemoteServerTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неизвестная ошибка сервера печати..
        /// </summary>
        internal static string RemoteServerUnknownError {
            get {
                return ResourceManager.GetString("RemoteServerUnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройки.
        /// </summary>
        internal static string SettingsActionName {
            get {
                return ResourceManager.GetString("SettingsActionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск.
        /// </summary>
        internal static string StartActionName {
            get {
                return ResourceManager.GetString("StartActionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Новый журнал.
        /// </summary>
        internal static string StartNewLogActionName {
            get {
                return ResourceManager.GetString("StartNewLogActionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Остановка.
        /// </summary>
        internal static string StopActionName {
            get {
                return ResourceManager.GetString("StopActionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удалось задать параметры принтера..
        /// </summary>
        internal static string UnableToSetParameters {
            get {
                return ResourceManager.GetString("UnableToSetParameters", resourceCulture);
            }
        }
    }
}
