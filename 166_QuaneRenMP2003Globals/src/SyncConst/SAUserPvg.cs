namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAUSERPVG: имя таблицы и имена её полей.
		/// </summary>
		public static class SAUserPvg
		{
			public const string TableName = "SAUSERPVG";
			public const string SAUserProfileID = "SAUSERPROFILEID";
			public const string SAUserPvgKey = "SAUSERPVGKEY";
			public const string SAUserPvgValue = "SAUSERPVGVALUE";
		}
	}
}
