namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица EXTGRP: имя таблицы и имена её полей.
		/// </summary>
		public static class ExtGrp
		{
			public const string TableName = "EXTGRP";
			public const string ExtGrpID = "EXTGRPID";
			public const string ExtGrpName = "EXTGRPNAME";
			public const string ExtGrpPicture = "EXTGRPPICTURE";
			public const string ParentExtGrpID = "PARENTEXTGRPID";
			public const string SAreaID = "SAREAID";
		}
	}
}
