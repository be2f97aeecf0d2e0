namespace QuaneRen.Devices.U3 {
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
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("QuaneRen.Devices.U3.CultureStrings", typeof(CultureStrings).Assembly);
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

        /// <summary>
        ///   Looks up a localized string similar to Устройство {0} прислало номер {1}, который уже занят другим устройством.
        /// </summary>
        internal static string ClientIDDoubling {
            get {
                return ResourceManager.GetString("ClientIDDoubling", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Подключено устройство U3 {0}.
        /// </summary>
        internal static string ConnectionAccepted {
            get {
                return ResourceManager.GetString("ConnectionAccepted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Соединение с устройством U3 {0} закрыто.
        /// </summary>
        internal static string ConnectionClosed {
            get {
                return ResourceManager.GetString("ConnectionClosed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Пакет отброшен: данные принимаются через {0} мс после подключения, прошло {1} мс (устройство {2}, {3}).
        /// </summary>
        internal static string DataPacketBlocked {
            get {
                return ResourceManager.GetString("DataPacketBlocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Устройство U3 прислало нулевой номер.
        /// </summary>
        internal static string DeviceIDIsZero {
            get {
                return ResourceManager.GetString("DeviceIDIsZero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Устройство U3 {0} прислало данные, не назвав свой номер.
        /// </summary>
        internal static string InvalidClientIDSend {
            get {
                return ResourceManager.GetString("InvalidClientIDSend", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Не удалось отправить устройству U3 значение шины.
        /// </summary>
        internal static string PacketBUS8SendError {
            get {
                return ResourceManager.GetString("PacketBUS8SendError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Не удалось отправить устройству U3 период присутствия.
        /// </summary>
        internal static string PintSendError {
            get {
                return ResourceManager.GetString("PintSendError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Сервер U3 уже запущен.
        /// </summary>
        internal static string ServiceAlreadyRunning {
            get {
                return ResourceManager.GetString("ServiceAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Сервер U3 запущен.
        /// </summary>
        internal static string ServiceIsRunning {
            get {
                return ResourceManager.GetString("ServiceIsRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Сервер U3 остановлен.
        /// </summary>
        internal static string ServiceIsStopped {
            get {
                return ResourceManager.GetString("ServiceIsStopped", resourceCulture);
            }
        }
    }
}
