/*
 * Declares the fixed numeric codes for DorneLix: one large error-code enumeration whose members
 * are grouped by prefix into blocks of hundreds, and smaller enumerations for item codes, receipt
 * line and footer kinds, message kinds, payments, print modes, receipt kinds, status and tax
 * rates. Every member has an explicit value, so reordering members keeps their numbers. Each type
 * has a zero member, which is what a default or unassigned field of that type holds.
 */
using System;

namespace DorneLix.Enum
{
    /// <summary>
    /// Unknown (0) is the default value and is a separate member from AVQFR_UNKNOWN (66). The
    /// numbers between blocks, such as 67 to 99, have no name, so casting 70 gives an unnamed value
    /// for which Enum.IsDefined returns false.
    /// </summary>
    public enum ExceptionType
    {
        Unknown = 0,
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
        AVQFR_BAD_SIGN_CTR = 28,
        AVQFR_BAD_STATUS_CODE = 29,
        AVQFR_INVALID_MODE = 30,
        AVQFR_INCORRECT_PARAM = 31,
        AVQFR_SELF_TEST_FAILURE = 32,
        AVQFR_SHIFT_IDLE_TIMEOUT = 33,
        AVQFR_BAD_KEY_AUTH_DATA = 34,
        AVQFR_INVALID_ATTR_ID = 35,
        AVQFR_BAD_KEY_TOKEN = 36,
        AVQFR_FILE_BACKUP_ERROR = 37,
        AVQFR_BAD_KEY_ID = 38,
        AVQFR_BAD_KEY = 39,
        AVQFR_ASN1_PARSE_ERROR = 40,
        AVQFR_INCORRECT_DATA_SIZE = 41,
        AVQFR_SESSIONS_LIMIT_EXCEEDED = 42,
        AVQFR_INVALID_SESSION_ID = 43,
        AVQFR_SHIFT_IS_PENDING = 44,
        AVQFR_RECEIPT_IS_PENDING = 45,
        AVQFR_RECEIPT_SUM_OVERFLOW = 46,
        AVQFR_RECEIPT_NEGATIVE_VALUE = 47,
        AVQFR_NEGATIVE_SHIFT_BALANCE = 48,
        AVQFR_SESSION_ALREADY_AUTHORIZED = 49,
        AVQFR_SESSION_NOT_AUTHORIZED = 50,
        AVQFR_SESSION_EXISTS = 51,
        AVQFR_SHIFT_IS_OPENED = 52,
        AVQFR_SHIFT_IS_CLOSED = 53,
        AVQFR_BAD_DATE_TIME = 54,
        AVQFR_BAD_CASH_REG_NUMBER = 55,
        AVQFR_BAD_CURRENCY_NAME = 56,
        AVQFR_BAD_RECEIPT_TYPE = 57,
        AVQFR_BAD_RECEIPT_NUMBER = 58,
        AVQFR_BAD_RECEIPT_COST = 59,
        AVQFR_BAD_RECEIPT_DISCOUNT = 60,
        AVQFR_BAD_RECEIPT_TOTAL = 61,
        AVQFR_BAD_RECEIPT_CENTS = 62,
        AVQFR_BAD_TAXPAYER_NUMBER = 63,
        AVQFR_BAD_CORRECTION_VALUE = 64,
        AVQFR_TOTAL_TRADE_OVERFLOW = 65,
        AVQFR_UNKNOWN = 66,
        /// <summary>
        /// The TR block occupies 100 to 102.
        /// </summary>
        TR_EMPTY_INPUT = 100,
        TR_INVALID_TYPE = 101,
        TR_INSUFFICIENT_BYTES = 102,
        /// <summary>
        /// The USB block runs from 200 to 213.
        /// </summary>
        USB_IO = 200,
        USB_INVALID_PARAM = 201,
        USB_ACCESS = 202,
        USB_NO_DEVICE = 203,
        USB_NOT_FOUND = 204,
        USB_BUSY = 205,
        USB_TIMEOUT = 206,
        USB_OVERFLOW = 207,
        USB_PIPE = 208,
        USB_INTERRUPTED = 209,
        USB_NO_MEM = 210,
        USB_NOT_SUPPORTED = 211,
        USB_BAD_DESCRIPTOR = 212,
        USB_OTHER = 213,
        /// <summary>
        /// The CRT block runs from 300 to 306.
        /// </summary>
        CRT_MISSING_DEVICE_ID = 300,
        CRT_MISSING_OWNER_TAX_NUMBER = 301,
        CRT_MISSING_OPERATOR_CODE = 302,
        CRT_MISSING_SERIAL_NUMBER = 303,
        CRT_MISSING_OWNER_NAME = 304,
        CRT_MISSING_CERT_SERIAL = 305,
        CRT_INVALID = 306,
        /// <summary>
        /// AVTPCR_ATTR_NOT_FOUND is the only member in the 400 block.
        /// </summary>
        AVTPCR_ATTR_NOT_FOUND = 400,
        /// <summary>
        /// The TIN block runs from 500 to 517.
        /// </summary>
        TIN_CODE_LEN = 500,
        TIN_EMPTY_NAME = 501,
        TIN_NAME_LEN = 502,
        TIN_INVALID_GTIN = 503,
        TIN_ZERO_SUM = 504,
        TIN_NEGATIVE_SUM = 505,
        TIN_SUM_OVERFLOW = 506,
        TIN_QUANTITY_OVERFLOW = 507,
        TIN_ZERO_QUANTITY = 508,
        TIN_EMPTY_CASHIER = 509,
        TIN_NO_ITEMS = 510,
        TIN_MAX_ITEMS = 511,
        TIN_NOT_ENOUGH_MONEY = 512,
        TIN_CASHLESS_OVERFLOW = 513,
        TIN_CASH_OVERFLOW = 514,
        TIN_NEGATIVE_CHANGE = 515,
        TIN_CASHIER_LEN = 516,
        TIN_NOT_ENOUGH_CASH_IN = 517,
        /// <summary>
        /// The TSRV block runs from 600 to 612.
        /// </summary>
        TSRV_APP_WAS_NOT_CONFIGURED = 600,
        TSRV_EMPTY_ADDRESS = 601,
        TSRV_DISPATCHER_NOT_FOUND = 602,
        TSRV_DESERIALIZE_ERROR = 603,
        TSRV_EMPTY_MSG_DATA = 604,
        TSRV_ACTION_NOT_FOUND = 605,
        TSRV_INVALID_HEADER = 606,
        TSRV_TOKEN_NOT_FOUND = 607,
        TSRV_INVALID_SUM_DEC_PART = 608,
        TSRV_INVALID_QUANTITY_DEC_PART = 609,
        TSRV_NEGATIVE_CHEQUE_DISCOUNT = 610,
        TSRV_TOKEN_NOT_ACTIVE = 611,
        TSRV_ITEM_NOT_FOUND = 612,
        /// <summary>
        /// The PR, SM and TORD blocks each start at a round hundred: 700, 800 and 900.
        /// </summary>
        PR_IO_ERROR = 700,
        PR_NOT_FOUND = 701,
        PR_USB_ERROR = 702,
        SM_SESSION_EXISTS = 800,
        SM_INVALID_SESSION = 801,
        SM_SID_NOT_FOUND = 802,
        TORD_FAILED_TO_REMOVE = 900,
        TORD_FAILED_TO_DESER = 901,
        TORD_READ_FAILED = 902,
        TORD_WRITE_FAILED = 903,
        TORD_NOT_FOUND = 904
    }
    /// <summary>
    /// Value 2 is skipped, so Service is 3 and Avans is 4. A cast from 2 yields an unnamed value.
    /// </summary>
    public enum ItemCodeType
    {
        PlainCode = 0,
        Gtin = 1,
        Service = 3,
        Avans = 4
    }
    /// <summary>
    /// Values 0 to 3 match LineType numerically, but value 1 is TextBold here and TextCenter there.
    /// A numeric cast between the two types maps TextBold to TextCenter.
    /// </summary>
    public enum ItemFooterCommentType
    {
        Text = 0,
        TextBold = 1,
        QrCode = 2,
        Code128 = 3
    }
    /// <summary>
    /// EscPos (4) and Image (5) have no counterpart in ItemFooterCommentType.
    /// </summary>
    public enum LineType
    {
        Text = 0,
        TextCenter = 1,
        QrCode = 2,
        Code128 = 3,
        EscPos = 4,
        Image = 5,
    }
    /// <summary>
    /// Member names are lowercase, so ToString yields "send", "ping" and so on exactly as written.
    /// </summary>
    public enum MessageType
    {
        send = 0,
        ping = 1,
        pong = 2,
        error = 3
    }
    public enum PaymentType
    {
        cash = 0,
        cashless = 1,
        other = 2
    }
    /// <summary>
    /// Because NotPrint is 0, a default PrintType value means no printing.
    /// </summary>
    public enum PrintType
    {
        NotPrint = 0,
        Print = 1,
        QrPrint = 2,
    }
    /// <summary>
    /// The default ReceiptType is deposit (0), not sale, which is 4.
    /// </summary>
    public enum ReceiptType
    {
        deposit = 0,
        withdraw = 1,
        money_back = 2,
        rollback = 3,
        sale = 4,
        z_report = 5,
    }
    /// <summary>
    /// The default value is unknown (0), which is distinct from both blocked and active.
    /// </summary>
    public enum SkoStatusType
    {
        unknown = 0,
        blocked = 1,
        active = 2
    }
    /// <summary>
    /// The numeric values are positions, not percentages. For example, (int)TaxRateType.tax20 is 2
    /// and tax25 is 3.
    /// </summary>
    public enum TaxRateType
    {
        tax0 = 0,
        tax10 = 1,
        tax20 = 2,
        tax25 = 3
    }
}
