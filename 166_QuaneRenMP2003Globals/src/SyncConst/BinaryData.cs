namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица BINARYDATA: имя таблицы и имена её полей.
		/// </summary>
		public static class BinaryData
		{
			public const string TableName = "BINARYDATA";
			public const string BinaryDataId = "BINARYDATAID";
			public const string BinaryDataName = "BINARYDATANAME";
			public const string BinaryDataVal = "BINARYDATAVALUE";
		}
	}
}
