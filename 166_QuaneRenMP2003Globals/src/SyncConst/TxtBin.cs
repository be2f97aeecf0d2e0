namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TXTBIN: имя таблицы и имена её полей.
		/// </summary>
		public static class TxtBin
		{
			public const string TableName = "TXTBIN";
			public const string TxtBinCls = "TXTBINCLS";
			public const string TxtBinID = "TXTBINID";
			public const string TxtBinKey = "TXTBINKEY";
			public const string TxtBinText = "TXTBINTEXT";
		}
	}
}
