/*
 * Holds the EXPORTCMD table name and its column names as string constants in SyncConst. The names
 * include date and workday begin/end pairs.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица EXPORTCMD: имя таблицы и имена её полей.
		/// </summary>
		public static class ExportCmd
		{
			public const string TableName = "EXPORTCMD";
			public const string DateBegin = "DATEBEGIN";
			public const string DateEnd = "DATEEND";
			public const string Exported = "EXPORTED";
			public const string ExportMask = "EXPORTMASK";
			public const string ExportType = "EXPORTTYPE";
			public const string FirmID = "FIRMID";
			public const string SAreaID = "SAREAID";
			public const string WorkDayBegin = "WORKDAYBEGIN";
			public const string WorkDayEnd = "WORKDAYEND";
		}
	}
}
