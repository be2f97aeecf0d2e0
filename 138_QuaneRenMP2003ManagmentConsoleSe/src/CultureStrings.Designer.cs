using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase
{
	/// <summary>
	/// Strongly typed access to localized strings.
	/// </summary>
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	internal class CultureStrings
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal CultureStrings()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase.CultureStrings", typeof(CultureStrings).Assembly);
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string CheckUpdateNecessity
		{
			get { return ResourceManager.GetString("CheckUpdateNecessity", resourceCulture); }
		}

		internal static string CreatingServerObject
		{
			get { return ResourceManager.GetString("CreatingServerObject", resourceCulture); }
		}

		internal static string DataBaseHasIncorrectSystemType
		{
			get { return ResourceManager.GetString("DataBaseHasIncorrectSystemType", resourceCulture); }
		}

		internal static string DbCleanerStart
		{
			get { return ResourceManager.GetString("DbCleanerStart", resourceCulture); }
		}

		internal static string DbCleanerStopped
		{
			get { return ResourceManager.GetString("DbCleanerStopped", resourceCulture); }
		}

		internal static string DbCleaningError
		{
			get { return ResourceManager.GetString("DbCleaningError", resourceCulture); }
		}

		internal static string DbConnectionError
		{
			get { return ResourceManager.GetString("DbConnectionError", resourceCulture); }
		}

		internal static string DbParamSavingSuccess
		{
			get { return ResourceManager.GetString("DbParamSavingSuccess", resourceCulture); }
		}

		internal static string DbSettingsLoadingError
		{
			get { return ResourceManager.GetString("DbSettingsLoadingError", resourceCulture); }
		}

		internal static string DbTimeoutEnd
		{
			get { return ResourceManager.GetString("DbTimeoutEnd", resourceCulture); }
		}

		internal static string DbTimeoutStart
		{
			get { return ResourceManager.GetString("DbTimeoutStart", resourceCulture); }
		}

		internal static string DbUpdateError
		{
			get { return ResourceManager.GetString("DbUpdateError", resourceCulture); }
		}

		internal static string DbVersionHigherThanCurrent
		{
			get { return ResourceManager.GetString("DbVersionHigherThanCurrent", resourceCulture); }
		}

		internal static string DbVersionIsLessThanCurrent
		{
			get { return ResourceManager.GetString("DbVersionIsLessThanCurrent", resourceCulture); }
		}

		internal static string DbWasSuccessfullyUpdated
		{
			get { return ResourceManager.GetString("DbWasSuccessfullyUpdated", resourceCulture); }
		}

		internal static string ManagerServerInitializationEnd
		{
			get { return ResourceManager.GetString("ManagerServerInitializationEnd", resourceCulture); }
		}

		internal static string ManagerServerInitializationStart
		{
			get { return ResourceManager.GetString("ManagerServerInitializationStart", resourceCulture); }
		}

		internal static string SettingsLoadingError
		{
			get { return ResourceManager.GetString("SettingsLoadingError", resourceCulture); }
		}

		internal static string UnableToConnectToDb
		{
			get { return ResourceManager.GetString("UnableToConnectToDb", resourceCulture); }
		}

		internal static string UnableToRestoreDbParamAfterDbParamChangingFailure
		{
			get { return ResourceManager.GetString("UnableToRestoreDbParamAfterDbParamChangingFailure", resourceCulture); }
		}
	}
}
