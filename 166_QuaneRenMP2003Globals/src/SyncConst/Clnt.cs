/*
 * Holds the CLNT table name and its column names as string constants in the partial SyncConst
 * class, listed alphabetically after TableName.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CLNT: имя таблицы и имена её полей.
		/// </summary>
		public static class Clnt
		{
			public const string TableName = "CLNT";
			public const string ClntBirthday = "CLNTBIRTHDAY";
			public const string ClntGrpID = "CLNTGRPID";
			public const string ClntID = "CLNTID";
			public const string ClntName = "CLNTNAME";
			public const string CompanyID = "COMPANYID";
			public const string IsLocked = "ISLOCKED";
			public const string PrimaryEmail = "PRIMARYEMAIL";
			public const string PrimaryPhone = "PRIMARYPHONE";
			public const string PropertyGrpId = "PROPERTYGRPID";
		}
	}
}
