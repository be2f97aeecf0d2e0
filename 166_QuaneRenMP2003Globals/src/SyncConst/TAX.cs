namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TAX: имя таблицы и имена её полей.
		/// </summary>
		public static class TAX
		{
			public const string TableName = "TAX";
			public const string TaxGrpID = "TAXGRPID";
			public const string TaxID = "TAXID";
			public const string TaxName = "TAXNAME";
			public const string TaxRate = "TAXRATE";
		}
	}
}
