/*
 * Integer keys that name each line of a client change request, from 1 for the user id to 7 for the
 * birthday.
 */
namespace QuaneRen.MP2003.Entities
{
	public partial class RequestItem
	{
		/// <summary>
		/// Ключи строк запроса на изменение клиента.
		/// </summary>
		public static class RequestField
		{
			public const int UserId = 1;
			public const int ClientName = 2;
			public const int ClientGroupId = 3;
			public const int ClientBlocked = 4;
			public const int ClientEMail = 5;
			public const int ClientPhone = 6;
			public const int ClientBirthday = 7;
		}
	}
}
