namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PUMPPROFILE: имя таблицы и имена её полей.
		/// </summary>
		public static class PumpProfile
		{
			public const string TableName = "PUMPPROFILE";
			public const string ProfileID = "PROFILEID";
			public const string ProfileName = "PROFILENAME";
		}
	}
}
