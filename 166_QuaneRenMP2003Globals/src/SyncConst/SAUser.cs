/*
 * Holds the table name SAUSER and its column names as string constants; the class gives names only
 * and no values or rules for the columns.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAUSER: имя таблицы и имена её полей.
		/// </summary>
		public static class SAUser
		{
			public const string TableName = "SAUSER";
			public const string SAUserDisabled = "SAUSERDISABLED";
			public const string SAUserID = "SAUSERID";
			public const string SAUserName = "SAUSERNAME";
			public const string SAUserPassword = "SAUSERPASSWORD";
			public const string SAUserProfileID = "SAUSERPROFILEID";
			public const string UserSAreaControl = "USERSAREACONTROL";
		}
	}
}
