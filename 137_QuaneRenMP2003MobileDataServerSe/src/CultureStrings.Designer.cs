namespace QuaneRen.MP2003.MobileDataServer.Service.WebGate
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
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.MobileDataServer.Service.WebGate.CultureStrings", typeof(CultureStrings).Assembly);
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
		/// <summary>
		///   Ищет локализованную строку, похожую на "Сервис УСВ уже запущен.".
		/// </summary>
		internal static string ServiceAlreadyRunning
		{
			get
			{
				return ResourceManager.GetString("ServiceAlreadyRunning", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Сервер УСВ запущен.".
		/// </summary>
		internal static string ServerStarted
		{
			get
			{
				return ResourceManager.GetString("ServerStarted", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Сервер УСВ остановлен.".
		/// </summary>
		internal static string ServerStopped
		{
			get
			{
				return ResourceManager.GetString("ServerStopped", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Плагины УСВ требуют один и тот же лицензионный ключ.".
		/// </summary>
		internal static string PluginsHaveSameLicCode
		{
			get
			{
				return ResourceManager.GetString("PluginsHaveSameLicCode", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Сервер УСВ (WebGate)".
		/// </summary>
		internal static string ServiceFriendlyName
		{
			get
			{
				return ResourceManager.GetString("ServiceFriendlyName", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Настройки сервера УСВ".
		/// </summary>
		internal static string SettingsCaption
		{
			get
			{
				return ResourceManager.GetString("SettingsCaption", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Общие".
		/// </summary>
		internal static string CommonPage
		{
			get
			{
				return ResourceManager.GetString("CommonPage", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Плагины".
		/// </summary>
		internal static string PluginsPage
		{
			get
			{
				return ResourceManager.GetString("PluginsPage", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Порт".
		/// </summary>
		internal static string PortLabel
		{
			get
			{
				return ResourceManager.GetString("PortLabel", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Режим пула".
		/// </summary>
		internal static string PoolModeLabel
		{
			get
			{
				return ResourceManager.GetString("PoolModeLabel", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Блокировать всех".
		/// </summary>
		internal static string PoolModeBlockingAll
		{
			get
			{
				return ResourceManager.GetString("PoolModeBlockingAll", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Очередь запросов".
		/// </summary>
		internal static string PoolModeBlockingQueue
		{
			get
			{
				return ResourceManager.GetString("PoolModeBlockingQueue", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Размер пула".
		/// </summary>
		internal static string PoolSizeLabel
		{
			get
			{
				return ResourceManager.GetString("PoolSizeLabel", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Размер очереди".
		/// </summary>
		internal static string QueueSizeLabel
		{
			get
			{
				return ResourceManager.GetString("QueueSizeLabel", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Разрешённые адреса (через ;)".
		/// </summary>
		internal static string IPFilterLabel
		{
			get
			{
				return ResourceManager.GetString("IPFilterLabel", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "HTTP провайдер".
		/// </summary>
		internal static string ProviderLabel
		{
			get
			{
				return ResourceManager.GetString("ProviderLabel", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Кодовая страница".
		/// </summary>
		internal static string CodepageLabel
		{
			get
			{
				return ResourceManager.GetString("CodepageLabel", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Плагин".
		/// </summary>
		internal static string PluginNameColumn
		{
			get
			{
				return ResourceManager.GetString("PluginNameColumn", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Включён".
		/// </summary>
		internal static string PluginActiveColumn
		{
			get
			{
				return ResourceManager.GetString("PluginActiveColumn", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Размер пула".
		/// </summary>
		internal static string PluginPoolSizeColumn
		{
			get
			{
				return ResourceManager.GetString("PluginPoolSizeColumn", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Настройки плагина...".
		/// </summary>
		internal static string PluginSettingsButton
		{
			get
			{
				return ResourceManager.GetString("PluginSettingsButton", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "У плагина нет настроек.".
		/// </summary>
		internal static string PluginHasNoSettings
		{
			get
			{
				return ResourceManager.GetString("PluginHasNoSettings", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Неверный IP адрес: {0}".
		/// </summary>
		internal static string WrongIPAddress
		{
			get
			{
				return ResourceManager.GetString("WrongIPAddress", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Ошибка".
		/// </summary>
		internal static string ErrorCaption
		{
			get
			{
				return ResourceManager.GetString("ErrorCaption", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "OK".
		/// </summary>
		internal static string OkButton
		{
			get
			{
				return ResourceManager.GetString("OkButton", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Отмена".
		/// </summary>
		internal static string CancelButton
		{
			get
			{
				return ResourceManager.GetString("CancelButton", resourceCulture);
			}
		}
	}
}
