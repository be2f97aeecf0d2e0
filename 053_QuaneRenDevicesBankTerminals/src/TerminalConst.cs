namespace QuaneRen.Devices.BankTerminals
{
    /// <summary>
    /// Значения по умолчанию терминала процессингового центра и имена его временного файла.
    /// </summary>
    internal static class TerminalConst
    {
        /// <summary>Адрес сервера процессингового центра</summary>
        public const string ServerLocation = "127.0.0.1";

        /// <summary>Порт службы счетов процессингового центра</summary>
        public const int ServerPort = 7576;

        /// <summary>Тайм-аут запроса, сек.</summary>
        public const int RequestTimeout = 30;

        /// <summary>Схема оплат по умолчанию</summary>
        public const int PaymentSchemaID = 1;

        /// <summary>Длина пин-кода карты</summary>
        public const int PINCodeLength = 4;

        /// <summary>Временный файл неотмененной транзакции (в каталоге программы, к имени добавляется _ИдУстройства.xml)</summary>
        public const string TempXmlFile = "MpCpTerminalCancel";

        /// <summary>Корневой элемент временного файла</summary>
        public const string Root = "CancelDocument";

        /// <summary>Элемент с идентификатором отменяемой транзакции</summary>
        public const string CancelTransactionID = "CancelTransactionID";
    }

    /// <summary>
    /// Дополнительные параметры транзакции терминала.
    /// </summary>
    internal enum ExtParameters
    {
        EnterPincode = 1,

        /// <summary>Номер карты (TS-сервер, BankTerminalWrapper.CardExternalNumberParameterKind)</summary>
        CardNumber = 100000
    }
}
