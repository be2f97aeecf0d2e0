/*
 * Drives the console plug-in against the shared running service without a console window. Shell
 * stands in for the console and answers every dialog the plug-in opens through a replaceable
 * delegate, while MessageBoxCloser clicks through message boxes and records their texts. Each test
 * connects a plug-in to the fixture's remoting proxy and works its actions or its web application
 * division. It checks the effect through the proxy, and in finally leaves the server running with
 * the single alias "shop". The last test checks form validation without the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MPASPServer;
using QuaneRen.MP2003.MPASPServer.SettingsManagment;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;
using QuaneRen.MP2003.MPASPServer.WebApplicationDivisionUnits;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;
using Xunit;

namespace MPASPServer.Tests
{
	/// <summary>
	/// The console plug-in (085) against the running service, as the console joins it (forms: under xvfb-run -a).
	/// </summary>
	[Collection("service")]
	public class PluginTests
	{
		/// <summary>
		/// The console's side of the plug-in contract; the dialogs the plug-in opens are answered by Answer.
		/// </summary>
		class Shell : IShellInterface
		{
			/// <summary>
			/// The empty form is the top control the console would otherwise provide.
			/// </summary>
			Form top = new Form();
			public readonly List<Form> Dialogs = new List<Form>();
			/// <summary>
			/// Answer is read at each ShowDialog, so a test can swap it between steps; by default
			/// every dialog is cancelled.
			/// </summary>
			public Func<Form, DialogResult> Answer = delegate { return DialogResult.Cancel; };

			public void DisconnectFromService()
			{
			}

			public Control TopControl
			{
				get { return top; }
			}

			public int RemotingCallTimeout
			{
				get { return 15000; }
			}

			public event KeyEventHandler KeyDown;

			public DialogResult ShowDialog(Form form)
			{
				// Each form is recorded before it is answered, so tests can count how often a
				// dialog was shown.
				Dialogs.Add(form);
				return Answer(form);
			}

			public void CloseAllModalForms()
			{
			}
		}

		/// <summary>
		/// Closes the message boxes the plug-in shows (they are modal: the timer ticks inside their loop) and
		/// keeps their texts.
		/// </summary>
		sealed class MessageBoxCloser : IDisposable
		{
			/// <summary>
			/// A Windows Forms timer ticks on the UI thread through the message loop, and a modal
			/// message box keeps that loop running, so the handler sees the open box.
			/// </summary>
			readonly Timer timer = new Timer();
			public readonly List<string> Texts = new List<string>();

			public MessageBoxCloser() : this(DialogResult.OK)
			{
			}

			/// <param name="answer">The button pressed in each box</param>
			public MessageBoxCloser(DialogResult answer)
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					// Boxes are gathered first and closed afterwards, because closing one changes
					// Application.OpenForms while it is being enumerated.
					List<Form> boxes = new List<Form>();
					foreach (Form form in Application.OpenForms)
						if (form.Visible && form.GetType().Name.Contains("MessageBox"))
							boxes.Add(form);
					foreach (Form box in boxes)
					{
						// Texts come by reflection from the box's non-public string fields whose
						// names contain "text". Setting DialogResult on a modal form then ends its
						// loop with that answer.
						foreach (FieldInfo field in box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
							if (field.FieldType == typeof(string) && field.GetValue(box) != null && field.Name.Contains("text"))
								Texts.Add((string)field.GetValue(box));
						box.DialogResult = answer;
					}
				};
				timer.Start();
			}

			public void Dispose()
			{
				timer.Stop();
				timer.Dispose();
			}
		}

		readonly MPASPServiceFixture server;

		public PluginTests(MPASPServiceFixture server)
		{
			this.server = server;
		}

		/// <summary>
		/// Linear search by the action's display name; a missing name throws with the name as the
		/// message.
		/// </summary>
		static GUIAction Action(Plugin plugin, string name)
		{
			foreach (GUIAction action in plugin.GetActions())
				if (action.Name == name)
					return action;
			throw new InvalidOperationException(name);
		}

		[Fact]
		public void PluginConnectsListsTheApplicationsAndStopsAndStartsTheServer()
		{
			// The console creates the plug-in from its folder by the assembly's attribute.
			PluginManager manager = new PluginManager(Path.GetDirectoryName(typeof(Plugin).Assembly.Location));
			// The plug-in is chosen by its system type, as the console does, not constructed
			// directly.
			Plugin plugin = Assert.IsType<Plugin>(manager.CreatePluginInstance(SystemType.MPASPServer));
			Shell shell = new Shell();
			plugin.SetShellInterface(shell);

			Assert.True(plugin.ConnectToRemoteService(server.Server));
			try
			{
				GUIAction start = Action(plugin, CultureStrings.StartActionName);
				GUIAction stop = Action(plugin, CultureStrings.StopActionName);
				GUIAction settings = Action(plugin, CultureStrings.SettingsActionName);
				// While the server runs, only Stop is enabled; Start and Settings become available
				// once it is stopped.
				Assert.False(start.Enabled);
				Assert.True(stop.Enabled);
				Assert.False(settings.Enabled);

				WebApplicationDivision division = Assert.IsType<WebApplicationDivision>(Assert.Single(plugin.GetDivisions()));
				// Find with searchAllChildren true searches the whole control tree. The list holds
				// one item per alias, here the fixture's "shop".
				ListView list = (ListView)division.Control.Controls.Find("appListView", true)[0];
				Assert.Equal("shop", Assert.Single(list.Items.Cast<ListViewItem>()).Text);

				stop.Execute();
				Assert.False(server.Server.GetState().IsRunning);
				Assert.True(start.Enabled);
				Assert.True(settings.Enabled);

				start.Execute();
				Assert.True(server.Server.GetState().IsRunning);
				Assert.True(stop.Enabled);
				Assert.Empty(shell.Dialogs);
			}
			finally
			{
				// Other tests share the service, so it is started again if this test stopped it
				// and failed before restarting.
				if (!server.Server.GetState().IsRunning)
					server.Server.Start();
				plugin.Disconnect();
			}
		}

		[Fact]
		public void AddingAnApplicationUnderAnExistingNameIsRefused()
		{
			Plugin plugin = new Plugin();
			Shell shell = new Shell();
			plugin.SetShellInterface(shell);
			Assert.True(plugin.ConnectToRemoteService(server.Server));
			try
			{
				WebApplicationDivision division = (WebApplicationDivision)plugin.GetDivisions()[0];
				// The first dialog is filled with the name of the existing "shop" in other letters and accepted;
				// after the warning the dialog comes back, and is cancelled.
				shell.Answer = delegate(Form form)
				{
					// A second showing is the dialog reopened after the warning; cancelling it
					// makes AddApplication return false.
					if (shell.Dialogs.Count > 1)
						return DialogResult.Cancel;
					AliasForm aliasForm = (AliasForm)form;
					aliasForm.nameTextBox.Text = "SHOP";
					aliasForm.pathTextBox.Text = server.ShopFolder;
					aliasForm.startupFileTextBox.Text = "Default.aspx";
					return aliasForm.Accept() ? DialogResult.OK : DialogResult.Cancel;
				};

				bool added;
				using (MessageBoxCloser closer = new MessageBoxCloser())
				{
					added = division.AddApplication();
					// The warning quotes the name as typed, "SHOP", yet the existing "shop" still
					// counts as taken, so names are compared without regard to case.
					Assert.Contains(string.Format(CultureStrings.AliasIsNotUnique, "SHOP"), closer.Texts);
				}

				Assert.False(added);
				// Two dialogs were shown: the refused entry and its reopening. The server still
				// holds only the original alias.
				Assert.Equal(2, shell.Dialogs.Count);
				Alias alias = Assert.Single(server.Server.LoadAliases());
				Assert.Equal("shop", alias.Name);
			}
			finally
			{
				plugin.Disconnect();
			}
		}

		[Fact]
		public void AnApplicationIsAddedEditedAndDeletedThroughTheDivision()
		{
			Plugin plugin = new Plugin();
			Shell shell = new Shell();
			plugin.SetShellInterface(shell);
			Assert.True(plugin.ConnectToRemoteService(server.Server));
			try
			{
				WebApplicationDivision division = (WebApplicationDivision)plugin.GetDivisions()[0];
				// Yes answers every box, including the delete confirmation, for as long as the
				// block runs.
				using (MessageBoxCloser closer = new MessageBoxCloser(DialogResult.Yes))
				{
					shell.Answer = delegate(Form form)
					{
						AliasForm aliasForm = (AliasForm)form;
						aliasForm.nameTextBox.Text = "blog";
						aliasForm.pathTextBox.Text = server.ShopFolder;
						aliasForm.startupFileTextBox.Text = "Default.aspx";
						return aliasForm.Accept() ? DialogResult.OK : DialogResult.Cancel;
					};
					Assert.True(division.AddApplication());
					// The server runs: the change is applied at its next start.
					Assert.Contains(CultureStrings.SettingsWillBeApplayAfter, closer.Texts);
					Alias blog = server.Server.LoadAliases().Single(a => a.Name == "blog");
					Assert.Equal(server.ShopFolder, blog.Path);

					// Only the description changes. Accept still succeeds, so the form came up
					// filled from the alias being edited.
					shell.Answer = delegate(Form form)
					{
						((AliasForm)form).descriptionTextBox.Text = "Blog";
						return ((AliasForm)form).Accept() ? DialogResult.OK : DialogResult.Cancel;
					};
					Assert.True(division.EditApplication(blog));
					Assert.Equal("Blog", server.Server.LoadAliases().Single(a => a.Name == "blog").Description);

					Assert.True(division.DeleteApplication(blog));
					Assert.Contains(CultureStrings.IsDeleteAlias, closer.Texts);
				}
				Assert.Equal("shop", Assert.Single(server.Server.LoadAliases()).Name);
			}
			finally
			{
				// Removes "blog" if the test failed midway, leaving only "shop" for the other
				// tests.
				foreach (Alias alias in server.Server.LoadAliases())
					if (alias.Name == "blog")
						server.Server.DeleteAlias(alias);
				plugin.Disconnect();
			}
		}

		[Fact]
		public void AliasAndSettingsFormsNameWhatIsMissing()
		{
			Shell shell = new Shell();
			using (AliasForm aliasForm = new AliasForm(new Alias(""), shell))
			{
				aliasForm.pathTextBox.Text = server.ShopFolder;
				// Check returns the first message that applies, or null once the input is
				// complete. Here the name is missing first; then the startup file has no
				// extension.
				Assert.Equal(CultureStrings.VirDirNotObtain, aliasForm.Check());
				aliasForm.nameTextBox.Text = "app";
				aliasForm.startupFileTextBox.Text = "Default";
				Assert.Equal(CultureStrings.FileExtNotObtain, aliasForm.Check());
				aliasForm.startupFileTextBox.Text = "Default.aspx";
				Assert.Null(aliasForm.Check());
			}

			Settings settings = new Settings();
			using (SettingsForm settingsForm = new SettingsForm(settings, shell))
			{
				// 70000 is above the highest TCP port, 65535.
				settingsForm.portTextBox.Text = "70000";
				Assert.Equal(CultureStrings.PortRange, settingsForm.Check());
				settingsForm.portTextBox.Text = "8080";
				settingsForm.sslCheckBox.Checked = true;
				settingsForm.sslPortTextBox.Text = "8080";
				// With SSL on, the HTTPS port must differ from the HTTP port, and a certificate
				// file must be named.
				Assert.Equal(CultureStrings.PortNumbersAreSame, settingsForm.Check());
				settingsForm.sslPortTextBox.Text = "8443";
				settingsForm.certificateTextBox.Text = "";
				Assert.Equal(CultureStrings.CertFileNotSpecified, settingsForm.Check());
				settingsForm.indexesListBox.Items.Add("index.html");
				// "INDEX.HTML" matches the listed "index.html", so duplicate default documents are
				// found without regard to case.
				Assert.Equal(CultureStrings.DefaultDocExistAlready, settingsForm.CheckIndex("INDEX.HTML"));
			}
		}
	}
}
