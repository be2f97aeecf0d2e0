namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица COMPANYBACKREQUEST: имя таблицы и имена её полей.
		/// </summary>
		public static class CompanyBackRequest
		{
			public const string TableName = "COMPANYBACKREQUEST";
			public const string RequestSendTime = "REQUESTSENDTIME";
		}
	}
}
