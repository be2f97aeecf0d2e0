using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Тип счета клиента.
	/// </summary>
	[Serializable]
	public class AccountType
	{
		public AccountType(int accountTypeID)
		{
			AccountTypeID = accountTypeID;
		}

		public int AccountTypeID { get; private set; }

		public string AccountTypeName { get; set; }

		public int AccountTypeValue { get; set; }

		public int AccountKindValue { get; set; }

		public Money MaxCredit { get; set; }

		/// <summary>
		/// Кредитный (активный) тип счета: ACCOUNTTYPEVALUE 3.
		/// </summary>
		public bool IsTypeCredit
		{
			get { return AccountTypeValue == 3; }
		}

		/// <summary>
		/// Депозитный (пассивный) тип счета: ACCOUNTTYPEVALUE 4.
		/// </summary>
		public bool IsTypeDeposit
		{
			get { return AccountTypeValue == 4; }
		}

		/// <summary>
		/// Безналичный текущий вид счета: ACCOUNTKIND 1.
		/// </summary>
		public bool IsKindCashless
		{
			get { return AccountKindValue == 1; }
		}

		public string AccountTypeDescription { get; set; }

		public string AccountKindDescription { get; set; }
	}
}
