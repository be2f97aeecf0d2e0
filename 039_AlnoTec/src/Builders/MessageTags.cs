namespace AlnoTec.Builders
{
    /// <summary>
    /// Tags of the host messages (private class). A request is the constructed object Request
    /// holding primitive objects; the reply is the constructed object Response. Values are ASCII
    /// text, the slip text is in code page 1251.
    /// </summary>
    internal static class MessageTags
    {
        internal const int Request = 0xE1;
        internal const int Response = 0xE2;

        /// <summary>Код операции (OperationCodes)</summary>
        internal const int Operation = 0xC1;
        /// <summary>Номер кассы</summary>
        internal const int EcrNumber = 0xC2;
        /// <summary>Номер чека кассы (в ответе - RCode)</summary>
        internal const int EcrRecNumber = 0xC3;
        /// <summary>Сумма в копейках</summary>
        internal const int Amount = 0xC4;
        /// <summary>Код валюты</summary>
        internal const int Currency = 0xC5;
        /// <summary>Тип отчета: 0 краткий, 1 полный, 2 журнал операций</summary>
        internal const int ReportType = 0xC6;
        /// <summary>Итог: 0 одобрено, 1 отказ, 2 не определен, 3 нужна автоотмена, 4 см. журнал</summary>
        internal const int Status = 0xC7;
        /// <summary>Код ответа хоста</summary>
        internal const int HostCode = 0xC8;
        /// <summary>Текст ответа хоста</summary>
        internal const int HostText = 0xC9;
        /// <summary>Код авторизации</summary>
        internal const int AuthCode = 0xCA;
        /// <summary>Номер карты (маскированный)</summary>
        internal const int Pan = 0xCB;
        /// <summary>Текст чека (слипа)</summary>
        internal const int Check = 0xCC;
    }

    /// <summary>
    /// Operation codes sent in MessageTags.Operation.
    /// </summary>
    internal static class OperationCodes
    {
        internal const string Sale = "1";
        internal const string Refund = "2";
        internal const string Cancel = "3";
        internal const string AutoCancel = "4";
        internal const string Settlement = "5";
        internal const string Report = "6";
        internal const string PinpadTest = "7";
        internal const string ReadJournal = "8";
        internal const string CashWithdrawal = "9";
    }
}
