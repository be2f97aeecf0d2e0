namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAMGRACTIONFIELDS: имя таблицы и имена её полей.
		/// </summary>
		public static class SAMgrActionFields
		{
			public const string TableName = "SAMGRACTIONFIELDS";
			public const string ActionID = "ACTIONID";
			public const string DirName = "DIRNAME";
			public const string FieldName = "FIELDNAME";
		}
	}
}
