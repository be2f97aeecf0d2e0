namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица BACKDIRS: имя таблицы и имена её полей.
		/// </summary>
		public static class BackDirs
		{
			public const string TableName = "BACKDIRS";
			public const string DirName = "DIRNAME";
			public const string FieldName = "FIELDNAME";
			public const string FieldType = "FIELDTYPE";
		}
	}
}
