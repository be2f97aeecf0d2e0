/*
 * Holds the console's controllers and managers in static fields and exposes them to the console
 * framework through two adapter classes. Initialize stores the four passed objects, creates a
 * RemoteServiceController and registers the connection-services adapter. SetModalFormController
 * registers the console-base adapter on its own, so a modal-form controller that is built later
 * can still be added. The connection adapter reads the static fields on each access, so it always
 * returns the current values rather than ones captured at registration.
 */
using System;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.MainFormSupport;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.SettingsSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer
{
	/// <summary>
	/// Services of the console, set up by the <see cref="Loader"/>.
	/// </summary>
	internal static class ServicesHelper
	{
		private static SettingsController settingsController;
		private static MainFormController mainFormController;
		private static ContextManager contextManager;
		private static PluginManager pluginManager;
		/// <summary>
		/// Created by Initialize itself, and read only through the connection-services adapter.
		/// </summary>
		private static RemoteServiceController remoteServiceController;

		public static SettingsController SettingsController
		{
			get { return settingsController; }
		}

		public static MainFormController MainFormController
		{
			get { return mainFormController; }
		}

		public static ContextManager ContextManager
		{
			get { return contextManager; }
		}

		public static PluginManager PluginManager
		{
			get { return pluginManager; }
		}

		/// <summary>
		/// Sets up the services; the console framework gets them through its helpers.
		/// </summary>
		public static void Initialize(SettingsController settingsController,
			MainFormController mainFormController,
			ContextManager contextManager,
			PluginManager pluginManager)
		{
			ServicesHelper.settingsController = settingsController;
			ServicesHelper.mainFormController = mainFormController;
			ServicesHelper.contextManager = contextManager;
			ServicesHelper.pluginManager = pluginManager;
			ServicesHelper.remoteServiceController = new RemoteServiceController();

			// Each call registers a new adapter and creates a new RemoteServiceController, so
			// calling Initialize again replaces both.
			ConnectionServicesHelper.Initialize(new ConnectionServices());
		}

		/// <summary>
		/// Sets the controller of the console's modal forms.
		/// </summary>
		public static void SetModalFormController(IModalFormController modalFormController)
		{
			// A null controller makes the ConsoleBaseServices constructor throw
			// ArgumentNullException before anything is registered.
			ConsoleBaseServicesHelper.Initialize(new ConsoleBaseServices(modalFormController));
		}

		private class ConnectionServices : ConnectionServicesHelper
		{
			public override ContextManager ContextManager
			{
				get { return contextManager; }
			}

			public override RemoteServiceController RemoteServiceController
			{
				get { return remoteServiceController; }
			}

			/// <summary>
			/// The same PluginManager given to Initialize is served as the framework's plug-in
			/// controller, seen through IPluginManager.
			/// </summary>
			public override IPluginManager ServicePluginController
			{
				get { return pluginManager; }
			}
		}

		private class ConsoleBaseServices : ConsoleBaseServicesHelper
		{
			private IModalFormController modalFormController;

			public ConsoleBaseServices(IModalFormController modalFormController)
			{
				if (modalFormController == null)
					throw new ArgumentNullException("modalFormController");

				this.modalFormController = modalFormController;
			}

			public override IModalFormController ModalFormController
			{
				get { return modalFormController; }
			}
		}
	}
}
