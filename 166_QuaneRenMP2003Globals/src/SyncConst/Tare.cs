namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TARE: имя таблицы и имена её полей.
		/// </summary>
		public static class Tare
		{
			public const string TableName = "TARE";
			public const string TareID = "TAREID";
			public const string TareName = "TARENAME";
			public const string TareWeight = "TAREWEIGHT";
		}
	}
}
