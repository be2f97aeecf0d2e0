/*
 * Starts the management console by having a Loader prepare the application and then running its
 * start form as the message loop. An AbortException ends the program quietly, while any other
 * failure shows a launch error together with the exception.
 */
using System;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole {
    static class Program {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            // This must run before any window is created.
            Application.SetCompatibleTextRenderingDefault(false);

            Loader loader = new Loader();

            try {
                loader.Load();
                Application.Run(loader.StartForm);
            } catch (AbortException) {
                return;
            } catch (Exception e) {
                MPMessage.ShowErrorEx(CultureStrings.UnableToLaunchApplication, e);
                return;
            }
        }
    }
}
