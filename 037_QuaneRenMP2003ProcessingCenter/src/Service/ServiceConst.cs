	
/*
 * Holds the string names of the account service and the account sync service as static read-only
 * fields; an instance of the class has no state.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// ServiceConst ключи конфигурационного файла
	/// </summary>
	public class ServiceConst
	{
		#region Конструктор

		public ServiceConst()
		{
		}

		#endregion

		#region Константы

		public static readonly string RemoteAccountServiceName = "AccountService";
		public static readonly string RemoteAccountSyncServiceName = "AccountSyncService";

		#endregion
	}
}
