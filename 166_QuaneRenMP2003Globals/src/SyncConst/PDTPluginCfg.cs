namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PDTPLUGINCFG: имя таблицы и имена её полей.
		/// </summary>
		public static class PDTPluginCfg
		{
			public const string TableName = "PDTPLUGINCFG";
			public const string IsActive = "ISACTIVE";
			public const string PluginID = "PLUGINID";
		}
	}
}
