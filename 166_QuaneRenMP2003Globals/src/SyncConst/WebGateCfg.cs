namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица WEBGATECFG: имя таблицы и имена её полей.
		/// </summary>
		public static class WebGateCfg
		{
			public const string TableName = "WEBGATECFG";
			public const string CfgKey = "CFGKEY";
			public const string CfgValue = "CFGVALUE";
		}
	}
}
