/*
 * Holds the IMPORTREQUESTLOG table name and its column names as string constants, nested in the
 * partial SyncConst class so other code can refer to them by symbol.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица IMPORTREQUESTLOG: имя таблицы и имена её полей.
		/// </summary>
		public static class ImportRequestLog
		{
			public const string TableName = "IMPORTREQUESTLOG";
			public const string ErrorCode = "ERRORCODE";
			public const string Message = "MESSAGE";
			public const string RequestID = "REQUESTID";
			/// <summary>
			/// The same SAREAID column name is also declared by other nested tables, such as
			/// DocRequestHeader and ProblemDoc.
			/// </summary>
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
			public const string TimeParsed = "TIMEPARSED";
		}
	}
}
