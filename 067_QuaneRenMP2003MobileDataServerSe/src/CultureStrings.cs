/*
 * Gives typed read access to three localized message strings stored as embedded resources of this
 * assembly. IntegrationServiceBase uses them as the default name and description texts, and in the
 * error raised when a directory version can't be read. Each string property looks up its key
 * through one shared ResourceManager, using the culture held in Culture.
 */
namespace QuaneRen.MP2003.MobileDataServer.Service.Integration {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        /// <summary>
        /// Built on the first read of ResourceManager and reused afterwards; null until then.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default, in which case GetString uses the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureStrings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Lazy creation: the first call builds the manager from the resource base name and
                // this assembly, and later calls return that same instance.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.MobileDataServer.Service.Integration.CultureStrings", typeof(CultureStrings).Assembly);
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
        
        /// <summary>
        /// GetString returns null if the key is found in no resource set it searches.
        /// </summary>
        internal static string CanNotGetCurrentVersion {
            get {
                return ResourceManager.GetString("CanNotGetCurrentVersion", resourceCulture);
            }
        }
        
        internal static string CanNotSetDescription {
            get {
                return ResourceManager.GetString("CanNotSetDescription", resourceCulture);
            }
        }
        
        internal static string CanNotSetName {
            get {
                return ResourceManager.GetString("CanNotSetName", resourceCulture);
            }
        }
    }
}
