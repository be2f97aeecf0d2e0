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
        ///   Looks up a localized string similar to X-отчёт.
        /// </summary>
        internal static string ReportPrintXControllerName {
            get {
                return ResourceManager.GetString("ReportPrintXControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать X-отчёта.
        /// </summary>
        internal static string ReportPrintXControllerDesc {
            get {
                return ResourceManager.GetString("ReportPrintXControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to X-отчёт по товарам.
        /// </summary>
        internal static string ReportPrintXByArticleControllerName {
            get {
                return ResourceManager.GetString("ReportPrintXByArticleControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать X-отчёта по товарам за рабочий день.
        /// </summary>
        internal static string ReportPrintXByArticleControllerDesc {
            get {
                return ResourceManager.GetString("ReportPrintXByArticleControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Z-отчёты по датам.
        /// </summary>
        internal static string ReportPrintZByDateControllerName {
            get {
                return ResourceManager.GetString("ReportPrintZByDateControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать Z-отчётов фискальной памяти за период.
        /// </summary>
        internal static string ReportPrintZByDateControllerDesc {
            get {
                return ResourceManager.GetString("ReportPrintZByDateControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Z-отчёты по номерам.
        /// </summary>
        internal static string ReportPrintZByNumberControllerName {
            get {
                return ResourceManager.GetString("ReportPrintZByNumberControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать Z-отчётов фискальной памяти по номерам.
        /// </summary>
        internal static string ReportPrintZByNumberControllerDesc {
            get {
                return ResourceManager.GetString("ReportPrintZByNumberControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Быстрые отчёты.
        /// </summary>
        internal static string ChooseFastReportControllerName {
            get {
                return ResourceManager.GetString("ChooseFastReportControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбор и печать быстрых отчётов.
        /// </summary>
        internal static string ChooseFastReportControllerDesc {
            get {
                return ResourceManager.GetString("ChooseFastReportControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тестовый чек.
        /// </summary>
        internal static string TestReceiptControllerName {
            get {
                return ResourceManager.GetString("TestReceiptControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать тестового чека.
        /// </summary>
        internal static string TestReceiptControllerDesc {
            get {
                return ResourceManager.GetString("TestReceiptControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Денежный калькулятор.
        /// </summary>
        internal static string CashCalculatorControllerName {
            get {
                return ResourceManager.GetString("CashCalculatorControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пересчёт наличных в денежном ящике.
        /// </summary>
        internal static string CashCalculatorControllerDesc {
            get {
                return ResourceManager.GetString("CashCalculatorControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Копия чека.
        /// </summary>
        internal static string ReceiptCopyControllerName {
            get {
                return ResourceManager.GetString("ReceiptCopyControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать копии последнего чека.
        /// </summary>
        internal static string ReceiptCopyControllerDesc {
            get {
                return ResourceManager.GetString("ReceiptCopyControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Денежный ящик.
        /// </summary>
        internal static string OpenCashBoxControllerName {
            get {
                return ResourceManager.GetString("OpenCashBoxControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открыть денежный ящик.
        /// </summary>
        internal static string OpenCashBoxControllerDesc {
            get {
                return ResourceManager.GetString("OpenCashBoxControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать.
        /// </summary>
        internal static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to С даты.
        /// </summary>
        internal static string DateFrom {
            get {
                return ResourceManager.GetString("DateFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to По дату.
        /// </summary>
        internal static string DateTo {
            get {
                return ResourceManager.GetString("DateTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to С номера.
        /// </summary>
        internal static string NumberFrom {
            get {
                return ResourceManager.GetString("NumberFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to По номер.
        /// </summary>
        internal static string NumberTo {
            get {
                return ResourceManager.GetString("NumberTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пересчитано:.
        /// </summary>
        internal static string CountedSum {
            get {
                return ResourceManager.GetString("CountedSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to В ящике по принтеру:.
        /// </summary>
        internal static string CashSumInDrawer {
            get {
                return ResourceManager.GetString("CashSumInDrawer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Расхождение:.
        /// </summary>
        internal static string Difference {
            get {
                return ResourceManager.GetString("Difference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Замкнутый контур.
        /// </summary>
        internal static string ClosedLoopControllerName {
            get {
                return ResourceManager.GetString("ClosedLoopControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счета клиента: открытие, пополнение, закрытие.
        /// </summary>
        internal static string ClosedLoopControllerDesc {
            get {
                return ResourceManager.GetString("ClosedLoopControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открытие депозита.
        /// </summary>
        internal static string OpenDepositLoopControllerName {
            get {
                return ResourceManager.GetString("OpenDepositLoopControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открытие депозитных счетов клиента.
        /// </summary>
        internal static string OpenDepositLoopControllerDesc {
            get {
                return ResourceManager.GetString("OpenDepositLoopControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открытие кредита.
        /// </summary>
        internal static string OpenCreditLoopControllerName {
            get {
                return ResourceManager.GetString("OpenCreditLoopControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открытие кредитных счетов клиента.
        /// </summary>
        internal static string OpenCreditLoopControllerDesc {
            get {
                return ResourceManager.GetString("OpenCreditLoopControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пополнение счёта.
        /// </summary>
        internal static string ChargeLoopControllerName {
            get {
                return ResourceManager.GetString("ChargeLoopControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пополнение основного счёта клиента.
        /// </summary>
        internal static string ChargeLoopControllerDesc {
            get {
                return ResourceManager.GetString("ChargeLoopControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрытие кредита.
        /// </summary>
        internal static string CloseCreditAccountControllerName {
            get {
                return ResourceManager.GetString("CloseCreditAccountControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Погашение долга и закрытие кредитного счёта.
        /// </summary>
        internal static string CloseCreditAccountControllerDesc {
            get {
                return ResourceManager.GetString("CloseCreditAccountControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиент.
        /// </summary>
        internal static string ClosedLoopClient {
            get {
                return ResourceManager.GetString("ClosedLoopClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открыть счёт.
        /// </summary>
        internal static string ClosedLoopOpenAccount {
            get {
                return ResourceManager.GetString("ClosedLoopOpenAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пополнить.
        /// </summary>
        internal static string ClosedLoopChargeAccount {
            get {
                return ResourceManager.GetString("ClosedLoopChargeAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрыть счёт.
        /// </summary>
        internal static string ClosedLoopCloseAccount {
            get {
                return ResourceManager.GetString("ClosedLoopCloseAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выписка.
        /// </summary>
        internal static string ClosedLoopPrintInvoice {
            get {
                return ResourceManager.GetString("ClosedLoopPrintInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Карта.
        /// </summary>
        internal static string ClosedLoopFindCard {
            get {
                return ResourceManager.GetString("ClosedLoopFindCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиент не выбран.
        /// </summary>
        internal static string ClosedLoopNoClient {
            get {
                return ResourceManager.GetString("ClosedLoopNoClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиент: {0}{1}Счёт: {2}{1}Остаток: {3}.
        /// </summary>
        internal static string ClosedLoopClientInfo {
            get {
                return ResourceManager.GetString("ClosedLoopClientInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to нет.
        /// </summary>
        internal static string ClosedLoopNoAccount {
            get {
                return ResourceManager.GetString("ClosedLoopNoAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма.
        /// </summary>
        internal static string ClosedLoopSum {
            get {
                return ResourceManager.GetString("ClosedLoopSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Комментарий.
        /// </summary>
        internal static string ClosedLoopComment {
            get {
                return ResourceManager.GetString("ClosedLoopComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Долг клиента: {0}.
        /// </summary>
        internal static string ClosedLoopDebt {
            get {
                return ResourceManager.GetString("ClosedLoopDebt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вернуть.
        /// </summary>
        internal static string ClosedLoopRefund {
            get {
                return ResourceManager.GetString("ClosedLoopRefund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма возврата: {0}.
        /// </summary>
        internal static string ClosedLoopRefundSum {
            get {
                return ResourceManager.GetString("ClosedLoopRefundSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверная сумма.
        /// </summary>
        internal static string ClosedLoopIncorrectSum {
            get {
                return ResourceManager.GetString("ClosedLoopIncorrectSum", resourceCulture);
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
        
        /// <summary>
        ///   Looks up a localized string similar to Закрытие депозита.
        /// </summary>
        internal static string CloseDepositAccountControllerName {
            get {
                return ResourceManager.GetString("CloseDepositAccountControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрытие депозитных счетов клиента и выплата остатка.
        /// </summary>
        internal static string CloseDepositAccountControllerDesc {
            get {
                return ResourceManager.GetString("CloseDepositAccountControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Залог.
        /// </summary>
        internal static string ClosedLoopPawning {
            get {
                return ResourceManager.GetString("ClosedLoopPawning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиенту: {0}{1}С клиента: {2}{1}К выдаче: {3}{1}Залог возвращён: {4}.
        /// </summary>
        internal static string ClosedLoopCloseDeposit {
            get {
                return ResourceManager.GetString("ClosedLoopCloseDeposit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Продать.
        /// </summary>
        internal static string ClosedLoopSale {
            get {
                return ResourceManager.GetString("ClosedLoopSale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Процессинговая касса.
        /// </summary>
        internal static string MainFormCaption {
            get {
                return ResourceManager.GetString("MainFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Кассир:.
        /// </summary>
        internal static string Cashier {
            get {
                return ResourceManager.GetString("Cashier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Меню.
        /// </summary>
        internal static string Menu {
            get {
                return ResourceManager.GetString("Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Калькулятор.
        /// </summary>
        internal static string Calculator {
            get {
                return ResourceManager.GetString("Calculator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отчёты.
        /// </summary>
        internal static string Reports {
            get {
                return ResourceManager.GetString("Reports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Помощь.
        /// </summary>
        internal static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вход кассира.
        /// </summary>
        internal static string CashierLoginControllerName {
            get {
                return ResourceManager.GetString("CashierLoginControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Введите пароль или приложите ключ кассира.
        /// </summary>
        internal static string CashierLoginControllerDesc {
            get {
                return ResourceManager.GetString("CashierLoginControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пароль:.
        /// </summary>
        internal static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Войти.
        /// </summary>
        internal static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиенты.
        /// </summary>
        internal static string ClientControllerName {
            get {
                return ResourceManager.GetString("ClientControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поиск клиента, его данные, карты и анкеты.
        /// </summary>
        internal static string ClientControllerDesc {
            get {
                return ResourceManager.GetString("ClientControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Найти клиента.
        /// </summary>
        internal static string FindClient {
            get {
                return ResourceManager.GetString("FindClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Данные клиента.
        /// </summary>
        internal static string EditClient {
            get {
                return ResourceManager.GetString("EditClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Карты.
        /// </summary>
        internal static string ClientCards {
            get {
                return ResourceManager.GetString("ClientCards", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Анкеты.
        /// </summary>
        internal static string ClientForms {
            get {
                return ResourceManager.GetString("ClientForms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиент не выбран.
        /// </summary>
        internal static string ClientNotSelected {
            get {
                return ResourceManager.GetString("ClientNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Профиль кассы.
        /// </summary>
        internal static string PCashProfileControllerName {
            get {
                return ResourceManager.GetString("PCashProfileControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Торговая точка, касса, сервер данных и устройства кассы.
        /// </summary>
        internal static string PCashProfileControllerDesc {
            get {
                return ResourceManager.GetString("PCashProfileControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пароль администратора:.
        /// </summary>
        internal static string AdminPassword {
            get {
                return ResourceManager.GetString("AdminPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сохранить.
        /// </summary>
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Название профиля.
        /// </summary>
        internal static string ProfileName {
            get {
                return ResourceManager.GetString("ProfileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Торговая точка.
        /// </summary>
        internal static string SareaId {
            get {
                return ResourceManager.GetString("SareaId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер кассы.
        /// </summary>
        internal static string CashDeskId {
            get {
                return ResourceManager.GetString("CashDeskId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Название кассы.
        /// </summary>
        internal static string CashDeskName {
            get {
                return ResourceManager.GetString("CashDeskName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сервер данных.
        /// </summary>
        internal static string DataServerPath {
            get {
                return ResourceManager.GetString("DataServerPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Профиль кассы (код).
        /// </summary>
        internal static string OnlineProfileId {
            get {
                return ResourceManager.GetString("OnlineProfileId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Устройства.
        /// </summary>
        internal static string Devices {
            get {
                return ResourceManager.GetString("Devices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Торговая точка, номер кассы и код профиля - числа..
        /// </summary>
        internal static string NotNumber {
            get {
                return ResourceManager.GetString("NotNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поиск клиента по имени или по комментарию к счёту.
        /// </summary>
        internal static string FindClientDesc {
            get {
                return ResourceManager.GetString("FindClientDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Карты клиента.
        /// </summary>
        internal static string FindCardDesc {
            get {
                return ResourceManager.GetString("FindCardDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to По комментарию.
        /// </summary>
        internal static string FindByComment {
            get {
                return ResourceManager.GetString("FindByComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Внесение/изъятие.
        /// </summary>
        internal static string CashIOControllerName {
            get {
                return ResourceManager.GetString("CashIOControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Внесение и изъятие наличных.
        /// </summary>
        internal static string CashIOControllerDesc {
            get {
                return ResourceManager.GetString("CashIOControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма.
        /// </summary>
        internal static string CashIOSum {
            get {
                return ResourceManager.GetString("CashIOSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Провести.
        /// </summary>
        internal static string CashIOExecute {
            get {
                return ResourceManager.GetString("CashIOExecute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Внесение.
        /// </summary>
        internal static string CashInButton {
            get {
                return ResourceManager.GetString("CashInButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Изъятие.
        /// </summary>
        internal static string CashOutButton {
            get {
                return ResourceManager.GetString("CashOutButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счета.
        /// </summary>
        internal static string AccountsControllerName {
            get {
                return ResourceManager.GetString("AccountsControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счета клиента: поиск, открытие, пополнение, снятие, перевод, закрытие.
        /// </summary>
        internal static string AccountsControllerDesc {
            get {
                return ResourceManager.GetString("AccountsControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Карта.
        /// </summary>
        internal static string AccountsCard {
            get {
                return ResourceManager.GetString("AccountsCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Найти по карте.
        /// </summary>
        internal static string AccountsFindCard {
            get {
                return ResourceManager.GetString("AccountsFindCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Список клиентов.
        /// </summary>
        internal static string AccountsClientList {
            get {
                return ResourceManager.GetString("AccountsClientList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счета клиента.
        /// </summary>
        internal static string AccountsFindAccount {
            get {
                return ResourceManager.GetString("AccountsFindAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открыть счёт.
        /// </summary>
        internal static string AccountsOpen {
            get {
                return ResourceManager.GetString("AccountsOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пополнить.
        /// </summary>
        internal static string AccountsCharge {
            get {
                return ResourceManager.GetString("AccountsCharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Снять.
        /// </summary>
        internal static string AccountsWithdraw {
            get {
                return ResourceManager.GetString("AccountsWithdraw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Перевести.
        /// </summary>
        internal static string AccountsShifting {
            get {
                return ResourceManager.GetString("AccountsShifting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрыть счёт.
        /// </summary>
        internal static string AccountsClose {
            get {
                return ResourceManager.GetString("AccountsClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счёт не найден.
        /// </summary>
        internal static string AccountsNoAccount {
            get {
                return ResourceManager.GetString("AccountsNoAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Имя клиента.
        /// </summary>
        internal static string ClientName {
            get {
                return ResourceManager.GetString("ClientName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Группа.
        /// </summary>
        internal static string ClientGroup {
            get {
                return ResourceManager.GetString("ClientGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Заблокирован.
        /// </summary>
        internal static string Locked {
            get {
                return ResourceManager.GetString("Locked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to День рождения.
        /// </summary>
        internal static string ClientBirthday {
            get {
                return ResourceManager.GetString("ClientBirthday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Эл. почта.
        /// </summary>
        internal static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Телефон.
        /// </summary>
        internal static string Phone {
            get {
                return ResourceManager.GetString("Phone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Новый клиент.
        /// </summary>
        internal static string NewClient {
            get {
                return ResourceManager.GetString("NewClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер карты.
        /// </summary>
        internal static string CardCode {
            get {
                return ResourceManager.GetString("CardCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Имя владельца.
        /// </summary>
        internal static string CardName {
            get {
                return ResourceManager.GetString("CardName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PIN-код.
        /// </summary>
        internal static string PinCode {
            get {
                return ResourceManager.GetString("PinCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to В отчёт.
        /// </summary>
        internal static string CardIsPayment {
            get {
                return ResourceManager.GetString("CardIsPayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Новая карта.
        /// </summary>
        internal static string NewCard {
            get {
                return ResourceManager.GetString("NewCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Заполнить.
        /// </summary>
        internal static string FillForm {
            get {
                return ResourceManager.GetString("FillForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Анкет нет.
        /// </summary>
        internal static string NoClientForms {
            get {
                return ResourceManager.GetString("NoClientForms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Заполните поле «{0}»..
        /// </summary>
        internal static string FormItemRequired {
            get {
                return ResourceManager.GetString("FormItemRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Данные клиента.
        /// </summary>
        internal static string ClientFormControllerName {
            get {
                return ResourceManager.GetString("ClientFormControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Имя, группа, блокировка и контакты клиента.
        /// </summary>
        internal static string ClientFormControllerDesc {
            get {
                return ResourceManager.GetString("ClientFormControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Карта клиента.
        /// </summary>
        internal static string CardFormControllerName {
            get {
                return ResourceManager.GetString("CardFormControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер, владелец, PIN и блокировка карты.
        /// </summary>
        internal static string CardFormControllerDesc {
            get {
                return ResourceManager.GetString("CardFormControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Анкеты.
        /// </summary>
        internal static string FormListControllerName {
            get {
                return ResourceManager.GetString("FormListControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Анкеты клиента.
        /// </summary>
        internal static string FormListControllerDesc {
            get {
                return ResourceManager.GetString("FormListControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Анкета.
        /// </summary>
        internal static string FormControllerName {
            get {
                return ResourceManager.GetString("FormControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Заполнение анкеты клиента.
        /// </summary>
        internal static string FormControllerDesc {
            get {
                return ResourceManager.GetString("FormControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счета клиента на процессинговом сервере.
        /// </summary>
        internal static string FindAccountControllerDesc {
            get {
                return ResourceManager.GetString("FindAccountControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открытие счёта клиента.
        /// </summary>
        internal static string OpenAccountControllerDesc {
            get {
                return ResourceManager.GetString("OpenAccountControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Движение по счёту.
        /// </summary>
        internal static string MovementAccountControllerName {
            get {
                return ResourceManager.GetString("MovementAccountControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пополнение, снятие и перевод.
        /// </summary>
        internal static string MovementAccountControllerDesc {
            get {
                return ResourceManager.GetString("MovementAccountControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to На счёт.
        /// </summary>
        internal static string ShiftingAccount {
            get {
                return ResourceManager.GetString("ShiftingAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Валюта.
        /// </summary>
        internal static string Currency {
            get {
                return ResourceManager.GetString("Currency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип счёта.
        /// </summary>
        internal static string AccountType {
            get {
                return ResourceManager.GetString("AccountType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Лимит.
        /// </summary>
        internal static string AccountLimit {
            get {
                return ResourceManager.GetString("AccountLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клавиатура.
        /// </summary>
        internal static string KeyboardControllerName {
            get {
                return ResourceManager.GetString("KeyboardControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Введите текст.
        /// </summary>
        internal static string KeyboardControllerDesc {
            get {
                return ResourceManager.GetString("KeyboardControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма.
        /// </summary>
        internal static string MoneyKeyboardControllerName {
            get {
                return ResourceManager.GetString("MoneyKeyboardControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Введите сумму.
        /// </summary>
        internal static string MoneyKeyboardControllerDesc {
            get {
                return ResourceManager.GetString("MoneyKeyboardControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Число.
        /// </summary>
        internal static string NumberKeyboardControllerName {
            get {
                return ResourceManager.GetString("NumberKeyboardControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Введите число.
        /// </summary>
        internal static string NumberKeyboardControllerDesc {
            get {
                return ResourceManager.GetString("NumberKeyboardControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Количество.
        /// </summary>
        internal static string QuantityKeyboardControllerName {
            get {
                return ResourceManager.GetString("QuantityKeyboardControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Введите количество.
        /// </summary>
        internal static string QuantityKeyboardControllerDesc {
            get {
                return ResourceManager.GetString("QuantityKeyboardControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать.
        /// </summary>
        internal static string PrintControllerName {
            get {
                return ResourceManager.GetString("PrintControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вопрос об оплате при печати.
        /// </summary>
        internal static string PrintControllerDesc {
            get {
                return ResourceManager.GetString("PrintControllerDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Текст.
        /// </summary>
        internal static string KeyboardText {
            get {
                return ResourceManager.GetString("KeyboardText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма.
        /// </summary>
        internal static string KeyboardSum {
            get {
                return ResourceManager.GetString("KeyboardSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Число.
        /// </summary>
        internal static string KeyboardNumber {
            get {
                return ResourceManager.GetString("KeyboardNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверное число..
        /// </summary>
        internal static string KeyboardIncorrectNumber {
            get {
                return ResourceManager.GetString("KeyboardIncorrectNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Количество больше допустимого ({0})..
        /// </summary>
        internal static string KeyboardQuantityTooBig {
            get {
                return ResourceManager.GetString("KeyboardQuantityTooBig", resourceCulture);
            }
        }
    }
}
