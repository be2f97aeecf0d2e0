namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewer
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
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.WebGate.Plugin.WGFRViewer.CultureStrings", typeof(CultureStrings).Assembly);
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
		///   Ищет локализованную строку, похожую на "Неверная схема настроек плагина.".
		/// </summary>
		internal static string IncorrectSettingsSchema
		{
			get
			{
				return ResourceManager.GetString("IncorrectSettingsSchema", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Нет лицензии на работу плагина &quot;{0}&quot;.".
		/// </summary>
		internal static string LicensesDeny
		{
			get
			{
				return ResourceManager.GetString("LicensesDeny", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Плагин {0} уже инициализирован.".
		/// </summary>
		internal static string PluginAlreadyInitialized
		{
			get
			{
				return ResourceManager.GetString("PluginAlreadyInitialized", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Ошибка инициализации плагина &quot;{0}&quot;: {1}".
		/// </summary>
		internal static string PluginInitError
		{
			get
			{
				return ResourceManager.GetString("PluginInitError", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Внутренняя ошибка плагина просмотра отчетов.".
		/// </summary>
		internal static string PluginInternalError
		{
			get
			{
				return ResourceManager.GetString("PluginInternalError", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Просмотр отчетов FastReport".
		/// </summary>
		internal static string PluginName
		{
			get
			{
				return ResourceManager.GetString("PluginName", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Плагин не инициализирован.".
		/// </summary>
		internal static string PluginNotInitialized
		{
			get
			{
				return ResourceManager.GetString("PluginNotInitialized", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Не указан отчет или ресурс запроса.".
		/// </summary>
		internal static string QueryNotSpecified
		{
			get
			{
				return ResourceManager.GetString("QueryNotSpecified", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Не указан файл отчета.".
		/// </summary>
		internal static string ReportFileNameIsNotSpecified
		{
			get
			{
				return ResourceManager.GetString("ReportFileNameIsNotSpecified", resourceCulture);
			}
		}
		/// <summary>
		///   Ищет локализованную строку, похожую на "Файл отчета {0} не найден.".
		/// </summary>
		internal static string ReportFileNotFound
		{
			get
			{
				return ResourceManager.GetString("ReportFileNotFound", resourceCulture);
			}
		}
	}
}
