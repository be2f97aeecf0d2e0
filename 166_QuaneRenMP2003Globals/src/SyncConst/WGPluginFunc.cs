namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица WGPLUGINFUNC: имя таблицы и имена её полей.
		/// </summary>
		public static class WGPluginFunc
		{
			public const string TableName = "WGPLUGINFUNC";
			public const string FuncID = "FUNCID";
			public const string FuncName = "FUNCNAME";
			public const string PluginGrpID = "PLUGINGRPID";
		}
	}
}
