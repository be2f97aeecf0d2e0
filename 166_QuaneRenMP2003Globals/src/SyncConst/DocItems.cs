namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DOCITEMS: имя таблицы и имена её полей.
		/// </summary>
		public static class DocItems
		{
			public const string TableName = "DOCITEMS";
			public const string DocID = "DOCID";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
