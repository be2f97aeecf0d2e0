namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport
{
    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;

    /// <summary>
    /// Reads and writes the whole settings object at once against the settings store.
    /// </summary>
    public interface ISettingsLoader
    {
        /// <summary> Извлекает настройки из хранилища настроек. </summary> 
        /// <returns> Извлеченные настройки. </returns> 
        BasicSettings LoadSettings();

        /// <summary> Сохраняет настройки в хранилище настроек. </summary> 
        /// <param name="settings"> Сохраняемые настройки. </param> 
        void SaveSettings(BasicSettings settings);
    }
}
