namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	/// <summary>
	///   Класс ресурсов со строгим типом для поиска локализованных строк и пр.
	/// </summary>
	// Этот класс создан автоматически классом StronglyTypedResourceBuilder
	// с помощью такого средства, как ResGen или Visual Studio.
	// Чтобы добавить или удалить член, измените файл.ResX и повторно запустите ResGen
	// с параметром /str или перестройте свой проект VS.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class CultureStrings
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		internal CultureStrings()
		{
		}

		/// <summary>
		///   Доступ к статическому свойству ResourceManager для этого класса возвращает закэшированный
		///   экземпляр ResourceManager, используемый этим классом.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager	{
			get {
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.MobileDataServer.Service.Tariffication.CultureStrings", typeof(CultureStrings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Переопределяет свойство CurrentUICulture текущего потока для всех
		///   обращений к ресурсу с помощью этого класса ресурса со строгим типом.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get{return resourceCulture;}
			set{resourceCulture = value;}
		}
		internal static string ChannelNameIsEmpty
		{
			get
			{
				return ResourceManager.GetString("ChannelNameIsEmpty", resourceCulture);
			}
		}
		internal static string ChannelNotFound
		{
			get
			{
				return ResourceManager.GetString("ChannelNotFound", resourceCulture);
			}
		}
		internal static string ChannelPlaceIsEmpty
		{
			get
			{
				return ResourceManager.GetString("ChannelPlaceIsEmpty", resourceCulture);
			}
		}
		internal static string DeviceDriverIsEmpty
		{
			get
			{
				return ResourceManager.GetString("DeviceDriverIsEmpty", resourceCulture);
			}
		}
		internal static string DeviceUserNameIsEmpty
		{
			get
			{
				return ResourceManager.GetString("DeviceUserNameIsEmpty", resourceCulture);
			}
		}
		internal static string ErrorCaption
		{
			get
			{
				return ResourceManager.GetString("ErrorCaption", resourceCulture);
			}
		}
		internal static string OnlineServiceNotRunning
		{
			get
			{
				return ResourceManager.GetString("OnlineServiceNotRunning", resourceCulture);
			}
		}
		internal static string ServiceAlreadyStarted
		{
			get
			{
				return ResourceManager.GetString("ServiceAlreadyStarted", resourceCulture);
			}
		}
		internal static string ServiceFriendlyName
		{
			get
			{
				return ResourceManager.GetString("ServiceFriendlyName", resourceCulture);
			}
		}
		internal static string ServiceStart
		{
			get
			{
				return ResourceManager.GetString("ServiceStart", resourceCulture);
			}
		}
		internal static string ServiceStop
		{
			get
			{
				return ResourceManager.GetString("ServiceStop", resourceCulture);
			}
		}
		internal static string SessionActiveForChannel
		{
			get
			{
				return ResourceManager.GetString("SessionActiveForChannel", resourceCulture);
			}
		}
		internal static string SessionClosed
		{
			get
			{
				return ResourceManager.GetString("SessionClosed", resourceCulture);
			}
		}
		internal static string SessionNotFound
		{
			get
			{
				return ResourceManager.GetString("SessionNotFound", resourceCulture);
			}
		}
		internal static string SessionStatusNotFound
		{
			get
			{
				return ResourceManager.GetString("SessionStatusNotFound", resourceCulture);
			}
		}
		internal static string SessionStatusPause
		{
			get
			{
				return ResourceManager.GetString("SessionStatusPause", resourceCulture);
			}
		}
		internal static string SessionStatusRunning
		{
			get
			{
				return ResourceManager.GetString("SessionStatusRunning", resourceCulture);
			}
		}
		internal static string SessionStatusStoped
		{
			get
			{
				return ResourceManager.GetString("SessionStatusStoped", resourceCulture);
			}
		}
		internal static string TariffServiceName
		{
			get
			{
				return ResourceManager.GetString("TariffServiceName", resourceCulture);
			}
		}
		internal static string TarifServiceAlreadyInit
		{
			get
			{
				return ResourceManager.GetString("TarifServiceAlreadyInit", resourceCulture);
			}
		}
		internal static string TRDriverNotPresent
		{
			get
			{
				return ResourceManager.GetString("TRDriverNotPresent", resourceCulture);
			}
		}
		internal static string UnknownPortType
		{
			get
			{
				return ResourceManager.GetString("UnknownPortType", resourceCulture);
			}
		}
		internal static string UnknownSessionStatus
		{
			get
			{
				return ResourceManager.GetString("UnknownSessionStatus", resourceCulture);
			}
		}
		internal static string СhannelNameAlreadyPresents
		{
			get
			{
				return ResourceManager.GetString("СhannelNameAlreadyPresents", resourceCulture);
			}
		}
		internal static string СhannelNameNotCorrect
		{
			get
			{
				return ResourceManager.GetString("СhannelNameNotCorrect", resourceCulture);
			}
		}
	}
}
