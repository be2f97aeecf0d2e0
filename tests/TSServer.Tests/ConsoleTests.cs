/*
 * Loads the TS server console plug-in against the running service from the shared "ts" collection
 * fixture and inspects the Windows Forms controls it builds. Shell implements the console side of
 * the plug-in contract and records every dialog the plug-in asks it to show, cancelling each. The
 * tests connect, read the plug-in's actions and divisions, and enter a division's mode so its list
 * fills. They then compare the rows with what the server returns itself, and always disconnect in
 * finally.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.TSServer.TSServerPlugin;
using Xunit;

namespace TSServer.Tests
{
	/// <summary>
	/// The 072 console's TS server plug-in (152), under Xvfb, connected to the running service: Stop offered while it
	/// runs, its gates division lists the server's virtual devices, its journal the server's journal events of the
	/// last day.
	/// </summary>
	[Collection("ts")]
	public class ConsoleTests
	{
		/// <summary>
		/// The console's side of the plug-in contract; no dialog is expected to open.
		/// </summary>
		class Shell : IShellInterface
		{
			/// <summary>
			/// A real Form, returned as the top control the plug-in asks for.
			/// </summary>
			Form top = new Form();
			/// <summary>
			/// Counts ShowDialog calls; the first test requires it to stay at zero.
			/// </summary>
			public int Dialogs;

			public void DisconnectFromService()
			{
			}

			public Control TopControl
			{
				get { return top; }
			}

			/// <summary>
			/// The plug-in reads 10000 as its remoting call timeout.
			/// </summary>
			public int RemotingCallTimeout
			{
				get { return 10000; }
			}

			/// <summary>
			/// Declared only to satisfy the interface; the shell never raises it.
			/// </summary>
			public event KeyEventHandler KeyDown;

			public readonly List<string> Shown = new List<string>();

			/// <summary>Shows the dialog under Xvfb for a moment, notes its type and title, and cancels it.</summary>
			public DialogResult ShowDialog(Form form)
			{
				Dialogs++;
				form.Show();
				Application.DoEvents();
				Shown.Add(form.GetType().Name + ": " + form.Text);
				form.Close();
				return DialogResult.Cancel;
			}

			public void CloseAllModalForms()
			{
			}
		}

		/// <summary>
		/// Every test in the "ts" collection receives this same running service.
		/// </summary>
		private readonly NoProfileService ts;

		public ConsoleTests(NoProfileService ts)
		{
			this.ts = ts;
		}

		[Fact]
		public void ThePluginShowsTheRunningServerItsGatesAndJournal()
		{
			Plugin plugin = new Plugin();
			Shell shell = new Shell();
			plugin.SetShellInterface(shell);
			Assert.True(plugin.ConnectToRemoteService(ts.Server));
			try
			{
				List<GUIAction> actions = new List<GUIAction>();
				foreach (GUIAction action in plugin.GetActions())
					actions.Add(action);
				// With the server running, action 0 is disabled and action 1 enabled; the test
				// relies on the order GetActions yields them in.
				Assert.False(actions[0].Enabled);
				Assert.True(actions[1].Enabled);

				List<Division> divisions = new List<Division>();
				foreach (Division division in plugin.GetDivisions())
					divisions.Add(division);
				Assert.Equal(3, divisions.Count);

				// EnterMode is called before the search so the division fills its list; exactly
				// one ListView must exist anywhere in its control tree.
				Control gates = divisions[0].Control;
				divisions[0].EnterMode();
				ListView gatesList = All(gates).OfType<ListView>().Single();
				Assert.Equal(ts.Server.GetVirtualDevices().Count(), gatesList.Items.Count);

				Control journal = divisions[1].Control;
				divisions[1].EnterMode();
				ListView journalList = All(journal).OfType<ListView>().Single();
				// 24 × 3600 = 86400 seconds, so the server is asked for the same last-day window
				// the journal shows and both counts cover the same events.
				QuaneRen.MP2003.TSServer.SystemEventFilter filter = new QuaneRen.MP2003.TSServer.SystemEventFilter();
				filter.UseLastSecondsLimit = true;
				filter.LastSecondsLimit = 24 * 3600;
				Assert.Equal(ts.Server.GetJournalEvents(filter).Count, journalList.Items.Count);
				Assert.Equal(0, shell.Dialogs);
			}
			finally
			{
				plugin.Disconnect();
			}
		}

		[Fact]
		public void DeviceEditingAndANewGateOpenTheirWindows()
		{
			Plugin plugin = new Plugin();
			Shell shell = new Shell();
			plugin.SetShellInterface(shell);
			Assert.True(plugin.ConnectToRemoteService(ts.Server));
			try
			{
				List<GUIAction> actions = new List<GUIAction>();
				foreach (GUIAction action in plugin.GetActions())
					actions.Add(action);
				// Action 8 is expected to open a DeviceListForm through the shell's ShowDialog.
				actions[8].Execute();

				Division gates = null;
				// Keeps the first division yielded, the gates division of the first test.
				foreach (Division division in plugin.GetDivisions())
					gates = gates ?? division;
				gates.EnterMode();
				// Clicking the add button is expected to open the new-terminal editor through
				// ShowDialog.
				All(gates.Control).OfType<Button>().Single(b => b.Text == "Добавить").PerformClick();

				Assert.Contains(shell.Shown, f => f.StartsWith("DeviceListForm"));
				Assert.Contains(shell.Shown, f => f.StartsWith("VirtualDeviceEditForm: Новый терминал"));
			}
			finally
			{
				plugin.Disconnect();
			}
		}

		/// <summary>
		/// Yields every nested control depth-first, each parent before its children; it is lazy, so
		/// it sees the controls present at enumeration time.
		/// </summary>
		private static IEnumerable<Control> All(Control control)
		{
			foreach (Control child in control.Controls)
			{
				yield return child;
				foreach (Control grandChild in All(child))
					yield return grandChild;
			}
		}
	}
}
