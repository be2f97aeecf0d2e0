/*
 * Grants a cash-desk permission only when the cashier's group maps that exact permission to true.
 * Any other argument type gives false, as do a missing cashier, group, map or entry, or a false
 * entry.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.SessionManagement
{
	/// <summary>
	/// Проверка прав кассира по правам его группы (CASHIERPVG): есть только права со значением «да».
	/// </summary>
	public class CashierPermissionChecker : IPermissionChecker
	{
		private readonly Cashier cashier;

		public CashierPermissionChecker(Cashier cashier)
		{
			this.cashier = cashier;
		}

		public bool Check(object permission)
		{
			CashDeskPermission cashDeskPermission = permission as CashDeskPermission;
			if (cashDeskPermission == null || cashier == null || cashier.CashierGroup == null)
			{
				return false;
			}
			IDictionary<CashierPermissions, bool> permissions = cashier.CashierGroup.Permissions;
			bool allowed;
			// TryGetValue comes first in the chain, so allowed is read only when the key exists.
			return permissions != null && permissions.TryGetValue(cashDeskPermission.Permission, out allowed) && allowed;
		}
	}
}
