namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица STRPROPERTY: имя таблицы и имена её полей.
		/// </summary>
		public static class StrProperty
		{
			public const string TableName = "STRPROPERTY";
			public const string PropertyGrpID = "PROPERTYGRPID";
			public const string StringID = "STRINGID";
			public const string StrPropertyKey = "STRPROPERTYKEY";

			/// <summary>
			/// Ключи свойств (поле STRPROPERTYKEY).
			/// </summary>
			public enum PropertyKey
			{
				AlternativePackList = 2,
				ExtBarcodeId = 4,
				PackIsgroup = 5,
				SubArtList = 6,
				ArtDoNotApplyCampaign = 3
			}
		}
	}
}
