/*
 * Holds one loyalty club: its name, currency, whether a PIN is requested, and the account types
 * used for accumulation and for bonuses. The name getters give list columns an empty string when a
 * reference is unset. Equality by Id lets a reloaded club match the one that was selected.
 */
using System;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Клуб лояльности (LOYALTYCLUB): название, валюта, запрос PIN-кода, типы счетов накопления и бонусов.
	/// </summary>
	[Serializable]
	public class LoyaltyClub
	{
		private int id;
		private string name;
		private Currency currency;
		private bool askPinCode;
		private AccountType accumAccountType;
		private AccountType bonusAccountType;
		private bool isDeleted;

		public LoyaltyClub()
		{
		}

		public LoyaltyClub(LoyaltyClub club)
		{
			id = club.id;
			name = club.name;
			// The currency and account types are the same objects as in the source. Changing their
			// fields through the copy also changes the original; only reassigning the references
			// is independent.
			currency = club.currency;
			askPinCode = club.askPinCode;
			accumAccountType = club.accumAccountType;
			bonusAccountType = club.bonusAccountType;
			isDeleted = club.isDeleted;
		}

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		public Currency Currency { get { return currency; } set { currency = value; } }
		public bool AskPinCode { get { return askPinCode; } set { askPinCode = value; } }
		public AccountType AccumAccountType { get { return accumAccountType; } set { accumAccountType = value; } }
		public AccountType BonusAccountType { get { return bonusAccountType; } set { bonusAccountType = value; } }
		public bool IsDeleted { get { return isDeleted; } set { isDeleted = value; } }
		/// <summary>
		/// Returns an empty string instead of failing when no currency is chosen; the two
		/// account-type getters below do the same.
		/// </summary>
		public string CurrencyName { get { return currency == null ? string.Empty : currency.Name; } }
		public string AccumAccountTypeName { get { return accumAccountType == null ? string.Empty : accumAccountType.Name; } }
		public string BonusAccountTypeName { get { return bonusAccountType == null ? string.Empty : bonusAccountType.Name; } }

		public override bool Equals(object obj)
		{
			LoyaltyClub other = obj as LoyaltyClub;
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
