namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица WEBGATEPLUGINCFG: имя таблицы и имена её полей.
		/// </summary>
		public static class WebGatePluginCfg
		{
			public const string TableName = "WEBGATEPLUGINCFG";
			public const string IsActive = "ISACTIVE";
			public const string PluginID = "PLUGINID";
			public const string PoolSize = "POOLSIZE";
		}
	}
}
