namespace AlriLia.Configuration
{
    /// <summary>
    /// Конфигурационные данные для подключения к банку
    /// </summary>
    public class PosConfigurationInfo
    {
        /// <summary>
        /// IP-адрес банка
        /// </summary>
        public string IpAddress { get; set; }
        /// <summary>
        /// Порт банка
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// Интервал в мсек таймера для подключения к банку: 500
        /// </summary>
        public int TimerInterval { get; set; }
        /// <summary>
        /// Интервал отправки пакетов: 1000
        /// </summary>
        public int SendInterval { get; set; }
        /// <summary>
        /// Количество попыток подключений: 5 
        /// </summary>
        public int AttemptCounts { get; set; }
        /// <summary>
        /// Путь к папке банка
        /// </summary>
        public string BankFolderPath { get; set; }
        /// <summary>
        /// Логирование включено: False 
        /// </summary>
        public bool IsLoging { get; set; }
        /// <summary>
        /// Включён режим СФО
        /// </summary>
        public bool IsSco { get; set; }
    }
}
