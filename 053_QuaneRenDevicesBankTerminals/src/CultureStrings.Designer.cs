namespace QuaneRen.Devices.BankTerminals {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан при помощи такого средства, как ResGen 
    // или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ResX и снова запустите ResGen 
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureStrings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.Devices.BankTerminals.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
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
        ///   Ищет локализованную строку, похожую на МФО банка (для сертификатов повтора транзакции).
        /// </summary>
        internal static string BankMFO {
            get {
                return ResourceManager.GetString("BankMFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наименование банка (для сертификатов повтора транзакции).
        /// </summary>
        internal static string BankName {
            get {
                return ResourceManager.GetString("BankName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Карта дисконтного плана.
        /// </summary>
        internal static string BlockDiscount {
            get {
                return ResourceManager.GetString("BlockDiscount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перед проведением оплаты отмените скидку в чеке.
        /// </summary>
        internal static string BlockDiscountError {
            get {
                return ResourceManager.GetString("BlockDiscountError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Бонусная оплата.
        /// </summary>
        internal static string BonusPayment {
            get {
                return ResourceManager.GetString("BonusPayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Идентификатор отменяемой транзакции не сформирован!.
        /// </summary>
        internal static string CancelTransIdNotSpecified {
            get {
                return ResourceManager.GetString("CancelTransIdNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Необходимо главную карту считать!.
        /// </summary>
        internal static string CheckCardCode {
            get {
                return ResourceManager.GetString("CheckCardCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на - по умолчанию - .
        /// </summary>
        internal static string DefaultBankName {
            get {
                return ResourceManager.GetString("DefaultBankName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CreditPack.
        /// </summary>
        internal static string DefaultBankNameCp {
            get {
                return ResourceManager.GetString("DefaultBankNameCp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Caldator Терминал.
        /// </summary>
        internal static string DeviceFriendlyName {
            get {
                return ResourceManager.GetString("DeviceFriendlyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CreditPack.
        /// </summary>
        internal static string DeviceFriendlyNameCp {
            get {
                return ResourceManager.GetString("DeviceFriendlyNameCp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Инициализатор терминала не инициализирован!.
        /// </summary>
        internal static string DriverNotInitialized {
            get {
                return ResourceManager.GetString("DriverNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Считанный код карты не найден в базе дисконтных карт!.
        /// </summary>
        internal static string IncorrectCardCode {
            get {
                return ResourceManager.GetString("IncorrectCardCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервер занят! Отмена операции.
        /// </summary>
        internal static string OperationCanceling {
            get {
                return ResourceManager.GetString("OperationCanceling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данная операция не поддерживается!.
        /// </summary>
        internal static string OperationNotSupport {
            get {
                return ResourceManager.GetString("OperationNotSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция прервана.
        /// </summary>
        internal static string OperationTerminated {
            get {
                return ResourceManager.GetString("OperationTerminated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не получена информация об оплате.
        /// </summary>
        internal static string Pay {
            get {
                return ResourceManager.GetString("Pay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ID схемы оплат.
        /// </summary>
        internal static string PaymentSchemaID {
            get {
                return ResourceManager.GetString("PaymentSchemaID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключение к серверу.
        /// </summary>
        internal static string PCConnection {
            get {
                return ResourceManager.GetString("PCConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введите пин-код карты.
        /// </summary>
        internal static string PINCodeEnter {
            get {
                return ResourceManager.GetString("PINCodeEnter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введен не корректный пин-код ($)! Попробуйте еще раз.
        /// </summary>
        internal static string PINCodeIncorrect {
            get {
                return ResourceManager.GetString("PINCodeIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тайм-аут запроса терминалом (сек).
        /// </summary>
        internal static string RequestTimeout {
            get {
                return ResourceManager.GetString("RequestTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание ответа сервера  .
        /// </summary>
        internal static string ResponseWaiting {
            get {
                return ResourceManager.GetString("ResponseWaiting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IP-адрес сервера.
        /// </summary>
        internal static string ServerLocation {
            get {
                return ResourceManager.GetString("ServerLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервер не отзывается! .
        /// </summary>
        internal static string ServerNotResponsed {
            get {
                return ResourceManager.GetString("ServerNotResponsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Порт сервера.
        /// </summary>
        internal static string ServerPort {
            get {
                return ResourceManager.GetString("ServerPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим транзакции.
        /// </summary>
        internal static string TransactionModeDescription {
            get {
                return ResourceManager.GetString("TransactionModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция &apos;{0}&apos; не может быть выполнена!.
        /// </summary>
        internal static string TransactionNotSupported {
            get {
                return ResourceManager.GetString("TransactionNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Да.
        /// </summary>
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
