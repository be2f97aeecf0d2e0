/*
 * Exposes discount settings as static properties backed by a separate config file that is opened
 * once, when the class is first used. Each getter looks up its key in that file's appSettings and
 * converts the text. Integer keys go through int.Parse, and ClntForms is deserialized from JSON
 * into ClntFormResult lists.
 */
using System.Configuration;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

namespace CustomDiscount.MeltaZa
{
    /// <summary>
    /// Settings are read from MeltaZaDiscount.config in the application base folder, not from the
    /// app config. Every property re-reads the setting on each access.
    /// </summary>
    class MeltaZaConfigManager
    {
        private static readonly Configuration Config;
        static MeltaZaConfigManager()
        {
            Config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.BaseDirectory + "MeltaZaDiscount.config" }, ConfigurationUserLevel.None);
        }

        public static string IpProxy
        {
            get { return Config.AppSettings.Settings["IpProxy"].Value; }
        }
        
        public static int PortNumber
        {
            // Throws if the key is absent, because the indexer yields null, or if the text is not
            // a whole number: "8080" parses, but "80a" throws a FormatException.
            get { return int.Parse(Config.AppSettings.Settings["PortNumber"].Value); }
        }
        public static string DiscountMask
        {
            get { return Config.AppSettings.Settings["DiscountMask"].Value;  }
        }
        public static string StoreId
        {
            get { return Config.AppSettings.Settings["StoreId"].Value; }
        }

        public static string DefaultDiscountCard
        {
            get { return Config.AppSettings.Settings["DefaultDiscountCard"].Value; }
        }

        public static int GroupId
        {
            get { return int.Parse(Config.AppSettings.Settings["GroupId"].Value); }
        }

        public static int IsPayment
        {
            get { return int.Parse(Config.AppSettings.Settings["IsPayment"].Value); }
        }

        public static int ReceiveTimeout
        {
            get { return int.Parse(Config.AppSettings.Settings["ReceiveTimeout"].Value); }
        }

        public static List<ClntFormResult> ClntForms
        {
            // Expects a JSON array such as
            // [{"ClntFormId":1,"Items":[{"ClntFormItemId":2,"ValueName":"x"}]}]. A new list is
            // built on every access, so a caller can change it without affecting later reads.
            get { return JsonConvert.DeserializeObject<List<ClntFormResult>>(Config.AppSettings.Settings["ClntForms"].Value); }
        }
    }
    public class ClntFormResult
    {
        /// <summary>
        /// Items starts as an empty list so that a form deserialized without an Items field still
        /// gives a usable collection.
        /// </summary>
        public ClntFormResult()
        {
            Items = new List<ClntFormResultItem>();
        }
        public int ClntFormId { get; set; }
        public List<ClntFormResultItem> Items { get; set; }
    }

    public class ClntFormResultItem
    {
        public int ClntFormItemId { get; set; }
        public string ValueName { get; set; }
    }
}
