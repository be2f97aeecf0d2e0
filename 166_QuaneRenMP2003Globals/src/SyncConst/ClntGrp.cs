namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CLNTGRP: имя таблицы и имена её полей.
		/// </summary>
		public static class ClntGrp
		{
			public const string TableName = "CLNTGRP";
			public const string BonusID = "BONUSID";
			public const string ClntGrpID = "CLNTGRPID";
			public const string ClntGrpManual = "CLNTGRPMANUAL";
			public const string ClntGrpName = "CLNTGRPNAME";
			public const string ClntGrpType = "CLNTGRPTYPE";
			public const string DiscID = "DISCID";
		}
	}
}
