/*
 * Exposes the main window, its taskbar and a restart-application flag.
 */
using System.Windows.Forms;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.DocManager.Forms
{
	internal interface IMainForm
	{
		bool RestartApplication{get;}
		Form Form{get;}
		Taskbar Taskbar{get;}
	}
}
