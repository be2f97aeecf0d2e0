/*
 * Exercises the management console: connection lists saved and read back by a fresh settings
 * controller, and plug-in discovery by assembly attribute. It also covers a full connect and
 * disconnect against an in-process remoting object posing as a print service, a failed connection,
 * and the idle lock's password check. The UI tests build the main form with Loader, let a
 * DialogDriver callback close message boxes while it counts what it saw, and use PumpUntil to wait
 * for results that come asynchronously. PrepareSettings writes the files that let the console
 * start without questions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.MainFormSupport;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.SettingsSupport;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ManagementConsole.Tests
{
	public class ManagementConsoleTests
	{
		static string ConnectionsFile
		{
			// Application.ExecutablePath is the test host's executable, so this folder can differ
			// from the test's base directory.
			get { return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Connections.xml"); }
		}

		static ConnectionInformation Connection(string name, int port)
		{
			ConnectionInformation connection = new ConnectionInformation();
			connection.ConnectionName = name;
			connection.ServerName = "127.0.0.1";
			connection.Port = port;
			connection.SystemType = SystemType.ProcessingCenter;
			return connection;
		}

		static bool IsMessageBox(Form form)
		{
			return form.GetType().Name.Contains("MessageBox");
		}

		[Fact]
		public void SavedConnectionsAreReadBackAfterRestart()
		{
			SettingsController console = new SettingsController();
			// The saved list is emptied first, so the count below does not depend on earlier runs.
			console.SaveEmtyConnections();
			ConnectionInformation centre = Connection("Центр", 7575);
			ConnectionInformation branch = Connection("Филиал", 7576);
			console.SaveConnections(new List<ConnectionInformation>(new ConnectionInformation[] { centre, branch }));
			console.SaveLastConnection(branch);

			// A new controller must read the file again, as after a restart.
			SettingsController restarted = new SettingsController();
			List<ConnectionInformation> read = restarted.LoadConnections();

			Assert.Equal(2, read.Count);
			Assert.Equal("Центр", read[0].ConnectionName);
			Assert.Equal("127.0.0.1", read[0].ServerName);
			Assert.Equal(7575, read[0].Port);
			Assert.Equal(SystemType.ProcessingCenter, read[0].SystemType);
			// Only the connection passed to SaveLastConnection is marked last; the other keeps
			// IsLast false.
			Assert.False(read[0].IsLast);
			Assert.Equal("Филиал", restarted.LastConnection.ConnectionName);
			Assert.Equal(7576, restarted.LastConnection.Port);
		}

		[Fact]
		public void PluginIsFoundInItsFolderByItsAssemblyAttribute()
		{
			PluginManager manager = new PluginManager(Path.GetDirectoryName(typeof(TestPlugin).Assembly.Location));

			// Exactly one plug-in lies in the test assembly's folder, and a system type without a
			// plug-in gives null.
			PluginManagerItem item = Assert.Single(manager.PluginManagerItems);
			Assert.Equal(typeof(TestPlugin), item.PluginType);
			Assert.Equal(SystemType.PrintService, item.PluginAttribute.SystemType);
			Assert.IsType<TestPlugin>(manager.CreatePluginInstance(SystemType.PrintService));
			Assert.Null(manager.CreatePluginInstance(SystemType.ProcessingCenter));
		}

		static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// Settings without the idle lock, and saved connections, so the console starts without questions.
		/// </summary>
		static void PrepareSettings(params ConnectionInformation[] saved)
		{
			string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
			File.WriteAllText(Path.Combine(baseDirectory, "ManagmentConsole.xml"),
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings><Parameter Name=\"UseBlocking\" Value=\"0\" Crypted=\"false\" /></Settings>");
			// The connections are saved, and ConnectionsFile is copied into the base directory
			// over any older copy, so both places hold the same list.
			new SettingsController().SaveConnections(saved);
			File.Copy(ConnectionsFile, Path.Combine(baseDirectory, "Connections.xml"), true);
		}

		public class PrintService : MarshalByRefObject, IRemoteServiceBase
		{
			public SystemType SystemType { get { return SystemType.PrintService; } }
			/// <summary>
			/// A null lease never expires, so the marshalled instance stays reachable for the whole
			/// test.
			/// </summary>
			public override object InitializeLifetimeService() { return null; }
		}

		[Fact]
		public void ConsoleConnectsAndShowsThePluginOfTheService()
		{
			int port = FreePort();
			Hashtable properties = new Hashtable();
			properties["name"] = "console-test-server";
			properties["port"] = port;
			properties["bindTo"] = "127.0.0.1";
			TcpServerChannel channel = new TcpServerChannel(properties, null);
			ChannelServices.RegisterChannel(channel, false);
			PrintService service = new PrintService();
			RemotingServices.Marshal(service, RemoteServiceBaseConstants.ServiceRemoteObjectName);
			ConnectionInformation printServer = Connection("Печать", port);
			// The connection claims no system type, so the plug-in that appears can only come from
			// the type the service itself reports.
			printServer.SystemType = SystemType.None;
			PrepareSettings();

			MainForm mainForm = null;
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (!IsMessageBox(form))
						return false;
					form.Close();
					return true;
				}))
			{
				try
				{
					Loader loader = new Loader();
					loader.Load();
					mainForm = (MainForm)loader.StartForm;
					mainForm.Show();
					// Cleared so the wait below sees only a plug-in created by this connection.
					TestPlugin.Last = null;
					// The number of boxes seen so far must be unchanged at the end, showing that
					// the connect and disconnect raised none.
					int shown = driver.Seen.Count;
					ServicesHelper.SettingsController.SaveConnections(new ConnectionInformation[] { printServer });

					// Connecting from the reloaded list also makes this connection the last one,
					// as checked below.
					ServicesHelper.MainFormController.Connect(ServicesHelper.SettingsController.LoadConnections()[0], false);
					// Connect returns before the work is done, so messages are pumped until the
					// plug-in has its service and the new tab is selected.
					Assert.True(DialogDriver.PumpUntil(delegate { return TestPlugin.Last != null && TestPlugin.Last.Service != null; }, 30000));
					Assert.True(DialogDriver.PumpUntil(delegate { return mainForm.TabControl.SelectedIndex == 1; }, 5000));

					Assert.True(ServicesHelper.ContextManager.CurrentContextExists);
					Assert.Equal(2, mainForm.TabControl.TabCount);
					Assert.Equal("Журнал", mainForm.TabControl.TabPages[1].Text);
					Assert.Equal("127.0.0.1:" + port, mainForm.serverAddressValueStatusLabel.Text);
					Assert.True(mainForm.destroyContextToolStripButton.Enabled);
					Assert.Contains("Запустить", ItemTexts(mainForm.ServiceMenuItem.DropDownItems));
					Assert.Equal("Печать", ServicesHelper.SettingsController.LastConnection.ConnectionName);

					TestPlugin.Last.Events.ProcessIncomingEvent(new ServiceEvent("служба запущена"));
					ChannelEventsControl line = FindControl<ChannelEventsControl>(mainForm.StatusPanel);
					Assert.Equal("служба запущена", line.EventText);

					TestPlugin plugin = TestPlugin.Last;
					// Destroying the context disposes the plug-in, drops its service and removes
					// its tab.
					ServicesHelper.MainFormController.DestroyConnectionContext();
					Assert.True(plugin.Disposed);
					Assert.Null(plugin.Service);
					Assert.Equal(1, mainForm.TabControl.TabCount);
					Assert.False(mainForm.destroyContextToolStripButton.Enabled);
					Assert.Equal(shown, driver.Seen.Count);
				}
				finally
				{
					if (mainForm != null)
					{
						mainForm.Close();
						mainForm.Dispose();
					}
					// Unmarshalling and unregistering free the object name and the channel, so
					// later tests can register again.
					RemotingServices.Disconnect(service);
					ChannelServices.UnregisterChannel(channel);
				}
			}
		}

		static List<string> ItemTexts(ToolStripItemCollection items)
		{
			List<string> texts = new List<string>();
			foreach (ToolStripItem item in items)
				texts.Add(item.Text);
			return texts;
		}

		/// <summary>
		/// Depth-first search that returns the first control of type T, or null.
		/// </summary>
		static T FindControl<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				if (child is T)
					return (T)child;
				T found = FindControl<T>(child);
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void FailedConnectionIsReportedAndTheConsoleStaysUsable()
		{
			PrepareSettings();
			int port = FreePort();

			MainForm mainForm = null;
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (!IsMessageBox(form))
						return false;
					form.Close();
					return true;
				}))
			{
				try
				{
					Loader loader = new Loader();
					loader.Load();
					mainForm = (MainForm)loader.StartForm;
					mainForm.Show();
					int shown = driver.Seen.Count;

					ServicesHelper.MainFormController.Connect(Connection("nothing", port), false);
					// Nothing listens on the fresh port, so each attempt must end in exactly one
					// message box with the main form enabled again.
					Assert.True(DialogDriver.PumpUntil(delegate { return driver.Seen.Count == shown + 1; }, 30000));
					Assert.True(DialogDriver.PumpUntil(delegate { return mainForm.Enabled; }, 5000));
					Assert.False(ServicesHelper.ContextManager.CurrentContextExists);

					// A second attempt gets as far as the first: the channel of the failed one was released.
					ServicesHelper.MainFormController.Connect(Connection("nothing", port), false);
					Assert.True(DialogDriver.PumpUntil(delegate { return driver.Seen.Count == shown + 2; }, 30000));
					Assert.True(DialogDriver.PumpUntil(delegate { return mainForm.Enabled; }, 5000));
					Assert.False(ServicesHelper.ContextManager.CurrentContextExists);
				}
				finally
				{
					if (mainForm != null)
					{
						mainForm.Close();
						mainForm.Dispose();
					}
				}
			}
		}

		[Fact]
		public void IdleLockAcceptsOnlyTheConsolePassword()
		{
			Form owner = new Form();
			owner.Show();
			try
			{
				// Both passwords are fed to the authentication form in turn; the wrong one brings
				// one message box before the right one is accepted and returned.
				ActivityMonitorImplementation monitor = new ActivityMonitorImplementation(3, 0, "secret", 10000, owner, false);
				List<string> entered = new List<string>(new string[] { "wrong", "secret" });
				int messages = 0;

				using (DialogDriver driver = new DialogDriver(delegate(Form form)
					{
						if (form.GetType().Name == "AuthenticationForm" && entered.Count > 0)
						{
							((TextBox)form.Controls["passwordTextBox"]).Text = entered[0];
							entered.RemoveAt(0);
							((Button)form.Controls["okButton"]).PerformClick();
							return true;
						}
						if (IsMessageBox(form))
						{
							messages++;
							form.Close();
							return true;
						}
						return false;
					}, owner))
				{
					Assert.Equal("secret", monitor.DemandAuthentication(owner));
				}

				// Both entries were used and one message was shown: one refusal, then one accepted
				// retry.
				Assert.Empty(entered);
				Assert.Equal(1, messages);
			}
			finally
			{
				owner.Close();
				owner.Dispose();
			}
		}
	}
}
