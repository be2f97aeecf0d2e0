/*
 * Supplies the console framework's localized texts. Each static property looks up its own key in
 * one shared ResourceManager, which is created on first use. Because nothing is cached here, each
 * read returns the text for the thread's current UI culture at that moment. The authentication
 * dialog reads its caption, prompt and button texts through these properties.
 */
namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase
{
	/// <summary>
	/// Strings of the console framework (CultureStrings.resx).
	/// </summary>
	internal class CultureStrings
	{
		/// <summary>
		/// Null until ResourceManager is first read; after that, every property goes through this
		/// one instance.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// ReferenceEquals sidesteps any overloaded equality operator, and this branch runs
				// only on the first read.
				if (object.ReferenceEquals(resourceMan, null))
				{
					// The base name must match the manifest name of the embedded CultureStrings
					// resources in this assembly. If no resources exist under it for the neutral
					// culture, GetString throws MissingManifestResourceException.
					resourceMan = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ProcessingCenter.ConsoleBase.CultureStrings", typeof(CultureStrings).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// Each getter passes its key as a literal string, so renaming a property does not rename
		/// its key. A key missing from the resources makes GetString return null rather than throw.
		/// </summary>
		internal static string ActivityMonitorIsAlreadyLaunched
		{
			get { return ResourceManager.GetString("ActivityMonitorIsAlreadyLaunched"); }
		}

		internal static string ApplicationBLockedByIdleLimit
		{
			get { return ResourceManager.GetString("ApplicationBLockedByIdleLimit"); }
		}

		internal static string AuthenticationFailed
		{
			get { return ResourceManager.GetString("AuthenticationFailed"); }
		}

		internal static string AuthenticationSucceed
		{
			get { return ResourceManager.GetString("AuthenticationSucceed"); }
		}

		internal static string ConnectActionName
		{
			get { return ResourceManager.GetString("ConnectActionName"); }
		}

		internal static string CorruptedFileRenamed
		{
			get { return ResourceManager.GetString("CorruptedFileRenamed"); }
		}

		internal static string DisconnectActionName
		{
			get { return ResourceManager.GetString("DisconnectActionName"); }
		}

		internal static string FileSettingsWasAbsentNewFileWasCreated
		{
			get { return ResourceManager.GetString("FileSettingsWasAbsentNewFileWasCreated"); }
		}

		internal static string PasswordIsNeededForFurtherWork
		{
			get { return ResourceManager.GetString("PasswordIsNeededForFurtherWork"); }
		}

		internal static string PluginInstanceCreationFalied
		{
			get { return ResourceManager.GetString("PluginInstanceCreationFalied"); }
		}

		internal static string SettingsFileIsCorrupted
		{
			get { return ResourceManager.GetString("SettingsFileIsCorrupted"); }
		}

		internal static string SystemTypeGettinsTimeoutExpired
		{
			get { return ResourceManager.GetString("SystemTypeGettinsTimeoutExpired"); }
		}

		internal static string UnableChangeActivityMonitorSettings
		{
			get { return ResourceManager.GetString("UnableChangeActivityMonitorSettings"); }
		}

		internal static string UnableToConnectToRemoteService
		{
			get { return ResourceManager.GetString("UnableToConnectToRemoteService"); }
		}

		internal static string UnableToGetRemoteInterface
		{
			get { return ResourceManager.GetString("UnableToGetRemoteInterface"); }
		}

		internal static string UnableToRegisterChannel
		{
			get { return ResourceManager.GetString("UnableToRegisterChannel"); }
		}

		internal static string UnexpectedConnectionException
		{
			get { return ResourceManager.GetString("UnexpectedConnectionException"); }
		}

		internal static string UnknownServiceTypeName
		{
			get { return ResourceManager.GetString("UnknownServiceTypeName"); }
		}

		internal static string WrongPassword
		{
			get { return ResourceManager.GetString("WrongPassword"); }
		}

		/// <summary>
		/// These four give AuthenticationForm its caption, prompt, OK text and Cancel text. They
		/// are read once, while its controls are built, so a culture change later does not update
		/// an open dialog.
		/// </summary>
		internal static string AuthenticationFormCaption
		{
			get { return ResourceManager.GetString("AuthenticationFormCaption"); }
		}

		internal static string AuthenticationFormPrompt
		{
			get { return ResourceManager.GetString("AuthenticationFormPrompt"); }
		}

		internal static string OkButtonText
		{
			get { return ResourceManager.GetString("OkButtonText"); }
		}

		internal static string CancelButtonText
		{
			get { return ResourceManager.GetString("CancelButtonText"); }
		}

		internal static string PluginsInfoFormCaption
		{
			get { return ResourceManager.GetString("PluginsInfoFormCaption"); }
		}

		internal static string PluginNameColumn
		{
			get { return ResourceManager.GetString("PluginNameColumn"); }
		}

		internal static string PluginSystemTypeColumn
		{
			get { return ResourceManager.GetString("PluginSystemTypeColumn"); }
		}

		internal static string PluginDescriptionColumn
		{
			get { return ResourceManager.GetString("PluginDescriptionColumn"); }
		}

		internal static string PluginAssemblyColumn
		{
			get { return ResourceManager.GetString("PluginAssemblyColumn"); }
		}
	}
}
