namespace QuaneRen.MP2003.MobileDataServer.Devices.IO {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class CultureStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal CultureStrings() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuaneRen.MP2003.MobileDataServer.Devices.IO.CultureStrings", typeof(CultureStrings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to Address: .
        /// </summary>
        internal static string Address {
            get { return ResourceManager.GetString("Address", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The client is already connected..
        /// </summary>
        internal static string ClientIsConnected {
            get { return ResourceManager.GetString("ClientIsConnected", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The client is not connected..
        /// </summary>
        internal static string ClientIsNotConnected {
            get { return ResourceManager.GetString("ClientIsNotConnected", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The connection was closed by the other side..
        /// </summary>
        internal static string ConnectionClosed {
            get { return ResourceManager.GetString("ConnectionClosed", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device type: .
        /// </summary>
        internal static string DeviceType {
            get { return ResourceManager.GetString("DeviceType", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The settings can't be changed while the server is running..
        /// </summary>
        internal static string InitRunningThread {
            get { return ResourceManager.GetString("InitRunningThread", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to IrDA port.
        /// </summary>
        internal static string IrDAPort {
            get { return ResourceManager.GetString("IrDAPort", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to IrDA port.
        /// </summary>
        internal static string IrDAPortName {
            get { return ResourceManager.GetString("IrDAPortName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The IrDA server is already running..
        /// </summary>
        internal static string IrDAServerAlreadyRunning {
            get { return ResourceManager.GetString("IrDAServerAlreadyRunning", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Network port.
        /// </summary>
        internal static string NetPort {
            get { return ResourceManager.GetString("NetPort", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Network port.
        /// </summary>
        internal static string NetPortName {
            get { return ResourceManager.GetString("NetPortName", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timeout while reading from the device..
        /// </summary>
        internal static string ReadTimeout {
            get { return ResourceManager.GetString("ReadTimeout", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Server device started..
        /// </summary>
        internal static string ServerDeviceStarted {
            get { return ResourceManager.GetString("ServerDeviceStarted", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Server device stopped..
        /// </summary>
        internal static string ServerDeviceStoped {
            get { return ResourceManager.GetString("ServerDeviceStoped", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Service: .
        /// </summary>
        internal static string Service {
            get { return ResourceManager.GetString("Service", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The socket server is already running..
        /// </summary>
        internal static string SocketServerAlreadyRunning {
            get { return ResourceManager.GetString("SocketServerAlreadyRunning", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unknown device type..
        /// </summary>
        internal static string UnknownDeviceType {
            get { return ResourceManager.GetString("UnknownDeviceType", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timeout while writing to the device..
        /// </summary>
        internal static string WriteTimeout {
            get { return ResourceManager.GetString("WriteTimeout", resourceCulture); }
        }
    }
}
