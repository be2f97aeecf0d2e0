/*
 * Checks the service plug-in against the running fixture service through a stub console: it
 * connects over remoting, reads its actions and divisions, and disconnects.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin;
using Xunit;

namespace SAMRequestService.Tests
{
	[Collection("service")]
	public class PluginTests
	{
		/// <summary>
		/// The console's side of the plug-in contract; no dialog is expected to open.
		/// </summary>
		class Shell : IShellInterface
		{
			Form top = new Form();
			public int Dialogs;

			public void DisconnectFromService()
			{
			}

			public Control TopControl
			{
				get { return top; }
			}

			public int RemotingCallTimeout
			{
				get { return 10000; }
			}

			public event KeyEventHandler KeyDown;

			public DialogResult ShowDialog(Form form)
			{
				// Counts each dialog and answers Cancel, so a dialog the plug-in opens is recorded
				// and closed without a user.
				Dialogs++;
				return DialogResult.Cancel;
			}

			public void CloseAllModalForms()
			{
			}
		}

		readonly SAMServiceFixture fixture;

		public PluginTests(SAMServiceFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void ThePluginConnectsToTheServiceAndOffersStopWhileItRuns()
		{
			Plugin plugin = new Plugin();
			Shell shell = new Shell();
			plugin.SetShellInterface(shell);

			Assert.True(plugin.ConnectToRemoteService(fixture.Remote()));
			try
			{
				// Six slots: GetActions must yield no more than six, or the copy throws.
				GUIAction[] actions = new GUIAction[6];
				int i = 0;
				foreach (GUIAction action in plugin.GetActions())
					actions[i++] = action;
				// With the service running, the first action is disabled and the second enabled.
				Assert.False(actions[0].Enabled);
				Assert.True(actions[1].Enabled);
				Assert.Equal(3, plugin.GetDivisions().Count);
				Assert.Equal(0, shell.Dialogs);
			}
			finally
			{
				plugin.Disconnect();
			}
		}
	}
}
