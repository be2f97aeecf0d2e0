namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DOCREQUEST: имя таблицы и имена её полей.
		/// </summary>
		public static class DocRequest
		{
			public const string TableName = "DOCREQUEST";
			public const string DocDate = "DOCDATE";
			public const string DocID = "DOCID";
			public const string SAreaID = "SAREAID";
		}
	}
}
