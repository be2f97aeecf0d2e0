using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Счет клиента (запись таблицы ACCOUNT). Тип счета и валюта догружаются через IAccountLoader.
	/// </summary>
	[Serializable]
	public class Account
	{
		[NonSerialized]
		private IAccountLoader accountLoader;
		private AccountType accountType;
		private Currency currency;

		public Account(Guid accountID, int accountTypeID, int clientID, int currencyID, bool isLocal,
			IAccountLoader accountLoader)
		{
			AccountID = accountID;
			AccountTypeID = accountTypeID;
			ClientID = clientID;
			CurrencyID = currencyID;
			IsLocal = isLocal;
			this.accountLoader = accountLoader;
		}

		public Guid AccountID { get; private set; }

		public int AccountTypeID { get; private set; }

		public int ClientID { get; private set; }

		public int CurrencyID { get; private set; }

		public bool IsLocal { get; private set; }

		public DateTime OpenTime { get; set; }

		public DateTime? CloseTime { get; set; }

		public string Comment { get; set; }

		public bool IsBlocked { get; set; }

		public bool IsClosed { get; set; }

		public Money MaxCredit { get; set; }

		public Money AccountSum { get; set; }

		/// <summary>
		/// Счет открыт, но еще не сохранен.
		/// </summary>
		public bool IsNew { get; set; }

		/// <summary>
		/// Тип счета; без загрузчика - null.
		/// </summary>
		public AccountType AccountType
		{
			get
			{
				if (accountType == null && accountLoader != null)
				{
					accountType = accountLoader.GetAccountType(this);
				}
				return accountType;
			}
			set
			{
				accountType = value;
				if (value != null)
				{
					AccountTypeID = value.AccountTypeID;
				}
			}
		}

		/// <summary>
		/// Вид счета по его типу счета.
		/// </summary>
		public QuaneRen.MP2003.ProcessingCenter.AccountManagement.AccountKind AccountKindValue
		{
			get { return (QuaneRen.MP2003.ProcessingCenter.AccountManagement.AccountKind)(AccountType != null ? AccountType.AccountKindValue : 0); }
		}

		/// <summary>
		/// Тип счета (активный/пассивный) по его типу счета.
		/// </summary>
		public QuaneRen.MP2003.ProcessingCenter.AccountManagement.AccountTargetType AccountTypeValue
		{
			get { return (QuaneRen.MP2003.ProcessingCenter.AccountManagement.AccountTargetType)(AccountType != null ? AccountType.AccountTypeValue : 0); }
		}

		/// <summary>
		/// Название типа счета; без типа - null.
		/// </summary>
		public string AccountTypeName
		{
			get { return AccountType == null ? null : AccountType.AccountTypeName; }
		}

		/// <summary>
		/// Валюта счета; без загрузчика - null.
		/// </summary>
		public Currency Currency
		{
			get
			{
				if (currency == null && accountLoader != null)
				{
					currency = accountLoader.GetCurrency(this);
				}
				return currency;
			}
			set
			{
				currency = value;
				if (value != null)
				{
					CurrencyID = value.CurrencyID;
				}
			}
		}

		/// <summary>
		/// Номер счета, как его видит клиент.
		/// </summary>
		public string AccountNumber { get; set; }

		/// <summary>
		/// Наименование валюты счета; без валюты - null.
		/// </summary>
		public string CurrencyName
		{
			get { return Currency != null ? Currency.CurrencyName : null; }
		}

		/// <summary>
		/// Описание типа счета.
		/// </summary>
		public string AccountTypeDescription { get; set; }

		/// <summary>
		/// Описание вида счета.
		/// </summary>
		public string AccountKindDescription { get; set; }
	}
}
