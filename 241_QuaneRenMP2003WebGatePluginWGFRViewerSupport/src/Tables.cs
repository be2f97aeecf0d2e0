namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport
{
	/// <summary>
	/// Таблица отчетов в настройках плагина и в списке отчетов.
	/// </summary>
	public static class ReportInfoTable
	{
		public const string TableName = "ReportInfo";
		public const string ReportID = "ReportID";
		public const string Alias = "Alias";
		public const string FileName = "FileName";
		public const string Description = "Description";
	}

	/// <summary>
	/// Таблица параметров отчетов.
	/// </summary>
	public static class ReportParamTable
	{
		public const string TableName = "ReportParam";
		public const string ReportID = "ReportID";
		public const string ParamID = "ParamID";
		public const string Name = "Name";
		public const string Description = "Description";
	}

	/// <summary>
	/// Таблица прочих настроек плагина (ключ 1 - строка подключения к базе данных отчетов).
	/// </summary>
	public static class ConfigTable
	{
		public const string TableName = "Config";
		public const string ConfigKey = "ConfigKey";
		public const string ConfigValue = "ConfigValue";
	}
}
