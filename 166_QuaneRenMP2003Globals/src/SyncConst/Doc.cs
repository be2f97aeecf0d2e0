namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DOC: имя таблицы и имена её полей.
		/// </summary>
		public static class Doc
		{
			public const string TableName = "DOC";
			public const string DocDate = "DOCDATE";
			public const string DocID = "DOCID";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
