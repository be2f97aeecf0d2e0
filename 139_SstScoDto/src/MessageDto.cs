using System.Collections.Generic;
using Newtonsoft.Json;
using SstScoDto.Events;
using SstScoDto.Requests;

namespace SstScoDto
{
    /// <summary>
    /// Обертка для всех типов сообщений, которыми обмениваются клиент и сервер.
    /// </summary>
    public class MessageDto<TDto>
    {
        /// <summary>
        /// Event and Response come from the till, Request from the server, so this together with
        /// MethodType tells the receiver which payload type Data holds.
        /// </summary>
        public MessageType MessageType { get; set; }
        public MethodType MethodType { get; set; }
        /// <summary>
        /// A response is matched to its request by this key, so a response has to carry the key of
        /// the request it answers.
        /// </summary>
        public System.Guid Key { get; set; }
        /// <summary>
        /// Payload typed by the generic parameter; its concrete type has to agree with MethodType,
        /// or deserialization of Data fails and the raw text is kept in StrData.
        /// </summary>
        public TDto Data { get; set; }

        /// <summary>
        /// Сообщение в виде строки, используется, когда возникли ошибки при
        /// десериализации Data.
        /// </summary>
        [JsonIgnore]
        public string StrData { get; set; }
    }
}
namespace SstScoDto
{
    /// <summary>
    /// Тип сообщения.
    /// </summary>
    public enum MessageType
    {
        Event = 0,    // От клиента
        Request = 1,  // От сервера
        Response = 2  // От клиента, ответ на Request
    }
}
namespace SstScoDto
{
    /// <summary>
    /// Типы методов, которые используются при обмене сообщениями между клиентом и сервером.
    /// Значения [0 - 999] - для событий от клиента, 
    /// [1000 - 1999] - диапазон не указываем тк это для тех кто пишет пос (только события).
    /// Значения >=2000 - запросы от ядра.
    /// </summary>
    public enum MethodType
    {       
        // === СОБЫТИЯ ===
        EvInit = 0,             // Начальная инициализация
                                // (доступно перечисление предлагаемых событий). 

        EvAuth = 2,             // Авторизация кассира
        
        EvAddItem = 4,          // Добавление товара: от сканера, клавиатуры, мешок, ручное ввод
        
        /// <summary>
        /// Implicit values follow EvAddItem = 4, so EvAddPayment is 5, EvClose 6 and so on up to
        /// EvSubtotal at 19; inserting a member here shifts every later number on the wire.
        /// </summary>
        EvAddPayment,           // Приём платежа: чек Z(скан, ввод)
        
        EvClose,                // Закрытие чека: печать (чека, бумажного чека сбербанка, qr для открытия бонусов, qr для получения бонусов).
        
        EvCancelCheck,          // Отмена чека
        
        EvAction,               // Выполнить действие, от кнопки, жеста.
        /// <summary>
        /// Numbering continues implicitly from EvAction; reordering these members changes the
        /// integers both sides exchange.
        /// </summary>
        EvBackToForming,        // Вернуться в состояние формирования
        
        EvRemoveItem,           //  Разморозка, Удалить
        EvChangeQuantity,       //  Разморозка, Изменить количество
        EvGetPickList,          // Выбор товара: список, группа
        EvGetProduct,           // Запрос информации о товаре по ШК, Позиция прайса
        EvShutdown,             // Выключить устройства
        EvReturn,               // Возврат товара: только финанс или модуль возвратов
        EvReturnSelect,         // Изменение выбранного возврата
        EvReturnSelected,       // Выбор возврата завершён
        EvGetCashBalance,       // Запрос доступного количества наличных для выдачи
        EvMoneyOperation,       // Внесение / Изъятие
        EvSubtotal,             // Промежуточный промежуточный итог

        /// <summary>
        /// Boundary between the till's own events (below 1000) and core requests (2000 and up); it
        /// carries no payload of its own and only marks the range.
        /// </summary>
        StartEvents = 1000,     // Начало событий обмена с ядром

        // === ЗАПРОСЫ === [2000 - ***]
        Choice = 2000,          // выбор да нет, отмена

        /// <summary>
        /// Implicit values count up from Choice = 2000, so Message is 2001 and GetSelectedItem is
        /// 2010; adding a member mid-list renumbers the requests after it.
        /// </summary>
        Message,                // Сообщения пользователю
        
        UpdateCheck,                        // Обновление состояния чека
        SetPosInfo,                         // Установка статуса
        GetQuantity,                        // Запрос количества
        GetWeight,                          // Запрос Веса
        Input,                              // Ввод
        ShowQrPayment,                      // Показ Qr-кода для оплаты
        GetQrPayment,                       // Запрос Qr-кода для оплаты
        CancelCall,                         // Отмена запроса
        GetSelectedItem,                    // Запрос выбранного товара
        ReqInitMethod,                      // Запрос списка поддерживаемых событий
    }
}
namespace SstScoDto.Responses
{
    /// <summary>
    /// Answer to a Choice request; false covers both "No" and a declined prompt.
    /// </summary>
    public class RespChoiceDto
    {        
        /// <summary>
        /// Ок (true) Нет (false)
        /// </summary>
        public bool IsOk { get; set; }
    }
}
namespace SstScoDto.Responses
{
    public class RespGetQrPaymentDto
    {
        /// <summary>
        /// false means the QR code was not obtained and InputQr should not be used.
        /// </summary>
        public bool Result { get; set; }
        public string InputQr { get; set; }
    }
}
namespace SstScoDto.Responses
{
    public class RespGetQuantityDto
    {
        /// <summary>
        /// Read only when Result is true.
        /// </summary>
        public int Quantity { get; set; }
        public bool Result { get; set; }
    }
}
namespace SstScoDto.Responses
{
    public class RespGetSelectedItemDto
    {
        /// <summary>
        /// Id and Number are meaningful only when Result is true.
        /// </summary>
        public bool Result { get; set; }
        // Товар может быть выбран из прайса или из чека.
        public string Id { get; set; }
        // Номер в чеке.
        public int Number { get; set; }
    }
}
namespace SstScoDto.Responses
{
    public class RespGetWeightDto
    {
        /// <summary>
        /// Same shape as RespGetQuantityDto; the weight goes back as an int in Quantity.
        /// </summary>
        public int Quantity { get; set; }
        public bool Result { get; set; }
    }
}
namespace SstScoDto.Responses
{
    public class RespInputDto
    {
        /// <summary>
        /// Признак того, был ли успешно выполнен запрос или прерван пользователем. 
        /// </summary>
        public bool Result { get; set; }
        
        /// <summary>
        /// Введённые данные.
        /// </summary>
        public string Input { get; set; }
        
        /// <summary>
        /// Источник ввода, используется для сопоставления с сообщением.
        /// </summary>
        public InputSourceType InputSource { get; set; }
    }
}
namespace SstScoDto.Responses
{
    public class RespShowQrDto
    {
        /// <summary>
        /// true - оплата отменена пользователем
        /// </summary>
        public bool UserCancel { get; set; }
    }
}
namespace SstScoDto.Requests
{
    // ========== от сервера к клиенту ==========

    /// <summary>
    /// Действие (мелодия, модальный экран)
    /// </summary>
    public class ReqActionDto : ReqBaseResultDto
    {

    }
}
namespace SstScoDto.Requests
{
    public class ReqAddItemDto : ReqBaseResultDto
    {

    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Запрос авторизации
    /// </summary>
    public class ReqAuthDto
    {
        /// <summary>
        /// Имя кассира.
        /// </summary>
        public string CashierName { get; set; }

        /// <summary>
        /// Флаг авторизован ли кассир?
        /// </summary>
        public bool IsAuth { get; set; }

        /// <summary>
        /// Text to show when IsAuth is false.
        /// </summary>
        public string Error { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class ReqBackToFormingDto : ReqBaseResultDto
    {

    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Common result of a core request answering a till event; Error carries text when Result is
    /// Error.
    /// </summary>
    public abstract class ReqBaseResultDto
    {
        /// <summary>
        /// Показать для кассира или покупателя или для обоих.
        /// </summary>
        public bool IsForCustomer { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// Ok, Error or Canceled as the core reports it for the event being answered.
        /// </summary>
        public ResultType Result { get; set; }
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Запрос, отменить дополнительный экран (сканирование qr-кода,...)
    /// </summary>
    public class ReqCancelCallDto
    {
        /// <summary>
        /// Id запроса, который надо отменить.
        /// </summary>
        public int CallId { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class ReqCancelCheckDto : ReqBaseResultDto
    {

    }
}
namespace SstScoDto.Requests
{
    public class ReqChangeQuantityDto : ReqBaseResultDto
    {

    }
}
namespace SstScoDto.Requests
{
    public class ReqChoiceDto
    {
        public string TxtBtnOk { get; set; }
        public string TxtBtnCancel { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public bool IsForCustomer { get; set; }
        public bool IsAttention { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class ReqCloseDto : ReqBaseResultDto
    {
        public ReceiptType ReceiptType { get; set; }
        /// <summary>
        /// Сообщения которые нужно напечатать на бумажном чеке из окна оплаты.
        /// </summary>
        public string PaymentWindowMessages { get; set; }
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Доступное количество купюр и монет для выдачи
    /// </summary>
    public class ReqGetCashBalanceDto
    {
        /// <summary>
        /// Остаток купюр и монет.
        /// </summary>
        public long Sum { get; set; }
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// прайс лист.
    /// </summary>
    public class ReqGetPickListDto
    {
        /// <summary>
        /// элементы прайса: либо группа, либо товар.
        /// </summary>
        public List<PickListItemDto> Items { get; set; } 
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Элемнт прайса может быть двух типов группа или позиция.
    /// </summary>
    public class PickListItemDto
    {
        public string Name { get; set; }        
        /// <summary>
        /// Группа или позиция
        /// </summary>
        public bool IsGroup { get; set; }
        /// <summary>
        /// Group code when IsGroup is true, item code otherwise; a group code can be sent back as
        /// EvGetPickListDto.GroupId.
        /// </summary>
        public string Id { get; set; }
        public ImageDto Image { get; set; }
        /// <summary>
        /// Long integer price in the same units as the receipt sums.
        /// </summary>
        public long Price { get; set; }        
        /// <summary>
        /// Единица измерения для весового товара
        /// </summary>
        public string UnitName{ get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class ImageDto
    {
        /// <summary>
        /// Read according to Type; with ImageType.None it is not used.
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// Says how to read Data: None means no image, Url a link, Base64 encoded bytes.
        /// </summary>
        public ImageType Type { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class ReqGetProductDto
    {
        public bool Result { get; set; }
        public string Barcode { get; set; }
        public string Name { get; set; }
        public long Price { get; set; }
        public int Quantity { get; set; }
        public int Weight { get; set; }
        public bool RequestWeight { get; set; }
        public bool LowWeight { get; set; }
        /// <summary>
        /// Позволяет обойти контроль веса.
        /// </summary>
        public bool BypassWeightControl { get; set; }
        public string Error { get; set; }
        public bool FuzzyWeight { get; set; }
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Запрос кода, заказанной покупателем оплаты для генерации Qr-кода.
    /// </summary>
    public class ReqGetQrPaymentDto
    {
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Запрос, отображающий таблицу и возвращающий выбранную строку.
    /// </summary>
    public class ReqGetSelectedItemDto
    {
        /// <summary>
        /// Показать для кассира или покупателя или для обоих.
        /// </summary>
        public bool ForCustomer { get; set; }
        public string Title { get; set; }
        public bool Attention { get; set; }
        public string OkButton { get; set; }
        public string CancelButton { get; set; }
        public bool ShowFilter { get; set; }
        public string Filter { get; set; }
        /// <summary>
        /// ЧТо делать при нажатии на клавишу "Ещё".
        /// Например, грузить ещё Элементы или показать фильтр.
        /// </summary>
        public bool More { get; set; }
        public bool ShowHeaders { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Index of the row selected first; zero picks the first row when Rows is not empty.
        /// </summary>
        public int Select { get; set; }
        /// <summary>
        /// Each entry in a row's Cells lines up with the header at the same index.
        /// </summary>
        public List<HeaderInfoDto> Headers { get; set; }
        public List<RowDto> Rows { get; set; }

    }

    public class HeaderInfoDto
    {
        public string Name { get; set; }
        ///<summary>
        /// Ширина измеряется в процентах, но можно использовать любое положительное целое число.
        ///</summary>
        public int Width { get; set; }
        public Alignment Align { get; set; }
    }

    public class RowDto
    {
        /// <summary>
        /// Id данных в строее. У нас это Code тип записи + его Id.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Cells are matched to Headers by position, so a row should have as many cells as there
        /// are headers.
        /// </summary>
        public List<string> Cells { get; set; }
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Запрос для получения веса товара.
    /// </summary>
    public class ReqGetWeightDto
    {
        /// <summary>
        /// Название товара.
        /// </summary>
        public string Name { get; set; }
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Запрос для получения количества товара.
    /// </summary>
    public class ReqGetQuantityDto
    {
        ///<summary>
        ///<para>Название товара, зависит от параметра <see cref="Fractional"/>.</para>
        ///<para>1) Дробное, выдается: взвешенный товар.</para>
        ///<para>2) Целое, выдается: при вводе по номеру из группы - штучный (целое число) или весовой (дробное число) товар.
        /// В метод <see cref="Barcode"/> не передается штрихкод.
        /// Для определения штрихкода требуется стандартный ввод количества.
        /// При отмене операций на чеке остается "NOBAR"</para>
        /// </summary> 
        public string Name { get; set; }
        /// <summary>
        /// Запрашивать дробное количество.
        /// </summary>
        public bool Fractional { get; set; }
        /// <summary>
        /// <para>Штрихкод товара, для случаев, когда требуется выдать сообщение "Штрихкод не распознан...".</para>
        /// <para>Если не заполнено, то сообщение не выдается.</para>
        /// </summary>
        public string Barcode { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class ReqInitDto
    {
        /// <summary>
        /// Names of the events the till offers, sent in answer to EvInit.
        /// </summary>
        public List<string> Events { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class ReqInputDto
    {
        /// <summary>
        /// Показать для кассира или покупателя или для обоих.
        /// </summary>
        public bool ForCustomer { get; set; }
        
        /// <summary>
        /// Заголовок.
        /// </summary>
        public string Title { get; set; }
       
        /// <summary>
        /// Текст.
        /// </summary>
        public string Text { get; set; }
        
        /// <summary>
        /// Если значение не пустое, то следует отобразить это значение как уже введённое.
        /// </summary>
        public string Input { get; set; }
        
        /// <summary>
        /// Ввод должен соответствовать регулярному выражению, если поле не пустое.
        /// Use .NET 3.5 regular expression syntax.
        /// http://www.ultrapico.com/Expresso_QuickReference.pdf
        /// </summary>
        public string Regexp { get; set; }
        
        /// <summary>
        /// Может быть пустым, при любом вводе возвращается успешный ввод.
        /// Завершает операцию ввода. Подтверждение (Enter)
        /// </summary>
        public bool CanBeEmpty { get; set; }
        
        /// <summary>
        /// На какие события при вводе реагировать. 
        /// 1) Один элемент, в сообщении на ввод будет только один источник:
        /// - Клавиатура - ввод количество комбо товара 
        /// - Сканер - ввод карточек оплаты при автомате
        /// 2) Два элемента - клавиатура и сканер.
        /// Подключены и клавиатура и сканер ШК. 
        /// </summary>
        public List<InputSourceType> Sources { get; set; }
        
        /// <summary>
        /// Картинка для отображения рядом с текстом.
        /// </summary>
        public ImageDto Image { get; set; }
        
        /// <summary>
        /// Предупреждение?
        /// </summary>
        public bool Attention { get; set; }

        ///  <summary>
        ///  Маска для ввода , '_' - символ ввода. Пр. 7(девятка и 6ть глаз)_ _ _-_ _-_ _
        ///  XAML SST:AlertUser.xaml
        ///  http://msdn.microsoft.com/en-us/library/system.windows.controls.maskedtextbox.mask%28v=vs.110%29.aspx
        ///  </summary>
        public string Mask { get; set; }

        /// <summary>
        /// Регулярные выражения в массиве должны быть выполнены, если поле Input не пустое.
        /// Ввод только целые числа [+]1234567890.
        /// пр. ^[+]{0,1}9\d{9}$ для номера телефона
        /// Use .NET 3.5 regular expression syntax.
        /// http://www.ultrapico.com/Expresso_QuickReference.pdf
        /// </summary>
        public List<string> CheckRegExps { get; set; }
        
        /// <summary>
        /// Текст для кнопки Ок
        /// </summary>
        public string OkButton { get; set; }
        
        /// <summary>
        /// Текст для кнопки Отмена
        /// </summary>
        public string CancelButton { get; set; }

        /// <summary>
        /// Типа для ввода. 
        /// </summary>
        public InputType Type { get; set; }
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Сообщение пользователю. 
    /// </summary>
    public class ReqMessageDto
    {
        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Основной текст.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        ///  Для покупателя (Customer), иначе для кассира (Cashier)
        /// </summary>
        public bool IsForCustomer { get; set; }

        /// <summary>
        /// IsAttention = true -- Привлечь внимание, иначе - обычное сообщение.
        /// </summary>
        public bool IsAttention { get; set; }

    }
}
namespace SstScoDto.Requests
{
    public class ReqAddPaymentDto : ReqBaseResultDto
    {

    }
}
namespace SstScoDto.Requests
{
    public class ReqMoneyOperationDto : ReqBaseResultDto
    {

    }
}
namespace SstScoDto.Requests
{
    public class ReqRemoveItemDto : ReqBaseResultDto
    {

    }
}
namespace SstScoDto.Requests
{
    public class ReqReturnDto : ReqBaseResultDto
    {
        /// <summary>
        /// Выбрать элементы.
        /// Да (true)- открывает окно выбора позиций чека для возврата.
        /// Нет (false) - сразу возвартить весь чек.
        /// </summary>
        public bool SelectItems { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class ReqReturnSelectDto : ReqBaseResultDto
    {

    }
}
namespace SstScoDto.Requests
{
    public class ReqReturnSelectedDto : ReqBaseResultDto
    {

    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Установка информации о POS-е.
    /// </summary>
    public class ReqSetPosInfoDto
    {
        /// <summary>
        /// Номер кассы
        /// </summary>
        public string CashCode { get; set; }
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Запрос для показа Qr-кода, для оплаты по сканированию кода из мобильного приложения.
    /// </summary>
    public class ReqShowQrDto
    {
        /// <summary>
        /// Id that a later CancelCall request names in ReqCancelCallDto.CallId to close this QR
        /// screen.
        /// </summary>
        public int CallId { get; set; }
        /// <summary>
        /// Отпечаток Qr - кода.
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// Показывает кнопку "Отмена" на закрытие окна Qr кода.
        /// </summary>
        public bool ShowCancel { get; set; }
        /// <summary>
        /// Задержка перед закрытием окна Qr кода, после того как платёж который хотели получить по Qr прошёл (UpdateCheck).
        /// </summary>
        public int Timeout { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class ReqSubtotalDto : ReqBaseResultDto
    {
        
    }
}
namespace SstScoDto.Requests
{
    public class ReqUpdateCheckDto
    {
        /// <summary>
        /// When true, the lists carry changed entries each marked by its own Diff value (Add,
        /// Remove, Update) rather than the full receipt.
        /// </summary>
        public bool Diff { get; set; }
        /// <summary>
        /// Money amounts on this receipt are whole long values, so both sides have to agree on the
        /// same minor unit.
        /// </summary>
        public long Total { get; set; }
        public long Discount { get; set; }
        public long Paid { get; set; }
        public List<CheckPositionDto> Positions { get; set; }
        public List<CheckPaymentDto> Payments { get; set; }
        public List<CheckCardDto> Cards { get; set; }
        public List<CheckCouponDto> Coupons { get; set; }
        public List<CheckDiscountDto> Discounts { get; set; }
        /// <summary>
        /// SelectedType and SelectId together name one entry in Positions, Payments, Cards, Coupons
        /// or Discounts by its Id.
        /// </summary>
        public SelectedType SelectedType { get; set; }
        public int SelectId { get; set; }
        public List<PaymentTypeDto> PaymentTypes { get; set; }
        public long BonusToSpend { get; set; }
        public bool CheckItems { get; set; }
        /// <summary>
        /// Long integer limit, in the same units as the other sums on the receipt.
        /// </summary>
        public long CashBackLimit { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class CheckPositionDto
    {
        public int Id { get; set; }
        /// <summary>
        /// Meaningful only when ReqUpdateCheckDto.Diff is true; it says whether this position was
        /// added, removed or updated.
        /// </summary>
        public CheckDiffType Diff { get; set; }
        public string Name { get; set; }
        public string Barcode { get; set; }
        public long Price { get; set; }
        /// <summary>
        /// Quantity and Weight are both int, so a fractional weight has to be sent as a scaled
        /// integer that both sides agree on.
        /// </summary>
        public int Quantity { get; set; }
        public int Weight { get; set; }
        public string Unit { get; set; }
        public long Sum { get; set; }
        public long Discount { get; set; }
        public bool VisualVerify { get; set; }
        public bool LowWeight { get; set; }
        /// <summary>
        /// Позволяет обойти контроль веса.
        /// </summary>
        public bool BypassWeightControl { get; set; }
        public int Age { get; set; }
        /// <summary>
        /// Получить вес с весов
        /// </summary>
        public bool WeightFromScale { get; set; }
        public bool FuzzyWeight { get; set; }
        /// <summary>
        /// Counts of this position picked for a return, kept apart from Quantity and Weight.
        /// </summary>
        public int ReturnQuantity { get; set; }
        public int ReturnWeight { get; set; }
        public string Consultant { get; set; }
        public List<string> Tags { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class CheckPaymentDto
    {               
        public int Id { get; set; }
        public CheckDiffType Diff { get; set; }
        public string Name { get; set; }
        public long Sum { get; set; }
        public PaymentTypeDto PaymentType { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class CheckCardDto
    {
        public int Id { get; set; }
        public CheckDiffType Diff { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Сколько всего баллов
        /// </summary>
        public long Balance { get; set; }
        /// <summary>
        /// Есть ли предыдущий остаток.
        /// </summary>
        public bool HasBalance { get; set; }
        public long Earn { get; set; }
        public long CanSpend { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class CheckCouponDto
    {
        public int Id { get; set; }
        public CheckDiffType Diff { get; set; }
        public string Name { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public class CheckDiscountDto
    {
        public int Id { get; set; }
        public CheckDiffType Diff { get; set; }
        public string Name { get; set; }
        public bool Verify { get; set; }
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// DTO-объект для обмена данными о типе и коде платёжного средства.
    /// </summary>
    public class PaymentTypeDto
    {
        /// <summary>
        /// Only PaymentType and Code go over the wire; Name and CashDeskPaymentType are ignored by
        /// the serializer and stay default after deserialization.
        /// </summary>
        public PaymentType PaymentType { get; set; }
        public int Code { get; set; }
        /// <summary>
        /// Local-only label, never serialized, so the receiver gets null here.
        /// </summary>
        [JsonIgnore]
        public string Name { get; set; }
        /// <summary>
        /// Local-only mapping, never serialized, so the receiver gets 0 here.
        /// </summary>
        [JsonIgnore]
        public int CashDeskPaymentType { get; set; }
    }
}
namespace SstScoDto.Requests
{
    public enum Alignment
    {
        Left,
        Center,
        Right
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Тип различия (то что случилось с данными)
    /// </summary>
    public enum CheckDiffType
    {
        /// <summary>
        /// Members have implicit values 0, 1, 2; reordering them changes the meaning of Diff on
        /// every receipt entry.
        /// </summary>
        Add,        // Чек изменился, добавлено
        Remove,     // Удалён
        Update      // обновлён
    }
}
namespace SstScoDto.Requests
{
    public enum ImageType
    {
        None,
        Url,
        Base64
    }
}
namespace SstScoDto.Requests
{
    public enum InputType
    {
        Undefined,
        Mark,
        Text
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// DTO с типом платежного средства.
    /// </summary>
    public enum PaymentType
    {
        /// <summary>
        /// Numeric values are fixed explicitly so the codes stay stable on the wire even if members
        /// are reordered.
        /// </summary>
        Undefined = 0,
        Cash = 1,
        Bankcard = 2,
        Bonus = 3,
        Giftcard = 4,
        Qr = 5,
        Qrscan = 6
    }
}
namespace SstScoDto.Requests
{
    public enum ReceiptType
    {
        /// <summary>
        /// Paper is 0 and so is the default when ReceiptType is absent.
        /// </summary>
        Paper,
        Email
    }
}
namespace SstScoDto.Requests
{
    /// <summary>
    /// Результат  действия ядра.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// Ok is 0, so a ReqBaseResultDto with no Result field deserializes as success.
        /// </summary>
        Ok,
        Error,
        Canceled,
        Incomplete  // Не хватает данных (количества, веса): действие не выполнено
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Действие: информация для отображения, звук и прочее.
    /// </summary>
    public class EvActionDto
    {
        public List<ActionItemDto> Args { get; set; }
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Элемент для действия, которое произошло с сервером.
    /// </summary>
    public class ActionItemDto
    {
        /// <summary>
        /// состояние : state
        /// Значения:
        /// - fpu_status
        /// - cashregister_event
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Для проверки реального режима параметр value равен 1.
        /// </summary>
        public string Value { get; set; }
    }
}
namespace SstScoDto.Events
{
    public enum AuthType
    {
        Login,
        CashierForm
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Добавление товара в чек.
    /// </summary>
    public class EvAddItemDto
    {
        /// <summary>
        /// Код от ШК или клавиатуры.
        /// </summary>
        public string InputCode { get; set; }
        
        /// <summary>
        /// От сканера или клавиатуры.
        /// </summary>
        public InputSourceType InputSource { get; set; }
        
        /// <summary>
        /// от 1 и больше
        /// </summary>
        public int Quantity { get; set; }
        public ItemType ItemType { get; set; }
        /// <summary>
        /// SelectedId and SelectedType point at an existing receipt entry, using the same Id scheme
        /// as ReqUpdateCheckDto.SelectId.
        /// </summary>
        public int SelectedId { get; set; }
        public SelectedType SelectedType { get; set; }
    }

}
namespace SstScoDto.Events
{
    /// <summary>
    /// Авторизация кассира.
    /// </summary>
    public class EvAuthDto
    {
        public string InputValue { get; set; }
        public InputSourceType InputSource { get; set; }
        public AuthType AuthType { get; set; }
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Изменение количества позиции чека.
    /// </summary>
    public class EvChangeQuantityDto
    {
        /// <summary>
        /// Id of a receipt position as sent in CheckPositionDto.Id.
        /// </summary>
        public int Id { get; set; }
        public int Quantity { get; set; }
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Implicit values 0, 1, 2 go over the wire; Keyboard is also the default when the field is
    /// missing.
    /// </summary>
    public enum InputSourceType
    {
        Keyboard,
        Scanner,
        Msr
    }
}
namespace SstScoDto.Events
{
    public enum ItemType
    {
        /// <summary>
        /// Explicit values keep the wire codes stable; Undefined = 0 is also what a missing field
        /// deserializes to.
        /// </summary>
        Undefined  = 0,
        Bag = 1,
        Card = 2,
        Cardbyphone = 3,
        Cardbypaymentcode = 4,
        Article = 5
    }
}
namespace SstScoDto.Events
{
    public enum ReturnSelectType
    {
        /// <summary>
        /// Implicit numbering from 0; the order is part of the contract with the core.
        /// </summary>
        All,
        Reset,
        Input,
        Quantity,
        Clear
    }
}
namespace SstScoDto.Events
{
    public enum SelectedType
    {
        /// <summary>
        /// Zero means nothing is selected, which is also the default when the field is absent.
        /// </summary>
        Undefined  = 0,
        Position = 1,
        Payment = 2,
        Card = 3,
        Coupon = 4,
        Discount = 5,
        Last = 6
    }
}
namespace SstScoDto.Events
{
    public enum ShutdownType
    {
        /// <summary>
        /// Undefined = 0 is what an unset Type deserializes to, so the receiver has to treat it as
        /// no action.
        /// </summary>
        Undefined = 0,
        Restart = 1,
        Reboot = 2,
        Shutdown = 3
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Сообщение об окончании работы с чеком: печать, qr-коды.
    /// </summary>
    public class EvCloseDto
    {
        /// <summary>
        /// События сообщения, кроме типа печати.
        /// </summary>
        public List<EvReceiptEventDto> Events { get; set; } 
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Событие печати бумажного чека.
    /// </summary>
    public class EvReceiptEventDto
    {
        /// <summary>
        /// печать Бумажного чека, характер печати: [PRINT_OFFLINE_CHEQUE | PRINT_QRCODE_GET_BONUS | PRINT_QRCODE_OPEN_BONUS ]
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Для оффлайн чека: { data, state, ID }
        /// Для чеков QR { data } где data - данные для печати и qr - кода
        /// Данные для печати нашей кириллицей UTF16, можно напечатать как есть в консольной печати
        /// </summary>
        public string Value { get; set; }

    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Запрос количества наличных в кассе для выдачи.
    /// </summary>
    public class EvGetCashBalanceDto
    {
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Прайс лист
    /// </summary>
    public class EvGetPickListDto
    {
        /// <summary>
        /// Код группы из прайса.
        /// </summary>
        public string GroupId { get; set; }
        /// <summary>
        /// фильтр строки, два варианта:
        /// 
        /// ННННННННННННН - где НННННННННННН - код товара из прайса.
        /// Если найдёт товар, то добавит (пропуская прайс).
        /// Если нет, то возвычает не найдено.
        /// 
        /// *МММ* - где ММ буквы, поиск в прайс подстроки ММ:
        /// Если найдёт товар, то добавит (пропуская прайс).
        /// Если ничего не найдено, то вернёт Список групп и товаров корня прайса.
        /// </summary>
        public string Filter { get; set; }
        /// <summary>
        /// Дерево: 
        /// Вернуться на предыдущий уровень: [*RESET*]
        ///  Список Groups и Items
        /// Создать элементы прайса
        /// Выбрать группу / товар
        /// </summary>
        public List<string> Codes { get; set; }

    }
}
namespace SstScoDto.Events
{
    public class EvGetProductDto
    {
        /// <summary>
        /// Код выбранный пользователем.
        /// </summary>
        public string InputValue { get; set; }
        /// <summary>
        /// Сканер или клавиатура.
        /// </summary>
        public InputSourceType InputSource { get; set; }
        /// <summary>
        /// Проверка цен - информация о товаре, без добавления в чек.
        /// </summary>
        public InputProductModeType Mode { get; set; }
    }
}
namespace SstScoDto.Events
{
    public enum InputProductModeType
    {
        Undefined,
        /// <summary>
        /// Проверка цен - информация о товаре, без добавления в чек.
        /// </summary>
        Pricechecker
    }
}
namespace SstScoDto.Events
{
    public class EvInitDto
    {
        /// <summary>
        /// Язык.
        /// Пустое = "" (ru-RU) русский.
        /// пр. анг язык "en_EN", вествика "vi_VN" 
        /// </summary>
        public string Lang { get; set; }
    }
}
namespace SstScoDto.Events
{
    public class EvAddPaymentDto
    {
        public PaymentTypeDto PaymentType { get; set; }
        /// <summary>
        /// Long integer amount in the same units as the receipt sums.
        /// </summary>
        public long Sum { get; set; }
        /// <summary>
        /// Код/номер карты.
        /// </summary>
        public string InputValue { get; set; }
        /// <summary>
        /// Источник платежа от сканера или клавиатуры.
        /// </summary>
        public InputSourceType InputSource { get; set; }
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Событие о внесении или изъятии денег из кассы.
    /// </summary>
    public class EvMoneyOperationDto
    {
        /// <summary>
        /// Направление: true - изъятие, false - внесение.
        /// </summary>
        public bool Out { get; set; }
        /// <summary>
        /// Always given as an amount; Out alone sets the direction, so the sign of Sum carries no
        /// meaning.
        /// </summary>
        public long Sum { get; set; }
    }
}
namespace SstScoDto.Events
{
    public class EvRemoveItemDto
    {
        public ItemType ItemType { get; set; }
        /// <summary>
        /// Receipt position Id, read together with ItemType.
        /// </summary>
        public int Id { get; set; }
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Запрос возврата.
    /// </summary>
    public class EvReturnDto
    {
        public string Mode { get; set; }
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Изменение выбранного возврата.
    /// </summary>
    public class EvReturnSelectDto
    {
        public ReturnSelectType Type { get; set; }
        /// <summary>
        /// Position Id the selection change applies to; Type says what the change is.
        /// </summary>
        public int Id { get; set; }
        public string InputValue { get; set; }
    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Отчитаться о возможности сообщения на возврат.
    /// </summary>
    public class EvReturnSelectedDto
    {

    }
}
namespace SstScoDto.Events
{
    /// <summary>
    /// Запрос, выключения POS-а.
    /// </summary>
    public class EvShutdownDto
    {
        /// <summary>
        /// Undefined (0) means no shutdown kind was chosen.
        /// </summary>
        public ShutdownType Type { get; set; }
    }
}
