namespace QuaneRen.Devices.Printers.TextPrinters {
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
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("QuaneRen.Devices.Printers.TextPrinters.CultureStrings", typeof(CultureStrings).Assembly);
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
        ///   Looks up a localized string similar to Ошибка автоотрезчика. .
        /// </summary>
        internal static string AutocutterError {
            get {
                return ResourceManager.GetString("AutocutterError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Скорость обмена.
        /// </summary>
        internal static string BaundRate {
            get {
                return ResourceManager.GetString("BaundRate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Кодовая страница.
        /// </summary>
        internal static string CodePage {
            get {
                return ResourceManager.GetString("CodePage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Открыта крышка принтера. .
        /// </summary>
        internal static string CoverOpened {
            get {
                return ResourceManager.GetString("CoverOpened", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Принтер не отвечает.
        /// </summary>
        internal static string DeviceNotConnect {
            get {
                return ResourceManager.GetString("DeviceNotConnect", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Кодировка текста.
        /// </summary>
        internal static string EncodingType {
            get {
                return ResourceManager.GetString("EncodingType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Управление потоком.
        /// </summary>
        internal static string FlowControlDescription {
            get {
                return ResourceManager.GetString("FlowControlDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Тип принтера.
        /// </summary>
        internal static string IsMatrixPrinter {
            get {
                return ResourceManager.GetString("IsMatrixPrinter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Строк до отреза.
        /// </summary>
        internal static string LineCut {
            get {
                return ResourceManager.GetString("LineCut", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Длина строки.
        /// </summary>
        internal static string LineLength {
            get {
                return ResourceManager.GetString("LineLength", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Матричный.
        /// </summary>
        internal static string MatrixPrinter {
            get {
                return ResourceManager.GetString("MatrixPrinter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Механическая ошибка. .
        /// </summary>
        internal static string MechanicalError {
            get {
                return ResourceManager.GetString("MechanicalError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Высота страницы.
        /// </summary>
        internal static string PageHeight {
            get {
                return ResourceManager.GetString("PageHeight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Закончилась бумага. .
        /// </summary>
        internal static string PaperEnd {
            get {
                return ResourceManager.GetString("PaperEnd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Неверный тип порта.
        /// </summary>
        internal static string PortTypeCorrupt {
            get {
                return ResourceManager.GetString("PortTypeCorrupt", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Чек не открыт.
        /// </summary>
        internal static string ReceiptNotOpen {
            get {
                return ResourceManager.GetString("ReceiptNotOpen", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Термопринтер.
        /// </summary>
        internal static string ThermalPrinter {
            get {
                return ResourceManager.GetString("ThermalPrinter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Неизвестный тип элемента шаблона.
        /// </summary>
        internal static string UnderfinedPageItemType {
            get {
                return ResourceManager.GetString("UnderfinedPageItemType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Неизвестная кодировка текста.
        /// </summary>
        internal static string UnknownEncodingType {
            get {
                return ResourceManager.GetString("UnknownEncodingType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Неустранимая ошибка. .
        /// </summary>
        internal static string UnrecoverableError {
            get {
                return ResourceManager.GetString("UnrecoverableError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Тайм-аут записи, с.
        /// </summary>
        internal static string WriteTimeout {
            get {
                return ResourceManager.GetString("WriteTimeout", resourceCulture);
            }
        }
    }
}
