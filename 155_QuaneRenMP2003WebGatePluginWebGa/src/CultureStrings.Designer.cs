namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.CultureStrings", typeof(CultureStrings).Assembly);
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
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CannotLoadItemById {
            get {
                return ResourceManager.GetString("CannotLoadItemById", resourceCulture);
            }
        }
        
        internal static string ClosePrinterError {
            get {
                return ResourceManager.GetString("ClosePrinterError", resourceCulture);
            }
        }
        
        internal static string DbSettingsDescription {
            get {
                return ResourceManager.GetString("DbSettingsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteOrderError {
            get {
                return ResourceManager.GetString("DeleteOrderError", resourceCulture);
            }
        }
        
        internal static string DeviceNotSelected {
            get {
                return ResourceManager.GetString("DeviceNotSelected", resourceCulture);
            }
        }

        internal static string IncorrectModuleName {
            get {
                return ResourceManager.GetString("IncorrectModuleName", resourceCulture);
            }
        }

        internal static string InitPrinterError {
            get {
                return ResourceManager.GetString("InitPrinterError", resourceCulture);
            }
        }
        
        internal static string InvalidDevicePortNum {
            get {
                return ResourceManager.GetString("InvalidDevicePortNum", resourceCulture);
            }
        }
        
        internal static string InvalidTarifficationStatus {
            get {
                return ResourceManager.GetString("InvalidTarifficationStatus", resourceCulture);
            }
        }
        
        internal static string LicensesDeny {
            get {
                return ResourceManager.GetString("LicensesDeny", resourceCulture);
            }
        }
        
        internal static string LicensesNotEnought {
            get {
                return ResourceManager.GetString("LicensesNotEnought", resourceCulture);
            }
        }
        
        internal static string MandatoryParameterAbsence {
            get {
                return ResourceManager.GetString("MandatoryParameterAbsence", resourceCulture);
            }
        }
        
        internal static string ModuleAbsentInStorage {
            get {
                return ResourceManager.GetString("ModuleAbsentInStorage", resourceCulture);
            }
        }
        
        internal static string NeedToPrintOrder {
            get {
                return ResourceManager.GetString("NeedToPrintOrder", resourceCulture);
            }
        }
        
        internal static string NotEnoughtPermisions {
            get {
                return ResourceManager.GetString("NotEnoughtPermisions", resourceCulture);
            }
        }
        
        internal static string OpenPrinterError {
            get {
                return ResourceManager.GetString("OpenPrinterError", resourceCulture);
            }
        }
        
        internal static string ParameterParsingError {
            get {
                return ResourceManager.GetString("ParameterParsingError", resourceCulture);
            }
        }
        
        internal static string PluginFriendlyName {
            get {
                return ResourceManager.GetString("PluginFriendlyName", resourceCulture);
            }
        }
        
        internal static string PluginInitializeError {
            get {
                return ResourceManager.GetString("PluginInitializeError", resourceCulture);
            }
        }
        
        internal static string PortNotSelected {
            get {
                return ResourceManager.GetString("PortNotSelected", resourceCulture);
            }
        }
        
        internal static string PrintingError {
            get {
                return ResourceManager.GetString("PrintingError", resourceCulture);
            }
        }
        
        internal static string ResponseCreatingError {
            get {
                return ResourceManager.GetString("ResponseCreatingError", resourceCulture);
            }
        }
        
        internal static string RestaurantServiceProxyInteractError {
            get {
                return ResourceManager.GetString("RestaurantServiceProxyInteractError", resourceCulture);
            }
        }
        
        internal static string ServicesAreNotRunning {
            get {
                return ResourceManager.GetString("ServicesAreNotRunning", resourceCulture);
            }
        }
        
        internal static string ServicesAreRunning {
            get {
                return ResourceManager.GetString("ServicesAreRunning", resourceCulture);
            }
        }
        
        internal static string SuchDbTypeNotSupported {
            get {
                return ResourceManager.GetString("SuchDbTypeNotSupported", resourceCulture);
            }
        }
        
        internal static string TarificationArtNotHasveDefaultPack {
            get {
                return ResourceManager.GetString("TarificationArtNotHasveDefaultPack", resourceCulture);
            }
        }
        
        internal static string UnableToLoadActiveLocalProfile {
            get {
                return ResourceManager.GetString("UnableToLoadActiveLocalProfile", resourceCulture);
            }
        }
        
        internal static string UnableToLoadCashierPermissions {
            get {
                return ResourceManager.GetString("UnableToLoadCashierPermissions", resourceCulture);
            }
        }
    }
}
