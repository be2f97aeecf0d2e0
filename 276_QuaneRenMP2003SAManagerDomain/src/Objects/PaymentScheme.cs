/*
 * Holds a payment scheme: a name and an ordered list of items. Each item pairs an account type
 * with a currency and a write-off order. Copying the scheme copies each item, and the list column
 * shows all items as one line.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Схема оплаты (PAYMENTSCHEME): название и типы счетов с валютами в порядке списания.
	/// </summary>
	[Serializable]
	public class PaymentScheme
	{
		private int id;
		private string name;
		private bool isDeleted;
		private List<PaymentSchemeItem> items = new List<PaymentSchemeItem>();

		public PaymentScheme()
		{
		}

		public PaymentScheme(PaymentScheme scheme)
		{
			id = scheme.id;
			name = scheme.name;
			isDeleted = scheme.isDeleted;
			foreach (PaymentSchemeItem item in scheme.items)
				items.Add(new PaymentSchemeItem(item));
		}

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		public bool IsDeleted { get { return isDeleted; } set { isDeleted = value; } }
		public List<PaymentSchemeItem> Items { get { return items; } }

		/// <summary>Элементы по порядку (для списка).</summary>
		public string ItemsDescription
		{
			get
			{
				StringBuilder text = new StringBuilder();
				// Items appear in list order, not sorted by Order, so the caller must keep the
				// list in the intended sequence; an empty scheme gives an empty string.
				foreach (PaymentSchemeItem item in items)
				{
					if (text.Length > 0)
						text.Append("; ");
					text.Append(item.ToString());
				}
				return text.ToString();
			}
		}

		public override bool Equals(object obj)
		{
			PaymentScheme other = obj as PaymentScheme;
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

	/// <summary>Элемент схемы оплаты: порядок списания, тип счёта, валюта.</summary>
	[Serializable]
	public class PaymentSchemeItem
	{
		private int order;
		private AccountType accountType;
		private Currency currency;

		public PaymentSchemeItem()
		{
		}

		/// <summary>
		/// The item itself is new, but its account type and currency are the same objects as in the
		/// source item.
		/// </summary>
		public PaymentSchemeItem(PaymentSchemeItem item)
		{
			order = item.order;
			accountType = item.accountType;
			currency = item.currency;
		}

		public int Order { get { return order; } set { order = value; } }
		public AccountType AccountType { get { return accountType; } set { accountType = value; } }
		public Currency Currency { get { return currency; } set { currency = value; } }

		public override string ToString()
		{
			// Uses the names of the account type and currency, e.g. order 1, type "Deposit" and
			// currency "USD" give "1. Deposit (USD)"; a missing currency leaves empty parentheses.
			return string.Format("{0}. {1} ({2})", order, accountType, currency);
		}
	}
}
