using System.Collections.Generic;

namespace QuaneRen.MP2003.MobileDataServer.Service.Integration
{
    /// <summary>
    /// Абстрактный класс для хранения настроек сервиса. Описывает поведение его наследников. Все общие действия для 
    /// наследников описаны в этом классе.
    /// </summary>
    public abstract class IntegrationSettingsBase
    {
        /// <summary>
        /// Создает дефолтные настройки сервиса
        /// </summary>
        protected abstract void createDefaultSettings();

        /// <summary>
        /// Лист настроек по умолчанию
        /// </summary>
        protected List<IntegrationSettingsRow> defaultSettingsList = new List<IntegrationSettingsRow>();

        /// <summary>
        /// Лист для хранения настроек сервиса
        /// </summary>
        protected List<IntegrationSettingsRow> settingsList = new List<IntegrationSettingsRow>();

        /// <summary>
        /// The virtual createDefaultSettings runs before any derived constructor body, so it must
        /// not depend on fields that the derived constructor sets.
        /// </summary>
        public IntegrationSettingsBase()
        {
            createDefaultSettings();
        }

        /// <summary>
        /// Лист для хранения настроек сервиса
        /// </summary>
        public List<IntegrationSettingsRow> SettingsList
        {
            get { return settingsList; }
            set { settingsList = value; }
        }

        /// <summary>
        /// Лист настроек по умолчанию
        /// </summary>
        public List<IntegrationSettingsRow> DefaultSettingsList
        {
            get { return defaultSettingsList; }
        }

        /// <summary>
        /// Returns the first row whose key matches, with a case-sensitive comparison, or null if
        /// none matches; defaults are not searched.
        /// </summary>
        public SettingsValue getSettings(string settingsKey)
        {
            foreach (IntegrationSettingsRow isr in settingsList)
            {
                if (isr.SettingsKey == settingsKey)
                {
                    // A new SettingsValue is built on every call, so changes to the row show up on
                    // the next lookup.
                    return new SettingsValue(isr.SettingsValue);  
                }
            }
            return null;
        }  
    }
}
