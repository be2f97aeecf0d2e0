/*
 * Holds the DISC table name and its column names as string constants in the partial SyncConst
 * class.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DISC: имя таблицы и имена её полей.
		/// </summary>
		public static class Disc
		{
			public const string TableName = "DISC";
			public const string DiscCond = "DISCCOND";
			public const string DiscDate = "DISCDATE";
			public const string DiscID = "DISCID";
			public const string DiscManualInp = "DISCMANUALINP";
			public const string DiscName = "DISCNAME";
			public const string DiscTime = "DISCTIME";
			public const string DiscVal = "DISCVAL";
		}
	}
}
