namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAREATXTBIN: имя таблицы и имена её полей.
		/// </summary>
		public static class SAreaTxtBin
		{
			public const string TableName = "SAREATXTBIN";
			public const string SAreaID = "SAREAID";
			public const string TxtBinID = "TXTBINID";
		}
	}
}
