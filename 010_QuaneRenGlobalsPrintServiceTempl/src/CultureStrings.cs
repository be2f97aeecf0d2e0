namespace QuaneRen.Globals.PrintService.Templates.Cheque {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class CultureStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CultureStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.Globals.PrintService.Templates.Cheque.CultureStrings", typeof(CultureStrings).Assembly);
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
        ///   Looks up a localized string similar to Место.
        /// </summary>
        internal static string ChequServiceChairItem {
            get {
                return ResourceManager.GetString("ChequServiceChairItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Статус чека.
        /// </summary>
        internal static string ChequServiceStatusItem {
            get {
                return ResourceManager.GetString("ChequServiceStatusItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Стол.
        /// </summary>
        internal static string ChequServiceTableItem {
            get {
                return ResourceManager.GetString("ChequServiceTableItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Окончание чека.
        /// </summary>
        internal static string ChequeBodyFooterTemplateBandName {
            get {
                return ResourceManager.GetString("ChequeBodyFooterTemplateBandName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Заголовок чека.
        /// </summary>
        internal static string ChequeBodyHeaderTemplateBand {
            get {
                return ResourceManager.GetString("ChequeBodyHeaderTemplateBand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to В шаблоне нет тела чека..
        /// </summary>
        internal static string ChequeBodyNotFound {
            get {
                return ResourceManager.GetString("ChequeBodyNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Шаблон чека.
        /// </summary>
        internal static string ChequeBodyTemplate {
            get {
                return ResourceManager.GetString("ChequeBodyTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тело чека.
        /// </summary>
        internal static string ChequeBodyTemplateBand {
            get {
                return ResourceManager.GetString("ChequeBodyTemplateBand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Признак отмены заказа.
        /// </summary>
        internal static string ChequeOrderCancelFlagItem {
            get {
                return ResourceManager.GetString("ChequeOrderCancelFlagItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Рисунок.
        /// </summary>
        internal static string ChequePictureBox {
            get {
                return ResourceManager.GetString("ChequePictureBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиент.
        /// </summary>
        internal static string ChequeReceipClientItem {
            get {
                return ResourceManager.GetString("ChequeReceipClientItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Штрихкод.
        /// </summary>
        internal static string ChequeReceiptBarcodeItem {
            get {
                return ResourceManager.GetString("ChequeReceiptBarcodeItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Дата остатка бонусов.
        /// </summary>
        internal static string ChequeReceiptBonusRestDateItem {
            get {
                return ResourceManager.GetString("ChequeReceiptBonusRestDateItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Остаток бонусов.
        /// </summary>
        internal static string ChequeReceiptBonusRestItem {
            get {
                return ResourceManager.GetString("ChequeReceiptBonusRestItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Касса.
        /// </summary>
        internal static string ChequeReceiptCashDescItem {
            get {
                return ResourceManager.GetString("ChequeReceiptCashDescItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Дата и время чека.
        /// </summary>
        internal static string ChequeReceiptDateTimeItem {
            get {
                return ResourceManager.GetString("ChequeReceiptDateTimeItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отдел.
        /// </summary>
        internal static string ChequeReceiptDepartmentItem {
            get {
                return ResourceManager.GetString("ChequeReceiptDepartmentItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма скидки.
        /// </summary>
        internal static string ChequeReceiptDiscountItem {
            get {
                return ResourceManager.GetString("ChequeReceiptDiscountItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Название скидки.
        /// </summary>
        internal static string ChequeReceiptDiscountNameItem {
            get {
                return ResourceManager.GetString("ChequeReceiptDiscountNameItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Количество гостей.
        /// </summary>
        internal static string ChequeReceiptGuestCountItem {
            get {
                return ResourceManager.GetString("ChequeReceiptGuestCountItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Зал.
        /// </summary>
        internal static string ChequeReceiptHallNameItem {
            get {
                return ResourceManager.GetString("ChequeReceiptHallNameItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер чека.
        /// </summary>
        internal static string ChequeReceiptNumberItem {
            get {
                return ResourceManager.GetString("ChequeReceiptNumberItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма чека.
        /// </summary>
        internal static string ChequeReceiptSumItem {
            get {
                return ResourceManager.GetString("ChequeReceiptSumItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Название стола.
        /// </summary>
        internal static string ChequeReceiptTableNameItem {
            get {
                return ResourceManager.GetString("ChequeReceiptTableNameItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Итог чека.
        /// </summary>
        internal static string ChequeReceiptTotalSumItem {
            get {
                return ResourceManager.GetString("ChequeReceiptTotalSumItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Официант.
        /// </summary>
        internal static string ChequeReceiptWaiterItem {
            get {
                return ResourceManager.GetString("ChequeReceiptWaiterItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Строка.
        /// </summary>
        internal static string CommonPropertyTemplateBand {
            get {
                return ResourceManager.GetString("CommonPropertyTemplateBand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Блок элементов.
        /// </summary>
        internal static string CompositeTemplateItemBand {
            get {
                return ResourceManager.GetString("CompositeTemplateItemBand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Скидка.
        /// </summary>
        internal static string DiscountColumn {
            get {
                return ResourceManager.GetString("DiscountColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Скидка.
        /// </summary>
        internal static string DiscountReceiptPosition {
            get {
                return ResourceManager.GetString("DiscountReceiptPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отступ больше длины строки..
        /// </summary>
        internal static string IndentMoreThanLength {
            get {
                return ResourceManager.GetString("IndentMoreThanLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Длина строки не задана..
        /// </summary>
        internal static string LengthNotSet {
            get {
                return ResourceManager.GetString("LengthNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Наименование.
        /// </summary>
        internal static string NameColumn {
            get {
                return ResourceManager.GetString("NameColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Цена.
        /// </summary>
        internal static string PriceColumn {
            get {
                return ResourceManager.GetString("PriceColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Кол..
        /// </summary>
        internal static string QuantityColumn {
            get {
                return ResourceManager.GetString("QuantityColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ОТМЕНА.
        /// </summary>
        internal static string ServiceItemOrderCancelFlag {
            get {
                return ResourceManager.GetString("ServiceItemOrderCancelFlag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0.00.
        /// </summary>
        internal static string ServiceItemReceiptDiscount {
            get {
                return ResourceManager.GetString("ServiceItemReceiptDiscount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0.00.
        /// </summary>
        internal static string ServiceItemReceiptSum {
            get {
                return ResourceManager.GetString("ServiceItemReceiptSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0.00.
        /// </summary>
        internal static string ServiceItemReceiptTotalSum {
            get {
                return ResourceManager.GetString("ServiceItemReceiptTotalSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0.00.
        /// </summary>
        internal static string ServiceItemTextBonusRest {
            get {
                return ResourceManager.GetString("ServiceItemTextBonusRest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 01.01.2000.
        /// </summary>
        internal static string ServiceItemTextBonusRestDate {
            get {
                return ResourceManager.GetString("ServiceItemTextBonusRestDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Касса: .
        /// </summary>
        internal static string ServiceItemTextCashDesk {
            get {
                return ResourceManager.GetString("ServiceItemTextCashDesk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Место: .
        /// </summary>
        internal static string ServiceItemTextChair {
            get {
                return ResourceManager.GetString("ServiceItemTextChair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиент.
        /// </summary>
        internal static string ServiceItemTextClient {
            get {
                return ResourceManager.GetString("ServiceItemTextClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отдел: .
        /// </summary>
        internal static string ServiceItemTextDepartament {
            get {
                return ResourceManager.GetString("ServiceItemTextDepartament", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Скидка.
        /// </summary>
        internal static string ServiceItemTextDiscountName {
            get {
                return ResourceManager.GetString("ServiceItemTextDiscountName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0.
        /// </summary>
        internal static string ServiceItemTextGuestCount {
            get {
                return ResourceManager.GetString("ServiceItemTextGuestCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Зал.
        /// </summary>
        internal static string ServiceItemTextHallName {
            get {
                return ResourceManager.GetString("ServiceItemTextHallName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Чек № .
        /// </summary>
        internal static string ServiceItemTextReceiptNumber {
            get {
                return ResourceManager.GetString("ServiceItemTextReceiptNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Статус.
        /// </summary>
        internal static string ServiceItemTextStatus {
            get {
                return ResourceManager.GetString("ServiceItemTextStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Стол: .
        /// </summary>
        internal static string ServiceItemTextTable {
            get {
                return ResourceManager.GetString("ServiceItemTextTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Стол.
        /// </summary>
        internal static string ServiceItemTextTableName {
            get {
                return ResourceManager.GetString("ServiceItemTextTableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Официант: .
        /// </summary>
        internal static string ServiceItemTextWaiter {
            get {
                return ResourceManager.GetString("ServiceItemTextWaiter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма.
        /// </summary>
        internal static string SumReceiptPosition {
            get {
                return ResourceManager.GetString("SumReceiptPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поле итога этого вида уже добавлено..
        /// </summary>
        internal static string SummaryFieldAlredyAdded {
            get {
                return ResourceManager.GetString("SummaryFieldAlredyAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Этот элемент нельзя добавить в строку..
        /// </summary>
        internal static string TemplateItemNotAllowed {
            get {
                return ResourceManager.GetString("TemplateItemNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Итого.
        /// </summary>
        internal static string TotalSumReceiptPosition {
            get {
                return ResourceManager.GetString("TotalSumReceiptPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма.
        /// </summary>
        internal static string WorthColumn {
            get {
                return ResourceManager.GetString("WorthColumn", resourceCulture);
            }
        }
    }
}
