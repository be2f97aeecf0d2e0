namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAUSERPROFILE: имя таблицы и имена её полей.
		/// </summary>
		public static class SAUserProfile
		{
			public const string TableName = "SAUSERPROFILE";
			public const string SAUserProfileID = "SAUSERPROFILEID";
		}
	}
}
