namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица WGPLUGINSETTINGS: имя таблицы и имена её полей.
		/// </summary>
		public static class WGPluginSettings
		{
			public const string TableName = "WGPLUGINSETTINGS";
			public const string PluginIdFieldName = "PLUGINID";
			public const string SettingsDataFieldName = "SETTINGSDATA";
			public const string VersionFieldName = "VERSION";
		}
	}
}
