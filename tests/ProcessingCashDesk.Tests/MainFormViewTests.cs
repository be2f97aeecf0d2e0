/*
 * Opens the exit window through ExitFormController over a real main form and clicks its block
 * button. The test checks that the application controller is told to block and that the window
 * closes. The profile and the global main form are saved first and restored in finally, because
 * the test replaces both with its own.
 */
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// 096's windows as 095's controllers find them (167's ImplementationManager): the exit window opens as a child of
	/// the main form, its Block button blocks the till and closes the window (under Xvfb).
	/// </summary>
	[Collection("center")]
	public class MainFormViewTests
	{
		class Application : IApplicationController
		{
			public int Blocks;
			public void Login() { }
			public void Exit(bool confirm) { }
			public void Restart(bool confirm) { }
			public void Block() { Blocks++; }
			public SharedDataService SharedData { get { return null; } }
			public QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.IDiscount DiscountLib { get { return null; } }
		}

		[Fact]
		public void TheExitWindowOpensOverTheMainFormAndBlocksTheTill()
		{
			PCashProfile before = PCashProfile.UniqueInstance;
			object mainBefore = ControllerEnvironment.MainForm;
			// The default profile replaces the current one for the duration of the test.
			// DeviceManager.GetUniqueInstance is called only to create the singleton, and its
			// result is not used.
			PCashProfile.InitUniqueInstance(PCashProfile.GetDefaultProfile());
			DeviceManager.GetUniqueInstance();
			MainFormView main = new MainFormView();
			Application application = new Application();
			try
			{
				main.Show();
				ControllerEnvironment.MainForm = main;
				ExitFormController exit = new ExitFormController(null);
				// Set after the controller is built and before the click, and the click is what
				// reaches Block.
				ControllerEnvironment.ApplicationController = application;

				exit.Show();
				ExitFormPresenter presenter = Assert.IsType<ExitFormPresenter>(exit.Presenter);
				ExitFormView view = presenter.View;
				Assert.Same(view, main.ChildForm);
				Assert.True(view.Visible);
				Assert.Equal("Выход", exit.ControllerInfo.Name);

				Button block = null;
				// Finds the button by its caption anywhere in the window's control tree; if
				// several match, the last one wins.
				foreach (Control control in AllControls(view))
				{
					if (control is Button && control.Text == "Блокировать")
					{
						block = (Button)control;
					}
				}
				Assert.NotNull(block);
				block.PerformClick();
				// Processes pending window messages, so the close started by the click completes
				// before the checks below.
				System.Windows.Forms.Application.DoEvents();

				Assert.Equal(1, application.Blocks);
				Assert.Null(main.ChildForm);
				Assert.Null(presenter.View);
				Assert.False(view.Visible);
			}
			finally
			{
				ControllerEnvironment.MainForm = mainBefore;
				PCashProfile.InitUniqueInstance(before);
				main.Close();
			}
		}

		static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				yield return control;
				foreach (Control child in AllControls(control))
				{
					yield return child;
				}
			}
		}
	}
}
