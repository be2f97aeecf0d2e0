/*
 * Gives the plug-in's code typed access to its localized texts: each static property reads one
 * string from a resource set embedded in this assembly, using a key equal to the property's name.
 * Every lookup goes through one ResourceManager, which is built on first use and then kept in a
 * static field. The texts come in the culture set through Culture. While that is null, the manager
 * uses the calling thread's current UI culture. A key that no culture holds, the neutral resources
 * included, yields null rather than an exception, so a renamed or removed resource entry shows up
 * as null text in the caller.
 */
namespace QuaneRen.MP2003.TSServer.TSServerPlugin {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        /// <summary>
        /// Cached manager; it stays null until ResourceManager is first read, and every later
        /// lookup reuses it.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture passed to every GetString call; it is null by default, which lets the manager
        /// pick the calling thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Every member is static, so no instance is needed; the internal constructor also keeps
        /// code outside this assembly from creating one.
        /// </summary>
        internal CultureStrings() {
        }
        
        /// <summary>
        /// Builds the manager lazily. Its base name must equal the namespace-qualified name of the
        /// embedded resources, here the namespace plus CultureStrings. If those resources are moved
        /// or renamed, nothing fails at startup: the first string lookup throws
        /// MissingManifestResourceException instead.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // ReferenceEquals bypasses any overloaded equality; a new manager is created only
                // while the field is still null, and the one stored is returned from then on.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.TSServer.TSServerPlugin.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// The field behind this is static, so setting it changes the language of every later
        /// lookup in the plug-in on all threads; strings already read keep their old text.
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
        /// Each property below passes its own name as a string literal key. Renaming a property
        /// therefore leaves the key unchanged, while changing a key means editing the resource
        /// entry to match it character for character.
        /// </summary>
        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property keeps no copy of its text; repeated reads go back to the manager, whose own
        /// resource-set cache serves them.
        /// </summary>
        internal static string BindingErrorActionDeviceShouldBeselected {
            get {
                return ResourceManager.GetString("BindingErrorActionDeviceShouldBeselected", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is spelled exactly as it stands here, and the resource entry must use the same
        /// letters for the lookup to succeed.
        /// </summary>
        internal static string BindingErrorIputDeviceShouldBeSelected {
            get {
                return ResourceManager.GetString("BindingErrorIputDeviceShouldBeSelected", resourceCulture);
            }
        }
        
        internal static string BindingErrorOutputDeviceShoulBeSelected {
            get {
                return ResourceManager.GetString("BindingErrorOutputDeviceShoulBeSelected", resourceCulture);
            }
        }
        
        internal static string BindingErrorPackShouldBeselected {
            get {
                return ResourceManager.GetString("BindingErrorPackShouldBeselected", resourceCulture);
            }
        }
        
        internal static string BindingErrorPaymentDeviceShouldBeSelected {
            get {
                return ResourceManager.GetString("BindingErrorPaymentDeviceShouldBeSelected", resourceCulture);
            }
        }
        
        internal static string BindingErrorReceiptPrinterShouldBeSelected {
            get {
                return ResourceManager.GetString("BindingErrorReceiptPrinterShouldBeSelected", resourceCulture);
            }
        }
        
        internal static string BindingErrorTicketDeviceShouldBeSelected {
            get {
                return ResourceManager.GetString("BindingErrorTicketDeviceShouldBeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the other BindingError keys, this one is read with the shared culture, so all
        /// binding texts switch language together when Culture changes.
        /// </summary>
        internal static string BindingErrorUnableToLoadDriver {
            get {
                return ResourceManager.GetString("BindingErrorUnableToLoadDriver", resourceCulture);
            }
        }
        
        internal static string ClearLogActionName {
            get {
                return ResourceManager.GetString("ClearLogActionName", resourceCulture);
            }
        }
        
        internal static string CommonSettingsPageName {
            get {
                return ResourceManager.GetString("CommonSettingsPageName", resourceCulture);
            }
        }
        
        internal static string DbSettingsPageName {
            get {
                return ResourceManager.GetString("DbSettingsPageName", resourceCulture);
            }
        }
        
        internal static string DefaultCashProfileName {
            get {
                return ResourceManager.GetString("DefaultCashProfileName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The stored text is returned as is; any formatting or insertion of values happens in the
        /// caller.
        /// </summary>
        internal static string DeleteVirtualDeviceQuestion {
            get {
                return ResourceManager.GetString("DeleteVirtualDeviceQuestion", resourceCulture);
            }
        }
        
        internal static string DeliverySettingsPageName {
            get {
                return ResourceManager.GetString("DeliverySettingsPageName", resourceCulture);
            }
        }
        
        internal static string DeviceNameAlreadyExists {
            get {
                return ResourceManager.GetString("DeviceNameAlreadyExists", resourceCulture);
            }
        }
        
        internal static string EditDevicesActionName {
            get {
                return ResourceManager.GetString("EditDevicesActionName", resourceCulture);
            }
        }
        
        internal static string JournalDivisionName {
            get {
                return ResourceManager.GetString("JournalDivisionName", resourceCulture);
            }
        }
        
        internal static string MainServiceChannelName {
            get {
                return ResourceManager.GetString("MainServiceChannelName", resourceCulture);
            }
        }
        
        internal static string MainServiceLaunchedState {
            get {
                return ResourceManager.GetString("MainServiceLaunchedState", resourceCulture);
            }
        }
        
        internal static string MainServiceStoppedState {
            get {
                return ResourceManager.GetString("MainServiceStoppedState", resourceCulture);
            }
        }
        
        internal static string NewDbError {
            get {
                return ResourceManager.GetString("NewDbError", resourceCulture);
            }
        }
        
        internal static string NewDbParamQuestion {
            get {
                return ResourceManager.GetString("NewDbParamQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns null, not an empty string, when neither the chosen culture nor the neutral
        /// resources hold this key, so callers that concatenate or measure the text see null.
        /// </summary>
        internal static string NewVirtualDeviceDefaultName {
            get {
                return ResourceManager.GetString("NewVirtualDeviceDefaultName", resourceCulture);
            }
        }
        
        internal static string PluginDescription {
            get {
                return ResourceManager.GetString("PluginDescription", resourceCulture);
            }
        }
        
        internal static string PluginName {
            get {
                return ResourceManager.GetString("PluginName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Every property reads through ResourceManager, so whichever text is requested first
        /// anywhere in the plug-in also pays for creating the manager.
        /// </summary>
        internal static string RemoteServerConnectionError {
            get {
                return ResourceManager.GetString("RemoteServerConnectionError", resourceCulture);
            }
        }
        
        internal static string RemoteServerConnectionSucceed {
            get {
                return ResourceManager.GetString("RemoteServerConnectionSucceed", resourceCulture);
            }
        }
        
        internal static string RemoteServerDbConnectionSavedSucceed {
            get {
                return ResourceManager.GetString("RemoteServerDbConnectionSavedSucceed", resourceCulture);
            }
        }
        
        internal static string RemoteServerDbConnectionSavingFailed {
            get {
                return ResourceManager.GetString("RemoteServerDbConnectionSavingFailed", resourceCulture);
            }
        }
        
        internal static string RemoteServerError {
            get {
                return ResourceManager.GetString("RemoteServerError", resourceCulture);
            }
        }
        
        internal static string RemoteServerLaunchSucceed {
            get {
                return ResourceManager.GetString("RemoteServerLaunchSucceed", resourceCulture);
            }
        }
        
        internal static string RemoteServerSettingsSavedSucceed {
            get {
                return ResourceManager.GetString("RemoteServerSettingsSavedSucceed", resourceCulture);
            }
        }
        
        internal static string RemoteServerStopSucceed {
            get {
                return ResourceManager.GetString("RemoteServerStopSucceed", resourceCulture);
            }
        }
        
        internal static string RemoteServerTimeout {
            get {
                return ResourceManager.GetString("RemoteServerTimeout", resourceCulture);
            }
        }
        
        internal static string ServerDbConnectionError {
            get {
                return ResourceManager.GetString("ServerDbConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        /// The capital L in this name appears in both the property and the key literal; the two
        /// must be changed together or the lookup returns null.
        /// </summary>
        internal static string ServerIsWorkingSettingsAreBLocked {
            get {
                return ResourceManager.GetString("ServerIsWorkingSettingsAreBLocked", resourceCulture);
            }
        }
        
        internal static string ServerWasTurnedOn {
            get {
                return ResourceManager.GetString("ServerWasTurnedOn", resourceCulture);
            }
        }
        
        internal static string SettingsActionName {
            get {
                return ResourceManager.GetString("SettingsActionName", resourceCulture);
            }
        }
        
        internal static string StartActionName {
            get {
                return ResourceManager.GetString("StartActionName", resourceCulture);
            }
        }
        
        internal static string StartNewLogActionName {
            get {
                return ResourceManager.GetString("StartNewLogActionName", resourceCulture);
            }
        }
        
        internal static string StopActionName {
            get {
                return ResourceManager.GetString("StopActionName", resourceCulture);
            }
        }
        
        internal static string SynchronizationDivisionName {
            get {
                return ResourceManager.GetString("SynchronizationDivisionName", resourceCulture);
            }
        }
        
        internal static string SynchronizationLaunched {
            get {
                return ResourceManager.GetString("SynchronizationLaunched", resourceCulture);
            }
        }
        
        internal static string SynchronizationStopped {
            get {
                return ResourceManager.GetString("SynchronizationStopped", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three SysLog keys are looked up independently. A new event type needs both a
        /// property here and a resource entry with the same key.
        /// </summary>
        internal static string SysLogErrorEventTypeName {
            get {
                return ResourceManager.GetString("SysLogErrorEventTypeName", resourceCulture);
            }
        }
        
        internal static string SysLogMessageEventTypeName {
            get {
                return ResourceManager.GetString("SysLogMessageEventTypeName", resourceCulture);
            }
        }
        
        internal static string SysLogWarningEventTypeName {
            get {
                return ResourceManager.GetString("SysLogWarningEventTypeName", resourceCulture);
            }
        }
        
        internal static string UnableToSaveVirtualDevice {
            get {
                return ResourceManager.GetString("UnableToSaveVirtualDevice", resourceCulture);
            }
        }
        
        internal static string UnableToSetParameters {
            get {
                return ResourceManager.GetString("UnableToSetParameters", resourceCulture);
            }
        }
        
        internal static string VirtualDeviceEditFormCreationModeCaption {
            get {
                return ResourceManager.GetString("VirtualDeviceEditFormCreationModeCaption", resourceCulture);
            }
        }
        
        internal static string VirtualDeviceEditFormEditModeCaption {
            get {
                return ResourceManager.GetString("VirtualDeviceEditFormEditModeCaption", resourceCulture);
            }
        }
        
        internal static string VirtualDeviceEditFormViewModeCaption {
            get {
                return ResourceManager.GetString("VirtualDeviceEditFormViewModeCaption", resourceCulture);
            }
        }
        
        internal static string VirtualDeviceNameAlreadyExists {
            get {
                return ResourceManager.GetString("VirtualDeviceNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        /// A new text is added by following this pattern: a new property whose literal key matches
        /// a new resource entry.
        /// </summary>
        internal static string VirtualDevicesDivisionName {
            get {
                return ResourceManager.GetString("VirtualDevicesDivisionName", resourceCulture);
            }
        }
    }
}
