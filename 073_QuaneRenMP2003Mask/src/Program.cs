using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Mask
{
    using Globals = QuaneRen.Globals;

    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Globals.FileSettings.Init(Const.SettingsFileName);
#if !LOCALE
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
#endif
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm());
            }
            catch (Globals.AppExitException)
            { }
            catch (Exception exc)
            {
                Globals.Log.Write(exc, null);
                MessageBox.Show(exc.Message, CultureStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Globals.Log.Write(e.Exception, null);
            MessageBox.Show(e.Exception.Message, CultureStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
