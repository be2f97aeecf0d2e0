namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport
{
	/// <summary>
	/// Постоянные плагина просмотра отчетов: идентификатор, имена ресурсов и параметров запросов, типы содержимого.
	/// </summary>
	public static class PluginConst
	{
		/// <summary>Идентификатор плагина (первый сегмент адреса: /PluginID/ресурс)</summary>
		public const string PluginID = "2B3A6EC4-9D23-4935-8562-F5E512C20113";

		/// <summary>Ресурс со списком отчетов и их параметров (XML)</summary>
		public const string ReportListResourceName = "ReportList";

		/// <summary>Ресурс проверки пользователя: ответ 1 или 0</summary>
		public const string AuthorizationResourceName = "Authorization";

		/// <summary>Параметр запроса авторизации: имя пользователя</summary>
		public const string Login = "Login";

		/// <summary>Параметр запроса авторизации: пароль</summary>
		public const string Password = "Password";

		/// <summary>Переменная отчета со строкой подключения к базе данных</summary>
		public const string ConnectionString = "ConnectionString";

		/// <summary>Корневой раздел XML документа со списком отчетов</summary>
		public const string RootSection = "Reports";

		public const string ContentTypeHtml = "text/html";

		public const string ContentTypeXml = "text/xml";

		/// <summary>Значение заголовка Cache-Control</summary>
		public const string NoCache = "no-cache";
	}
}
