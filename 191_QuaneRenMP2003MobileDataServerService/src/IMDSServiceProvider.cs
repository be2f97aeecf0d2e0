using System;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.Globals.LicManager;

namespace QuaneRen.MP2003.MobileDataServer.Service
{
	/// <summary>
	/// A service module of the mobile data server: the server finds it in the DLLs of its folder
	/// and asks it for its parts; a part it hasn't is null.
	/// </summary>
	public interface IMDSServiceProvider
	{
		/// <summary>Ranges of the event codes of the module</summary>
		ErrorBounds[] ErrorBounds { get; }

		/// <summary>Fixed identifier of the module (its plug-in state is kept under it)</summary>
		string ServiceID { get; }

		string ServiceFriendlyName { get; }

		IServiceSettingsProvider ServiceSettingsProvider { get; }

		IServiceExportProvider ServiceExportProvider { get; }

		IRunableService RunableService { get; }

		/// <summary>Gives the module the server's services before it is started</summary>
		void RegisterServiceContainer(IServiceContainer serviceContainer);

		ILicConsumer LicConsumer { get; }
	}
}
