/*
 * Describes this plugin's settings to the settings framework: its plugin ID, a settings version of
 * 1.0 and an empty typed data set as the defaults. No conversion from other versions is performed.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewer.Settings {
    using System;
    using System.Data;
    using WebGate.Settings;

    /// <summary>
    /// Потребитель - плагин WGFRViewer.
    /// </summary>
    internal class SettingsConsumer : ISettingsConsumer<DataSet> {

        /// <summary>
        /// Идентификатор плагина
        /// </summary>
        private string pluginID;

        /// <summary>
        /// Версия настроек.
        /// </summary>
        private Version version;

        /// <summary>
        /// Fields are initialized before the constructor body runs, so major 1 and minor 0 are
        /// already set when the version is built.
        /// </summary>
        private int minor = 0;
        private int major = 1;

        /// <summary>
        /// Конструктор класса <see cref="SettingsConsumer"/>.
        /// </summary>
        /// <param name="pluginID">
        /// Идентификатор плагина.
        /// </param>
        public SettingsConsumer(string pluginID) {
            this.pluginID = pluginID;
            // The version is fixed at construction, and the Version property reads it back
            // unchanged.
            this.version = new Version(major, minor);
        }

        #region ISettingsConsumer<DataSet> Members

        /// <summary>
        /// Версия настроек.
        /// </summary>
        public Version Version {
            get { return this.version; }
        }

        /// <summary>
        /// Идентификатор плагина.
        /// </summary>
        public string PluginId {
            get { return this.pluginID; }
        }

        /// <summary>
        /// Возвращает настройки по умолчанию.
        /// </summary>
        public DataSet DefaultSettings {
            get {
                // Each call builds a new data set, so callers never share or change one default
                // instance.
                return new SettingsDataSet();
            }
        }

        /// <summary>
        /// Преобразовывает настройки в актуальную версию.
        /// </summary>
        /// <param name="currentVersion">
        /// Версия настроек.
        /// </param>
        /// <param name="settingsDataSet">
        /// Результат преобразования.
        /// </param>
        /// <returns>
        /// false, в случае неудачного преобразования, в противном случае true.
        /// </returns>
        public bool Convert(Version currentVersion, out DataSet settingsDataSet) {
            // The out value is always null and the result always false, whatever version is
            // passed.
            settingsDataSet = null;
            return false;
        }

        #endregion
    }
}
