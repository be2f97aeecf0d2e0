namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAREACLNTGRP: имя таблицы и имена её полей.
		/// </summary>
		public static class SAreaClntGrp
		{
			public const string TableName = "SAREACLNTGRP";
			public const string BonusID = "BONUSID";
			public const string ClntGrpID = "CLNTGRPID";
			public const string DiscID = "DISCID";
			public const string SAreaID = "SAREAID";
		}
	}
}
