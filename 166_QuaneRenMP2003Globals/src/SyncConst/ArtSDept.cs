namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица ARTSDEPT: имя таблицы и имена её полей.
		/// </summary>
		public static class ArtSDept
		{
			public const string TableName = "ARTSDEPT";
			public const string ArtID = "ARTID";
			public const string KeyID = "KEYID";
			public const string SDeptID = "SDEPTID";
		}
	}
}
