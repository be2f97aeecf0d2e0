/*
 * Holds the table name SCALEACTIVITY and its column names as string constants. Several names also
 * appear in SCALE, which lets the same strings address both tables.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEACTIVITY: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleActivity
		{
			public const string TableName = "SCALEACTIVITY";
			public const string ErrorMsg = "ERRORMSG";
			public const string ErrorNum = "ERRORNUM";
			public const string IsActive = "ISACTIVE";
			public const string LastPingTime = "LASTPINGTIME";
			public const string LastSyncTime = "LASTSYNCTIME";
			public const string SareaID = "SAREAID";
			public const string ScaleFriendlyName = "SCALEFRIENDLYNAME";
			public const string ScaleID = "SCALEID";
			public const string ScaleName = "SCALENAME";
			public const string SystemID = "SYSTEMID";
		}
	}
}
