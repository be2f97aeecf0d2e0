using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Группа кассиров и ее права.
	/// </summary>
	[Serializable]
	public class CashierGroup
	{
		private Dictionary<CashierPermissions, bool> permissions;

		public CashierGroup(int cashierGroupID, string cashierGroupName, bool isProhibited,
			Dictionary<CashierPermissions, bool> permissions)
		{
			CashierGroupID = cashierGroupID;
			CashierGroupName = cashierGroupName;
			IsProhibited = isProhibited;
			this.permissions = permissions;
		}

		public int CashierGroupID { get; private set; }

		public string CashierGroupName { get; private set; }

		public bool IsProhibited { get; private set; }

		/// <summary>
		/// Права группы: разрешено ли действие; действия, которых нет в списке, не разрешены.
		/// </summary>
		public IDictionary<CashierPermissions, bool> Permissions
		{
			get { return permissions; }
		}
	}
}
