namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица ARTEXTGRP: имя таблицы и имена её полей.
		/// </summary>
		public static class ArtExtGrp
		{
			public const string TableName = "ARTEXTGRP";
			public const string ArtID = "ARTID";
			public const string ExtGrpID = "EXTGRPID";
		}
	}
}
