using System.Collections.Generic;

namespace Caldavex.Integration.ClientSDK.Configuration
{
    /// <summary>
    /// Настройки клиента: адреса процессинга, авторизации, таймауты, ключи подписи, журнал и офлайн-режим.
    /// </summary>
    public class ClientConfiguration
    {
        public ClientConfiguration()
        {
            UrlHolder = new UrlHolder();
            OfflineConfiguration = new OfflineConfiguration();
            Timeout = 30000;
            ReadWriteTimeout = 30000;
            AttemptCount = 1;
            KeepAlive = true;
            Security = "Default";
        }

        /// <summary>Адреса процессинга (основной и резервные).</summary>
        public UrlHolder UrlHolder { get; set; }

        /// <summary>Логины процессинга и их пароли.</summary>
        public Dictionary<string, string> Auths { get; set; }

        public ProxySettings ProxySettings { get; set; }

        /// <summary>Таймаут запроса, мс.</summary>
        public int Timeout { get; set; }

        /// <summary>Таймаут чтения и записи, мс.</summary>
        public int ReadWriteTimeout { get; set; }

        /// <summary>Число попыток запроса при таймауте (не меньше 1).</summary>
        public int AttemptCount { get; set; }

        public bool KeepAlive { get; set; }

        /// <summary>Протокол безопасности: имя ExtendedSecurityProtocolType.</summary>
        public string Security { get; set; }

        /// <summary>Закрытый ключ подписи запросов (PFX); пусто - запросы не подписываются.</summary>
        public string PfxPrivateKeyPath { get; set; }

        public string PfxPrivateKeyPassword { get; set; }

        /// <summary>Открытый ключ процессинга (PEM) для проверки подписи ответов; пусто - не проверяется.</summary>
        public string CaldavexPemPublicKeyPath { get; set; }

        public bool LoggingEnabled { get; set; }

        public string LogPath { get; set; }

        public bool OfflineEnabled { get; set; }

        public OfflineConfiguration OfflineConfiguration { get; set; }

        /// <summary>Пароль логина (нет такого логина - пустая строка).</summary>
        public string TryToGetPassword(string login)
        {
            string password;
            return Auths != null && login != null && Auths.TryGetValue(login, out password) ? password ?? string.Empty : string.Empty;
        }
    }

    /// <summary>
    /// Офлайн-режим: папки сохранённых чеков и периоды их отправки.
    /// </summary>
    public class OfflineConfiguration
    {
        public OfflineConfiguration()
        {
            ChequePath = "Offline";
            ChequePathTemp = "OfflineTemp";
            FailChequePath = "OfflineFail";
            DirectoryCheckPeriodMillisecond = 60000;
            TempFileDeleteMinute = 60;
            RandomStartValueMillisecond = 0;
            RandomEndValueMillisecond = 1000;
        }

        /// <summary>Папка очереди чеков (может содержать формат даты: {0:yyyyMMdd}).</summary>
        public string ChequePath { get; set; }

        /// <summary>Папка чеков незавершённых покупок.</summary>
        public string ChequePathTemp { get; set; }

        /// <summary>Папка чеков, отклонённых процессингом.</summary>
        public string FailChequePath { get; set; }

        public int DirectoryCheckPeriodMillisecond { get; set; }

        public int TempFileDeleteMinute { get; set; }

        public int RandomStartValueMillisecond { get; set; }

        public int RandomEndValueMillisecond { get; set; }
    }

    public class ProxySettings
    {
        public string Url { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }
    }

    /// <summary>
    /// Адреса процессинга по кругу: текущий и переход к следующему.
    /// </summary>
    public class UrlHolder
    {
        private readonly List<string> urls = new List<string>();
        private int current;

        public void Add(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                urls.Add(url.Trim());
            }
        }

        public string Current()
        {
            if (urls.Count == 0)
            {
                throw new System.InvalidOperationException("В конфигурации не задан адрес процессинга (Url)");
            }
            return urls[current];
        }

        public int GetUrlsCount()
        {
            return urls.Count;
        }

        public void GoToNext()
        {
            if (urls.Count > 0)
            {
                current = (current + 1) % urls.Count;
            }
        }

        public void GoTo(int index)
        {
            current = index;
        }

        public IList<string> Urls
        {
            get { return urls.AsReadOnly(); }
        }
    }
}
