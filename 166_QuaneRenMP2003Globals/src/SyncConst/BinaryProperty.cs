namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица BINPROPERTY: имя таблицы и имена её полей.
		/// </summary>
		public static class BinaryProperty
		{
			public const string TableName = "BINPROPERTY";
			public const string BinaryID = "BINARYDATAID";
			public const string BinPropertyKey = "BINPROPERTYKEY";
			public const string PropertyGrpID = "PROPERTYGRPID";

			/// <summary>
			/// Ключи свойств (поле BINPROPERTYKEY).
			/// </summary>
			public enum PropertyKey
			{
				Image = 1,
				PackPromoPicture = 2,
				OnlineAPIConfig = 3
			}
		}
	}
}
