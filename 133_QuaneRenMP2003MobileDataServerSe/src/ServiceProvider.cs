/*
 * Describes the receipt service to its host: a fixed ID, a localized name, an empty error-bounds
 * list and a settings provider. The export, runnable-service and licence members return null, and
 * RegisterServiceContainer does nothing.
 */
using System;

using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.Globals.LicManager;

namespace QuaneRen.MP2003.MobileDataServer.Service.Receipt
{
	public class ServiceProvider : IMDSServiceProvider
	{
		static ErrorBounds[] errorBoundsList = new ErrorBounds[0];
		public ErrorBounds[] ErrorBounds{get{return errorBoundsList;}}
		public String ServiceID{get{return "20B99CB6-53D4-4cf9-B188-47F922B4BC7C";}}

		public String ServiceFriendlyName
		{
			get{return CultureStrings.ServiceFriendlyName;}
		}
		private object guard = new object();

		private ReceiptSettingsProvider settingsProvider;
		public IServiceSettingsProvider ServiceSettingsProvider
		{
			get
			{
				// The lock makes threads that read the property at the same time create only one
				// ReceiptSettingsProvider, so every caller gets the same instance.
				lock(guard)
				{
					if(settingsProvider == null)
						settingsProvider = new ReceiptSettingsProvider();
					return settingsProvider;
				}
			}
		}

		public IServiceExportProvider ServiceExportProvider{get{return null;}}
		public IRunableService RunableService{get {return null;}}
		public void RegisterServiceContainer(IServiceContainer serviceContainer){}
		public ILicConsumer LicConsumer{get{return null;}}
	}

}
