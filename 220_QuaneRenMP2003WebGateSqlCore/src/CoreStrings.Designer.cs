namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CoreStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CoreStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.CoreStrings", typeof(CoreStrings).Assembly);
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
        ///   Looks up a localized string similar to Хранилища плагина SQL-функций не заданы..
        /// </summary>
        internal static string FactoryIsNotInitialized {
            get {
                return ResourceManager.GetString("FactoryIsNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to В запросе не указано имя функции..
        /// </summary>
        internal static string FunctionNameAbsence {
            get {
                return ResourceManager.GetString("FunctionNameAbsence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Функция {0} не найдена или не активна..
        /// </summary>
        internal static string FunctionNotFound {
            get {
                return ResourceManager.GetString("FunctionNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поле {1}.{2} параметра {0} не найдено..
        /// </summary>
        internal static string ParameterFieldNotFound {
            get {
                return ResourceManager.GetString("ParameterFieldNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Значение параметра {0} не подходит к его полю: {1}..
        /// </summary>
        internal static string ParameterValueError {
            get {
                return ResourceManager.GetString("ParameterValueError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Профиль плагина SQL-функций не задан..
        /// </summary>
        internal static string ProfileIsNotInitialized {
            get {
                return ResourceManager.GetString("ProfileIsNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Транзакция не открыта..
        /// </summary>
        internal static string TransactionIsNotOpened {
            get {
                return ResourceManager.GetString("TransactionIsNotOpened", resourceCulture);
            }
        }
    }
}
