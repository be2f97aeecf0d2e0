namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица STRINGS: имя таблицы и имена её полей.
		/// </summary>
		public static class Strings
		{
			public const string TableName = "STRINGS";
			public const string StringID = "STRINGID";
			public const string StringName = "STRINGNAME";
			public const string StringVal = "STRINGVALUE";
		}
	}
}
