/*
 * Base for account actions that read account rows. ConvertAndCheckAccount maps a row onto an
 * Account, then confirms with three more queries that its client, currency and account type are
 * present, returning null if any is missing. CreateAccountType and CreateCurrency map the related
 * rows, and the private builders bind each lookup's single key parameter.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	using System;
	using System.Data;
	using QuaneRen.Globals;
	using QuaneRen.Globals.Units;
	using QuaneRen.MP2003.DataProviders;
	using QuaneRen.MP2003.Entities;
	using QuaneRen.MP2003.Globals;

	internal abstract class AccountLoader : AccountAction
	{
		public AccountLoader(bool isRoot) : base(isRoot)
		{
		}

		/// <summary>
		/// The same database object serves the follow-up lookups and must also implement
		/// IMPDbCommandExecuter for the client check.
		/// </summary>
		protected static Account ConvertAndCheckAccount(IMPDataBase dataBase, DataRow accountRow)
		{
			IMPDbCommandExecuter dbCommand = (IMPDbCommandExecuter)dataBase;

			long ulpart = Convert.ToInt64(accountRow[SyncConst.Account.AccountID1]);
			long ldpart = Convert.ToInt64(accountRow[SyncConst.Account.AccountID2]);
			// The account GUID is stored as two 64-bit columns and rebuilt here.
			Guid accountID = GuidHelper.ToGuid(ulpart, ldpart);

			decimal accountSum = Convert.ToDecimal(accountRow[SyncConst.Account.AccountSum]);
			int accountTypeID =
				Convert.ToInt32(accountRow[SyncConst.Account.AccountTypeID]);

			int clientID = Convert.ToInt32(accountRow[SyncConst.Account.ClntID]);
			int currencyID = Convert.ToInt32(accountRow[SyncConst.Account.CurrencyID]);

			// Flag columns are integers; any non-zero value counts as true.
			bool isLocal =
				Convert.ToInt32(accountRow[SyncConst.Account.IsLocal]) != 0;

			// The account is built without a loader; its type and currency objects are attached
			// only after the checks below pass.
			Account account = new Account(accountID, accountTypeID, clientID,
				currencyID, isLocal, (IAccountLoader)null);

			// Close time is optional and stored as a log-format string; open time is read without
			// a DBNull check, so it must be present.
			if (accountRow[SyncConst.Account.CloseTime] is DBNull)
			{
				account.CloseTime = null;
			}
			else
			{
				account.CloseTime =
					DateTimeHelper.LogToDate((string)accountRow[SyncConst.Account.CloseTime]);
			}

			if (accountRow[SyncConst.Account.Description] is DBNull)
			{
				// A missing description becomes an empty comment, never null.
				account.Comment = "";
			}
			else
			{
				account.Comment = (string)accountRow[SyncConst.Account.Description];
			}

			account.IsBlocked =
				Convert.ToInt32(accountRow[SyncConst.Account.IsBlocked]) != 0;
			account.IsClosed =
				Convert.ToInt32(accountRow[SyncConst.Account.IsClosed]) != 0;
			account.MaxCredit = new Money(
				Convert.ToDecimal(accountRow[SyncConst.Account.MaxCredit]));
			account.OpenTime = 
				DateTimeHelper.LogToDate((string)accountRow[SyncConst.Account.OpenTime]);

			account.AccountSum = new Money(accountSum);

			// A null or DBNull result from the client check rejects the whole account with null,
			// so callers must handle a null return.
			object aliveObject = dbCommand.GetScalar(BuildIsClientAliveQuery(account.ClientID));
			if (aliveObject == null || aliveObject is DBNull)
				return null;

			// Currency and account type must each return at least one row; only the first row is
			// used.
			DataTable currency = dataBase.GetDir(BuildGetCurrencyQuery(account.CurrencyID), false);
			if (currency.Rows.Count == 0)
				return null;

			DataTable accountType = dataBase.GetDir(BuildAccountTypeQuery(account.AccountTypeID), false);
			if (accountType.Rows.Count == 0)
				return null;

			account.AccountType = CreateAccountType(accountType.Rows[0]);
			account.Currency = CreateCurrency(currency.Rows[0]);

			return account;
		}

		/// <summary>
		/// Each column is read with a direct cast or Convert, so a DBNull value in any of them
		/// throws.
		/// </summary>
		protected static AccountType CreateAccountType(DataRow rowAccountType)
		{
			AccountType result = null;
			result = new AccountType(Convert.ToInt32(rowAccountType[SyncConst.AccountType.AccountTypeID]));

			result.AccountTypeValue = Convert.ToInt32(rowAccountType[SyncConst.AccountType.AccountTypeValue]);
			result.AccountKindValue = Convert.ToInt32(rowAccountType[SyncConst.AccountType.AccountKindValue]);
			result.AccountTypeName = (string)rowAccountType[SyncConst.AccountType.AccountTypeName];
			result.MaxCredit = new Money(Convert.ToDecimal(rowAccountType[SyncConst.AccountType.MaxCredit]));

			return result;
		}

		protected static Currency CreateCurrency(DataRow rowCurrency)
		{
			Currency result = null;
			result = new Currency(Convert.ToInt32(rowCurrency[SyncConst.Currency.CurrencyID]));

			result.CurrencyName = (string)rowCurrency[SyncConst.Currency.CurrencyName];
			result.CurrencyRate = Convert.ToDecimal(rowCurrency[SyncConst.Currency.CurrencyRate]);

			return result;
		}

		private static PrepQuery BuildIsClientAliveQuery(int clientID)
		{
			PrepQuery query = ClientQueryBuilder.GetIsClientAliveQuery();

			query.Parameters[SyncConst.Clnt.ClntID].ParamValue = clientID;

			return query;
		}

		private static PrepQuery BuildGetCurrencyQuery(int currencyID)
		{
			PrepQuery query = AccountQueryBuilder.GetCurrencyQuery();

			query.Parameters[SyncConst.Currency.CurrencyID].ParamValue = currencyID;

			return query;
		}

		private static PrepQuery BuildAccountTypeQuery(int accountTypeID)
		{
			PrepQuery query = AccountQueryBuilder.GetAccountTypeQuery();

			query.Parameters[SyncConst.AccountType.AccountTypeID].ParamValue = accountTypeID;

			return query;
		}
	}
}
