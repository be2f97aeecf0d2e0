namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DOCHEADER: имя таблицы и имена её полей.
		/// </summary>
		public static class DocHeader
		{
			public const string TableName = "DOCHEADER";
			public const string DocID = "DOCID";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
