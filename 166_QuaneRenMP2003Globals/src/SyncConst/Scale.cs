/*
 * Holds the table name SCALE and its column names as string constants for code that reads or
 * writes scale rows.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALE: имя таблицы и имена её полей.
		/// </summary>
		public static class Scale
		{
			public const string TableName = "SCALE";
			public const string ErrorNum = "ERRORNUM";
			public const string IsActive = "ISACTIVE";
			public const string LastSyncTime = "LASTSYNCTIME";
			/// <summary>
			/// PortAddress, PortNumber and PortType are also the column names in TSDEVICE, so code
			/// built from these strings works for both tables.
			/// </summary>
			public const string PortAddress = "PORTADDRESS";
			public const string PortNumber = "PORTNUMBER";
			public const string PortType = "PORTTYPE";
			public const string ScaleError = "SCALEERROR";
			public const string ScaleFriendlyName = "SCALEFRIENDLYNAME";
			public const string ScaleID = "SCALEID";
			public const string ScaleInfo = "SCALEINFO";
			public const string ScaleModel = "SCALEMODEL";
			public const string ScaleName = "SCALENAME";
			public const string ScaleStatus = "SCALESTATUS";
			public const string SDeptID = "SDEPTID";
		}
	}
}
