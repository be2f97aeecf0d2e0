namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица BONUS: имя таблицы и имена её полей.
		/// </summary>
		public static class Bonus
		{
			public const string TableName = "BONUS";
			public const string BonusCond = "BONUSCOND";
			public const string BonusDate = "BONUSDATE";
			public const string BonusID = "BONUSID";
			public const string BonusName = "BONUSNAME";
			public const string BonusTime = "BONUSTIME";
			public const string BonusVal = "BONUSVAL";
		}
	}
}
