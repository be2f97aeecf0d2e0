namespace QuaneRen.Devices.IO {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class CultureStrings {

        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureStrings() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("QuaneRen.Devices.IO.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string DriverAlreadyOpened {
            get {
                return ResourceManager.GetString("DriverAlreadyOpened", resourceCulture);
            }
        }
        
        internal static string InvalidPortType {
            get {
                return ResourceManager.GetString("InvalidPortType", resourceCulture);
            }
        }
        
        internal static string InvalidReadMode {
            get {
                return ResourceManager.GetString("InvalidReadMode", resourceCulture);
            }
        }
        
        internal static string ParamSetInvalidIsOpened {
            get {
                return ResourceManager.GetString("ParamSetInvalidIsOpened", resourceCulture);
            }
        }
        
        internal static string PortNotOpened {
            get {
                return ResourceManager.GetString("PortNotOpened", resourceCulture);
            }
        }
        
        internal static string SetDTRFailed {
            get {
                return ResourceManager.GetString("SetDTRFailed", resourceCulture);
            }
        }
        
        internal static string U3NotRegistered {
            get {
                return ResourceManager.GetString("U3NotRegistered", resourceCulture);
            }
        }
        
        internal static string WriteFailed {
            get {
                return ResourceManager.GetString("WriteFailed", resourceCulture);
            }
        }
    }
}
