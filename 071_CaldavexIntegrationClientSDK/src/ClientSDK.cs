using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.OfflineMode;
using Caldavex.Integration.ClientSDK.Request;
using Caldavex.Integration.ClientSDK.Response;

namespace Caldavex.Integration.ClientSDK
{
    /// <summary>
    /// Own delegate types, because .NET Framework 2.0 has no System.Func or parameterless
    /// System.Action. They are internal and do not surface to COM callers.
    /// </summary>
    internal delegate void Action();

    internal delegate T Func<T>();

    /// <summary>
    /// Function with one argument. The name-based `Func` used in the Add* helpers resolves to these
    /// declarations.
    /// </summary>
    internal delegate T2 Func<in T1, out T2>(T1 t1);

    /// <summary>
    /// Ошибки и исключения для ClientSDK Caldavex
    /// </summary>
    [ComVisible(true)]
    public enum ErrorCode
    {
        /// <summary>
        /// These numbers are codes exchanged with the server, so each member's value must stay
        /// fixed. Values are explicit and not sequential: there are gaps between groups, and 229 is
        /// declared after 231. Do not renumber or reorder them for appearance.
        /// </summary>
        Ok = 0,
        Successful = Ok,
        /// <summary>Системная ошибка</summary>
        [Description("Системная ошибка")]
        SystemError = 1,
        /// <summary>Ошибка версии</summary>
        VersionError = 2,

        /// <summary>Ошибка общего формата данных</summary>
        ParseError = 101,
        /// <summary>Ошибка конвертации данных</summary>
        FormatException = 102,
        /// <summary>Не найден необходимый параметр запроса</summary>
        RequereFieldException = 103,

        /// <summary>Ошибка валидации ЭЦП</summary>
        SignatureError = 110,
        /// <summary>Не найден сертификат для ЭЦП</summary>
        SignatureNotFound = 111,
        /// <summary>Внутреняя ошибка валидации ЭЦП</summary>
        CertificateError = 112,

        /// <summary>Карта не найдена в системе</summary>
        [Description("Не найдена карта")]
        CardNotFound = 201,
        /// <summary>Устройство не найдено в системе</summary>
        DeviceNotFound = 202,
        /// <summary>
        /// Сумма зачисления больше, чем разрешенная
        /// (ограничения на максимально допустимое зачисление)
        /// </summary>
        LargePaymentAmount = 203,
        /// <summary>
        /// Не хватает средств для оплаты
        /// (выполнение операции оплаты невозможно)
        /// </summary>
        NotEnoughMoney = 204,
        /// <summary>Карта заблокирована</summary>
        CardBlocked = 205,
        /// <summary>Устройство заблокировано</summary>
        DeviceBlocked = 206,
        /// <summary>Невозможно выполнить операцию в силу её дублирования</summary>
        NotUniqueOperationID = 207,
        /// <summary>Операция не найдена в базе</summary>
        OperationNotFound = 208,
        /// <summary>Операция была подтверждена ранее</summary>
        OperationIsConfirmed = 209,
        /// <summary>Операция была отменена ранее</summary>
        OperationIsCanceled = 210,
        /// <summary>Неправильный pin код.</summary>
        [Description("Неправильный pin код.")]
        WrongPin = 211,
        /// <summary>Кассир не найден в системе</summary>
        CashierNotFound = 212,
        /// <summary>Владелец карта не найден в системе</summary>
        CardHolderNotFound = 213,
        /// <summary>
        /// Карта не прошла активацию: использован неверный код активации,
        /// к карте не прикреплен номер телефона
        /// </summary>
        CardNotActivated = 214,
        /// <summary>
        /// Ошибка во время выполнения логики по начислению скидок за покупку,
        /// нельзя продолжать операцию оплаты
        /// </summary>
        DiscountException = 215,
        
        /// <summary>
        /// Покупка не найдена
        /// </summary>
        PurchaseNotFound = 216,
        
        /// <summary>
        /// Расчетный счет в чеке на покупку и на оплату баллами не совпадает
        /// </summary>
        DifferentCheque = 217,

        /// <summary>
        /// Неверная очередность операций (например попытка отмены покупки до её подтверждения)
        /// </summary>
        IncorrectOperationOrder = 218,

        /// <summary>
        /// Оплата на карту превышает установленный лимит начислений или баланса карты
        /// </summary>
        CardExtraPayment = 219,

        /// <summary>
        /// Покупка с таким идентификатором подтверждена, алгоритм оплаты завершен
        /// </summary>
        ConfirmedPurchaseOperation = 220,

        /// <summary>
        /// Сумма заявленных бонусов или сумма товаров больше 
        /// </summary>
        PurchaseExtraPayment = 221,

        /// <summary>
        /// Данная учетная запись (карта / устройство) исчерпала лимит приветственных бонусов,
        /// повторная оплата невозможна
        /// </summary>
        LimitGained = 222,

        /// <summary>
        /// Ошибка связанная с бизнес-логикой системы лояльности, при которой выполнение операции невозможно
        /// Примеры:
        /// - узнать баланс по несанкционированному устройству;
        /// - подтвердить покупку по устройству, которое операция собирала;
        /// - оплатить с устройства расход, в совершении которого оно не участвовало;
        /// - оплата чужими баллами;
        /// - оплата несуществующими баллами;
        /// - оплата неактивными баллами;
        /// - оплатить с нулевого баланса;
        /// </summary>
        PaymentException = 223,

        /// <summary>
        /// Оплата / накопление производится по купону, в котором указана сумма покупки, не соответствующая заявленной.
        /// Используется в маркетингах по оплате купонами, и в запросах на оплату
        /// </summary>
        DifferentPurchase = 224,

        /// <summary>
        /// Ошибка связанная с бизнес-логикой системы лояльности, при которой выполнение операции на предварительные покупки невозможно
        /// Примеры:
        /// - купон не зарегистрирован;
        /// - по данному купону не предоставляются скидки;
        /// </summary>
        CouponsException = 225,

        /// <summary>
        /// Ошибка связанная с бизнес-логикой системы лояльности, при которой выполнение операции на предварительные покупки невозможно
        /// </summary>
        BusinessError = 226,

        /// <summary>
        /// Операция, запрос которой выполняется с одного устройства, была создана с другого устройства.
        /// </summary>
        ApplicationDeviceGrant = 227,

        /// <summary>
        /// Покупка с указанным идентификатором уже записана в системе
        /// </summary>
        NotUniquePurchaseID = 228,

        /// <summary>
        /// Ошибка при оплате баллами,
        /// сумма оплаты которыми не делится на курс обмена (тип оплаты Points)
        /// </summary>
        DivisibilityError = 230,

        /// <summary>
        /// Ошибка в данных про расчетные счета, отправленные с запросом на подтверждение покупки
        /// Примеры:
        /// - слишком мало информации про расчетные счета,
        /// - расчетный счет, отправленный в запросе на подтверждения, не совпадает
        /// с первичным расчетным счетом, по которому проходила покупка
        /// </summary>
        DifferentLegals = 231,

        /// <summary>
        /// Для выполнение операции не определилась программа лояльности, необходимо
        /// заполнить программу лояльности в запросе
        /// </summary>
        UnspecifiedLoyaltyProgram = 229,

        /// <summary>
        /// Документ создан
        /// </summary>
        Created = 232,

        /// <summary>
        /// Ошибка, если тип платежа, заявленный в запросе или другом сообщении, не найден в системе
        /// </summary>
        PayTypeIsNotExist = 233,
        
        /// <summary>
        /// Ошибка, если тип платежа, заявленный в запросе или другом сообщении, архивирован
        /// </summary>
        PayTypeIsArchived = 234,

        /// <summary>
        /// Ошибка, когда карта содержит срок действия, а дата проведения операции выходит за этот срок
        /// </summary>
        GiftCertificateError = 235,

        /// <summary>Имена кодов, которыми их называет плагин кассы (070)</summary>
        E0000 = Ok,
        @null = Ok,
        NoAdditionalDetails = Ok,
        /// <summary>Недостаточно средств на счёте (оплата отказана, спрашивается доступная сумма)</summary>
        E3347 = 3347,
        InsufficientFundsOnPersonaAccount = E3347,
        /// <summary>Операция в состоянии, не допускающем отмену</summary>
        WrongOperationStatus = IncorrectOperationOrder
    }

    /// <summary>
    /// Комманды для работы с устройствами Caldavex.
    /// Объект IDeviceApiClient не потокобезопасен, поэтому следует придерживаться следующих правил:
    ///  - регистрация выполняется перед использованием объекта;
    ///  - методы SendRequest32 выполняются в пределах одного потока;
    ///  - вызов методов Configure, AddAutorizationParams, AddProxyParams выполняется в пределах одного потока.
    /// </summary>
    [ComVisible(true)]
    [Guid("80E5D942-9B3C-4788-B26E-11B39D2D6148")]
    public interface IDeviceApiClient
    {
        /// <summary>
        /// Чтение параметров подключения к серверу из файла конфигурации и установка доп настроек
        /// </summary>
        /// <param name="configFilePath">Путь к файлу конфигурации</param>
        [DispId(1)]
        void Configure(string configFilePath);

        /// <summary>
        /// Создание объекта запроса для работы с версией протокола 3.2
        /// </summary>
        [DispId(2)]
        IRequest32 CreateRequest32();

        /// <summary>
        /// Отправка запроса на сервер и получение ответа по версии протокола 3.2
        /// </summary>
        /// <param name="login">Аутентификационное имя пользователя (логин)</param>
        /// <param name="request">Запрос</param>
        [DispId(3)]
        IResponse32 SendRequest32(string login, object request);

        /// <summary>
        /// Отправка запроса на сервер и получение ответа по версии протокола 3.2
        /// с поддержкой оффлайн-режима
        /// </summary>
        /// <param name="login">Аутентификационное имя пользователя (логин)</param>
        /// <param name="request">Запрос</param>
        /// <param name="offlinePolicy">
        /// Политика поведения оффлайн-режима
        /// </param>
        [DispId(4)]
        IResponse32 SendRequest32(string login, object request, OfflinePolicy offlinePolicy);

        /// <summary>
        /// Чтение параметров подключения к серверу из строки конфигурации в формате XML и установка доп настроек
        /// </summary>
        /// <param name="arg">XML</param>
        [DispId(5)]
        void ConfigureFromXmlString(string arg);

        /// <summary>
        /// Чтение параметров подключения к серверу из строкового массива в формате key=value и установка доп настроек
        /// { "Url=http://...", "IP=127.0.0.1" };
        /// </summary>
        /// <param name="args">Массив параметров подключения для SDK</param>
        [DispId(6)]
        void ConfigureFromKeyValueStringsArray(string[] args);

        /// <summary>
        /// The DispId values are the dispatch numbers used by late-bound COM callers. Changing or
        /// reusing one breaks existing callers, as does changing the interface Guid. Both
        /// SendRequest32 overloads share one name, so COM clients tell them apart by DispId 3 and
        /// DispId 4.
        /// </summary>
        [DispId(7)]
        void AddAutorizationParams(string login, string password);
        /// <summary>
        /// DispId 8 stays fixed for late-bound callers. Per the interface rules above, this is
        /// called on the same thread as Configure.
        /// </summary>
        [DispId(8)]
        void AddProxyParams(string url, string login, string password);
    }

    /// <summary>
    /// Exposed to COM as an enum. In XML its members are written with the lowercase names from
    /// XmlEnum, so renaming a member does not change the wire value, but changing an XmlEnum string
    /// does.
    /// </summary>
    [ComVisible(true)]
    public enum AdditionalParamType
    {
        [XmlEnum("string")]
        String = 0,
        [XmlEnum("decimal")]
        Decimal = 1
    }

    /// <summary>
    /// Lets COM callers work with a nullable decimal, which COM cannot represent directly.
    /// </summary>
    [ComVisible(true)]
    public interface IDecimalRef
    {
        /// <summary>
        /// Read Value only after checking HasValue, because the value behind it may be null.
        /// </summary>
        decimal Value { get; set; }
        /// <summary>
        /// False when the underlying nullable value is null, for example when an amount attribute
        /// was absent from the response.
        /// </summary>
        bool HasValue { get; }
    }
}
