namespace QuaneRen.MP2003.SAMRequestService
{
	
	
	/// <summary>
	/// Strongly typed accessor produced by StronglyTypedResourceBuilder from a resource file.
	/// Change the resource file and regenerate, since hand edits here are lost. DebuggerNonUserCode
	/// makes the debugger step over these members.
	/// </summary>
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class CultureString
	{
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		/// <summary>
		/// Null by default, in which case lookups use the current thread's UI culture.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal CultureString()
		{
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// Created lazily without a lock. Two threads may each build one, which is
				// harmless: both read the same resources and the last assignment wins.
				if (object.ReferenceEquals(resourceMan, null))
				{
					// The base name must match the full name of the embedded resource, otherwise
					// lookups throw MissingManifestResourceException.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.SAMRequestService.CultureString", typeof(CultureString).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				// The field is static, so setting this changes the language of every message below
				// for all threads.
				resourceCulture = value;
			}
		}

		/// <summary>
		///   Looks up a localized string similar to System settings loading error..
		/// </summary>
		internal static string DbSettingsLoadingError
		{
			get
			{
				// Returns null if the key is absent from both the culture-specific and the neutral
				// resources.
				return ResourceManager.GetString("DbSettingsLoadingError", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Событие с кодом {0} вне диапазона допусимых кодов для системы..
		/// </summary>
		internal static string EventCodeOutOfRange
		{
			get
			{
				// The text has a {0} placeholder; pass it through string.Format with the event
				// code before showing it.
				return ResourceManager.GetString("EventCodeOutOfRange", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Server instance wasn&apos;t created, unable to execute request..
		/// </summary>
		internal static string ManagerServerInstanceDoesntExist
		{
			get
			{
				return ResourceManager.GetString("ManagerServerInstanceDoesntExist", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Starting manager server for SAMRequestService as ROOT server.
		/// </summary>
		internal static string ManagerServerStartAsRoot
		{
			get
			{
				return ResourceManager.GetString("ManagerServerStartAsRoot", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Starting manager server for SAMRequestService..
		/// </summary>
		internal static string ManagerServerStartBegin
		{
			get
			{
				return ResourceManager.GetString("ManagerServerStartBegin", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Manager server for SAMRequestService was started..
		/// </summary>
		internal static string ManagerServerStartEnd
		{
			get
			{
				return ResourceManager.GetString("ManagerServerStartEnd", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Manager server for SAMRequestService was stopped..
		/// </summary>
		internal static string ManagerServerStopEnd
		{
			get
			{
				return ResourceManager.GetString("ManagerServerStopEnd", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Stopping manager server for SAMRequestService..
		/// </summary>
		internal static string ManagerServerStopStart
		{
			get
			{
				return ResourceManager.GetString("ManagerServerStopStart", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Starting manager server for SAMRequestService as CHILD server.
		/// </summary>
		internal static string MangerServerStartAsChild
		{
			get
			{
				// The key is spelled exactly as this property name. Both must stay in step with
				// the resource file, or the lookup returns null.
				return ResourceManager.GetString("MangerServerStartAsChild", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Error has been occured during the operation execution..
		/// </summary>
		internal static string OperationUnknownError
		{
			get
			{
				return ResourceManager.GetString("OperationUnknownError", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Error has been occured during the request processing..
		/// </summary>
		internal static string RequestUnknownError
		{
			get
			{
				return ResourceManager.GetString("RequestUnknownError", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to SAMRequestService has been already started..
		/// </summary>
		internal static string ServerAlreadyRunning
		{
			get
			{
				return ResourceManager.GetString("ServerAlreadyRunning", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to SAMRequestService already has been stopped..
		/// </summary>
		internal static string ServerAlreadyStopped
		{
			get
			{
				return ResourceManager.GetString("ServerAlreadyStopped", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Error has occured during the SAMRequestService stopping.
		///More datailed information is in event log..
		/// </summary>
		internal static string ServerStoppingError
		{
			get
			{
				return ResourceManager.GetString("ServerStoppingError", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Configurator has been already initialized.
		///Unable to initialize confuigurator twice..
		/// </summary>
		internal static string ServerWasAlreadyinitialized
		{
			get
			{
				return ResourceManager.GetString("ServerWasAlreadyinitialized", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Configurator has not been initialized.
		///Unable to create server instance..
		/// </summary>
		internal static string ServerWasNotInitialized
		{
			get
			{
				return ResourceManager.GetString("ServerWasNotInitialized", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Setting saving error..
		/// </summary>
		internal static string SettingsSavingError
		{
			get
			{
				return ResourceManager.GetString("SettingsSavingError", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Settings have been successfully saved..
		/// </summary>
		internal static string SettingsSavingSuccess
		{
			get
			{
				return ResourceManager.GetString("SettingsSavingSuccess", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to SAMRequestService can not be started: unable to register remoting channel..
		/// </summary>
		internal static string UnableToRegisterChannel
		{
			get
			{
				return ResourceManager.GetString("UnableToRegisterChannel", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Error has occured during SamRequestService starting.
		///More datailed information is in event log..
		/// </summary>
		internal static string UnableToStartServer
		{
			get
			{
				return ResourceManager.GetString("UnableToStartServer", resourceCulture);
			}
		}
	}
}
