namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALETARE: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleTare
		{
			public const string TableName = "SCALETARE";
			public const string TareID = "TAREID";
			public const string TareName = "TARENAME";
			public const string TareWeight = "TAREWEIGHT";
		}
	}
}
