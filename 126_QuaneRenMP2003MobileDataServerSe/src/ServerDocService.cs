using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.Remoting;
using System.Resources;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.Globals.LicManager;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.MobileDataServer;

namespace QuaneRen.MP2003.MobileDataServer.Service.Documents
{
	#region CultureStrings

	[GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCodeAttribute()]
	internal class CultureStrings
	{
		
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;
		
		internal CultureStrings()
		{
		}
		
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					ResourceManager temp = new ResourceManager("QuaneRen.MP2003.MobileDataServer.Service.Documents.CultureStrings", typeof(CultureStrings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
		
		internal static string CurrencyNameIsEmpty
		{
			get
			{
				return ResourceManager.GetString("CurrencyNameIsEmpty", resourceCulture);
			}
		}
		
		internal static string DocRequestImported
		{
			get
			{
				return ResourceManager.GetString("DocRequestImported", resourceCulture);
			}
		}
		
		internal static string DocRequestNotFound
		{
			get
			{
				return ResourceManager.GetString("DocRequestNotFound", resourceCulture);
			}
		}
		
		internal static string DocRequestPackNotFound
		{
			get
			{
				return ResourceManager.GetString("DocRequestPackNotFound", resourceCulture);
			}
		}
		
		internal static string DocIsNotTaskProvider
		{
			get
			{
				return ResourceManager.GetString("DocIsNotTaskProvider", resourceCulture);
			}
		}
		
		internal static string DocNumPrefixisEmpty
		{
			get
			{
				return ResourceManager.GetString("DocNumPrefixisEmpty", resourceCulture);
			}
		}
		
		internal static string FirmNotFound
		{
			get
			{
				return ResourceManager.GetString("FirmNotFound", resourceCulture);
			}
		}
		
		internal static string ItemDocIDMismatch
		{
			get
			{
				return ResourceManager.GetString("ItemDocIDMismatch", resourceCulture);
			}
		}
		
		internal static string ModifyTaskGoodsListDenied
		{
			get
			{
				return ResourceManager.GetString("ModifyTaskGoodsListDenied", resourceCulture);
			}
		}
		
		internal static string ServiceFriendlyName
		{
			get
			{
				return ResourceManager.GetString("ServiceFriendlyName", resourceCulture);
			}
		}
		
		internal static string TaskBlockedFromAnotherStation
		{
			get
			{
				return ResourceManager.GetString("TaskBlockedFromAnotherStation", resourceCulture);
			}
		}
		
		internal static string TaskIsNotBlocked
		{
			get
			{
				return ResourceManager.GetString("TaskIsNotBlocked", resourceCulture);
			}
		}
		
		internal static string TryBlockFailed
		{
			get
			{
				return ResourceManager.GetString("TryBlockFailed", resourceCulture);
			}
		}
		
		internal static string UserHasOpenedTaskForDoc
		{
			get
			{
				return ResourceManager.GetString("UserHasOpenedTaskForDoc", resourceCulture);
			}
		}
	}

	#endregion

	internal class DocMobileSettingsProvider : IServiceSettingsProvider
	{
		private SettingsMain settingsMain;

		public DialogResult ShowSettingsDialog(IMPDataBase dataBase, bool isReadonly)
		{
			this.settingsMain = new SettingsMain(dataBase);
			this.settingsMain.Load();

			SettingsForm form = new SettingsForm();
			DialogResult result = form.Execute(this.settingsMain, isReadonly);
			
			if(result == DialogResult.OK)
			{
				this.settingsMain.Save();
			}

			return result;
		}

		public DialogResult ShowSettingsDialog(bool isReadonly)
		{
			MPBaseMediator baseMediator = new MPBaseMediator();
			try
			{
				baseMediator.Open(null, false, false);
				return this.ShowSettingsDialog(baseMediator, isReadonly);
			}
			finally
			{
				baseMediator.Close();
			}
		}
	}

	internal class DocServiceExportProvider : IServiceExportProvider
	{
		#region IServiceExportProvider Members
		public void ExportData()
		{
		}
		public void ImportData()
		{
			DocumentRequest.ImportDocRequests();
		}
		#endregion
	}

	public class ServiceProvider : IMDSServiceProvider
	{
		private object guard = new object();
		
		private static ErrorBounds[] errorBoundsList;
		static ServiceProvider()
		{
			errorBoundsList = new ErrorBounds[1];
			ErrorBounds bounds = new ErrorBounds();
			bounds.LowBound = 100000;
			bounds.HiBound = 145000;
			bounds.ErrorMax = 129999;
			bounds.ErrorMin = 115000;
			bounds.WarningMax = 144999;
			bounds.WarningMin = 130000;
			bounds.MessageMax = 114999;
			bounds.MessageMin = 100000;
			errorBoundsList[0] = bounds;
		}
		#region IMDSServiceProvider Members

		public ErrorBounds[] ErrorBounds
		{
			get
			{
				return errorBoundsList;
			}
		}

		public string ServiceID
		{
			get
			{
				return "08AD62CF-AFE7-434d-991C-F7319C903E04";
			}
		}

		public string ServiceFriendlyName
		{
			get
			{
				return CultureStrings.ServiceFriendlyName;
			}
		}

		private DocMobileSettingsProvider settingsProvider;
		public IServiceSettingsProvider ServiceSettingsProvider
		{
			get
			{
				lock(guard)
				{
					if(this.settingsProvider == null)
					{
						this.settingsProvider = new DocMobileSettingsProvider();
					}

					return this.settingsProvider;
				}
			}
		}

		private IServiceExportProvider exportProvider;
		
		public IServiceExportProvider ServiceExportProvider
		{
			get
			{
				lock(guard)
				{
					if(this.exportProvider == null)
					{
						this.exportProvider = new DocServiceExportProvider();
					}
					return this.exportProvider;
				}
			}
		}
		
		public IRunableService RunableService
		{
			get
			{
				return null;
			}
		}
		
		public void RegisterServiceContainer(IServiceContainer serviceContainer)
		{
		}
		
		public ILicConsumer LicConsumer
		{
			get
			{
				return null;
			}
		}
		#endregion
	}
}
