namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица COMPANYGRP: имя таблицы и имена её полей.
		/// </summary>
		public static class CompanyGrp
		{
			public const string TableName = "COMPANYGRP";
			public const string CompanyGrpID = "COMPANYGRPID";
			public const string ParentCompanyGrpID = "PARENTCOMPANYGRPID";
		}
	}
}
