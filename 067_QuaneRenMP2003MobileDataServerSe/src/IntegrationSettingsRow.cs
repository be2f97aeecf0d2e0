namespace QuaneRen.MP2003.MobileDataServer.Service.Integration
{
    /// <summary>
    /// Класс описывает одну строку настроек
    /// </summary>
    public class IntegrationSettingsRow
    {
        private string settingsDescription = "";
        private string settingsKey = "";
        /// <summary>
        /// Stored as text and converted on read through SettingsValue.
        /// </summary>
        private string settingsValue = "";
        /// <summary>
        /// Описание значения настройки
        /// </summary>
        public string SettingsDescription
        {
            get { return settingsDescription; }
            set { settingsDescription = value; }
        }
        /// <summary>
        /// Ключ настройки
        /// </summary>
        public string SettingsKey
        {
            get { return settingsKey; }
            set { settingsKey = value; }
        }
        /// <summary>
        /// Значение настройки
        /// </summary>
        public string SettingsValue
        {
            get { return settingsValue; }
            set { settingsValue = value; }
        }
    }
}
