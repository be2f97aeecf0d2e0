namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.SettingsSupport
{
    using System;

    using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ApplicationLayer;
    using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer;
    using QuaneRen.Globals;

    /// <summary>
    /// Устанавливает файл подключений.
    /// </summary>
    internal class ConnectionsFileInitializer : SettingsFileInitializer
    {
        SettingsController settingsController;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ConnectionsFileInitializer(SettingsController settingsController)
            : base(SettingsController.connectionsFileName)
        {
            if (settingsController == null)
            {
                throw new System.ArgumentNullException("settingsController");
            }

            this.settingsController = settingsController;
        }

        /// <summary>
        /// Устанавливает настройки по умолчанию.
        /// </summary>
        protected override void SaveDefaultSettings()
        {
            // An empty connection list is the default, so a reset leaves no saved servers.
            this.settingsController.SaveEmtyConnections();
        }

        /// <summary>
        /// Пробует проинициализировать файл.
        /// </summary>
        /// <param name="filePath">Полный путь к файлу.</param>
        protected override void TryInitFile(string filePath)
        {
            this.settingsController.TryLoadConnections();
        }

        /// <summary>
        /// Создает новый файл.
        /// </summary>
        /// <param name="path">Полный путь к файлу.</param>
        protected override void CreateNewFile(string path)
        {
            // A new file gets the same empty list as a reset to defaults.
            settingsController.SaveEmtyConnections();
        }

        /// <summary>
        /// Действие, выполняющееся при переименовании файла.
        /// </summary>
        /// <param name="newFileName">Новое имя файла.</param>
        protected override void OnFileRenaming(string newFileName)
        {
            // The new file name fills placeholder 0 and a line break fills placeholder 1 of the
            // resource text.
            string message = string.Format(CultureStrings.ConnectionsFileWasCorrupted, newFileName, '\n');

            // The warning is logged before the message box, which blocks until the operator closes
            // it.
            Log.Write(message, Log.MessageType.Warning, this);
            QuaneRen.Globals.Forms.MPMessage.ShowWarning(ManagmentConsole.ApplicationLayer.ServicesHelper.MainFormController.TopControl, message);
        }
    }
}
