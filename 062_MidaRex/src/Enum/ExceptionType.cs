namespace MidaRex.Enum
{
    /// <summary>
    /// Error codes the service can return, grouped in numeric ranges by source: 1–72, 100s, 200s
    /// through 800s. New codes must stay in their group's range, and no existing value may be
    /// renumbered because the service sends raw numbers.
    /// </summary>
    public enum ExceptionType
    {
        /// <summary>
        /// 0 is the default when a code is not recognised.
        /// </summary>
        Unknown = 0,

        #region Клиентская библиотека AVQFR-protocol-c-lib (1-72)

        /// <summary>
        /// Codes 1–72 are the protocol library errors; 72 is its catch-all.
        /// </summary>
        AVQFR_INVALID_COMMAND = 1,
        AVQFR_UNSUPPORTED_VERSION = 2,
        AVQFR_ACCESS_DENIED = 3,
        AVQFR_BAD_SERIAL_NUMBER = 4,
        AVQFR_BAD_DEVICE_MODE = 5,
        AVQFR_INTERNAL_ERROR = 6,
        AVQFR_TIMEOUT = 7,
        AVQFR_BAD_FW_UPGRADE_KEY = 8,
        AVQFR_NOT_MOUNTED = 9,
        AVQFR_NOT_FORMATTED = 10,
        AVQFR_INSUFFICIENT_SPACE = 11,
        AVQFR_FILE_IS_TOO_BIG = 12,
        AVQFR_FILE_NOT_EXIST = 13,
        AVQFR_FILE_ALREADY_EXISTS = 14,
        AVQFR_INVALID_OFFSET = 15,
        AVQFR_PROGRAM_ERROR = 16,
        AVQFR_BAD_ADDRESS = 17,
        AVQFR_ERASE_ERROR = 18,
        AVQFR_NO_CIPHER_CALLBACKS = 19,
        AVQFR_MAC_NOT_FOUND = 20,
        AVQFR_NOT_ACTUAL_KEY = 21,
        AVQFR_BAD_SIGN = 22,
        AVQFR_INCORRECT_PARAM_SIZE = 23,
        AVQFR_BAD_SYNC_REQUEST_ID = 24,
        AVQFR_BAD_FILE_INDEX = 25,
        AVQFR_NO_DATA = 26,
        AVQFR_INTEGRITY_ERROR = 27,
        AVQFR_PRNG_NOT_INITIALIZED = 28,
        AVQFR_BAD_SIGN_CTR = 29,
        AVQFR_BAD_STATUS_CODE = 30,
        AVQFR_INVALID_MODE = 31,
        AVQFR_INCORRECT_PARAM = 32,
        AVQFR_SELF_TEST_FAILURE = 33,
        AVQFR_SHIFT_IDLE_TIMEOUT = 34,
        AVQFR_BAD_KEY_AUTH_DATA = 35,
        AVQFR_INVALID_ATTR_ID = 36,
        AVQFR_BAD_KEY_TOKEN = 37,
        AVQFR_FILE_BACKUP_ERROR = 38,
        AVQFR_BAD_KEY_ID = 39,
        AVQFR_BAD_KEY = 40,
        AVQFR_ASN1_PARSE_ERROR = 41,
        AVQFR_INCORRECT_DATA_SIZE = 42,
        AVQFR_SESSIONS_LIMIT_EXCEEDED = 43,
        AVQFR_INVALID_SESSION_ID = 44,
        AVQFR_SHIFT_IS_PENDING = 45,
        AVQFR_RECEIPT_IS_PENDING = 46,
        AVQFR_RECEIPT_SUM_OVERFLOW = 47,
        AVQFR_RECEIPT_NEGATIVE_VALUE = 48,
        AVQFR_NEGATIVE_SHIFT_BALANCE = 49,
        AVQFR_SESSION_ALREADY_AUTHORIZED = 50,
        AVQFR_SESSION_NOT_AUTHORIZED = 51,
        AVQFR_SESSION_EXISTS = 52,
        AVQFR_SHIFT_IS_OPENED = 53,
        AVQFR_SHIFT_IS_CLOSED = 54,
        AVQFR_BAD_DATE_TIME = 55,
        AVQFR_BAD_CASH_REG_NUMBER = 56,
        AVQFR_BAD_CURRENCY_NAME = 57,
        AVQFR_BAD_RECEIPT_TYPE = 58,
        AVQFR_BAD_RECEIPT_NUMBER = 59,
        AVQFR_BAD_RECEIPT_COST = 60,
        AVQFR_BAD_RECEIPT_DISCOUNT = 61,
        AVQFR_BAD_RECEIPT_TOTAL = 62,
        AVQFR_BAD_RECEIPT_CENTS = 63,
        AVQFR_BAD_TAXPAYER_NUMBER = 64,
        AVQFR_BAD_CORRECTION_VALUE = 65,
        AVQFR_TOTAL_TRADE_OVERFLOW = 66,
        AVQFR_BAD_DOCUMENT_FORMAT = 67,
        AVQFR_CH_WITHDRAW_MAX_SUM = 68,
        AVQFR_CH_WITHDRAW_ONLY_BYN = 69,
        AVQFR_MAX_DOC_COUNT_OVERFLOW = 70,
        AVQFR_TOO_MANY_ITEMS = 71,
        AVQFR_UNKNOWN = 72,

        #endregion

        #region The parser for tokenized TLV objects

        /// <summary>
        /// Методу ParseTlvToken передана пустая строка
        /// </summary>
        TR_EMPTY_INPUT = 100,

        /// <summary>
        /// ParseTlvToken: Обнаружен тег неизвестного типа
        /// </summary>
        TR_INVALID_TYPE = 101,

        /// <summary>
        /// ParseTlvToken: Неожиданный конец токенизированной TLV-структуры. 
        /// Попытка получить индекс также за пределами (конец списка =! Индекс)
        /// </summary>
        TR_INSUFFICIENT_BYTES = 102,

        #endregion

        #region Библиотека libusb

        /// <summary>
        /// Input/output error
        /// </summary>
        USB_IO = 200,

        /// <summary>
        /// Invalid parameter
        /// </summary>
        USB_INVALID_PARAM = 201,

        /// <summary>
        /// Access denied (insufficient permissions)
        /// </summary>
        USB_ACCESS = 202,

        /// <summary>
        /// No such device (it may have been disconnected)
        /// </summary>
        USB_NO_DEVICE = 203,

        /// <summary>
        /// Entity not found
        /// </summary>
        USB_NOT_FOUND = 204,

        /// <summary>
        /// Resource busy
        /// </summary>
        USB_BUSY = 205,

        /// <summary>
        /// Operation timed out
        /// </summary>
        USB_TIMEOUT = 206,

        /// <summary>
        /// Overflow
        /// </summary>
        USB_OVERFLOW = 207,

        /// <summary>
        /// Pipe error
        /// </summary>
        USB_PIPE = 208,

        /// <summary>
        /// System call interrupted (perhaps due to signal)
        /// </summary>
        USB_INTERRUPTED = 209,

        /// <summary>
        /// Insufficient memory
        /// </summary>
        USB_NO_MEM = 210,

        /// <summary>
        /// Operation not supported or unimplemented on this platform
        /// </summary>
        USB_NOT_SUPPORTED = 211,

        /// <summary>
        /// Other error
        /// </summary>
        USB_OTHER = 213,

        /// <summary>
        /// Malformed string descriptor
        /// </summary>
        USB_BAD_DESCRIPTOR = 212,

        #endregion

        #region Клиентская библиотека certinfo

        /// <summary>
        /// Не указан идентификатор ТРК
        /// </summary>
        CRT_MISSING_DEVICE_ID = 300,

        /// <summary>
        /// Missing the certificate of the UNP
        /// </summary>
        CRT_MISSING_OWNER_TAX_NUMBER = 301,

        /// <summary>
        /// Not specified identifier provider
        /// </summary>
        CRT_MISSING_OPERATOR_CODE = 302,

        /// <summary>
        /// Not specified serial number
        /// </summary>
        CRT_MISSING_SERIAL_NUMBER = 303,

        /// <summary>
        /// Not specified name
        /// </summary>
        CRT_MISSING_OWNER_NAME = 304,

        /// <summary>
        /// The legal address
        /// </summary>
        CRT_MISSING_LEGAL_ADDR = 305,

        /// <summary>
        /// Missing number certificate
        /// </summary>
        CRT_MISSING_CERT_SERIAL = 306,

        /// <summary>
        /// The certificate for this token is not valid. 
        /// Token Initialization is impossible
        /// </summary>
        CRT_INVALID = 307,

        #endregion

        #region Клиентская библиотека AVTPCR-protocol-c-lib

        /// <summary>
        /// The only code in the 400 range.
        /// </summary>
        AVTPCR_ATTR_NOT_FOUND = 400,

        #endregion

        #region Классы оболочки в tin-lib

        /// <summary>
        /// Длина кода товара < min_code_len (5) или > max_code_len (50)
        /// </summary>
        TIN_CODE_LEN = 500,

        /// <summary>
        /// Не указано наименование товара
        /// </summary>
        TIN_EMPTY_NAME = 501,

        /// <summary>
        /// Длина наименования товара < min_name_len (1) или > max_name_len (200)
        /// </summary>
        TIN_NAME_LEN = 502,

        /// <summary>
        /// Неверный формат кода GTIN (должен быть 14 цифр)
        /// </summary>
        TIN_INVALID_GTIN = 503,

        /// <summary>
        /// Отдел могут быть открыты только положительные суммы
        /// </summary>
        TIN_ZERO_SUM = 504,

        /// <summary>
        /// Отдел могут быть открыты только положительные суммы
        /// </summary>
        TIN_NEGATIVE_SUM = 505,

        /// <summary>
        /// Переполнение
        /// </summary>
        TIN_SUM_OVERFLOW = 506,

        /// <summary>
        /// Переполнение
        /// </summary>
        TIN_QUANTITY_OVERFLOW = 507,

        /// <summary>
        /// Количество должно быть положительным
        /// </summary>
        TIN_ZERO_QUANTITY = 508,

        /// <summary>
        /// CashierName должно присутствовать.
        /// </summary>
        TIN_EMPTY_CASHIER = 509,

        /// <summary>
        /// Нет открытых отделений. 
        /// Должен быть открыт хотя бы один товар перед оплатой
        /// </summary>
        TIN_NO_ITEMS = 510,

        /// <summary>
        /// Род достигнут лимит товаров за чек
        /// </summary>
        TIN_MAX_ITEMS = 511,

        /// <summary>
        /// Превышена сумма покупки
        /// </summary>
        TIN_NOT_ENOUGH_MONEY = 512,

        /// <summary>
        /// Переполнение
        /// </summary>
        TIN_CASHLESS_OVERFLOW = 513,

        /// <summary>
        /// Переполнение
        /// </summary>
        TIN_CASH_OVERFLOW = 514,

        /// <summary>
        /// Change не может иметь отрицательное значение
        /// </summary>
        TIN_NEGATIVE_CHANGE = 515,

        /// <summary>
        /// Длина Cashier <min_cashier_len (1) или > max_cashier_len (100).
        /// </summary>
        TIN_CASHIER_LEN = 516,

        /// <summary>
        /// В почтовом ящике кассира недостаточно наличности
        /// </summary>
        TIN_NOT_ENOUGH_CASH_IN = 517,

        /// <summary>
        /// В случае возвращения только разрешается 
        /// отмененный чек тип продаж
        /// </summary>
        TIN_ONLY_SALE_ROLLBACK = 518,

        /// <summary>
        /// Количество товара с кодом маркировки может быть
        /// единицей или дробной единицей, если NumDigits > 0
        /// </summary>
        TIN_MARKING_QUANTITY_1 = 519,

        /// <summary>
        /// More than 1 cash payment is not permitted
        /// </summary>
        TIN_MULTIPLE_CASH_PAYMENTS = 520,

        /// <summary>
        /// Up to 4 marking codes are allowed per one item
        /// </summary>
        TIN_TOO_MANY_MARKING_CODES = 521,

        /// <summary>
        /// Multiple marking codes are permitted only 
        /// if there’re multiple items
        /// </summary>
        TIN_MULTIPLE_MARKING_CODES = 522,

        /// <summary>
        /// The length of the marking code is out of bounds
        /// </summary>
        TIN_MARKING_CODE_LEN = 523,

        /// <summary>
        /// The marking code is set without an GTIN
        /// </summary>
        TIN_MARKING_CODE_WITHOUT_GTIN = 524,

        /// <summary>
        /// Up to 500 cheque discounts is permitted
        /// </summary>
        TIN_TOO_MANY_DISCOUNTS = 525,

        /// <summary>
        /// Up to 500 cheque markups is permitted
        /// </summary>
        TIN_TOO_MANY_MARKUPS = 526,

        /// <summary>
        /// The items list is empty
        /// </summary>
        TIN_EMPTY_ITEMS = 527,

        /// <summary>
        /// Missing LastSale details
        /// </summary>
        TIN_MISSING_LAST_SALE = 528,

        #endregion

        #region App_tsrv

        /// <summary>
        /// Приложение не было настроено
        /// </summary>
        TSRV_APP_WAS_NOT_CONFIGURED = 600,

        /// <summary>
        /// Путь Unix сокета не указан
        /// </summary>
        TSRV_EMPTY_ADDRESS = 601,

        /// <summary>
        /// TSrv1RestDispatcher - Не удалось найти зарегистрированный обработчик биллинга
        /// </summary>
        TSRV_DISPATCHER_NOT_FOUND = 602,

        /// <summary>
        /// Ошибка десериализации TSrv1RestDispatcher (' + request.ToString () + error.ToString () +')
        /// </summary>
        TSRV_DESERIALIZE_ERROR = 603,

        /// <summary>
        /// Sits between 603 and 605; it must keep 604 to stay aligned with the service.
        /// </summary>
        TSRV_EMPTY_MSG_DATA = 604,

        /// <summary>
        /// TSrv1RestDispatcher - Действие не найдено (method = '+ trimmed_method;' URI = '+ URI;)
        /// </summary>
        TSRV_ACTION_NOT_FOUND = 605,

        /// <summary>
        /// Неверный заголовок - идентификатор сертификата не найден, ошибка идентификации
        /// </summary>
        TSRV_INVALID_HEADER = 606,

        /// <summary>
        /// Не найдено связанное устройство токена. Попросите пользователя подключить его к компьютеру
        /// </summary>
        TSRV_TOKEN_NOT_FOUND = 607,

        /// <summary>
        /// Неверная дробная сумма в плавающем типе, можное значение:
        /// CloseShift - 360
        /// PayIn - 360
        /// PayOut - 360
        /// CDiscount - 360
        /// CMarkup - 360
        /// </summary>
        TSRV_INVALID_SUM_DEC_PART = 608,

        /// <summary>
        /// Неверная часть десяти тысяч количества в плавающем типе, можное значение:
        /// CloseShift - 360
        /// BarCode - 600
        /// PLU - 600
        /// </summary>
        TSRV_INVALID_QUANTITY_DEC_PART = 609,

        /// <summary>
        /// Отрицательный CDDs
        /// CloseShift - 360
        /// </summary>
        TSRV_NEGATIVE_CHEQUE_DISCOUNT = 610,

        /// <summary>
        /// Токен не активен: пожалуйста, активируйте его с помощью кнопочной платы управления
        /// </summary>
        TSRV_TOKEN_NOT_ACTIVE = 611,

        /// <summary>
        /// Предмет не найден при проверке наличия
        /// </summary>
        TSRV_ITEM_NOT_FOUND = 612,

        #endregion

        #region Библиотека принтеров инфиксов

        /// <summary>
        /// Ошибка IOUSB
        /// </summary>
        PR_IO_ERROR = 700,

        /// <summary>
        /// Не найден инфикс
        /// </summary>
        PR_NOT_FOUND = 701,

        /// <summary>
        /// USB-ошибка при обмене
        /// </summary>
        PR_USB_ERROR = 702,

        #endregion

        #region Ordered Storage API

        /// <summary>
        /// Не удалось удалить
        /// </summary>
        TORD_FAILED_TO_REMOVE = 800,

        /// <summary>
        /// не удалось десериализовать
        /// </summary>
        TORD_FAILED_TO_DESER = 801,

        /// <summary>
        /// Чтение не удалось
        /// </summary>
        TORD_READ_FAILED = 802,

        /// <summary>
        /// Запись не удалась
        /// </summary>
        TORD_WRITE_FAILED = 803,

        /// <summary>
        /// Данные не найдены
        /// </summary>
        TORD_NOT_FOUND = 804,

        #endregion

        #region Драйвер кассы

        /// <summary>
        /// Смена не найдена на сервере (открытие смены её не находит)
        /// </summary>
        SmenaNotFoundServer = 900,

        #endregion
    }
}
