namespace QuaneRen.MP2003.ProcessingCashDesk {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CultureStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ProcessingCashDesk.CultureStrings", typeof(CultureStrings).Assembly);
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
        ///   Looks up a localized string similar to Остаток на счёте.
        /// </summary>
        internal static string AccountBalance {
            get {
                return ResourceManager.GetString("AccountBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Служба документов действий не инициализирована.
        /// </summary>
        internal static string ActionDocumentServiceNotInit {
            get {
                return ResourceManager.GetString("ActionDocumentServiceNotInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Оплачено бонусами:.
        /// </summary>
        internal static string BonusPaymentSum {
            get {
                return ResourceManager.GetString("BonusPaymentSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Начислено бонусов:.
        /// </summary>
        internal static string Bonuses {
            get {
                return ResourceManager.GetString("Bonuses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Касса: {0}.
        /// </summary>
        internal static string CashDeskNumber {
            get {
                return ResourceManager.GetString("CashDeskNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Кассир: {0}.
        /// </summary>
        internal static string CashierName {
            get {
                return ResourceManager.GetString("CashierName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиент: {0}.
        /// </summary>
        internal static string ClientName {
            get {
                return ResourceManager.GetString("ClientName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задан адрес сервера данных.
        /// </summary>
        internal static string DataServerNotSpecified {
            get {
                return ResourceManager.GetString("DataServerNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сервер данных не ответил за отведённое время.
        /// </summary>
        internal static string DataServerTimeout {
            get {
                return ResourceManager.GetString("DataServerTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запуск синхронизации данных....
        /// </summary>
        internal static string DataSyncInitializing {
            get {
                return ResourceManager.GetString("DataSyncInitializing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Синхронизация данных не запущена..
        /// </summary>
        internal static string DataSyncNotStarted {
            get {
                return ResourceManager.GetString("DataSyncNotStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Долг.
        /// </summary>
        internal static string Dept {
            get {
                return ResourceManager.GetString("Dept", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Устройство {0} не подключено: {1}.
        /// </summary>
        internal static string DeviceNotConnect {
            get {
                return ResourceManager.GetString("DeviceNotConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Скидка.
        /// </summary>
        internal static string DiscSum {
            get {
                return ResourceManager.GetString("DiscSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не найден драйвер устройства.
        /// </summary>
        internal static string DriverNotFound {
            get {
                return ResourceManager.GetString("DriverNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверный тип чека.
        /// </summary>
        internal static string IncorrectReceiptType {
            get {
                return ResourceManager.GetString("IncorrectReceiptType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Дата: {0:dd.MM.yyyy HH:mm}.
        /// </summary>
        internal static string InvoiceDateTime {
            get {
                return ResourceManager.GetString("InvoiceDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет данных о продажах для печати документа.
        /// </summary>
        internal static string NoSaleDataForDocPrint {
            get {
                return ResourceManager.GetString("NoSaleDataForDocPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма документа не совпадает с данными о продажах. Пробить документ на введённую сумму?.
        /// </summary>
        internal static string NoSaleDataForDocPrintQuestion {
            get {
                return ResourceManager.GetString("NoSaleDataForDocPrintQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to К оплате.
        /// </summary>
        internal static string PaySum {
            get {
                return ResourceManager.GetString("PaySum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счёт клиента.
        /// </summary>
        internal static string PaymentAccount {
            get {
                return ResourceManager.GetString("PaymentAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Карта.
        /// </summary>
        internal static string PaymentCard {
            get {
                return ResourceManager.GetString("PaymentCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Наличные.
        /// </summary>
        internal static string PaymentCash {
            get {
                return ResourceManager.GetString("PaymentCash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Системный номер чека:.
        /// </summary>
        internal static string PrintSRecNum {
            get {
                return ResourceManager.GetString("PrintSRecNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Принтер не подключен.
        /// </summary>
        internal static string PrinterNotFound {
            get {
                return ResourceManager.GetString("PrinterNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма.
        /// </summary>
        internal static string Sum {
            get {
                return ResourceManager.GetString("Sum", resourceCulture);
            }
        }
    }
}
