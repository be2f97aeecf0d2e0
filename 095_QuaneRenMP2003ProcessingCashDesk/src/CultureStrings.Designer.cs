namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ProcessingCashDesk.Controllers.CultureStrings", typeof(CultureStrings).Assembly);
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
        ///   Looks up a localized string similar to Закрытие счетов....
        /// </summary>
        internal static string AccountClosing {
            get {
                return ResourceManager.GetString("AccountClosing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счёт заблокирован.
        /// </summary>
        internal static string AccountIsBlocked {
            get {
                return ResourceManager.GetString("AccountIsBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счёт закрыт.
        /// </summary>
        internal static string AccountIsClosed {
            get {
                return ResourceManager.GetString("AccountIsClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма на счёте равна нулю.
        /// </summary>
        internal static string AccountSumIsZero {
            get {
                return ResourceManager.GetString("AccountSumIsZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не указан тип счёта.
        /// </summary>
        internal static string AccountTypeNotSpecified {
            get {
                return ResourceManager.GetString("AccountTypeNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Восстановление операции.
        /// </summary>
        internal static string ActionDocumenServiceCaption {
            get {
                return ResourceManager.GetString("ActionDocumenServiceCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Прерванная операция не завершена.
        /// </summary>
        internal static string ActionDocumentNotClosed {
            get {
                return ResourceManager.GetString("ActionDocumentNotClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выполнение операции....
        /// </summary>
        internal static string ActionDocumentRuning {
            get {
                return ResourceManager.GetString("ActionDocumentRuning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to В подсистеме авторизации нет устройств.
        /// </summary>
        internal static string AutorizationSubsystemNotHaveDevices {
            get {
                return ResourceManager.GetString("AutorizationSubsystemNotHaveDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  не задана базовая валюта.
        /// </summary>
        internal static string BaseCurrency {
            get {
                return ResourceManager.GetString("BaseCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип основного счёта {0} не найден.
        /// </summary>
        internal static string BasicAccountTypeNotExist {
            get {
                return ResourceManager.GetString("BasicAccountTypeNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задан тип основного счёта.
        /// </summary>
        internal static string BasicAccountTypeNotSpecify {
            get {
                return ResourceManager.GetString("BasicAccountTypeNotSpecify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип основного счёта не совпадает с типом залогового счёта.
        /// </summary>
        internal static string BasicTypeNotSamePawningType {
            get {
                return ResourceManager.GetString("BasicTypeNotSamePawningType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вид основного счёта не совпадает с видом залогового счёта.
        /// </summary>
        internal static string BasicTypeNotSamePawningType2 {
            get {
                return ResourceManager.GetString("BasicTypeNotSamePawningType2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип основного счёта совпадает с типом бонусного счёта.
        /// </summary>
        internal static string BasicTypeSameBonusType {
            get {
                return ResourceManager.GetString("BasicTypeSameBonusType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип основного счёта совпадает с типом залогового счёта.
        /// </summary>
        internal static string BasicTypeSamePawningType {
            get {
                return ResourceManager.GetString("BasicTypeSamePawningType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Заблокированный счёт открывается только с нулевым остатком.
        /// </summary>
        internal static string BlockedAccountMustBeZeroBalance {
            get {
                return ResourceManager.GetString("BlockedAccountMustBeZeroBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип бонусного счёта {0} не найден.
        /// </summary>
        internal static string BonusAccountTypeNotExist {
            get {
                return ResourceManager.GetString("BonusAccountTypeNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задан тип бонусного счёта.
        /// </summary>
        internal static string BonusAccountTypeNotSpecify {
            get {
                return ResourceManager.GetString("BonusAccountTypeNotSpecify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Бонусный счёт не может быть кредитным.
        /// </summary>
        internal static string BonusTypeIsCredit {
            get {
                return ResourceManager.GetString("BonusTypeIsCredit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип бонусного счёта совпадает с типом залогового счёта.
        /// </summary>
        internal static string BonusTypeSamePawningType {
            get {
                return ResourceManager.GetString("BonusTypeSamePawningType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не указан код карты.
        /// </summary>
        internal static string CardCodeNotSpecified {
            get {
                return ResourceManager.GetString("CardCodeNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Карта {0} заблокирована.
        /// </summary>
        internal static string CardIsLocked {
            get {
                return ResourceManager.GetString("CardIsLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Карта {0} не найдена.
        /// </summary>
        internal static string CardNotFound {
            get {
                return ResourceManager.GetString("CardNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Касса не работает.
        /// </summary>
        internal static string CashDeskNotWork {
            get {
                return ResourceManager.GetString("CashDeskNotWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Внесение денег....
        /// </summary>
        internal static string CashIn {
            get {
                return ResourceManager.GetString("CashIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Изъятие денег....
        /// </summary>
        internal static string CashOut {
            get {
                return ResourceManager.GetString("CashOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Товар пополнения счёта не найден.
        /// </summary>
        internal static string ChargeAccountArtNotFound {
            get {
                return ResourceManager.GetString("ChargeAccountArtNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задан товар пополнения счёта.
        /// </summary>
        internal static string ChargeAccountArtNotSpecify {
            get {
                return ResourceManager.GetString("ChargeAccountArtNotSpecify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пополнение счёта {0}.
        /// </summary>
        internal static string ChargeFormCaption {
            get {
                return ResourceManager.GetString("ChargeFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма пополнения.
        /// </summary>
        internal static string ChargeSum {
            get {
                return ResourceManager.GetString("ChargeSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма больше остатка на счёте.
        /// </summary>
        internal static string ChargeSumIsGreaterAccountSum {
            get {
                return ResourceManager.GetString("ChargeSumIsGreaterAccountSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Очистка базы данных....
        /// </summary>
        internal static string CleanDataBase {
            get {
                return ResourceManager.GetString("CleanDataBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Удалить прерванную операцию?.
        /// </summary>
        internal static string ClearActionDocumenQuestion {
            get {
                return ResourceManager.GetString("ClearActionDocumenQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не указана группа клиента.
        /// </summary>
        internal static string ClientGroupNotSpecified {
            get {
                return ResourceManager.GetString("ClientGroupNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиент {0} заблокирован.
        /// </summary>
        internal static string ClientIsLocked {
            get {
                return ResourceManager.GetString("ClientIsLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не указано имя клиента.
        /// </summary>
        internal static string ClientNameNotSpecified {
            get {
                return ResourceManager.GetString("ClientNameNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрыть смену кассира?.
        /// </summary>
        internal static string CloseCashierSmena {
            get {
                return ResourceManager.GetString("CloseCashierSmena", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Перед закрытием рабочего дня закройте смену кассира.
        /// </summary>
        internal static string CloseSessBeforeCloseWorkDay {
            get {
                return ResourceManager.GetString("CloseSessBeforeCloseWorkDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрыть рабочий день?.
        /// </summary>
        internal static string CloseWorkDay {
            get {
                return ResourceManager.GetString("CloseWorkDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверная налоговая группа.
        /// </summary>
        internal static string CorruptTaxGrpId {
            get {
                return ResourceManager.GetString("CorruptTaxGrpId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Формирование накладной....
        /// </summary>
        internal static string CreatingInvoice {
            get {
                return ResourceManager.GetString("CreatingInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не указана валюта.
        /// </summary>
        internal static string CurrencyNotSpecified {
            get {
                return ResourceManager.GetString("CurrencyNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задана валюта.
        /// </summary>
        internal static string CurrencyNotSpecify {
            get {
                return ResourceManager.GetString("CurrencyNotSpecify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Изменить профиль?.
        /// </summary>
        internal static string EditProfile {
            get {
                return ResourceManager.GetString("EditProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Срок действия лицензии истёк.
        /// </summary>
        internal static string EndLic {
            get {
                return ResourceManager.GetString("EndLic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Срок действия лицензии истекает через {0} дн..
        /// </summary>
        internal static string EndLic2 {
            get {
                return ResourceManager.GetString("EndLic2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Завершить работу или перезапустить кассу?.
        /// </summary>
        internal static string EndOrRestart {
            get {
                return ResourceManager.GetString("EndOrRestart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Завершение работы.
        /// </summary>
        internal static string EndOrRestartCaption {
            get {
                return ResourceManager.GetString("EndOrRestartCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задана внешняя группа.
        /// </summary>
        internal static string ExtGroupNotSpecify {
            get {
                return ResourceManager.GetString("ExtGroupNotSpecify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Перемещение со счёта {0} ({1}).
        /// </summary>
        internal static string ExtShiftingControllerName {
            get {
                return ResourceManager.GetString("ExtShiftingControllerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Формирование операции....
        /// </summary>
        internal static string FromActionDocument {
            get {
                return ResourceManager.GetString("FromActionDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверная сумма операции.
        /// </summary>
        internal static string IncorrectOperationSum {
            get {
                return ResourceManager.GetString("IncorrectOperationSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Информация.
        /// </summary>
        internal static string InfoCaption {
            get {
                return ResourceManager.GetString("InfoCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Восстановление прерванных операций....
        /// </summary>
        internal static string InitActionDocumentService {
            get {
                return ResourceManager.GetString("InitActionDocumentService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузка компонентов кассы....
        /// </summary>
        internal static string InitCashDeskComponents {
            get {
                return ResourceManager.GetString("InitCashDeskComponents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Подключение устройств....
        /// </summary>
        internal static string InitDeviceManager {
            get {
                return ResourceManager.GetString("InitDeviceManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Подключение онлайн-служб....
        /// </summary>
        internal static string InitOnlineServiceManager {
            get {
                return ResourceManager.GetString("InitOnlineServiceManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Чек накладной не найден.
        /// </summary>
        internal static string InvoiceReceiptNotFound {
            get {
                return ResourceManager.GetString("InvoiceReceiptNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пополнить счёт на {0} {1} ({2}) клиента {3}?.
        /// </summary>
        internal static string IsAccountCharge {
            get {
                return ResourceManager.GetString("IsAccountCharge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрыть счёт {0}?.
        /// </summary>
        internal static string IsAccountClose {
            get {
                return ResourceManager.GetString("IsAccountClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открыть счёт клиенту {0}?.
        /// </summary>
        internal static string IsAccountOpen {
            get {
                return ResourceManager.GetString("IsAccountOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Переместить {0} {1} со счёта {2} на счёт {3}?.
        /// </summary>
        internal static string IsAccountShift {
            get {
                return ResourceManager.GetString("IsAccountShift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Снять со счёта {0} {1} ({2}) клиента {3}?.
        /// </summary>
        internal static string IsAccountWithdraw {
            get {
                return ResourceManager.GetString("IsAccountWithdraw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выдать карту клиенту {0}?.
        /// </summary>
        internal static string IsCardCreate {
            get {
                return ResourceManager.GetString("IsCardCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Изменить карту клиента {0}?.
        /// </summary>
        internal static string IsCardUpdate {
            get {
                return ResourceManager.GetString("IsCardUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Создать клиента?.
        /// </summary>
        internal static string IsClientCreate {
            get {
                return ResourceManager.GetString("IsClientCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Изменить клиента {0}?.
        /// </summary>
        internal static string IsClientUpdate {
            get {
                return ResourceManager.GetString("IsClientUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Касса работает в ограниченном режиме:.
        /// </summary>
        internal static string LimitedMode {
            get {
                return ResourceManager.GetString("LimitedMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузка услуг....
        /// </summary>
        internal static string LoadingArticles {
            get {
                return ResourceManager.GetString("LoadingArticles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузка данных чеков....
        /// </summary>
        internal static string LoadingReceiptData {
            get {
                return ResourceManager.GetString("LoadingReceiptData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузка профиля....
        /// </summary>
        internal static string LoadinigProfile {
            get {
                return ResourceManager.GetString("LoadinigProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Локальный профиль кассы не найден.
        /// </summary>
        internal static string LocalProfileNotFound {
            get {
                return ResourceManager.GetString("LocalProfileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет прав на операцию.
        /// </summary>
        internal static string LogPermissionsDenied {
            get {
                return ResourceManager.GetString("LogPermissionsDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  не задан клуб лояльности.
        /// </summary>
        internal static string LoyaltyClub {
            get {
                return ResourceManager.GetString("LoyaltyClub", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задан тип основного счёта.
        /// </summary>
        internal static string MainAccountTypeNotSpecify {
            get {
                return ResourceManager.GetString("MainAccountTypeNotSpecify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Превышен кредитный лимит.
        /// </summary>
        internal static string MaxCreditExceeded {
            get {
                return ResourceManager.GetString("MaxCreditExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Кредитный лимит равен нулю.
        /// </summary>
        internal static string MaxCreditIsZero {
            get {
                return ResourceManager.GetString("MaxCreditIsZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Налоги принтера отличаются от налогов кассы. Синхронизировать?.
        /// </summary>
        internal static string NeedSynchronizationPrinterTax {
            get {
                return ResourceManager.GetString("NeedSynchronizationPrinterTax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время принтера отличается от времени кассы. Синхронизировать?.
        /// </summary>
        internal static string NeedSynchronizationPrinterTime {
            get {
                return ResourceManager.GetString("NeedSynchronizationPrinterTime", resourceCulture);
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
        ///   Looks up a localized string similar to Нет счетов для перемещения.
        /// </summary>
        internal static string NotAccountsForMoving {
            get {
                return ResourceManager.GetString("NotAccountsForMoving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Недостаточно денег на счёте.
        /// </summary>
        internal static string NotEnoughMoney {
            get {
                return ResourceManager.GetString("NotEnoughMoney", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to В кассе недостаточно денег для закрытия счёта.
        /// </summary>
        internal static string NotEnoughMoneyInCashBoxForCloseAccount {
            get {
                return ResourceManager.GetString("NotEnoughMoneyInCashBoxForCloseAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Товар «не найден» не найден.
        /// </summary>
        internal static string NotFoundArtNotFound {
            get {
                return ResourceManager.GetString("NotFoundArtNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задан товар «не найден».
        /// </summary>
        internal static string NotFoundArtNotSpecify {
            get {
                return ResourceManager.GetString("NotFoundArtNotSpecify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет данных для возврата оплаты.
        /// </summary>
        internal static string NotInfoForRefundPayment {
            get {
                return ResourceManager.GetString("NotInfoForRefundPayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удалось загрузить данные с сервера.
        /// </summary>
        internal static string NotLoadDataFromServer {
            get {
                return ResourceManager.GetString("NotLoadDataFromServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не удалось загрузить данные с сервера. Продолжить без детализации продаж?.
        /// </summary>
        internal static string NotLoadDataFromServerQuestion {
            get {
                return ResourceManager.GetString("NotLoadDataFromServerQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Получены не все продажи для накладной.
        /// </summary>
        internal static string NotReceiveAllSalesForInvoice {
            get {
                return ResourceManager.GetString("NotReceiveAllSalesForInvoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Онлайн-профиль не загружен.
        /// </summary>
        internal static string OnlineProfileNotLoading {
            get {
                return ResourceManager.GetString("OnlineProfileNotLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Служба возвратов недоступна.
        /// </summary>
        internal static string OnlineRefundNotRun {
            get {
                return ResourceManager.GetString("OnlineRefundNotRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Цена упаковки не найдена.
        /// </summary>
        internal static string PackPrcNotFound {
            get {
                return ResourceManager.GetString("PackPrcNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип залогового счёта {0} не найден.
        /// </summary>
        internal static string PawningAccountTypeNotExist {
            get {
                return ResourceManager.GetString("PawningAccountTypeNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задан тип залогового счёта.
        /// </summary>
        internal static string PawningAccountTypeNotSpecify {
            get {
                return ResourceManager.GetString("PawningAccountTypeNotSpecify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Товар залога не найден.
        /// </summary>
        internal static string PawningArtNotFound {
            get {
                return ResourceManager.GetString("PawningArtNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задан товар залога.
        /// </summary>
        internal static string PawningArtNotSpecify {
            get {
                return ResourceManager.GetString("PawningArtNotSpecify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задана платёжная схема.
        /// </summary>
        internal static string PaymentSchemeNotSpecify {
            get {
                return ResourceManager.GetString("PaymentSchemeNotSpecify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нажмите пробел для настройки.
        /// </summary>
        internal static string PressSpace {
            get {
                return ResourceManager.GetString("PressSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать нулевого чека....
        /// </summary>
        internal static string PrintNullRecBeginWorkDay {
            get {
                return ResourceManager.GetString("PrintNullRecBeginWorkDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Оплата не прошла: {0}. Повторить?.
        /// </summary>
        internal static string PrintPaymentQuestion {
            get {
                return ResourceManager.GetString("PrintPaymentQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать X-отчёта....
        /// </summary>
        internal static string PrintXReport {
            get {
                return ResourceManager.GetString("PrintXReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать Z-отчёта....
        /// </summary>
        internal static string PrintZReport {
            get {
                return ResourceManager.GetString("PrintZReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Обращение к процессинговому центру....
        /// </summary>
        internal static string ProcessingServerWait {
            get {
                return ResourceManager.GetString("ProcessingServerWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вопрос.
        /// </summary>
        internal static string QuestionCaption {
            get {
                return ResourceManager.GetString("QuestionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрытие чека....
        /// </summary>
        internal static string ReceiptClosing {
            get {
                return ResourceManager.GetString("ReceiptClosing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Чек не найден.
        /// </summary>
        internal static string ReceiptNotFound {
            get {
                return ResourceManager.GetString("ReceiptNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать чека....
        /// </summary>
        internal static string ReceiptPrinting {
            get {
                return ResourceManager.GetString("ReceiptPrinting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Перезапустить кассу?.
        /// </summary>
        internal static string Restart {
            get {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пополнение счёта было прервано. Продолжить?.
        /// </summary>
        internal static string RestoreChargeAccountActionDocumenQuestion {
            get {
                return ResourceManager.GetString("RestoreChargeAccountActionDocumenQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрытие кредитного счёта было прервано. Продолжить?.
        /// </summary>
        internal static string RestoreCloseCreditActionDocumenQuestion {
            get {
                return ResourceManager.GetString("RestoreCloseCreditActionDocumenQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрытие депозитного счёта было прервано. Продолжить?.
        /// </summary>
        internal static string RestoreCloseDepositActionDocumenQuestion {
            get {
                return ResourceManager.GetString("RestoreCloseDepositActionDocumenQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Возврат по накладной был прерван. Продолжить?.
        /// </summary>
        internal static string RestoreInvoiceRefundReceiptActionDocumenQuestion {
            get {
                return ResourceManager.GetString("RestoreInvoiceRefundReceiptActionDocumenQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открытие кредитного счёта было прервано. Продолжить?.
        /// </summary>
        internal static string RestoreOpenCreditActionDocumenQuestion {
            get {
                return ResourceManager.GetString("RestoreOpenCreditActionDocumenQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открытие депозитного счёта было прервано. Продолжить?.
        /// </summary>
        internal static string RestoreOpenDepositActionDocumenQuestion {
            get {
                return ResourceManager.GetString("RestoreOpenDepositActionDocumenQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Возврат чека был прерван. Продолжить?.
        /// </summary>
        internal static string RestoreRefundReceiptActionDocumenQuestion {
            get {
                return ResourceManager.GetString("RestoreRefundReceiptActionDocumenQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Торговая площадь не найдена.
        /// </summary>
        internal static string SAreaNotFound {
            get {
                return ResourceManager.GetString("SAreaNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задан уровень цен торговой площади.
        /// </summary>
        internal static string SAreaPriceLevelNotFound {
            get {
                return ResourceManager.GetString("SAreaPriceLevelNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Продать услугу «{0}»?.
        /// </summary>
        internal static string SaleService {
            get {
                return ResourceManager.GetString("SaleService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать отчёта по сохранённым продажам....
        /// </summary>
        internal static string SavedSalesReportPrinting {
            get {
                return ResourceManager.GetString("SavedSalesReportPrinting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не заданы условия поиска.
        /// </summary>
        internal static string SearchParamIsEmpty {
            get {
                return ResourceManager.GetString("SearchParamIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Услуга с кодом {0} не найдена.
        /// </summary>
        internal static string ServiceCodeNotFound {
            get {
                return ResourceManager.GetString("ServiceCodeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Смена кассира не открыта. Открыть?.
        /// </summary>
        internal static string SessNotOpenQuestion {
            get {
                return ResourceManager.GetString("SessNotOpenQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Смена кассира уже открыта.
        /// </summary>
        internal static string SessionAlreadyOpened {
            get {
                return ResourceManager.GetString("SessionAlreadyOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрытие смены кассира....
        /// </summary>
        internal static string SessionClosing {
            get {
                return ResourceManager.GetString("SessionClosing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Смена не открыта: внесение невозможно.
        /// </summary>
        internal static string SessionNotOpenCashIn {
            get {
                return ResourceManager.GetString("SessionNotOpenCashIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Смена кассира не открыта.
        /// </summary>
        internal static string SessionNotOpened {
            get {
                return ResourceManager.GetString("SessionNotOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Смена кассира не открыта. Открыть смену?.
        /// </summary>
        internal static string SessionNotOpenedQuestion {
            get {
                return ResourceManager.GetString("SessionNotOpenedQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открытие смены кассира....
        /// </summary>
        internal static string SessionOpening {
            get {
                return ResourceManager.GetString("SessionOpening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка настроек.
        /// </summary>
        internal static string SettingsError {
            get {
                return ResourceManager.GetString("SettingsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма перемещения.
        /// </summary>
        internal static string ShiftingSum {
            get {
                return ResourceManager.GetString("ShiftingSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Завершение работы....
        /// </summary>
        internal static string ShotDown {
            get {
                return ResourceManager.GetString("ShotDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Остановка синхронизации данных....
        /// </summary>
        internal static string StoppingDataSync {
            get {
                return ResourceManager.GetString("StoppingDataSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Синхронизация налогов принтера....
        /// </summary>
        internal static string SynchronizationPrinterTax {
            get {
                return ResourceManager.GetString("SynchronizationPrinterTax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Синхронизация времени принтера....
        /// </summary>
        internal static string SynchronizationPrinterTime {
            get {
                return ResourceManager.GetString("SynchronizationPrinterTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неизвестный тип операции.
        /// </summary>
        internal static string UnknownTransactionType {
            get {
                return ResourceManager.GetString("UnknownTransactionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поиск услуги....
        /// </summary>
        internal static string WaitFindArt {
            get {
                return ResourceManager.GetString("WaitFindArt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счёт будет открыт после обработки запроса процессинговым центром.
        /// </summary>
        internal static string WaitGlobalAccountOpenning {
            get {
                return ResourceManager.GetString("WaitGlobalAccountOpenning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Предупреждение.
        /// </summary>
        internal static string WarningCaption {
            get {
                return ResourceManager.GetString("WarningCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Снятие со счёта {0}.
        /// </summary>
        internal static string WithdrawFormCaption {
            get {
                return ResourceManager.GetString("WithdrawFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма снятия.
        /// </summary>
        internal static string WithdrawSum {
            get {
                return ResourceManager.GetString("WithdrawSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма снятия больше остатка на счёте.
        /// </summary>
        internal static string WithdrawSumIsGreaterAccountSum {
            get {
                return ResourceManager.GetString("WithdrawSumIsGreaterAccountSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Рабочий день уже открыт.
        /// </summary>
        internal static string WorkDayAlreadyOpened {
            get {
                return ResourceManager.GetString("WorkDayAlreadyOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Закрытие рабочего дня....
        /// </summary>
        internal static string WorkDayClosing {
            get {
                return ResourceManager.GetString("WorkDayClosing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверное время начала рабочего дня.
        /// </summary>
        internal static string WorkDayCorruptTime {
            get {
                return ResourceManager.GetString("WorkDayCorruptTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Рабочий день длится больше 24 часов.
        /// </summary>
        internal static string WorkDayExceed {
            get {
                return ResourceManager.GetString("WorkDayExceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Рабочий день не открыт.
        /// </summary>
        internal static string WorkDayNotOpen {
            get {
                return ResourceManager.GetString("WorkDayNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Рабочий день не открыт.
        /// </summary>
        internal static string WorkDayNotOpened {
            get {
                return ResourceManager.GetString("WorkDayNotOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открытие рабочего дня....
        /// </summary>
        internal static string WorkDayOpening {
            get {
                return ResourceManager.GetString("WorkDayOpening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to До конца рабочего дня:.
        /// </summary>
        internal static string WorkDayTime {
            get {
                return ResourceManager.GetString("WorkDayTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Завершить работу?.
        /// </summary>
        internal static string WorkEnd {
            get {
                return ResourceManager.GetString("WorkEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать X-отчёта по товарам....
        /// </summary>
        internal static string XByArticleReportPrinting {
            get {
                return ResourceManager.GetString("XByArticleReportPrinting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать Z-отчётов за период....
        /// </summary>
        internal static string ZReportsByDatePrinting {
            get {
                return ResourceManager.GetString("ZReportsByDatePrinting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать Z-отчётов по номерам....
        /// </summary>
        internal static string ZReportsByNumberPrinting {
            get {
                return ResourceManager.GetString("ZReportsByNumberPrinting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Начало периода позже его конца.
        /// </summary>
        internal static string ReportPeriodWrong {
            get {
                return ResourceManager.GetString("ReportPeriodWrong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверные номера Z-отчётов: первый должен быть не меньше 1 и не больше последнего.
        /// </summary>
        internal static string ReportNumbersWrong {
            get {
                return ResourceManager.GetString("ReportNumbersWrong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ТЕСТОВЫЙ ЧЕК.
        /// </summary>
        internal static string TestReceiptTitle {
            get {
                return ResourceManager.GetString("TestReceiptTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать тестового чека....
        /// </summary>
        internal static string TestReceiptPrinting {
            get {
                return ResourceManager.GetString("TestReceiptPrinting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Печать копии чека....
        /// </summary>
        internal static string ReceiptCopyPrinting {
            get {
                return ResourceManager.GetString("ReceiptCopyPrinting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Оплата картой на сумму {0} проведена на терминале?.
        /// </summary>
        internal static string BankTerminalPaymentQuestion {
            get {
                return ResourceManager.GetString("BankTerminalPaymentQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Возврат на карту суммы {0} проведён на терминале?.
        /// </summary>
        internal static string BankTerminalRefundQuestion {
            get {
                return ResourceManager.GetString("BankTerminalRefundQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отмена оплаты картой на сумму {0} проведена на терминале?.
        /// </summary>
        internal static string BankTerminalCancelQuestion {
            get {
                return ResourceManager.GetString("BankTerminalCancelQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задана сумма оплаты.
        /// </summary>
        internal static string PaymentSumNotSpecified {
            get {
                return ResourceManager.GetString("PaymentSumNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Операция по карте не проведена.
        /// </summary>
        internal static string BankTerminalOperationCanceled {
            get {
                return ResourceManager.GetString("BankTerminalOperationCanceled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не выбраны позиции для возврата.
        /// </summary>
        internal static string RefundItemsNotSelected {
            get {
                return ResourceManager.GetString("RefundItemsNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не найдены причины возврата.
        /// </summary>
        internal static string RefundReasonsNotFound {
            get {
                return ResourceManager.GetString("RefundReasonsNotFound", resourceCulture);
            }
        }
    }
}
