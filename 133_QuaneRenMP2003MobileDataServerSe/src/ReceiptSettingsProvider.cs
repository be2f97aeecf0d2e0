/*
 * Opens the receipt service's settings dialog and reads the screen-saver settings from the
 * database. The dialog overload that takes a database loads a SettingsMain, shows SettingsForm on
 * it, and calls Save only when the form returns OK. The parameterless overload opens its own
 * MPBaseMediator and closes it in finally, even if loading or the dialog throws.
 * LoadScrSaverSettings opens, loads and closes the database the same way, then turns the stored
 * string values into a SettingsReceiptScrSaver.
 */
using System.Windows.Forms;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Wrappers;

namespace QuaneRen.MP2003.MobileDataServer.Service.Receipt
{
    public class ReceiptSettingsProvider : IServiceSettingsProvider
    {
        /// <summary>
        /// Holds the settings of the most recent dialog; each call to ShowSettingsDialog replaces
        /// it.
        /// </summary>
        SettingsMain settingsMain;
        public DialogResult ShowSettingsDialog(IMPDataBase dataBase, bool isReadonly)
        {
            settingsMain = new SettingsMain(dataBase);
            // Load runs before the form is created so that Execute reads the current stored
            // values.
            settingsMain.Load();

            SettingsForm settingsForm = new SettingsForm();
            DialogResult dialogResult = settingsForm.Execute(settingsMain, isReadonly);

            if (dialogResult == DialogResult.OK)
                settingsMain.Save();

            return dialogResult;
        }

        public DialogResult ShowSettingsDialog(bool isReadonly)
        {
            MPBaseMediator dataBase = new MPBaseMediator();
			
            try
            {
                dataBase.Open(null, false, false);
                return ShowSettingsDialog(dataBase, isReadonly);
            }
            finally
            {
                dataBase.Close();
            }
        }

        public static SettingsReceiptScrSaver LoadScrSaverSettings()
        {
            MPBaseMediator dataBase = new MPBaseMediator();

            try
            {
                dataBase.Open(null, false, false);
                SettingsMain settingsMain = new SettingsMain(dataBase);
                settingsMain.Load();

                SettingsReceiptCalculation.Settings receiptCalcSettings = settingsMain.ReceiptCalculation.GetSettings();

                // The stored values are strings. bool.Parse and int.Parse throw on text they
                // cannot read, such as an empty string. The exception leaves the method after
                // finally has closed the database.
                SettingsReceiptScrSaver scr = new SettingsReceiptScrSaver(bool.Parse(receiptCalcSettings.ScrSaverShow),
                  receiptCalcSettings.ScrSaverPath, int.Parse(receiptCalcSettings.ScrSaverTime),
                  int.Parse(receiptCalcSettings.ScrSaverInterval),
                                                                         bool.Parse(
                                                                           receiptCalcSettings.TurnOffScaner));

                return scr;
            }
            finally
            {
                dataBase.Close();
            }
        }

    }
}
