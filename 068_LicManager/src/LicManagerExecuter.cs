/*
 * Starts the application by showing a splash form, then building and running the main license
 * form, and closes the splash once that form raises Initilized. Any startup exception is logged
 * and shown as an error message.
 */
using System;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals.Forms;

namespace LicManager
{
  public class LicManagerExecuter
  {
    [STAThread]
    static void Main()
    {
      LicManagerExecuter exec = new LicManagerExecuter();
      exec.Start();
    }

    /// <summary>
    /// Kept as a field so Form_Load closes the same splash that Start opened.
    /// </summary>
    SplashForm splash = new SplashForm();

    private void Start()
    {
      try
      {
        //Init splash
        splash.StatusText = CultureStrings.Loading;
        splash.Execute(CultureStrings.AppName);

        LicManagerExForm form = new LicManagerExForm();
        // Attached before Execute so the splash closes when the form signals it is ready.
        form.Initilized += new EventHandler<EventArgs>(Form_Load);
        form.StartPosition = FormStartPosition.CenterScreen;
        form.ShowInTaskbar = true;
        form.Execute();
      }
      catch (Exception ex)
      {
        Log.Write(ex, null);
        MPMessage.ShowErrorEx(CultureStrings.LicManagerLoadError, ex);
      }
    }

    void Form_Load(object sender, EventArgs e)
    {
      splash.Close();
    }
  }
}
