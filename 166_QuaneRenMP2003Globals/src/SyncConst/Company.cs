/*
 * Holds the COMPANY table name and its column names as string constants in the partial SyncConst
 * class, listed alphabetically after TableName.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица COMPANY: имя таблицы и имена её полей.
		/// </summary>
		public static class Company
		{
			public const string TableName = "COMPANY";
			public const string CertificateNum = "CERTIFICATENUM";
			public const string CompanyGrpID = "COMPANYGRPID";
			public const string CompanyID = "COMPANYID";
			public const string CompanyName = "COMPANYNAME";
			/// <summary>
			/// COMPANYSNAME is a column separate from COMPANYNAME.
			/// </summary>
			public const string CompanySName = "COMPANYSNAME";
			public const string JuridicalAddr = "JURIDICALADDR";
			public const string MailAddr = "MAILADDR";
			public const string PayVAT = "PAYVAT";
			public const string Phones = "PHONES";
			public const string PurchPrcLevelID = "PURCHPRCLEVELID";
			public const string RegistryNum = "REGISTRYNUM";
			public const string TaxIdentNum = "TAXIDENTNUM";
		}
	}
}
