/*
 * Holds the LOCALDOC table name and its column names as string constants in the partial SyncConst
 * class, listed alphabetically after TableName.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица LOCALDOC: имя таблицы и имена её полей.
		/// </summary>
		public static class LocalDoc
		{
			public const string TableName = "LOCALDOC";
			public const string BlockSAUserID = "BLOCKSAUSERID";
			public const string BlockStation = "BLOCKSTATION";
			public const string DocDate = "DOCDATE";
			public const string DocID = "DOCID";
			public const string DocNum = "DOCNUM";
			public const string DocStatus = "DOCSTATUS";
			public const string DocType = "DOCTYPE";
			public const string ParentDocID = "PARENTDOCID";
			public const string SAreaID = "SAREAID";
		}
	}
}
