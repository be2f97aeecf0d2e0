namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Типы сервисов
	/// </summary>
	public enum ProcessingServiceTypes
	{
		/// <summary>
		/// Служба синхронизации для клиентского ПЦ
		/// </summary>
		ClientAccountSyncService = 1,
		/// <summary>
		/// Служба синхронизации для головного ПЦ
		/// </summary>
		ServerAccountSyncService = 2,
		/// <summary>
		/// Служба плдключения к ПЦ
		/// </summary>
		ProcessAccountService = 3,
		/// <summary>
		/// Служба интеграционоого модуля с системой лояльности
		/// </summary>
		LoyaltyIntegrationService = 4,
		/// <summary>
		/// Служба интеграции данных
		/// </summary>
		DataIntegrationProcessing = 5,

		// Имена тех же служб, под которыми их называют 107 и 109
		ClientAccountSync = ClientAccountSyncService,
		Accounts = ProcessAccountService,
		ProcessingMchDocs = ProcessAccountService,
		Integration = LoyaltyIntegrationService,
		LoyaltySync = LoyaltyIntegrationService
	}
}
