/*
 * Shows the service settings dialog: settings are loaded from the database, edited in SettingsForm
 * and saved only when it returns OK. The overload without a database opens its own mediator
 * connection and closes it afterwards.
 */
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.MobileDataServer.Service;

namespace ServerNewlandService
{
    internal class SettingsProvider : IServiceSettingsProvider
    {
        private SettingsMain _settingsMain = null;

        public DialogResult ShowSettingsDialog(IMPDataBase dataBase, bool isReadonly)
        {
            _settingsMain = new SettingsMain(dataBase);
            _settingsMain.Load();

            var form = new SettingsForm();
            DialogResult result = form.Execute(_settingsMain, isReadonly);

            if (result == DialogResult.OK)
                _settingsMain.Save();

            return result;
        }

        public DialogResult ShowSettingsDialog(bool isReadonly)
        {
            var mediator = new MPBaseMediator();
            try
            {
                mediator.Open(null, false, false);
                return ShowSettingsDialog(mediator, isReadonly);
            }
            finally
            {
                // Runs even if opening or the dialog throws, so the connection is not left open.
                mediator.Close();
            }
        }
    }
}
