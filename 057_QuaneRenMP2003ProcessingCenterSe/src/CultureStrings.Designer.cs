namespace QuaneRen.MP2003.ProcessingCenter.Service {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CultureStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ProcessingCenter.Service.Client.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удалось подключиться к Центру обработки.
        /// </summary>
        internal static string RefreshConnectionFailed {
            get {
                return ResourceManager.GetString("RefreshConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка связи с Центром обработки.
        /// </summary>
        internal static string RemoteCallFailed {
            get {
                return ResourceManager.GetString("RemoteCallFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Центр обработки не ответил за отведенное время.
        /// </summary>
        internal static string RemoteCallTimeout {
            get {
                return ResourceManager.GetString("RemoteCallTimeout", resourceCulture);
            }
        }
    }
}
