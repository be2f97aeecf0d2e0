/*
 * Holds the table name SCALESDEPT and its column names as string constants. SDeptID matches the
 * column of the same name in SCALE.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALESDEPT: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleSDept
		{
			public const string TableName = "SCALESDEPT";
			public const string ArtForceNum = "ARTFORCENUM";
			public const string KeysSetType = "KEYSSETTYPE";
			public const string ReloadData = "RELOADDATA";
			public const string SAreaID = "SAREAID";
			public const string SDeptID = "SDEPTID";
			public const string SDeptName = "SDEPTNAME";
			public const string UpdateKeys = "UPDATEKEYS";
			public const string UpdateSNum = "UPDATESNUM";
		}
	}
}
