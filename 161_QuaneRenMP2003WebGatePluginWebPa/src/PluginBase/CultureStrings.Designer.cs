namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.PluginBase {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и пр.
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
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.WebGate.Plugin.WebPartCore.PluginBase.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурсов со строгой типизацией.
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
        ///   Ищет локализованную строку, похожую на Идентификационный номер сессии клиента не является GUID..
        /// </summary>
        internal static string ClientCookieIdError {
            get {
                return ResourceManager.GetString("ClientCookieIdError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при создании ответа клиенту..
        /// </summary>
        internal static string CreatingResponseError {
            get {
                return ResourceManager.GetString("CreatingResponseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при выполнении модуля..
        /// </summary>
        internal static string ModuleExecutionError {
            get {
                return ResourceManager.GetString("ModuleExecutionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при определении выполняемого модуля..
        /// </summary>
        internal static string ModuleExtractionError {
            get {
                return ResourceManager.GetString("ModuleExtractionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалённый метод вызван без имени модуля..
        /// </summary>
        internal static string ModuleNameAbsence {
            get {
                return ResourceManager.GetString("ModuleNameAbsence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при инициализации плагина..
        /// </summary>
        internal static string PluginInitializeError {
            get {
                return ResourceManager.GetString("PluginInitializeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Плагин уже был закрыт и будет закрыт ещё раз..
        /// </summary>
        internal static string PluginWasAlreadyDisposed {
            get {
                return ResourceManager.GetString("PluginWasAlreadyDisposed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Плагин уже был инициализирован и будет инициализирован ещё раз..
        /// </summary>
        internal static string PluginWasAlreadyInitialized {
            get {
                return ResourceManager.GetString("PluginWasAlreadyInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Плагин не был инициализирован..
        /// </summary>
        internal static string PluginWasNotInitialized {
            get {
                return ResourceManager.GetString("PluginWasNotInitialized", resourceCulture);
            }
        }
    }
}
