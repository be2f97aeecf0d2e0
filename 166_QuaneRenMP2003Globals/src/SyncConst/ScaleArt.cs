/*
 * Holds the table name SCALEART and its column names as string constants for code that reads or
 * writes these rows.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEART: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleArt
		{
			public const string TableName = "SCALEART";
			public const string ArtCode = "ARTCODE";
			public const string ArtID = "ARTID";
			public const string ArtName = "ARTNAME";
			public const string ArtSName = "ARTSNAME";
			public const string PackDType = "PACKDTYPE";
			public const string PackShelfLife = "PACKSHELFLIFE";
			public const string PropertyGrpID = "PROPERTYGRPID";
			public const string TareID = "TAREID";
		}
	}
}
