using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer
{
	/// <summary>
	/// Idle lock of the console: after the idle limit the console asks its password; a refused
	/// authentication closes the console.
	/// </summary>
	internal class ActivityMonitorImplementation : AuthenticationActivityMonitor
	{
		public ActivityMonitorImplementation(int wrongAttemptsLimit, int sleepTime, string password,
			int idleLimit, Form mainForm, bool launchMonitor)
			: base(wrongAttemptsLimit, sleepTime, password, idleLimit, mainForm, launchMonitor)
		{
		}

		protected override void CloseApplication()
		{
			Application.Exit();
		}
	}
}
