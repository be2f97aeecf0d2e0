using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.MobileDataServer.Service;

namespace ScoPlugin.Settings
{
    /// <summary>
    /// Поставщик форм настройки из внешних модулей
    /// </summary>
    public class SettingsProvider : IServiceSettingsProvider
    {
        private SettingsMain _settingsMain;

        /// <summary>
        /// Показать диалог настроек с передачей CommManager
        /// </summary>
        /// <returns>Признак выполнения диалога</returns>
        public DialogResult ShowSettingsDialog(IMPDataBase dataBase, bool isReadonly)
        {
            // The settings are reloaded from the given database on every call, so the form always
            // starts from stored values and not from an earlier unsaved edit.
            _settingsMain = new SettingsMain(dataBase);
            _settingsMain.Load();

            var settingsForm = new SettingsForm();

            var result = settingsForm.Execute(_settingsMain, isReadonly);

            // Only OK persists the edits; any other result discards them.
            if (result == DialogResult.OK)
                _settingsMain.Save();

            return result;
        }

        /// <summary>
        /// Показать диалог настроек
        /// </summary>
        /// <returns>Признак выполнения диалога</returns>
        public DialogResult ShowSettingsDialog(bool isReadonly)
        {
            var db = new MPBaseMediator();
            try
            {
                // The connection is closed in finally, so it is released even if the dialog
                // throws.
                db.Open(null, false, false);
                return ShowSettingsDialog(db, isReadonly);
            }
            finally
            {
                db.Close();
            }
        }
    }
}
