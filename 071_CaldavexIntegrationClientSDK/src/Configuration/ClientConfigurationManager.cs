/*
 * Builds a ClientConfiguration from an XML file, an XML string or an array of "key=value" strings.
 * All three paths end in the private Set method, which maps a key name to a configuration field
 * and converts the text value. The XML path first flattens elements into such keys, prefixing
 * children of Offline with "Offline." and turning its Enabled attribute into OfflineEnabled. Keys
 * that Set does not name are ignored without error. For a repeated scalar key the last one read
 * wins, while Url and Auth entries accumulate. ConfigToString renders a finished configuration for
 * logging.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Caldavex.Integration.ClientSDK.Configuration
{
    /// <summary>
    /// Читает настройки клиента из XML (файл или строка) или из строк "ключ=значение". В XML ключ - имя элемента
    /// под корнем (Url, Timeout, ...; Url и Auth могут повторяться, Auth - атрибуты Login и Password), в офлайн-
    /// режиме - элементы под Offline; в строках - "Url=...", "Auth=логин:пароль", "Offline.ChequePath=...".
    /// </summary>
    public class ClientConfigurationManager
    {
        public ClientConfiguration InitializeFromFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return FromXml(doc);
        }

        public ClientConfiguration InitializeFromXmlString(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return FromXml(doc);
        }

        /// <summary>
        /// A null array counts as empty. Each entry is split at its first '=', so the value may
        /// itself contain '=': "Auth=user:pa=ss" gives key "Auth" and value "user:pa=ss". Entries
        /// that are null, lack '=' or start with it (eq &lt;= 0) are skipped.
        /// </summary>
        public ClientConfiguration InitializeFromKeyValueStringsArray(string[] args)
        {
            ClientConfiguration config = new ClientConfiguration();
            foreach (string arg in args ?? new string[0])
            {
                int eq = arg == null ? -1 : arg.IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }
                Set(config, arg.Substring(0, eq).Trim(), arg.Substring(eq + 1).Trim());
            }
            return config;
        }

        /// <summary>Настройки текстом для журнала (пароли скрыты).</summary>
        public string ConfigToString(ClientConfiguration config)
        {
            // Only logins, the keys of Auths, are written; Auth passwords, PfxPrivateKeyPassword
            // and ProxyPassword are never appended.
            StringBuilder sb = new StringBuilder();
            sb.Append("Url: ").Append(string.Join(", ", new List<string>(config.UrlHolder.Urls).ToArray())).AppendLine();
            sb.Append("Logins: ").Append(config.Auths == null ? string.Empty : string.Join(", ", new List<string>(config.Auths.Keys).ToArray())).AppendLine();
            sb.Append("Timeout: ").Append(config.Timeout).Append(", ReadWriteTimeout: ").Append(config.ReadWriteTimeout)
                .Append(", AttemptCount: ").Append(config.AttemptCount).Append(", KeepAlive: ").Append(config.KeepAlive).AppendLine();
            sb.Append("Security: ").Append(config.Security).AppendLine();
            sb.Append("Proxy: ").Append(config.ProxySettings == null ? string.Empty : config.ProxySettings.Url).AppendLine();
            sb.Append("Pfx: ").Append(config.PfxPrivateKeyPath).Append(", Pem: ").Append(config.CaldavexPemPublicKeyPath).AppendLine();
            sb.Append("Logging: ").Append(config.LoggingEnabled).Append(" ").Append(config.LogPath).AppendLine();
            sb.Append("Offline: ").Append(config.OfflineEnabled).Append(" ").Append(config.OfflineConfiguration.ChequePath);
            return sb.ToString();
        }

        private static ClientConfiguration FromXml(XmlDocument doc)
        {
            ClientConfiguration config = new ClientConfiguration();
            // Without a root element the default configuration is returned unchanged.
            if (doc.DocumentElement == null)
            {
                return config;
            }
            // Only direct children of the root are read; comments and text nodes are dropped by
            // the XmlElement check.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    continue;
                }
                if (element.Name == "Auth")
                {
                    // GetAttribute returns an empty string for a missing attribute, so an Auth
                    // element without Login registers the empty login.
                    AddAuth(config, element.GetAttribute("Login"), element.GetAttribute("Password"));
                }
                else if (element.Name == "Offline")
                {
                    foreach (XmlNode child in element.ChildNodes)
                    {
                        if (child is XmlElement)
                        {
                            Set(config, "Offline." + child.Name, child.InnerText.Trim());
                        }
                    }
                    // Enabled is applied after the child elements, and a root-level OfflineEnabled
                    // element that comes later in the document overrides it in turn.
                    if (element.HasAttribute("Enabled"))
                    {
                        Set(config, "OfflineEnabled", element.GetAttribute("Enabled"));
                    }
                }
                else if (element.Name != "log4net")
                {
                    Set(config, element.Name, element.InnerText.Trim());
                }
            }
            return config;
        }

        /// <summary>
        /// Creates the Auths dictionary on first use. A repeated login replaces the earlier
        /// password, and a null login or password becomes an empty string.
        /// </summary>
        private static void AddAuth(ClientConfiguration config, string login, string password)
        {
            if (config.Auths == null)
            {
                config.Auths = new Dictionary<string, string>();
            }
            config.Auths[login ?? string.Empty] = password ?? string.Empty;
        }

        private static void Set(ClientConfiguration config, string key, string value)
        {
            OfflineConfiguration offline = config.OfflineConfiguration;
            switch (key)
            {
                case "Url": config.UrlHolder.Add(value); break;
                // The value is split at its first colon, so a password may contain colons:
                // "user:a:b" gives login "user" and password "a:b". With no colon, the whole value
                // is the login and the password is empty.
                case "Auth":
                    int colon = value.IndexOf(':');
                    AddAuth(config, colon < 0 ? value : value.Substring(0, colon), colon < 0 ? string.Empty : value.Substring(colon + 1));
                    break;
                case "Timeout": config.Timeout = ToInt(value); break;
                case "ReadWriteTimeout": config.ReadWriteTimeout = ToInt(value); break;
                // Values below 1 are raised to 1: "0" and "-3" both give 1.
                case "AttemptCount": config.AttemptCount = Math.Max(1, ToInt(value)); break;
                case "KeepAlive": config.KeepAlive = ToBool(value); break;
                case "Security": config.Security = value; break;
                case "PfxPrivateKeyPath": config.PfxPrivateKeyPath = value; break;
                case "PfxPrivateKeyPassword": config.PfxPrivateKeyPassword = value; break;
                case "CaldavexPemPublicKeyPath": config.CaldavexPemPublicKeyPath = value; break;
                case "LoggingEnabled": config.LoggingEnabled = ToBool(value); break;
                case "LogPath": config.LogPath = value; break;
                case "OfflineEnabled": config.OfflineEnabled = ToBool(value); break;
                // Proxy creates the settings object on demand, so the three proxy keys work in any
                // order.
                case "ProxyUrl": Proxy(config).Url = value; break;
                case "ProxyLogin": Proxy(config).Login = value; break;
                case "ProxyPassword": Proxy(config).Password = value; break;
                case "Offline.ChequePath": offline.ChequePath = value; break;
                case "Offline.ChequePathTemp": offline.ChequePathTemp = value; break;
                case "Offline.FailChequePath": offline.FailChequePath = value; break;
                case "Offline.DirectoryCheckPeriodMillisecond": offline.DirectoryCheckPeriodMillisecond = ToInt(value); break;
                case "Offline.TempFileDeleteMinute": offline.TempFileDeleteMinute = ToInt(value); break;
                case "Offline.RandomStartValueMillisecond": offline.RandomStartValueMillisecond = ToInt(value); break;
                case "Offline.RandomEndValueMillisecond": offline.RandomEndValueMillisecond = ToInt(value); break;
            }
        }

        private static ProxySettings Proxy(ClientConfiguration config)
        {
            return config.ProxySettings ?? (config.ProxySettings = new ProxySettings());
        }

        /// <summary>
        /// int.Parse with the invariant culture accepts an optional sign and digits. Text such as
        /// "5s" or an empty element throws FormatException, and out-of-range numbers throw
        /// OverflowException; either one ends the whole load.
        /// </summary>
        private static int ToInt(string value)
        {
            return int.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only "1" or "true" in any letter case count as true; "yes", "on" or any other text gives
        /// false.
        /// </summary>
        private static bool ToBool(string value)
        {
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
