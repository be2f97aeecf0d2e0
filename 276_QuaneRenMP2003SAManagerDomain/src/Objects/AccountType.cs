/*
 * Holds one client account type as an editable record: its name, type code, kind code, credit
 * limit and deleted flag. The copy constructor gives an edit window its own instance to change.
 * The description members turn the numeric codes into display text. Equality by Id lets a list
 * find the same type again after it was reloaded.
 */
using System;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Тип счёта клиента (ACCOUNTTYPE): тип 3 — активный (кредит до MaxCredit), 4 — пассивный
	/// (депозит); вид 1 — безналичный текущий, 2 — бонусный.
	/// </summary>
	[Serializable]
	public class AccountType
	{
		public const int TypeActive = 3;
		public const int TypePassive = 4;
		public const int KindCashlessCurrent = 1;
		public const int KindBonus = 2;

		private int id;
		private string name;
		/// <summary>
		/// New records start as active cashless current accounts; the copy constructor overwrites
		/// both defaults.
		/// </summary>
		private int typeValue = TypeActive;
		private int kindValue = KindCashlessCurrent;
		private decimal maxCredit;
		private bool isDeleted;

		public AccountType()
		{
		}

		/// <summary>
		/// Copies every field, so edits made on the copy do not reach the original until the caller
		/// writes them back.
		/// </summary>
		public AccountType(AccountType accountType)
		{
			id = accountType.id;
			name = accountType.name;
			typeValue = accountType.typeValue;
			kindValue = accountType.kindValue;
			maxCredit = accountType.maxCredit;
			isDeleted = accountType.isDeleted;
		}

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		public int TypeValue { get { return typeValue; } set { typeValue = value; } }
		public int KindValue { get { return kindValue; } set { kindValue = value; } }
		public decimal MaxCredit { get { return maxCredit; } set { maxCredit = value; } }
		public bool IsDeleted { get { return isDeleted; } set { isDeleted = value; } }

		public string TypeDescription
		{
			get { return GetTypeDescription(typeValue); }
		}

		public string KindDescription
		{
			get { return GetKindDescription(kindValue); }
		}

		/// <summary>
		/// An unknown code falls through to its number as text, e.g. 7 gives "7", so a value
		/// outside the constants still shows in lists; GetKindDescription works the same way.
		/// </summary>
		public static string GetTypeDescription(int typeValue)
		{
			switch (typeValue)
			{
				case TypeActive: return "Активный";
				case TypePassive: return "Пассивный";
				default: return typeValue.ToString();
			}
		}

		public static string GetKindDescription(int kindValue)
		{
			switch (kindValue)
			{
				case KindCashlessCurrent: return "Безналичный текущий";
				case KindBonus: return "Бонусный";
				default: return kindValue.ToString();
			}
		}

		/// <summary>Равны типы счёта с одним кодом (выбор в списках).</summary>
		public override bool Equals(object obj)
		{
			// Only Id is compared, so two unsaved records that both still have Id 0 count as
			// equal; GetHashCode returns the same Id to stay consistent with this.
			AccountType other = obj as AccountType;
			return other != null && other.id == id;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
