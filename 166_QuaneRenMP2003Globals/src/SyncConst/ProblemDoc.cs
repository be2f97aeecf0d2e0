namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PROBLEMDOC: имя таблицы и имена её полей.
		/// </summary>
		public static class ProblemDoc
		{
			public const string TableName = "PROBLEMDOC";
			public const string DocID = "DOCID";
			public const string SAreaID = "SAREAID";
		}
	}
}
