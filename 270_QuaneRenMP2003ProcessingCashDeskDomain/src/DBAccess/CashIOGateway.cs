/*
 * Writes one cash row per deposit or withdrawal of money. Each row records the area, system,
 * session, time, sum and cashier id.
 */
using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// Внесения и изъятия денег: строка CASHIO на каждую операцию.
	/// </summary>
	public class CashIOGateway : PCashDbGateway, ICashIOGateway
	{
		public CashIOGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		public void Save(int sareaID, int systemID, int sessID, DateTime time, Money sum, int cashierID)
		{
			// The time is passed through ToDb and the sum is stored as its DecimalAmount. Every
			// call adds a new row; nothing is updated.
			Execute(String.Format("insert into {0} ({1}, {2}, {3}, {4}, CASHIOSUM, CASHIERID) values (:{1}, :{2}, :{3}, :{4}, :CASHIOSUM, :CASHIERID)",
				SyncConst.CashIO.TableName, SyncConst.CashIO.SAreaID, SyncConst.CashIO.SystemID, SyncConst.CashIO.SessID, SyncConst.CashIO.CashIoTime),
				Params(SyncConst.CashIO.TableName,
					SyncConst.CashIO.SAreaID, sareaID,
					SyncConst.CashIO.SystemID, systemID,
					SyncConst.CashIO.SessID, sessID,
					SyncConst.CashIO.CashIoTime, ToDb(time),
					"CASHIOSUM", sum.DecimalAmount,
					"CASHIERID", cashierID));
		}
	}
}
