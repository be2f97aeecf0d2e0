/*
 * Drives the management console end to end over .NET Remoting: it hosts a print service on a
 * loopback TCP server channel, answers the console's connection dialog through a DialogDriver
 * callback, connects from the toolbar, closes the context, then reconnects from the saved
 * connections list. The driver's Seen count, taken right after the main form appears, is the
 * baseline, and the reconnect must finish without that count growing. TestPlugin.Last is reset
 * before each connect and set again by each new plug-in's constructor, so polling it together with
 * its Service tells when a connection reached the plug-in.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.MainFormSupport;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using Xunit;

namespace ManagementConsole.Tests
{
	/// <summary>
	/// A server connected from the connection dialog, the connection closed, then opened again from the
	/// saved connections' «Подключиться» asks nothing about the server's type.
	/// </summary>
	public class ReconnectTests
	{
		[Fact]
		public void ReconnectFromTheSavedListAsksNoQuestion()
		{
			// Binding port 0 makes the system choose a free port; the listener is stopped at once
			// so the remoting channel can bind the same number.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Hashtable properties = new Hashtable();
			properties["name"] = "console-reconnect-test";
			properties["port"] = port;
			properties["bindTo"] = "127.0.0.1";
			TcpServerChannel channel = new TcpServerChannel(properties, null);
			ChannelServices.RegisterChannel(channel, false);
			ManagementConsoleTests.PrintService service = new ManagementConsoleTests.PrintService();
			// Publishing the object under RemoteServiceBaseConstants.ServiceRemoteObjectName makes
			// it reachable by that name at the channel's port.
			RemotingServices.Marshal(service, RemoteServiceBaseConstants.ServiceRemoteObjectName);
			string baseDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
			// The settings file is written before the Loader runs, so the console starts with
			// UseBlocking at 0.
			File.WriteAllText(Path.Combine(baseDirectory, "ManagmentConsole.xml"),
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings><Parameter Name=\"UseBlocking\" Value=\"0\" Crypted=\"false\" /></Settings>");
			// With the saved connections file gone, the list starts empty and the only «Печать»
			// row later is the one the first connect saves.
			File.Delete(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Connections.xml"));

			MainForm mainForm = null;
			// The callback fills and confirms the connection form and returns false, closes any
			// message box and returns true, and returns false for every other form.
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (form.GetType().Name == "SelectConnectionForm")
					{
						form.Controls["nameComboBox"].Text = "Печать";
						form.Controls["serverTextBox"].Text = "127.0.0.1";
						((NumericUpDown)form.Controls["portNumericUpDown"]).Value = port;
						((Button)form.Controls["okButton"]).PerformClick();
						return false;
					}
					if (!form.GetType().Name.Contains("MessageBox"))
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
					// The reconnect further down must leave this count unchanged.
					int shown = driver.Seen.Count;
					ToolStripItem[] tools = mainForm.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).ToArray();
					TestPlugin.Last = null;

					tools.First(i => i.Text == "Подключиться").PerformClick();
					Assert.True(DialogDriver.PumpUntil(delegate { return TestPlugin.Last != null && TestPlugin.Last.Service != null; }, 30000));
					// The saved connection is awaited on its own, since the row must exist in the
					// list before the context is destroyed and the list is searched.
					Assert.True(DialogDriver.PumpUntil(delegate { return ServicesHelper.SettingsController.LastConnection != null; }, 5000));
					mainForm.destroyContextToolStripButton.PerformClick();
					Assert.False(ServicesHelper.ContextManager.CurrentContextExists);

					ListView saved = (ListView)mainForm.Controls.Find("connectionsListView", true)[0];
					saved.Items.Cast<ListViewItem>().Single(i => i.Text == "Печать").Selected = true;
					TestPlugin.Last = null;
					saved.Parent.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().First(b => b.Text == "Подключиться").PerformClick();
					// Waiting for either outcome, an attached plug-in or a newly seen dialog, lets
					// a question fail at the next assertion instead of running out the timeout.
					Assert.True(DialogDriver.PumpUntil(delegate { return (TestPlugin.Last != null && TestPlugin.Last.Service != null) || driver.Seen.Count > shown; }, 30000));
					Assert.Equal(shown, driver.Seen.Count);
					Assert.True(ServicesHelper.ContextManager.CurrentContextExists);
				}
				finally
				{
					// Cleanup runs even when an assertion fails; disconnecting the service and
					// unregistering the channel free the name and the port for other tests.
					if (mainForm != null)
					{
						mainForm.Close();
						mainForm.Dispose();
					}
					RemotingServices.Disconnect(service);
					ChannelServices.UnregisterChannel(channel);
				}
			}
		}
	}
}
