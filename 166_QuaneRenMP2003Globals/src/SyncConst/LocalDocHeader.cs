namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица LOCALDOCHEADER: имя таблицы и имена её полей.
		/// </summary>
		public static class LocalDocHeader
		{
			public const string TableName = "LOCALDOCHEADER";
			public const string DocID = "DOCID";
			public const string DocState = "DOCSTATE";
			public const string FieldKey = "FIELDKEY";
			public const string FieldValue = "FIELDVALUE";
		}
	}
}
