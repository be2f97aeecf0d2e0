using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.Plugin;
using QuaneRen.MP2003.Globals.LicManager;

namespace QuaneRen.MP2003.MobileDataServer.Service.WebGate
{
    /// <summary>
    /// Структура для хранения информации о плагине
    /// </summary>
    internal class PluginConfig
    {
        /// <summary>
        /// Ссылка на плагин
        /// </summary>
        private IWebGatePlugin plugin;
        /// <summary>
        /// Статус
        /// </summary>
        private int isActive;
        /// <summary>
        /// Размер пула
        /// </summary>
        private int poolSize;
        /// <summary>
        /// Конструктор
        /// </summary>
        public PluginConfig(IWebGatePlugin plugin, int isActive, int poolSize)
        {
            // The plug-in reference is not checked here; a null plug-in fails only when one of the
            // read-through properties is used.
            this.plugin = plugin;
            this.isActive = isActive;
            this.poolSize = poolSize;
        }

        /// <summary>
        /// ID плагина
        /// </summary>
        public string PluginID { get { return plugin.PluginID; } }
        /// <summary>
        /// Имя плагина
        /// </summary>
        public string PluginName { get { return plugin.PluginFriendlyName; } }
        /// <summary>
        /// Статус
        /// </summary>
        public int IsActive
        {
            // Any value above zero enables the plug-in, so zero and negative values both disable
            // it; no other range is enforced.
            get { return isActive; }
            set { isActive = value; }
        }
        /// <summary>
        /// Размер пула
        /// </summary>
        public int PoolSize
        {
            get { return poolSize; }
            set { poolSize = value; }
        }
        /// <summary>
        /// Комонент для отображения настроек
        /// </summary>
        public IWebGatePluginSettingsProvider PluginSettingsProvider
        {
            // Reads through to the plug-in each time, so whatever the plug-in returns, including
            // null, is passed on unchanged.
            get { return plugin.PluginSettingsProvider; }
        }
        /// <summary>
        /// Ссылка на интерфейс ILicConsumer
        /// </summary>
        public ILicConsumer LicConsumer { get { return plugin.LicConsumer; } }
        /// <summary>
        /// Разрешен ли плагин
        /// </summary>
        public bool IsPluginSupported { get { return isActive > 0; } }
    }
}
