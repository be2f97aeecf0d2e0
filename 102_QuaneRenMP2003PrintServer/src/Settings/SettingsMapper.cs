using System;
using QuaneRen.PrintService.Globals;

namespace QuaneRen.MP2003.PrintServer.Settings
{
    /// <summary>
    ///		Отображение настроек между рабочими объектами в памяти и представлением в наборе данных,
    ///		а так же сохранение и загрузка настроек в рабочие объекты из файла.
    /// </summary>
    internal class SettingsMapper
    {
        #region constructor
        public SettingsMapper()
        { }
        #endregion

        #region interface

        /// <summary>
        ///		Загрузка сведений об общих настройках программы.
        /// </summary>
        public void LoadCommonSettings(out CommonSettings settings, SettingsDataSet dataSet)
        {
            if (dataSet == null)
                throw new ArgumentNullException("dataSet");

            // Starts from defaults; any key absent from the table keeps its default value.
            settings = new CommonSettings();
            // Запуск программы при загрузке ОС:
            string runOnStarupString = GetApplicationParameterValue(runOnStarupKey, dataSet.ApplicationParameters);
            if (runOnStarupString != null)
                settings.RunOnStartup = Convert.ToInt32(runOnStarupString) > 0 ? true : false;

            // Номер порта, используемый удаленным объектом:
            string remoteObjectChannelPortString = GetApplicationParameterValue(remoteObjectChannelPortKey, dataSet.ApplicationParameters);
            if (remoteObjectChannelPortString != null)
                settings.PortNumber = Convert.ToInt32(remoteObjectChannelPortString);

            // Время жизни задачи печати в минутах:
            string taskLifetimeMinutesString = GetApplicationParameterValue(taskExpirationPeriodKey, dataSet.ApplicationParameters);
            if (taskLifetimeMinutesString != null)
                settings.TaskLifetimeMinutes = Convert.ToInt32(taskLifetimeMinutesString);

            // Язык программы:
            string languageNameString = GetApplicationParameterValue(CultureSettingsHelper.CultureInfoNameKey, dataSet.ApplicationParameters);
            if (languageNameString != null)
                settings.CultureInfoName = languageNameString;
        }

        /// <summary>
        ///		Сохранение настроек в набор данных.
        /// </summary>
        public void SetSettingsToDataSet(CommonSettings settings, SettingsDataSet dataSet)
        {
            if (dataSet == null)
                throw new ArgumentNullException();

            // Запуск программы при загрузке ОС:
            SetApplicationParameterValue(runOnStarupKey, settings.RunOnStartup ? "1" : "0", dataSet.ApplicationParameters);
            // Номер порта, используемый удаленным объектом:
            SetApplicationParameterValue(remoteObjectChannelPortKey, settings.PortNumber.ToString(), dataSet.ApplicationParameters);
            // Время жизни задачи печати в минутах:
            SetApplicationParameterValue(taskExpirationPeriodKey, settings.TaskLifetimeMinutes.ToString(), dataSet.ApplicationParameters);
            // Язык программы:
            SetApplicationParameterValue(CultureSettingsHelper.CultureInfoNameKey, settings.CultureInfoName, dataSet.ApplicationParameters);
        }

        #endregion

        #region private

        /// <summary>
        ///		Получить значение параметра из таблицы значений параметров приложения.
        /// </summary>
        private string GetApplicationParameterValue(string keyValue, SettingsDataSet.ApplicationParametersDataTable table)
        {
            if (keyValue == null)
                throw new ArgumentNullException("keyValue");

            foreach (SettingsDataSet.ApplicationParametersRow row in table.Rows)
            {
                // The first row with a matching key wins; duplicate keys after it are ignored.
                if (row.ParamKey == keyValue)
                    return row.ParamValue;
            }

            // Null means the key is absent, which tells the loader to keep the default.
            return null;
        }
        
        /// <summary>
        ///		Установить значение параметра таблицы значений параметров приложения.
        /// </summary>
        private void SetApplicationParameterValue(string keyValue, string value, SettingsDataSet.ApplicationParametersDataTable table)
        {
            // Если параметр существует - изменить значение параметра:
            foreach (SettingsDataSet.ApplicationParametersRow row in table.Rows)
            {
                // Updates the first matching row in place, so saving again never adds duplicate
                // keys.
                if (row.ParamKey == keyValue)
                {
                    row.ParamValue = value;
                    return;
                }
            }

            // Создать новый параметр:
            SettingsDataSet.ApplicationParametersRow newRow = table.NewApplicationParametersRow();
            
            newRow.ParamKey     = keyValue;
            newRow.ParamValue   = value;
            
            table.Rows.Add(newRow);
        }

        #endregion

        #region private data

        // Идентификаторы для параметров настроек системы.
        private static readonly string          runOnStarupKey              = "RunOnStartup";
        /// <summary>
        /// These key strings are stored in settings files, so changing them makes existing files
        /// load as defaults.
        /// </summary>
        private static readonly string          remoteObjectChannelPortKey  = "RemoteObjectChannelPort";
        private static readonly string          taskExpirationPeriodKey     = "TaskExpirationPeriod";
        #endregion
    }
}
