namespace QuaneRen.CashDesk.WebService.Environment
{
    /// <summary>
    /// Постоянные клиента удалённого администрирования.
    /// </summary>
    public static class EnvironmentConst
    {
        public const string ECCWebServiceName = "Удалённое администрирование";

        /// <summary>
        /// Путь запроса на сервисе удалённого администрирования: POST http://ip:port/CashDeskEvent.
        /// </summary>
        public const string EventPath = "CashDeskEvent";

        public const int RequestTimeout = 10000;
    }
}
