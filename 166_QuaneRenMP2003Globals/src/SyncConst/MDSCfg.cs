namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица MDSCFG: имя таблицы и имена её полей.
		/// </summary>
		public static class MDSCfg
		{
			public const string TableName = "MDSCFG";
			public const string CfgKey = "CFGKEY";
			public const string CfgValue = "CFGVALUE";
			public const string SystemIDAlias = "SYSTEMIDALIAS";
			public const string SystemIDKey = "SYSTEMIDKEY";
		}
	}
}
