namespace QuaneRen.MP2003.MobileDataServer.Proxy
{
    /// <summary>
    /// Статус работы сервиса прокси-сервера.
    /// </summary>
    internal enum ProxyServiceStatus
    {
        /// <summary>
        /// Сервис стартует.
        /// </summary>
        Starting,
        /// <summary>
        /// Сервис запущен.
        /// </summary>
        Started,
        /// <summary>
        /// Сервис останавливается.
        /// </summary>
        Stoping,
        /// <summary>
        /// Сервис остановлен.
        /// </summary>
        Stoped
    }

}
