/*
 * Applies one add, subtract or refund document to a single account, with all writes committed
 * together. ProcessAccountAction validates the document, then holds a lock on the database object.
 * Under that lock it loads the account's client, currency and account type, and skips an unchecked
 * document that is already recorded. Otherwise it inserts the account document and calls
 * ProcessAccounts, which re-reads the account, checks its state and balance, changes its sum and
 * inserts one transaction row. The Build* helpers fill prepared queries from the document, turning
 * each GUID into the pair of long values the queries take.
 */
using System;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
internal sealed class SimpleAccountAction : DocumentAction
{
	/// <summary>
	/// Set once by the private constructor, which rejects null, so every method can use it without
	/// a null check.
	/// </summary>
	private SimpleActionDocument document;

	/// <summary>
	/// The public constructors admit only these three document types; each casts to
	/// SimpleActionDocument and forwards to the private constructor.
	/// </summary>
	public SimpleAccountAction(AddDocument document, bool checkedDocument, bool isRootServer)
		: this((SimpleActionDocument)document, checkedDocument, isRootServer) { }
	public SimpleAccountAction(SubDocument document, bool checkedDocument, bool isRootServer)
		: this((SimpleActionDocument)document, checkedDocument, isRootServer) { }
	public SimpleAccountAction(AccountRefundDocument document, bool checkedDocument, bool isRootServer)
		: this((SimpleActionDocument)document, checkedDocument, isRootServer) { }
	private SimpleAccountAction(SimpleActionDocument document, bool checkedDocument, bool isRootServer)
		: base(checkedDocument, isRootServer)
	{
		if (document == null)
			throw new ArgumentNullException();
		this.document = document;
	}

	protected override void ProcessAccountAction(IMPDataBase dataBase)
	{
		// Runs before the lock and any database access, so a document failing its own check throws
		// without touching the database.
		document.Check();

		// Locking the database instance serializes every action that shares it across the whole
		// read, validate and write sequence.
		lock (dataBase)
		{
			IMPDbCommandExecuter worker = (IMPDbCommandExecuter)dataBase;

			DataRow accountRow = null;
			// A document implementing IAccountDataSupport supplies its own account row and skips
			// the lookup. For any other document, the row comes from the FK query, and no match
			// raises 147002.
			IAccountDataSupport accountDataSupport = document as IAccountDataSupport;
			if (accountDataSupport == null)
			{
				DataTable clients = dataBase.GetDir(BuildAccountFKByIDQuery(), false);
				if (clients.Rows.Count == 0)
					throw new ProcessingException(CultureStrings.AccountNotFound, 147002);
				accountRow = clients.Rows[0];
			}
			else accountRow = accountDataSupport.AccountRow;

			int clientID = Convert.ToInt32(accountRow[SyncConst.Account.ClntID]);
			// A null or DBNull scalar means the client lookup found nothing, which raises 147011.
			object scalar = worker.GetScalar(BuildIsClientAliveQuery(clientID));
			if (scalar == null || scalar is DBNull)
				throw new ProcessingException(String.Format(CultureStrings.AccountClientNotFound, clientID), 147011);

			int currencyID = Convert.ToInt32(accountRow[SyncConst.Account.CurrencyID]);
			DataTable currency = dataBase.GetDir(BuildCurrencyQuery(currencyID), false);
			if (currency.Rows.Count == 0)
				throw new ProcessingException(String.Format(CultureStrings.CurrencyNotFound, currencyID), 147016);
			// The rate is checked before any write and is stored on both the document row and the
			// transaction row, so zero or a negative rate is rejected here with 147039.
			decimal currencyRate = Convert.ToDecimal(currency.Rows[0][SyncConst.Currency.CurrencyRate]);
			if (currencyRate <= 0)
				throw new ProcessingException(CultureStrings.InvalidCurrencyRate, 147039);

			int accountTypeID = Convert.ToInt32(accountRow[SyncConst.Account.AccountTypeID]);
			DataTable accountType = dataBase.GetDir(BuildAccountTypeQuery(accountTypeID), false);
			if (accountType.Rows.Count == 0)
				throw new ProcessingException(String.Format(CultureStrings.AccountTypeNotFound, accountTypeID), 147017);
			// The account type value becomes an AccountTargetType, which decides in
			// ProcessAccounts whether a credit-style or a plain balance rule applies.
			AccountTargetType accountTargetType = TypeConverter.ToAccountType(Convert.ToInt32(accountType.Rows[0][SyncConst.AccountType.AccountTypeValue]));

			using (new ClientAccountsAccessContext(clientID))
			{
				// An unchecked document whose DocID already exists returns quietly without writing
				// anything, so resubmitting it has no further effect.
				if (!CheckedDocument)
				{
					object obj = worker.GetScalar(BuildIsDocExistsQuery(((AccountDocument)document).DocID));
					if (obj != null && !(obj is DBNull))
						return;
				}

				// The document insert, balance update and transaction insert share this context.
				// An exception before Commit means the commit is never reached.
				using (TransactionContext tx = new TransactionContext(dataBase))
				{
					worker.ExecuteNonQuery(BuildCreateAccountDocQuery(currencyID, currencyRate));
					ProcessAccounts(dataBase, accountTargetType, currencyRate);
					tx.Commit();
				}
			}
		}
	}
	private void ProcessAccounts(IMPDataBase dataBase, AccountTargetType accountType, decimal currencyRate)
	{
		long updateNum = 0;
		IMPDbCommandExecuter worker = (IMPDbCommandExecuter)dataBase;
		// Reads the full account row inside the transaction, separately from the FK row used
		// above, because the closed and blocked flags and the balance columns are needed here.
		DataTable accounts = dataBase.GetDir(BuildAccountByIDQuery(), false);
		if (accounts.Rows.Count == 0)
			throw new ProcessingException(CultureStrings.AccountNotFound, 147002);
		
		DataRow accountRow = accounts.Rows[0];
		if (Convert.ToInt32(accountRow[SyncConst.Account.IsClosed]) != 0)
			throw new ProcessingException(CultureStrings.AccountIsClosed, 147003);
		if (Convert.ToInt32(accountRow[SyncConst.Account.IsBlocked]) != 0)
			throw new ProcessingException(CultureStrings.AccountIsBlocked, 147004);

		long accountID1 = Convert.ToInt64(accountRow[SyncConst.Account.AccountID1]);
		long accountID2 = Convert.ToInt64(accountRow[SyncConst.Account.AccountID2]);
		int clientID = Convert.ToInt32(accountRow[SyncConst.Account.ClntID]);
		// The available amount is normally AccountSum. For a Credit account it is MaxCredit minus
		// AccountSum; for example, MaxCredit 1000 and AccountSum 300 give 700.
		decimal accountSum = Convert.ToDecimal(accountRow[SyncConst.Account.AccountSum]);
		if (accountType == AccountTargetType.Credit)
			accountSum = Convert.ToDecimal(accountRow[SyncConst.Account.MaxCredit]) - Convert.ToDecimal(accountRow[SyncConst.Account.AccountSum]);
		bool isLocal = Convert.ToInt32(accountRow[SyncConst.Account.IsLocal]) != 0;
		// Only a root server handling a non-local account reserves and reads an update number for
		// the account table; in every other case updateNum stays 0.
		if (IsRootServer && !isLocal)
		{
			worker.ExecuteNonQuery(BuildReserveUpdateNumQuery(SyncConst.Account.TableName));
			updateNum = Convert.ToInt64(worker.GetScalar(BuildSelectUpdateNumQuery(SyncConst.Account.TableName)));
		}

		// Only AccountSub maps to Sub; every other AccountDocType is treated as Add.
		AccountActionType actionType = AccountActionType.Add;
		if (document.AccountDocType == AccountDocType.AccountSub)
			actionType = AccountActionType.Sub;

		PrepQuery accountQuery;
		if (actionType == AccountActionType.Sub)
		{
			// A subtraction needs the available amount to cover DocSum. With 700 available, a
			// DocSum of 800 raises 147005. On a Credit account a subtraction increases AccountSum;
			// on other accounts it decreases it.
			if (accountSum < document.DocSum)
				throw new ProcessingException(String.Format(CultureStrings.AccountSubNotEnoughMoney, clientID), 147005);
			if (accountType == AccountTargetType.Credit)
				accountQuery = BuildIncreaseAccountSumQuery(updateNum, isLocal);
			else accountQuery = BuildDecreaseAccountSumQuery(updateNum, isLocal);
		}
		else
		{
			// An add on a Credit account lowers AccountSum, so DocSum is compared with the raw
			// AccountSum column and not the available amount. For example, AccountSum 300 and
			// DocSum 500 raise 147006.
			if (accountType == AccountTargetType.Credit && Convert.ToDecimal(accountRow[SyncConst.Account.AccountSum]) < document.DocSum)
				throw new ProcessingException(CultureStrings.TransactionAccountSubZerro, 147006);
			if (accountType == AccountTargetType.Credit)
				accountQuery = BuildDecreaseAccountSumQuery(updateNum, isLocal);
			else accountQuery = BuildIncreaseAccountSumQuery(updateNum, isLocal);
		}
		worker.ExecuteNonQuery(accountQuery);

		long docID1, docID2;
		// A single transaction row records the whole document. ItemOrder 0 matches the
		// TransItemsCount of 1 written on the document row.
		GuidHelper.ToInt64(((AccountDocument)document).DocID, out docID1, out docID2);
		AccountTrans accountTrans = new AccountTrans();
		accountTrans.AccountDocID1 = docID1;
		accountTrans.AccountDocID2 = docID2;
		accountTrans.AccountID1 = accountID1;
		accountTrans.AccountID2 = accountID2;
		accountTrans.ActionType = actionType;
		accountTrans.DocTransSum = document.DocSum;
		accountTrans.ItemOrder = 0;
		accountTrans.TransSum = document.DocSum;
		accountTrans.CurrencyRate = currencyRate;
		// The transaction row gets 0 here whatever update number was reserved for the account.
		accountTrans.UpdateNum = 0;

		PrepQuery createAccountTransQuery = BuildCreateAccountTransQuery(accountTrans);
		worker.ExecuteNonQuery(createAccountTransQuery);
	}

	/// <summary>
	/// Looks up the full account row by the document's AccountID.
	/// </summary>
	private PrepQuery BuildAccountByIDQuery()
	{
		long accountID1, accountID2;
		GuidHelper.ToInt64(document.AccountID, out accountID1, out accountID2);
		PrepQuery query = AccountQueryBuilder.GetAccountByIDQuery();
		query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
		query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
		return query;
	}
	private PrepQuery BuildAccountTypeQuery(int accountTypeID)
	{
		PrepQuery query = AccountQueryBuilder.GetAccountTypeDataQuery();
		query.Parameters[SyncConst.AccountType.AccountTypeID].ParamValue = accountTypeID;
		return query;
	}
	/// <summary>
	/// Same account key as BuildAccountByIDQuery, but it uses the FK query that
	/// ProcessAccountAction reads client, currency and account type from.
	/// </summary>
	private PrepQuery BuildAccountFKByIDQuery()
	{
		long accountID1, accountID2;
		GuidHelper.ToInt64(document.AccountID, out accountID1, out accountID2);
		PrepQuery query = AccountQueryBuilder.GetAccountFKByIDQuery();
		query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
		query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
		return query;
	}
	private PrepQuery BuildIsClientAliveQuery(int clientID)
	{
		PrepQuery query = ClientQueryBuilder.GetIsClientAliveQuery();
		query.Parameters[SyncConst.Clnt.ClntID].ParamValue = clientID;
		return query;
	}
	/// <summary>
	/// Builds the document insert. The time comes from the local DateTime.Now through
	/// DateTimeHelper.ToLogDate; the card and parent document IDs are written as DBNull, and
	/// TransItemsCount is fixed at 1.
	/// </summary>
	private PrepQuery BuildCreateAccountDocQuery(int currencyID, decimal currencyRate)
	{
		long docID1, docID2;
		GuidHelper.ToInt64(((AccountDocument)document).DocID, out docID1, out docID2);

		PrepQuery query = AccountDocQueryBuilder.GetCreateAccountDocQuery();
		query.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = docID1;
		query.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = docID2;
		query.Parameters[SyncConst.AccountDoc.AccountDocSource].ParamValue = (int)((AccountDocument)document).AccountDocSource;
		query.Parameters[SyncConst.AccountDoc.AccountDocTime].ParamValue = DateTimeHelper.ToLogDate(DateTime.Now);
		query.Parameters[SyncConst.AccountDoc.AccountDocType].ParamValue = (int)((AccountDocument)document).AccountDocType;
		query.Parameters[SyncConst.AccountDoc.CurrencyID].ParamValue = currencyID;
		query.Parameters[SyncConst.AccountDoc.CurrencyRate].ParamValue = currencyRate;
		query.Parameters[SyncConst.AccountDoc.DCardID].ParamValue = DBNull.Value;
		query.Parameters[SyncConst.AccountDoc.DocSum].ParamValue = document.DocSum;
		query.Parameters[SyncConst.AccountDoc.ParentDocID1].ParamValue = DBNull.Value;
		query.Parameters[SyncConst.AccountDoc.ParentDocID2].ParamValue = DBNull.Value;
		query.Parameters[SyncConst.AccountDoc.SAreaID].ParamValue = document.SAreaID;
		query.Parameters[SyncConst.AccountDoc.SystemID].ParamValue = document.SystemID;
		query.Parameters[SyncConst.AccountDoc.TransItemsCount].ParamValue = 1;
		query.Parameters[SyncConst.UpdateNumField].ParamValue = 0l;

		return query;
	}
	/// <summary>
	/// Copies each AccountTrans field into the matching parameter, with ActionType stored as its
	/// int value.
	/// </summary>
	private PrepQuery BuildCreateAccountTransQuery(AccountTrans accountTrans)
	{
		PrepQuery query = AccountDocQueryBuilder.GetCreateAccountTransQuery();
		query.Parameters[SyncConst.AccountTrans.AccountDocID1].ParamValue = accountTrans.AccountDocID1;
		query.Parameters[SyncConst.AccountTrans.AccountDocID2].ParamValue = accountTrans.AccountDocID2;
		query.Parameters[SyncConst.AccountTrans.AccountID1].ParamValue = accountTrans.AccountID1;
		query.Parameters[SyncConst.AccountTrans.AccountID2].ParamValue = accountTrans.AccountID2;
		query.Parameters[SyncConst.AccountTrans.ActionType].ParamValue = (int)accountTrans.ActionType;
		query.Parameters[SyncConst.AccountTrans.DocTransSum].ParamValue = accountTrans.DocTransSum;
		query.Parameters[SyncConst.AccountTrans.ItemOrder].ParamValue = accountTrans.ItemOrder;
		query.Parameters[SyncConst.AccountTrans.TransSum].ParamValue = accountTrans.TransSum;
		query.Parameters[SyncConst.AccountTrans.CurrencyRate].ParamValue = accountTrans.CurrencyRate;
		query.Parameters[SyncConst.UpdateNumField].ParamValue = accountTrans.UpdateNum;

		return query;
	}
	/// <summary>
	/// Uses the plain sum update only when the server is not root and the account is not local;
	/// otherwise it uses the variant that also sets the sync status flag. DocSum is the amount, and
	/// updateNum is passed as given.
	/// </summary>
	private PrepQuery BuildIncreaseAccountSumQuery(long updateNum, bool isLocal)
	{
		long accountID1, accountID2;
		GuidHelper.ToInt64(document.AccountID, out accountID1, out accountID2);

		PrepQuery query;
		if (!IsRootServer && !isLocal)
			query = AccountQueryBuilder.GetIncreaseAccountSumQuery();
		else query = AccountQueryBuilder.GetIncreaseAccountSumAndSyncStatusFlagQuery();

		query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
		query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
		query.Parameters[SyncConst.Account.AccountSum].ParamValue = document.DocSum;
		query.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;

		return query;
	}
	/// <summary>
	/// Mirrors BuildIncreaseAccountSumQuery with the same query choice and parameters. Which of the
	/// two runs depends on the action type and the account's target type.
	/// </summary>
	private PrepQuery BuildDecreaseAccountSumQuery(long updateNum, bool isLocal)
	{
		long accountID1, accountID2;
		GuidHelper.ToInt64(document.AccountID, out accountID1, out accountID2);

		PrepQuery query;
		if (!IsRootServer && !isLocal)
			query = AccountQueryBuilder.GetDecreaseAccountSumQuery();
		else query = AccountQueryBuilder.GetDecreaseAccountSumAndSyncStatusFlagQuery();

		query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
		query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
		query.Parameters[SyncConst.Account.AccountSum].ParamValue = document.DocSum;
		query.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;

		return query;
	}
	/// <summary>
	/// Supplies the row whose CurrencyRate ProcessAccountAction validates and stores.
	/// </summary>
	private PrepQuery BuildCurrencyQuery(int currencyID)
	{
		PrepQuery query = AccountQueryBuilder.GetCurrencyDataQuery();
		query.Parameters[SyncConst.Currency.CurrencyID].ParamValue = currencyID;
		return query;
	}
}
}
