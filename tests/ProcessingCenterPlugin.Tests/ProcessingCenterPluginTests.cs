/*
 * Drives the console plug-in against the server that the shared fixture started, with Shell
 * standing in for the console. Shell counts the disconnect requests and the dialogs the plug-in
 * makes. Two tests wire a RemoteServerController to a remoting proxy through SetShellInterface and
 * RemoteServer. One goes through Plugin's ConnectToRemoteService, actions and divisions, and the
 * last points the controller at a port where nothing listens. The server and its database are
 * shared with ProcessingCenterTests, so tests stop the server first where their assertions depend
 * on its state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin;
using QuaneRen.MP2003.ProcessingCenter.RemoteAccess;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.SynchronizationClientsDivisionUnits;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.Settings;
using ProcessingCenter.Tests;
using Xunit;

namespace ProcessingCenterPlugin.Tests
{
	[Collection("server")]
	public class ProcessingCenterPluginTests
	{
		/// <summary>
		/// The console's side of the plug-in contract: counts disconnects and dialogs (none is expected).
		/// </summary>
		class Shell : IShellInterface
		{
			/// <summary>
			/// Returned as TopControl; no test here shows it.
			/// </summary>
			Form top = new Form();
			/// <summary>
			/// Incremented by DisconnectFromService; the closed-port test expects exactly one.
			/// </summary>
			public int Disconnects;
			/// <summary>
			/// Incremented by ShowDialog, which always answers Cancel; the plug-in test expects
			/// none.
			/// </summary>
			public int Dialogs;

			public void DisconnectFromService()
			{
				Disconnects++;
			}

			public Control TopControl
			{
				get { return top; }
			}

			public int RemotingCallTimeout
			{
				get { return 10000; }
			}

			/// <summary>
			/// Subscriptions are accepted and dropped, so no key event ever reaches the plug-in.
			/// </summary>
			public event KeyEventHandler KeyDown { add { } remove { } }

			public DialogResult ShowDialog(Form form)
			{
				Dialogs++;
				return DialogResult.Cancel;
			}

			public void CloseAllModalForms()
			{
			}
		}

		readonly ProcessingCenterFixture fixture;

		public ProcessingCenterPluginTests(ProcessingCenterFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// Builds a controller bound to the given shell and proxy; the closed-port test passes a
		/// proxy to a free port.
		/// </summary>
		RemoteServerController Controller(Shell shell, IRemoteServer remote)
		{
			RemoteServerController controller = new RemoteServerController();
			controller.SetShellInterface(shell);
			controller.RemoteServer = remote;
			return controller;
		}

		// The plug-in's controller: Start/Stop change the state it reports, settings go and come back, the journal loads.
		[Fact]
		public void ControllerStartsStopsSavesSettingsAndReadsTheJournal()
		{
			Shell shell = new Shell();
			RemoteServerController controller = Controller(shell, fixture.Remote());
			List<bool> states = new List<bool>();
			int saved = 0;
			// Records IsRunning from each state change the controller reports, so the order of
			// changes can be checked.
			controller.OnStateChange += delegate(object sender, ServerStateEventArgs e) { states.Add(e.ServerState.IsRunning); };
			controller.OnSettingsSaved += delegate { saved++; };

			// Stops a server left running by another test, so the Start below is a real change.
			if (controller.GetState().IsRunning)
				controller.Stop();
			Assert.False(controller.GetState().IsRunning);
			controller.Start();
			Assert.True(controller.GetState().IsRunning);
			controller.Stop();
			Assert.False(controller.GetState().IsRunning);
			// Only the last two recorded states are checked, because the optional stop above may
			// add an earlier false; Start gives true, then Stop gives false.
			Assert.Equal(new bool[] { true, false }, states.GetRange(states.Count - 2, 2).ToArray());

			SettingsContainer settings = controller.LoadSettings();
			Assert.Equal(ProcessingCenterFixture.SystemId, settings.CommonSettings.SystemId);
			settings.CommonSettings.SystemName = "Plugin test";
			controller.SaveSettings(settings);
			// Saving once raises OnSettingsSaved exactly once.
			Assert.Equal(1, saved);
			Assert.Equal("Plugin test", controller.LoadSettings().CommonSettings.SystemName);

			// The journal already holds events from starting and stopping the server, so an
			// unfiltered load is not empty.
			Assert.NotEmpty(controller.GetSystemLog(new SystemEventFilter()));
			Assert.Equal(QuaneRen.MP2003.Globals.SystemType.Ether, controller.SystemType);
			Assert.Equal(0, shell.Disconnects);
		}

		// The plug-in as the console drives it: it connects, fills its journal, and its Start action runs the server.
		[Fact]
		public void PluginConnectsFillsTheJournalAndStartsTheServer()
		{
			// The server must be stopped for the first action to start out enabled.
			if (fixture.Remote().GetState().IsRunning)
				fixture.Remote().Stop();
			Plugin plugin = new Plugin();
			Shell shell = new Shell();
			plugin.SetShellInterface(shell);

			Assert.True(plugin.ConnectToRemoteService(fixture.Remote()));
			try
			{
				List<GUIAction> actions = new List<GUIAction>();
				// Which action is which is shown by behaviour: executing the first runs the
				// server, and then it is disabled and the second is enabled.
				foreach (GUIAction action in plugin.GetActions())
					actions.Add(action);
				Assert.True(actions[0].Enabled);
				Assert.False(actions[1].Enabled);
				actions[0].Execute();
				Assert.True(fixture.Remote().GetState().IsRunning);
				Assert.False(actions[0].Enabled);
				Assert.True(actions[1].Enabled);

				bool journalFound = false;
				foreach (Division division in plugin.GetDivisions())
				{
					// The journal division is found by its displayed name; after EnterMode its
					// first child control is a ListView holding the events.
					if (division.Name == "Журнал событий")
					{
						division.EnterMode();
						ListView journal = (ListView)division.Control.Controls[0];
						Assert.NotEmpty(journal.Items);
						journalFound = true;
					}
				}
				Assert.True(journalFound);
				Assert.Equal(0, shell.Dialogs);
			}
			finally
			{
				// Disconnects the plug-in even when an assertion fails, so later tests see no
				// leftover connection.
				plugin.Disconnect();
			}
		}

		// The clients section hidden (as the plug-in keeps it until the settings' RootFlag) when the running server
		// starts its monitor, then shown: its list refreshes from then on.
		[Fact]
		public void ClientsSectionShownAfterTheMonitorStartedRefreshes()
		{
			// Hides the division before it connects and starts the monitor, then shows it, so the
			// refresh timer must run after the section becomes visible.
			SynchronizationClientsDivision division = new SynchronizationClientsDivision(Controller(new Shell(), fixture.Remote()));
			division.Visible = false;
			division.SetShellInterface(new Shell());
			division.SetConnectedState();
			division.StartMonitor();
			division.Visible = true;
			// Reads the control's private refreshTimer field by reflection, because nothing public
			// reports whether the list refreshes.
			Timer timer = (Timer)typeof(SynchronizationClientsControl).GetField("refreshTimer",
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(division.Control);
			Assert.True(timer.Enabled);
			division.Dispose();
		}

		// A port where nothing listens: the call fails with the plug-in's error and the console is told to disconnect.
		[Fact]
		public void ClosedPortReportsTheFailure()
		{
			Shell shell = new Shell();
			RemoteServerController controller = Controller(shell, ProcessingCenterFixture.Remote(ProcessingCenterFixture.FreePort()));

			// A call to a port with no listener surfaces as RemoteServerException and sends the
			// shell exactly one DisconnectFromService.
			Assert.Throws<RemoteServerException>(() => controller.GetState());
			Assert.Equal(1, shell.Disconnects);
		}
	}
}
