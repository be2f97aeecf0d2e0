/*
 * Holds one account transaction document that could not be processed, together with its error
 * code, message and parse time. All sixteen fields are set once by the constructor and exposed
 * only through getter-only properties, so an instance never changes after creation. [Serializable]
 * marks the type for serializers that copy its private fields.
 */
using System;

using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter
{
	/// <summary>
	/// Документ проводки по счету из кассы (BACKACCOUNTTRANS), который не удалось обработать,
	/// с кодом и текстом ошибки из журнала разбора.
	/// </summary>
	[Serializable]
	public class ProblemBackAccountTransDoc
	{
		private string id;
		private int? sAreId;
		/// <summary>
		/// Both this and sAreId are nullable, so the document may carry neither value, and readers
		/// of SAreId and SystemId must handle null.
		/// </summary>
		private int? systemId;
		private int clientId;
		private int currencyId;
		private AccountActionType accountActionType;
		private DateTime transactionTime;
		private int accountTypeId;
		/// <summary>
		/// The amount is held as decimal, so base-10 money values are stored exactly.
		/// </summary>
		private decimal money;
		private bool autocreateAccount;
		private int accountDocSource;
		private bool delflag;
		private int updateNumber;
		private int errorCode;
		private string message;
		private DateTime parseTime;

		/// <summary>
		/// Arguments map one to one onto the fields in declaration order. Many are int, so swapped
		/// arguments compile without error and must be checked by position.
		/// </summary>
		public ProblemBackAccountTransDoc(string id, int? sAreId, int? systemId, int clientId, int currencyId,
			AccountActionType accountActionType, DateTime transactionTime, int accountTypeId, decimal money,
			bool autocreateAccount, int accountDocSource, bool delflag, int updateNumber,
			int errorCode, string message, DateTime parseTime)
		{
			this.id = id;
			this.sAreId = sAreId;
			this.systemId = systemId;
			this.clientId = clientId;
			this.currencyId = currencyId;
			this.accountActionType = accountActionType;
			this.transactionTime = transactionTime;
			this.accountTypeId = accountTypeId;
			this.money = money;
			this.autocreateAccount = autocreateAccount;
			this.accountDocSource = accountDocSource;
			this.delflag = delflag;
			this.updateNumber = updateNumber;
			this.errorCode = errorCode;
			this.message = message;
			this.parseTime = parseTime;
		}

		public string Id { get { return id; } }
		public int? SAreId { get { return sAreId; } }
		public int? SystemId { get { return systemId; } }
		public int ClientId { get { return clientId; } }
		public int CurrencyId { get { return currencyId; } }
		public AccountActionType AccountActionType { get { return accountActionType; } }
		public DateTime TransactionTime { get { return transactionTime; } }
		public int AccountTypeId { get { return accountTypeId; } }
		public decimal Money { get { return money; } }
		public bool AutocreateAccount { get { return autocreateAccount; } }
		public int AccountDocSource { get { return accountDocSource; } }
		public bool Delflag { get { return delflag; } }
		public int UpdateNumber { get { return updateNumber; } }
		public int ErrorCode { get { return errorCode; } }
		public string Message { get { return message; } }
		public DateTime ParseTime { get { return parseTime; } }
	}
}
