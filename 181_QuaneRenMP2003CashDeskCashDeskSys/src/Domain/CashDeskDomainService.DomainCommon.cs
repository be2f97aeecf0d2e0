/*
 * Makes the domain service itself an IDomainCommon. Cashier data comes from the service's own
 * currentCashier. Permission checks, messages, the data holder and the device manager go to the
 * wrapped domainCommon when one is set; otherwise the service's own methods or the process-wide
 * singletons handle them. Domain actions always run through the service's RunAction.
 */
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using DataHolder = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Доменная служба как окружение чека (IDomainCommon) и служба ресторанного чека: чек, восстановленный
	/// вне интерфейса кассы (заказ официанта 155), работает с текущим профилем и вошедшим кассиром службы.
	/// </summary>
	public partial class CashDeskDomainService : IDomainCommon, IRestaurantReceiptService
	{
		int IDomainCommon.CurrentCashierId
		{
			// With no logged-in cashier, the id reads as 0 and the name as empty.
			get { return currentCashier != null ? currentCashier.CashierId : 0; }
		}

		string IDomainCommon.CurrentCashierName
		{
			get { return currentCashier != null ? currentCashier.CashierName : string.Empty; }
		}

		bool IDomainCommon.CheckPermissionNotRisePermissions(CashierPermissions pvg)
		{
			return domainCommon != null ? domainCommon.CheckPermissionNotRisePermissions(pvg) : CheckPermission(pvg);
		}

		bool IDomainCommon.ShowDomainMessage(MessageType msgType, bool useStackMsg, string message)
		{
			// On the fallback path, the useStackMsg flag is not passed on.
			return domainCommon != null ? domainCommon.ShowDomainMessage(msgType, useStackMsg, message) : ShowDomainMessage(msgType, message);
		}

		void IDomainCommon.CloseAllMessageForm()
		{
			// Without a wrapped domainCommon, the call does nothing.
			if (domainCommon != null)
			{
				domainCommon.CloseAllMessageForm();
			}
		}

		void IDomainCommon.RunDomainAction(DomainActions action)
		{
			RunAction(action, null);
		}

		object[] IDomainCommon.RunDomainAction(DomainActions action, object extData)
		{
			return RunAction(action, extData);
		}

		DataHolder IDomainCommon.DataHolder
		{
			get { return domainCommon != null && domainCommon.DataHolder != null ? domainCommon.DataHolder : DataHolder.GetUniqueInstance(); }
		}

		DeviceManager IDomainCommon.DeviceManager
		{
			get { return domainCommon != null && domainCommon.DeviceManager != null ? domainCommon.DeviceManager : DeviceManager.GetUniqueInstance(); }
		}
	}
}
