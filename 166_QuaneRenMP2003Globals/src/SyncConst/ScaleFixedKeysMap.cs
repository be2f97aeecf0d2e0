namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEFIXEDKEYSMAP: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleFixedKeysMap
		{
			public const string TableName = "SCALEFIXEDKEYSMAP";
			public const string ArtCode = "ARTCODE";
			public const string Dirty = "DIRTY";
			public const string KeyID = "KEYID";
			public const string ScaleID = "SCALEID";
		}
	}
}
