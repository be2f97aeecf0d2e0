/*
 * Shows the plugin settings dialog. Each call builds a fresh SettingsMain over a database, loads
 * it, hands it to the form and saves only when the form returns OK. The overload without a
 * database opens its own accessor and closes it in finally, even if loading, the dialog or saving
 * throws.
 */
using System.Windows.Forms;
using QuaneRen.MP2003.MobileDataServer.Service;
using QuaneRen.MP2003.DataProviders;

namespace ServerMsePlugin.Settings
{
    public class SettingsProvider : IServiceSettingsProvider
    {
        /// <summary>
        /// Replaced on every call, so it holds the settings from the most recent dialog.
        /// </summary>
        private SettingsMain _settingsMain;

        public DialogResult ShowSettingsDialog(IMPDataBase dataBase, bool isReadonly)
        {
            this._settingsMain = new SettingsMain(dataBase);
            this._settingsMain.Load();
            var f = new SettingsForm();
            var result = f.Execute(this._settingsMain, isReadonly);
            // Any result other than OK leaves the database unchanged.
            if (result == DialogResult.OK)
                this._settingsMain.Save();
            return result;
        }

        public DialogResult ShowSettingsDialog(bool isReadonly)
        {
            MPBaseMediator dbAccessor = new MPBaseMediator();
            try
            {
                dbAccessor.Open(null, false, false);
                return ShowSettingsDialog(dbAccessor, isReadonly);
            }
            finally
            {
                dbAccessor.Close();
            }
        }
    }
}
