/*
 * Maps each CashierPermissions value to exactly one CashDeskPermission object, created on first
 * request and reused afterwards. Since the constructor is internal, code outside the assembly can
 * get these objects only from GetPermission. Two requests for the same value therefore return the
 * same reference.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CommonUnits.Permissions
{
	/// <summary>
	/// Право кассира кассы, передаваемое в IPermissionChecker.Check.
	/// </summary>
	public sealed class CashDeskPermission
	{
		private readonly CashierPermissions permission;

		internal CashDeskPermission(CashierPermissions permission)
		{
			this.permission = permission;
		}

		public CashierPermissions Permission
		{
			get { return permission; }
		}

		public override string ToString()
		{
			return permission.ToString();
		}
	}

	/// <summary>
	/// Права кассира кассы: один объект права на значение CashierPermissions.
	/// </summary>
	public static class CashDeskPermissions
	{
		/// <summary>
		/// Grows by one entry for each distinct value requested; entries are never removed.
		/// </summary>
		private static readonly Dictionary<CashierPermissions, CashDeskPermission> permissions =
			new Dictionary<CashierPermissions, CashDeskPermission>();

		public static CashDeskPermission GetPermission(CashierPermissions permission)
		{
			// The lock ensures two threads cannot create different objects for the same value.
			lock (permissions)
			{
				CashDeskPermission result;
				if (!permissions.TryGetValue(permission, out result))
				{
					result = new CashDeskPermission(permission);
					permissions[permission] = result;
				}
				return result;
			}
		}
	}
}
