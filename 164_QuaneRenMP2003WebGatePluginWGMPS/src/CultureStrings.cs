namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // класса посредством такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        /// <summary>
        /// Built lazily on first access and then kept for the life of the process, so the resource
        /// lookup setup happens once.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Stays null until Culture is assigned. While it is null, each GetString call uses the
        /// calling thread's CurrentUICulture, so the language of a message depends on the thread
        /// that asks for it.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Every member is static and no instance is ever needed. The suppression keeps the
        /// analyzer from reporting this constructor as uncalled code.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureStrings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // No lock is taken here, so two threads arriving together may each build a
                // manager. The later assignment wins, and both callers still get a working
                // instance because both read the same embedded resources.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the default namespace plus the .resx file name. If
                    // the class, the namespace or the resource file is renamed and this string is
                    // not, every property below throws MissingManifestResourceException on its
                    // first lookup.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.WebGate.Plugin.WGMPState.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // The field is static and shared by every thread in the process. Setting it fixes all
            // messages from this class to one language for every caller until it is set back to
            // null.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not determine the context object id.
        /// </summary>
        internal static string AccessIDNotSpecified {
            get {
                // Each key literal must match a data entry name in the .resx exactly, including
                // case. If a key is missing for the requested culture, the lookup falls back to
                // the neutral resources. If it is missing from every culture, GetString returns
                // null rather than throwing, so the caller gets null text.
                return ResourceManager.GetString("AccessIDNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to obtain the access right &apos;{0}&apos;.
        /// </summary>
        internal static string AccessNotObtain {
            get {
                // The text holds a {0} placeholder and is meant for string.Format with one
                // argument, the name of the right. A translation without the placeholder silently
                // drops the name. A translation with an unmatched brace makes Format throw
                // FormatException.
                return ResourceManager.GetString("AccessNotObtain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Incorrect arguments, could not initialize the query.
        /// </summary>
        internal static string ArgumentError {
            get {
                return ResourceManager.GetString("ArgumentError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Price and turnovers of items by their size codes.
        /// </summary>
        internal static string ArticleInfoDesc {
            get {
                return ResourceManager.GetString("ArticleInfoDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cash profile is not specified.
        /// </summary>
        internal static string CashProfileNotSpecified {
            get {
                return ResourceManager.GetString("CashProfileNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daily list of checks (including turnovers and discounts).
        /// </summary>
        internal static string DailyReceiptsDesc {
            get {
                return ResourceManager.GetString("DailyReceiptsDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database connection was checked.
        /// </summary>
        internal static string DBConnectionChecked {
            get {
                return ResourceManager.GetString("DBConnectionChecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database connection was failed, check settings and reactivate query.
        /// </summary>
        internal static string DBConnectionFailed {
            get {
                return ResourceManager.GetString("DBConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database connection not found.
        /// </summary>
        internal static string DBConnectionNotFound {
            get {
                return ResourceManager.GetString("DBConnectionNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        internal static string DefaultMarker {
            get {
                // The value is display text from the resources and varies by culture, so code
                // should not compare stored data against it as a fixed marker.
                return ResourceManager.GetString("DefaultMarker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discount turnover by checks.
        /// </summary>
        internal static string DiscountSumByReceiptDesc {
            get {
                return ResourceManager.GetString("DiscountSumByReceiptDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group info.
        /// </summary>
        internal static string GroupInfoDesc {
            get {
                return ResourceManager.GetString("GroupInfoDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hierarchy of nomenclature groups.
        /// </summary>
        internal static string GroupTreeDesc {
            get {
                return ResourceManager.GetString("GroupTreeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hall&apos;s plan.
        /// </summary>
        internal static string HallPlanDesc {
            get {
                return ResourceManager.GetString("HallPlanDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trade hall&apos;s directory.
        /// </summary>
        internal static string HallsDesc {
            get {
                return ResourceManager.GetString("HallsDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loyalty card turnover.
        /// </summary>
        internal static string IdentificationCardDesc {
            get {
                return ResourceManager.GetString("IdentificationCardDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to obtain the settings.
        /// </summary>
        internal static string IncorrectParamSet {
            get {
                return ResourceManager.GetString("IncorrectParamSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Incorrect settings schema.
        /// </summary>
        internal static string IncorrectSettingsSchema {
            get {
                return ResourceManager.GetString("IncorrectSettingsSchema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not determine the context object with the specified id &apos;{0}&apos;.
        /// </summary>
        internal static string InvalidAccessID {
            get {
                // Carries a {0} placeholder for the id that could not be resolved. Every
                // translation must keep exactly that placeholder and escape any literal brace as
                // {{ or }}.
                return ResourceManager.GetString("InvalidAccessID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nomenclature.
        /// </summary>
        internal static string NomenclatureDesc {
            get {
                return ResourceManager.GetString("NomenclatureDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Price history and VAT of items by their size.
        /// </summary>
        internal static string PackPropertyDesc {
            get {
                return ResourceManager.GetString("PackPropertyDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table states.
        /// </summary>
        internal static string PlaceStateDesc {
            get {
                return ResourceManager.GetString("PlaceStateDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plugin has been already initialized.
        /// </summary>
        internal static string PluginAlreadyInitialized {
            get {
                return ResourceManager.GetString("PluginAlreadyInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plugin has been not initialized because of an error.
        /// </summary>
        internal static string PluginInitError {
            get {
                return ResourceManager.GetString("PluginInitError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal error.
        /// </summary>
        internal static string PluginInternalError {
            get {
                return ResourceManager.GetString("PluginInternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plugin is already disposed.
        /// </summary>
        internal static string PluginIsDisposed {
            get {
                return ResourceManager.GetString("PluginIsDisposed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MP State.
        /// </summary>
        internal static string PluginName {
            get {
                // Returned per culture like every other entry here, so the plugin's shown name
                // changes with the UI language.
                return ResourceManager.GetString("PluginName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plugin has not been initialized.
        /// </summary>
        internal static string PluginNotInitialized {
            get {
                return ResourceManager.GetString("PluginNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile is not selected.
        /// </summary>
        internal static string ProfileIsNotSelected {
            get {
                return ResourceManager.GetString("ProfileIsNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profiles list is empty.
        /// </summary>
        internal static string ProfileListIsEmpty {
            get {
                return ResourceManager.GetString("ProfileListIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advance bookings.
        /// </summary>
        internal static string PutAsideCheckDesc {
            get {
                return ResourceManager.GetString("PutAsideCheckDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query has been already initialized.
        /// </summary>
        internal static string QueryAlreadyInitialized {
            get {
                return ResourceManager.GetString("QueryAlreadyInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query has not been activated (call InitializeQuery first).
        /// </summary>
        internal static string QueryNotActivated {
            get {
                return ResourceManager.GetString("QueryNotActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query with id &apos;{0}&apos; could not be found.
        /// </summary>
        internal static string QueryNotFound {
            get {
                // Formatted with one argument, the query id, through {0}. The same placeholder and
                // brace rules as the other formatted messages apply to every translation.
                return ResourceManager.GetString("QueryNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query has not been initialized for the target storage.
        /// </summary>
        internal static string QueryNotInitialized {
            get {
                return ResourceManager.GetString("QueryNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to obtain the query &apos;{0}&apos;.
        /// </summary>
        internal static string QueryNotObtain {
            get {
                // Takes one format argument, the query name, in {0}. Passing no argument makes
                // string.Format throw, so callers must always supply it.
                return ResourceManager.GetString("QueryNotObtain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while processing the receipt.
        /// </summary>
        internal static string ReceiptProcessingError {
            get {
                return ResourceManager.GetString("ReceiptProcessingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service areas.
        /// </summary>
        internal static string SaleAreasDesc {
            get {
                return ResourceManager.GetString("SaleAreasDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server is not connected.
        /// </summary>
        internal static string ServerNotConnect {
            get {
                return ResourceManager.GetString("ServerNotConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server does not respond.
        /// </summary>
        internal static string ServerNotResponse {
            get {
                return ResourceManager.GetString("ServerNotResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service is unavailable.
        /// </summary>
        internal static string ServiceUnavailable {
            get {
                return ResourceManager.GetString("ServiceUnavailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daily list of checks with shiftNumber.
        /// </summary>
        internal static string ShiftReceiptsDesc {
            get {
                return ResourceManager.GetString("ShiftReceiptsDesc", resourceCulture);
            }
        }
    }
}
