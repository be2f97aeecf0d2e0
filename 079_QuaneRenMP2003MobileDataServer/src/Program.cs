using System;
using System.Windows.Forms;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.MobileDataServer
{
    /// <summary>
    /// Прокси-сервер мобильных устройств. С параметром /hidden сервис запускается сразу, а окно
    /// уходит в трей (см. MainForm).
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                Application.Run(new MainForm());
            }
            catch (Exception e)
            {
                Log.Write(e, null);
                MessageBox.Show(e.Message, QuaneRen.MP2003.Globals.AppInfo.GetAppName(QuaneRen.MP2003.Globals.SystemType.MDSProxyServer),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
