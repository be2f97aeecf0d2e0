/*
 * Shows the settings dialog by building a SettingsMain over a database, loading it, running the
 * form, and saving only when the form returns OK. The parameterless overload opens its own
 * database mediator and closes it in a finally block, even if loading, the dialog or saving
 * throws.
 */
using System.Windows.Forms;

using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.MobileDataServer.Service.WebGate
{
    internal class SettingsProvider : IServiceSettingsProvider
    {
        private SettingsMain settingsMain;

        public DialogResult ShowSettingsDialog(IMPDataBase dataBase, bool isReadonly)
        {
            settingsMain = new SettingsMain(dataBase);
            settingsMain.Load();

            SettingsForm settingsForm = new SettingsForm();
            DialogResult result = settingsForm.Execute(settingsMain, isReadonly);

            if (result == DialogResult.OK)
            {
                settingsMain.Save();
            }
            return result;
        }

        public DialogResult ShowSettingsDialog(bool isReadonly)
        {
            MPBaseMediator dataBase = new MPBaseMediator();
            try
            {
                dataBase.Open(null, false, false);
                return this.ShowSettingsDialog(dataBase, isReadonly);
            }
            finally
            {
                dataBase.Close();
            }
        }
    }
}
