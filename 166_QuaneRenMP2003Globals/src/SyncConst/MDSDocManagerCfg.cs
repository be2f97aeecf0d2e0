namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица MDSDOCMANAGERCFG: имя таблицы и имена её полей.
		/// </summary>
		public static class MDSDocManagerCfg
		{
			public const string TableName = "MDSDOCMANAGERCFG";
			public const string CurrencyName = "CURRENCYNAME";
			public const string Key = "KEY";
			public const string MDSDocPrefix = "MDSDOCPREFIX";
			public const string UseMDSDocPrefix = "USEMDSDOCPREFIX";
			public const string Value = "VALUE";
		}
	}
}
