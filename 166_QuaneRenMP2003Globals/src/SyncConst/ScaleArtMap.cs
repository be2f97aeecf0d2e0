namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEARTMAP: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleArtMap
		{
			public const string TableName = "SCALEARTMAP";
			public const string ArtCode = "ARTCODE";
			public const string Dirty = "DIRTY";
			public const string ScaleID = "SCALEID";
		}
	}
}
