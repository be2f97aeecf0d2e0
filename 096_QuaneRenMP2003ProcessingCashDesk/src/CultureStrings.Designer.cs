namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.CultureStrings", typeof(CultureStrings).Assembly);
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
        ///   Looks up a localized string similar to Сведения о программе.
        /// </summary>
        internal static string AboutFormControllerDesc {
            get {
                return ResourceManager.GetString("AboutFormControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to О программе.
        /// </summary>
        internal static string AboutFormControllerName {
            get {
                return ResourceManager.GetString("AboutFormControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Процессинговая касса.
        /// </summary>
        internal static string AboutText {
            get {
                return ResourceManager.GetString("AboutText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Дополнительные услуги по счёту.
        /// </summary>
        internal static string AdditionalServicesControllerDesc {
            get {
                return ResourceManager.GetString("AdditionalServicesControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Дополнительные услуги.
        /// </summary>
        internal static string AdditionalServicesControllerName {
            get {
                return ResourceManager.GetString("AdditionalServicesControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Меню администрирования.
        /// </summary>
        internal static string AdministrationMenuControllerDesc {
            get {
                return ResourceManager.GetString("AdministrationMenuControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Администрирование.
        /// </summary>
        internal static string AdministrationMenuControllerName {
            get {
                return ResourceManager.GetString("AdministrationMenuControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Назад.
        /// </summary>
        internal static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Блокировать.
        /// </summary>
        internal static string Block {
            get {
                return ResourceManager.GetString("Block", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Меню кассира.
        /// </summary>
        internal static string CashierMenuControllerDesc {
            get {
                return ResourceManager.GetString("CashierMenuControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Кассир.
        /// </summary>
        internal static string CashierMenuControllerName {
            get {
                return ResourceManager.GetString("CashierMenuControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрыть смену.
        /// </summary>
        internal static string EndSession {
            get {
                return ResourceManager.GetString("EndSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрыть день.
        /// </summary>
        internal static string EndWorkDay {
            get {
                return ResourceManager.GetString("EndWorkDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выход.
        /// </summary>
        internal static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выход, блокировка, закрытие смены.
        /// </summary>
        internal static string ExitFormControllerDescription {
            get {
                return ResourceManager.GetString("ExitFormControllerDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выход.
        /// </summary>
        internal static string ExitFormControllerName {
            get {
                return ResourceManager.GetString("ExitFormControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Расширенное меню кассы.
        /// </summary>
        internal static string ExtendedMenuControllerDesc {
            get {
                return ResourceManager.GetString("ExtendedMenuControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Расширенное меню.
        /// </summary>
        internal static string ExtendedMenuControllerName {
            get {
                return ResourceManager.GetString("ExtendedMenuControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поиск чека для возврата.
        /// </summary>
        internal static string FindRefundReceiptControllerDesc {
            get {
                return ResourceManager.GetString("FindRefundReceiptControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поиск чека.
        /// </summary>
        internal static string FindRefundReceiptControllerName {
            get {
                return ResourceManager.GetString("FindRefundReceiptControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Справка по работе с кассой.
        /// </summary>
        internal static string HelpFormControllerDesc {
            get {
                return ResourceManager.GetString("HelpFormControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Помощь.
        /// </summary>
        internal static string HelpFormControllerName {
            get {
                return ResourceManager.GetString("HelpFormControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выберите действие кнопкой или быстрой клавишей.
        /// </summary>
        internal static string HelpText {
            get {
                return ResourceManager.GetString("HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Информация.
        /// </summary>
        internal static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счета-фактуры по чекам.
        /// </summary>
        internal static string InvoicesControllerDesc {
            get {
                return ResourceManager.GetString("InvoicesControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счета-фактуры.
        /// </summary>
        internal static string InvoicesControllerName {
            get {
                return ResourceManager.GetString("InvoicesControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет.
        /// </summary>
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Меню принтера.
        /// </summary>
        internal static string PrintMenuControllerDesc {
            get {
                return ResourceManager.GetString("PrintMenuControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Принтер.
        /// </summary>
        internal static string PrintMenuControllerName {
            get {
                return ResourceManager.GetString("PrintMenuControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вопрос.
        /// </summary>
        internal static string Question {
            get {
                return ResourceManager.GetString("Question", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбор позиций чека для возврата.
        /// </summary>
        internal static string RefundBodyControllerDesc {
            get {
                return ResourceManager.GetString("RefundBodyControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Позиции возврата.
        /// </summary>
        internal static string RefundBodyControllerName {
            get {
                return ResourceManager.GetString("RefundBodyControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выплата по возврату.
        /// </summary>
        internal static string RefundPaymentControllerDesc {
            get {
                return ResourceManager.GetString("RefundPaymentControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Оплата возврата.
        /// </summary>
        internal static string RefundPaymentControllerName {
            get {
                return ResourceManager.GetString("RefundPaymentControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбор причины возврата.
        /// </summary>
        internal static string RefundReasonControllerDesc {
            get {
                return ResourceManager.GetString("RefundReasonControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Причина возврата.
        /// </summary>
        internal static string RefundReasonControllerName {
            get {
                return ResourceManager.GetString("RefundReasonControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Меню отчётов.
        /// </summary>
        internal static string ReportMenuControllerDesc {
            get {
                return ResourceManager.GetString("ReportMenuControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отчёты.
        /// </summary>
        internal static string ReportMenuControllerName {
            get {
                return ResourceManager.GetString("ReportMenuControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать отчёта по сохранённым продажам.
        /// </summary>
        internal static string ReportPrintSavedSalesControllerDesc {
            get {
                return ResourceManager.GetString("ReportPrintSavedSalesControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сохранённые продажи.
        /// </summary>
        internal static string ReportPrintSavedSalesControllerName {
            get {
                return ResourceManager.GetString("ReportPrintSavedSalesControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Перезапуск.
        /// </summary>
        internal static string Restart {
            get {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Предупреждение.
        /// </summary>
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Да.
        /// </summary>
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбор чека.
        /// </summary>
        internal static string ChooseRefundControllerName {
            get {
                return ResourceManager.GetString("ChooseRefundControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбор чека для возврата.
        /// </summary>
        internal static string ChooseRefundControllerDesc {
            get {
                return ResourceManager.GetString("ChooseRefundControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Найти.
        /// </summary>
        internal static string FindReceipt {
            get {
                return ResourceManager.GetString("FindReceipt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Причина.
        /// </summary>
        internal static string RefundReasons {
            get {
                return ResourceManager.GetString("RefundReasons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Штрихкод.
        /// </summary>
        internal static string BarcodeCaption {
            get {
                return ResourceManager.GetString("BarcodeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Фискальный номер.
        /// </summary>
        internal static string FiscalNumberCaption {
            get {
                return ResourceManager.GetString("FiscalNumberCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер чека.
        /// </summary>
        internal static string SystemNumberCaption {
            get {
                return ResourceManager.GetString("SystemNumberCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Касса.
        /// </summary>
        internal static string CashDeskNumberCaption {
            get {
                return ResourceManager.GetString("CashDeskNumberCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Торговая точка.
        /// </summary>
        internal static string SAreaNumberCaption {
            get {
                return ResourceManager.GetString("SAreaNumberCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Дата.
        /// </summary>
        internal static string ReceiptDateCaption {
            get {
                return ResourceManager.GetString("ReceiptDateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбрать.
        /// </summary>
        internal static string Choose {
            get {
                return ResourceManager.GetString("Choose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вернуть.
        /// </summary>
        internal static string AcceptRefund {
            get {
                return ResourceManager.GetString("AcceptRefund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Очистить.
        /// </summary>
        internal static string ClearRefundItems {
            get {
                return ResourceManager.GetString("ClearRefundItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Всё.
        /// </summary>
        internal static string RefundAllItems {
            get {
                return ResourceManager.GetString("RefundAllItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Количество.
        /// </summary>
        internal static string EnterQuantity {
            get {
                return ResourceManager.GetString("EnterQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Наличными.
        /// </summary>
        internal static string PayCash {
            get {
                return ResourceManager.GetString("PayCash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to На карту.
        /// </summary>
        internal static string PayCard {
            get {
                return ResourceManager.GetString("PayCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to К выплате: {0}.
        /// </summary>
        internal static string RefundSumCaption {
            get {
                return ResourceManager.GetString("RefundSumCaption", resourceCulture);
            }
        }
    }
}
