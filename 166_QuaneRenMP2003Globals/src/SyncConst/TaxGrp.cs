namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TAXGRP: имя таблицы и имена её полей.
		/// </summary>
		public static class TaxGrp
		{
			public const string TableName = "TAXGRP";
			public const string TaxGrpID = "TAXGRPID";
			public const string TaxGrpName = "TAXGRPNAME";
			public const string TaxGrpRate = "TAXGRPRATE";
			public const string TaxGrpType = "TAXGRPTYPE";
		}
	}
}
