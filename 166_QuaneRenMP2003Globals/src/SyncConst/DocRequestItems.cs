namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DOCREQUESTITEMS: имя таблицы и имена её полей.
		/// </summary>
		public static class DocRequestItems
		{
			public const string TableName = "DOCREQUESTITEMS";
			public const string DocID = "DOCID";
			public const string SAreaID = "SAREAID";
		}
	}
}
