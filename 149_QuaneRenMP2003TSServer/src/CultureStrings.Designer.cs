namespace QuaneRen.MP2003.TSServer {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.TSServer.Settings.CultureStrings", typeof(CultureStrings).Assembly);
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
        ///   Looks up a localized string similar to tsserver.
        /// </summary>
        internal static string DbDefaultName {
            get {
                return ResourceManager.GetString("DbDefaultName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Database query execution error..
        /// </summary>
        internal static string DbQueryExecutingError {
            get {
                return ResourceManager.GetString("DbQueryExecutingError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to sa.
        /// </summary>
        internal static string DefaultLogin {
            get {
                return ResourceManager.GetString("DefaultLogin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        internal static string DefaultPassword {
            get {
                return ResourceManager.GetString("DefaultPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 127.0.0.1.
        /// </summary>
        internal static string DefaultServerName {
            get {
                return ResourceManager.GetString("DefaultServerName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The device storage was not initialized..
        /// </summary>
        internal static string DeviceStorageWasNotInitialized {
            get {
                return ResourceManager.GetString("DeviceStorageWasNotInitialized", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error loading devices..
        /// </summary>
        internal static string DevicesLoadingError {
            get {
                return ResourceManager.GetString("DevicesLoadingError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data integrity failure..
        /// </summary>
        internal static string IntegrityFailure {
            get {
                return ResourceManager.GetString("IntegrityFailure", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Only the root profile can be saved..
        /// </summary>
        internal static string OnlyRootProfileCanBeSaved {
            get {
                return ResourceManager.GetString("OnlyRootProfileCanBeSaved", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The setting value is out of range..
        /// </summary>
        internal static string ParameterOutOfRange {
            get {
                return ResourceManager.GetString("ParameterOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to There is no profile with this ID..
        /// </summary>
        internal static string ProfileIdIsOutOfRange {
            get {
                return ResourceManager.GetString("ProfileIdIsOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The database holds no root profile..
        /// </summary>
        internal static string RootProfileAbsence {
            get {
                return ResourceManager.GetString("RootProfileAbsence", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 127.0.0.1.
        /// </summary>
        internal static string ServerDefaultLocation {
            get {
                return ResourceManager.GetString("ServerDefaultLocation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to sa.
        /// </summary>
        internal static string ServerDefaultLogin {
            get {
                return ResourceManager.GetString("ServerDefaultLogin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        internal static string ServerDefaultPassword {
            get {
                return ResourceManager.GetString("ServerDefaultPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to TS Server.
        /// </summary>
        internal static string SystemNameDefaultValue {
            get {
                return ResourceManager.GetString("SystemNameDefaultValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to connect to the new database..
        /// </summary>
        internal static string UnableToConnectToTheNewDb {
            get {
                return ResourceManager.GetString("UnableToConnectToTheNewDb", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to get the database version..
        /// </summary>
        internal static string UnableToGetDbVersion {
            get {
                return ResourceManager.GetString("UnableToGetDbVersion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The database holds no data delivery profile..
        /// </summary>
        internal static string UserProfileAbsence {
            get {
                return ResourceManager.GetString("UserProfileAbsence", resourceCulture);
            }
        }
    }
}
