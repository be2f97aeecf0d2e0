namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DOCREQUESTHEADER: имя таблицы и имена её полей.
		/// </summary>
		public static class DocRequestHeader
		{
			public const string TableName = "DOCREQUESTHEADER";
			public const string DocID = "DOCID";
			public const string SAreaID = "SAREAID";
		}
	}
}
