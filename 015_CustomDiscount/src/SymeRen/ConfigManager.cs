/*
 * Provides static read-only access to the discount module's settings. The config file is opened
 * once, when the class is first used, so later edits to the file are not seen. Each numeric
 * property parses its text again on every read.
 */
using System;
using System.Configuration;

namespace CustomDiscount.SymeRen
{
    /// <summary>
    /// Settings are read from SymeRenDiscount.dll.config in the application base folder (appSettings):
    /// the proxy's address and port, timeouts, the resend interval and the card masks.
    /// </summary>
    static class ConfigManager
    {
        private static readonly Configuration Config;
        static ConfigManager()
        {
            // The path is built from the application base directory, not from the folder of the
            // DLL that holds this class.
            Config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SymeRenDiscount.dll.config") }, ConfigurationUserLevel.None);
        }

        public static string PorxyIp
        {
            // A missing key makes the indexer return null, so .Value throws
            // NullReferenceException.
            get { return Config.AppSettings.Settings["ProxyIp"].Value; }
        }

        public static int PortNumber
        {
            // int.Parse uses the current culture and throws FormatException on text that is not a
            // number.
            get { return int.Parse(Config.AppSettings.Settings["PortNumber"].Value); }
        }

        /// <summary>ms</summary>
        public static int ReceiveTimeout
        {
            get { return int.Parse(Config.AppSettings.Settings["ReceiveTimeout"].Value); }
        }

        /// <summary>s</summary>
        public static int SenderInterval
        {
            get { return int.Parse(Config.AppSettings.Settings["SenderInterval"].Value); }
        }

        public static string DiscountMask
        {
            get { return Config.AppSettings.Settings["DiscountMask"].Value; }
        }

        public static string DiscountMaskMarketPlusClient
        {
            get { return Config.AppSettings.Settings["DiscountMaskMarketPlusClient"].Value; }
        }
    }
}
