namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class GUIStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GUIStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI.GUIStrings", typeof(GUIStrings).Assembly);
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
        ///   Looks up a localized string similar to Внимание.
        /// </summary>
        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Контроль сессий пользователей: период проверки и время жизни сессий.
        /// </summary>
        internal static string AuthenticationDescription {
            get {
                return ResourceManager.GetString("AuthenticationDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сессии пользователей.
        /// </summary>
        internal static string AuthenticationName {
            get {
                return ResourceManager.GetString("AuthenticationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сессии.
        /// </summary>
        internal static string AuthenticationShortName {
            get {
                return ResourceManager.GetString("AuthenticationShortName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Общие настройки плагина.
        /// </summary>
        internal static string GeneralDescription {
            get {
                return ResourceManager.GetString("GeneralDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Общие настройки.
        /// </summary>
        internal static string GeneralName {
            get {
                return ResourceManager.GetString("GeneralName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Общие.
        /// </summary>
        internal static string GeneralShortName {
            get {
                return ResourceManager.GetString("GeneralShortName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Размер пула соединений с базой данных и контроль их использования.
        /// </summary>
        internal static string PoolDescription {
            get {
                return ResourceManager.GetString("PoolDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пул соединений с БД.
        /// </summary>
        internal static string PoolName {
            get {
                return ResourceManager.GetString("PoolName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пул.
        /// </summary>
        internal static string PoolShortName {
            get {
                return ResourceManager.GetString("PoolShortName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удалось загрузить настройки плагина..
        /// </summary>
        internal static string UnableToLaodSettings {
            get {
                return ResourceManager.GetString("UnableToLaodSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удалось сохранить настройки плагина..
        /// </summary>
        internal static string UnableToSaveSettings {
            get {
                return ResourceManager.GetString("UnableToSaveSettings", resourceCulture);
            }
        }
    }
}
