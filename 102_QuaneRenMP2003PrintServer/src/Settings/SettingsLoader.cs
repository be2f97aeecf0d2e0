using System;
using QuaneRen.PrintService.Globals;
using System.IO;
using QuaneRen.Globals;


namespace QuaneRen.MP2003.PrintServer.Settings
{
    /// <summary>
    ///		Провайдер данных для настроек программы, сохраняющий настройки в заданный
    ///		файл.
    /// </summary>
    public sealed class SettingsLoader
    {
        #region constructor

        /// <summary>
        ///		Класс для работы с настройками программы.
        /// </summary>
        /// <param name="filePath">
        ///		Полный путь к файлу, в котором содержаться сведения о настройках.
        ///		Файл доложен быть доступным.
        /// </param>
        public SettingsLoader(string filePath)
        {
            if (filePath == null) 
                throw new ArgumentNullException("filePath");

            this.filePath   = filePath;
            mapper          = new SettingsMapper();
        }

        #endregion

        #region data

        /// <summary>
        ///		Загрузка сведений об общих настройках.
        /// </summary>
        public CommonSettings LoadSettings()
        {
            // Defaults are returned when the file does not exist.
            CommonSettings result = new CommonSettings();

            if (File.Exists(filePath))
            {
                SettingsDataSet dataSet = new SettingsDataSet();
                try
                {
                    dataSet.ReadXml(filePath);
                }
                catch (Exception exception)
                {
                    // A read failure is wrapped with a localized message, logged, and rethrown.
                    Exception ex = new Exception(CultureStrings.SettingsFileLoadingError, exception);

                    Log.Write(ex, this);
                    throw ex;
                }

                // Загрузка данных об общих настройках:
                mapper.LoadCommonSettings(out result, dataSet);
            }

            return result;
        }
        
        /// <summary>
        ///		Сохранение настроек.
        /// </summary>
        public void SaveSettings(CommonSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");

            // Загрузка данных о сохраненных устройствах:
            SettingsDataSet dataSet = new SettingsDataSet();
            // Existing contents are loaded first so printer tables stored in the same file are
            // kept when the settings are written back.
            if (File.Exists(filePath))
                dataSet.ReadXml(filePath);

            // Формирование нового представления списка общих настроек:
            mapper.SetSettingsToDataSet(settings, dataSet);

            // Запись данных о настройках:
            dataSet.WriteXml(filePath);
        }

        #endregion

        #region private

        private string                  filePath;
        private SettingsMapper          mapper;

        #endregion
    }
}
