/*
 * Starts the console by creating the settings and main-form controllers and a plug-in manager over
 * the program folder, then registering them with ServicesHelper. It then initializes the settings
 * and builds the main form. The idle and authentication lock is built from the monitor settings
 * around that form, and becomes the modal-form controller before the main-form controller and the
 * form are tied to each other. StartForm is null until Load has run.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ConnectionsContextSupport;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.MainFormSupport;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.SettingsSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer
{
	/// <summary>
	/// Loads the console: settings and saved connections, plug-ins of the program folder, the
	/// main form with its idle lock.
	/// </summary>
	internal class Loader
	{
		private MainForm mainForm;

		/// <summary>
		/// Form the application runs
		/// </summary>
		public Form StartForm
		{
			get { return mainForm; }
		}

		public void Load()
		{
			SettingsController settingsController = new SettingsController();
			MainFormController mainFormController = new MainFormController();
			PluginManager pluginManager = new PluginManager(AppDomain.CurrentDomain.BaseDirectory);

			ServicesHelper.Initialize(settingsController, mainFormController,
				new ConsoleContextManager(), pluginManager);

			settingsController.Initialize();

			mainForm = new MainForm();

			MonitorSettings settings = settingsController.MonitorSettings;
			// The monitor needs the form, so it is built after it and registered as the modal-form
			// controller separately from ServicesHelper.Initialize.
			ActivityMonitorImplementation activityMonitor = new ActivityMonitorImplementation(
				settings.WrongAuthenticationAttemptsLimit,
				settings.AuthenticationBlockingTime,
				settings.Password,
				settings.IdlePeriodLimit,
				mainForm,
				settings.UseBlocking);
			ServicesHelper.SetModalFormController(activityMonitor);

			mainFormController.Initialize(mainForm, activityMonitor);
			mainForm.SetController(mainFormController);
		}
	}
}
