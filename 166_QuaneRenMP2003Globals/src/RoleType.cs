/*
 * Enumerates the roles a system can take in data exchange. Values come in blocks that start at 0,
 * 1, 10, 20 and so on up to 70. Each member without a number takes the previous value plus one, so
 * Client is 2 and Master is 11.
 */
using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Роль системы в обмене данными (синхронизации)
	/// </summary>
	public enum RoleType
	{
		None = 0,
		Terminal = 1,
		Client,
		POSClient,
		CashierStation,
		CashServer,
		ProcessingCashDesk,
		PDP,
		Server = 10,
		Master,
		DataServer,
		SuperMarket,
		SuperMarketServer,
		SmallOffice = 20,
		BigOffice,
		BackOffice,
		SalesDepartment,
		SalesAreaManager = 30,
		/// <summary>
		/// Alias: this is the same value 30 as SalesAreaManager, so the next member, RemoteManager,
		/// is 31.
		/// </summary>
		SAreaManager = SalesAreaManager,
		RemoteManager,
		SAMRequestService = 40,
		Service,
		MultiFunction,
		Bank,
		SaveExchange,
		PumpManager = 50,
		PSDataPump,
		ScaleManager = 60,
		ScaleMgr,
		ScaleSyncManager,
		/// <summary>
		/// Alias for 62. The members after it continue from there, so ScaleSyncer is 63 and
		/// SyncScales is 64.
		/// </summary>
		ScalesSyncManager = ScaleSyncManager,
		ScaleSyncer,
		SyncScales,
		TsServerManager = 70,
	}
}
