namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ApplicationLayer {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ApplicationLayerStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ApplicationLayerStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ApplicationLayer.ApplicationLayerStrings", typeof(ApplicationLayerStrings).Assembly);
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
        ///   Looks up a localized string similar to Error loading the server monitor settings..
        /// </summary>
        internal static string LoadSettingsError {
            get {
                return ResourceManager.GetString("LoadSettingsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The server monitor has no module {0}..
        /// </summary>
        internal static string ModuleDoesNotExist {
            get {
                return ResourceManager.GetString("ModuleDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error saving the server monitor settings..
        /// </summary>
        internal static string SaveSettingsError {
            get {
                return ResourceManager.GetString("SaveSettingsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The server monitor services are not running..
        /// </summary>
        internal static string ServicesAreNotRunning {
            get {
                return ResourceManager.GetString("ServicesAreNotRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The server monitor services are already running..
        /// </summary>
        internal static string ServicesAreRunning {
            get {
                return ResourceManager.GetString("ServicesAreRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to load the server monitor settings..
        /// </summary>
        internal static string UnableToLoadSettings {
            get {
                return ResourceManager.GetString("UnableToLoadSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save the server monitor settings..
        /// </summary>
        internal static string UnableToSaveSettings {
            get {
                return ResourceManager.GetString("UnableToSaveSettings", resourceCulture);
            }
        }
    }
}
