/*
 * Gives typed access to localized text stored in the assembly's embedded resources under the base
 * name QuaneRen.MP2003.MobileDataServer.CultureStrings. One ResourceManager is created on first
 * use and shared by every property. Each string property looks up its own key through that manager
 * and passes the Culture override, so setting Culture once changes which translation all later
 * lookups return. When Culture is null, the manager falls back to the current UI culture.
 */
namespace QuaneRen.MP2003.MobileDataServer {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        /// <summary>
        /// Cached manager, which stays null until the ResourceManager getter first runs.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture override for every lookup; null means the thread's current UI culture is used.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The instance constructor plays no part, because every member is static.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Creation is lazy and takes no lock, so two racing threads may each build a
                // manager; both read the same resources, and the last assignment is kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resources name, otherwise GetString
                    // throws MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.MobileDataServer.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // The field is static, so a value set here affects every later property read in the
            // process.
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AddDeviceCaption {
            get {
                // GetString returns null when the key is absent from the chosen culture and all of
                // its fallbacks.
                return ResourceManager.GetString("AddDeviceCaption", resourceCulture);
            }
        }
        
        internal static string ChangeDeviceCaption {
            get {
                return ResourceManager.GetString("ChangeDeviceCaption", resourceCulture);
            }
        }
        
        internal static string Confirmation {
            get {
                return ResourceManager.GetString("Confirmation", resourceCulture);
            }
        }
        
        internal static string ConnectionStarted {
            get {
                return ResourceManager.GetString("ConnectionStarted", resourceCulture);
            }
        }
        
        /// <summary>
        /// BaseDeviceSettings reads this as the starting status text of every device.
        /// </summary>
        internal static string ConnectionStoped {
            get {
                return ResourceManager.GetString("ConnectionStoped", resourceCulture);
            }
        }
        
        internal static string DeviceSettingsIncorrect {
            get {
                return ResourceManager.GetString("DeviceSettingsIncorrect", resourceCulture);
            }
        }
        
        internal static string IPAddress {
            get {
                return ResourceManager.GetString("IPAddress", resourceCulture);
            }
        }
        
        internal static string IrDAConnectionString {
            get {
                return ResourceManager.GetString("IrDAConnectionString", resourceCulture);
            }
        }
        
        internal static string IrDADeviceName {
            get {
                return ResourceManager.GetString("IrDADeviceName", resourceCulture);
            }
        }
        
        internal static string RemoveDevice {
            get {
                return ResourceManager.GetString("RemoveDevice", resourceCulture);
            }
        }
        
        internal static string SettingsIncorrect {
            get {
                return ResourceManager.GetString("SettingsIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        /// DeviceTypeList shows this as the display name for DeviceTypeEnum.eSocket, and shows
        /// IrDADeviceName for eIrda.
        /// </summary>
        internal static string SocketDeviceName {
            get {
                return ResourceManager.GetString("SocketDeviceName", resourceCulture);
            }
        }
        
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
    }
}
