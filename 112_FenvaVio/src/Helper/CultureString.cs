namespace FenvaVio.Helper {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class CultureString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CultureString() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenvaVio.Helper.CultureString", typeof(CultureString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        ///   Looks up a localized string similar to Нет открытого чека для отмены.
        /// </summary>
        internal static string CancelReceipt {
            get {
                return ResourceManager.GetString("CancelReceipt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Повреждены данные пакета.
        /// </summary>
        internal static string CorruptedPacketData {
            get {
                return ResourceManager.GetString("CorruptedPacketData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 40.
        /// </summary>
        internal static string CountError {
            get {
                return ResourceManager.GetString("CountError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Принтер не вернул данные.
        /// </summary>
        internal static string EmptyDataException {
            get {
                return ResourceManager.GetString("EmptyDataException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверный формат параметра.
        /// </summary>
        internal static string Error13 {
            get {
                return ResourceManager.GetString("Error13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Принтер не отвечает.
        /// </summary>
        internal static string NotReadCountBytes {
            get {
                return ResourceManager.GetString("NotReadCountBytes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удалось передать команду принтеру.
        /// </summary>
        internal static string NotWriteResult {
            get {
                return ResourceManager.GetString("NotWriteResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Оплаты в базовой валюте и в валютах нельзя смешивать в одном чеке.
        /// </summary>
        internal static string PaymentNotCorrect {
            get {
                return ResourceManager.GetString("PaymentNotCorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не указана оплата чека.
        /// </summary>
        internal static string PaymentNotFound {
            get {
                return ResourceManager.GetString("PaymentNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Принтер уже открыт.
        /// </summary>
        internal static string PrinterAlreadyOpen {
            get {
                return ResourceManager.GetString("PrinterAlreadyOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Скорость порта не совпадает со скоростью принтера.
        /// </summary>
        internal static string SpeedRs232NotCorrect {
            get {
                return ResourceManager.GetString("SpeedRs232NotCorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ТЕСТОВЫЙ ЧЕК.
        /// </summary>
        internal static string TestReceipt {
            get {
                return ResourceManager.GetString("TestReceipt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неизвестная ошибка принтера.
        /// </summary>
        internal static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
    }
}
