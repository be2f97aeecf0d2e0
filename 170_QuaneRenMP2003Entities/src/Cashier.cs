using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Кассир (запись таблицы CASHIER), его группа и торговые точки, где он может работать.
	/// </summary>
	[Serializable]
	public partial class Cashier
	{
		private List<int> sareas = new List<int>();

		public Cashier(int cashierID, string cashierName, bool isProhibited, bool sareaControl, string cashierKey,
			int cashierGroupID)
		{
			CashierID = cashierID;
			CashierName = cashierName;
			IsProhibited = isProhibited;
			SAreaControl = sareaControl;
			CashierKey = cashierKey;
			CashierGroupID = cashierGroupID;
		}

		public Cashier(int cashierID, string cashierName, bool isProhibited, bool sareaControl, string cashierKey,
			ICollection<int> sareas, CashierGroup cashierGroup)
			: this(cashierID, cashierName, isProhibited, sareaControl, cashierKey, cashierGroup.CashierGroupID)
		{
			this.sareas = new List<int>(sareas);
			CashierGroup = cashierGroup;
		}

		public int CashierID { get; private set; }

		/// <summary>
		/// То же, что CashierID (так его называет касса процессинга).
		/// </summary>
		public int Id
		{
			get { return CashierID; }
		}

		/// <summary>
		/// То же, что CashierName.
		/// </summary>
		public string Name
		{
			get { return CashierName; }
		}

		public string CashierName { get; private set; }

		public bool IsProhibited { get; private set; }

		public bool SAreaControl { get; private set; }

		public string CashierKey { get; private set; }

		public int CashierGroupID { get; private set; }

		public CashierGroup CashierGroup { get; private set; }

		/// <summary>
		/// Торговые точки, на которых кассир может работать при включенном контроле точек.
		/// </summary>
		public ICollection<int> SAreas
		{
			get { return sareas; }
		}
	}
}
