/*
 * Exposes the restaurant module to the mobile data server host with a fixed ID and a localized
 * name, fetching the shared runnable service lazily under a lock and returning null for settings,
 * export and license providers.
 */
namespace QuaneRen.MP2003.MobileDataServer.Service.Restaurant
{
	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.Globals.ServiceInterfaces;
	using QuaneRen.MP2003.Globals.LicManager;

	/// <summary>
	/// MP2005 Mobile Data Server service module.
	/// </summary>
	public class ServiceProvider : IMDSServiceProvider
	{
		#region Attributes

		/// <summary>
		/// Static and empty, so every instance returns the same non-null array with no entries.
		/// </summary>
		private static ErrorBounds[] errorBoundsList = new ErrorBounds[0];
		private object guard = new object();

		private IRunableService runableService;

		#endregion

		public ErrorBounds [] ErrorBounds
		{
			get
			{
				return errorBoundsList;
			}
		}

		public string ServiceID
		{
			get { return "13487328-E383-4ea2-B9A2-8BEF14C4633E"; }
		}

		public string ServiceFriendlyName
		{
			get
			{
				return CultureStrings.ServiceFriendlyName;
			}
		}

		public IServiceSettingsProvider ServiceSettingsProvider
		{
			get { return null; }
		}

		public IServiceExportProvider ServiceExportProvider
		{
			get { return null; }
		}

		public IRunableService RunableService
		{
			get
			{
				// The lock makes concurrent first calls on one provider fetch and cache the
				// instance only once.
				lock(this.guard)
				{
					if (this.runableService == null) {
						this.runableService = RestaurantServiceManager.GetUniqueInstance();
					}
					return this.runableService;}
			}
		}

		public void RegisterServiceContainer( IServiceContainer serviceContainer )
		{
		}

		public ILicConsumer LicConsumer
		{
			get { return null; }
		}

	}
}
