namespace QuaneRen.Devices.Forms {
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
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("QuaneRen.Devices.Forms.CultureStrings", typeof(CultureStrings).Assembly);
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

        internal static string PortNotInit {
            get {
                return ResourceManager.GetString("PortNotInit", resourceCulture);
            }
        }

        internal static string PortTypeNotSupport {
            get {
                return ResourceManager.GetString("PortTypeNotSupport", resourceCulture);
            }
        }

        internal static string DeviceNotSelected {
            get {
                return ResourceManager.GetString("DeviceNotSelected", resourceCulture);
            }
        }

        internal static string InvalidDevicePortNum {
            get {
                return ResourceManager.GetString("InvalidDevicePortNum", resourceCulture);
            }
        }

        internal static string PortNotSelected {
            get {
                return ResourceManager.GetString("PortNotSelected", resourceCulture);
            }
        }
    }
}
