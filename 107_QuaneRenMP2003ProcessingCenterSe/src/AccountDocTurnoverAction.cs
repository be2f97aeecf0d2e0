/*
 * Computes the turnover of one account, identified by client, account type and currency, for
 * documents of a given type, optionally within a date range. Only the add-sum document type is
 * accepted; ProcessAccountAction throws ProcessingException for any other. Under a lock on the
 * database object it runs a single scalar query for the debit side. It stores a Turnover whose
 * Credit is always a zero Money.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	using System;
	using QuaneRen.Globals;
	using QuaneRen.Globals.Units;
	using QuaneRen.MP2003.DataProviders;
	using QuaneRen.MP2003.Entities;
	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

	internal sealed class AccountDocTurnoverAction : AccountLoader
	{
		private int clientID;

		private int accountTypeID;

		private int currencyID;

		private int docType;

		private DateTime? dateFrom;

		private DateTime? dateTo;

		private Turnover? result;

		public AccountDocTurnoverAction(int clientID, int accountTypeID, int currencyID, 
			int docType, bool isRootServer) : base (isRootServer)
		{
			this.clientID = clientID;
			this.accountTypeID = accountTypeID;
			this.currencyID = currencyID;
			this.docType = docType;
		}

		public AccountDocTurnoverAction(int clientID, int accountTypeID, int currencyID, 
			int docType, DateTime dateFrom, DateTime dateTo, bool isRootServer) : 
			this(clientID, accountTypeID, currencyID, docType, isRootServer)
		{
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
		}

		public Turnover? Result
		{
			get { return result; }
		}

		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			// The type check runs before locking, so an unsupported type fails without touching
			// the database.
			if (docType != (int)AccountDocType.AddSum)
				throw new ProcessingException(string.Format(
					CultureStrings.AccountDocTurnoverNotSupported,
					docType));

			lock (dataBase)
			{
				// The scalar call needs the command-executer interface, so the database object
				// must also implement IMPDbCommandExecuter or the cast throws
				// InvalidCastException.
				IMPDbCommandExecuter dbCommand = (IMPDbCommandExecuter)dataBase;

				PrepQuery debetQuery = BuildAccountTurnoverQuery(false);

				object debetObject = dbCommand.GetScalar(debetQuery);

				Turnover turnover = new Turnover();

				turnover.Credit = new Money();
				// A null or DBNull scalar yields a zero debit rather than reaching
				// Convert.ToDecimal.
				if (debetObject == null || debetObject is DBNull)
				{
					turnover.Debet = new Money();
				}
				else
				{
					turnover.Debet = new Money(Convert.ToDecimal(debetObject));
				}

				result = turnover;
			}
		}

		private PrepQuery BuildAccountTurnoverQuery(bool isCredit)
		{
			PrepQuery query = null;

			if (dateFrom == null)
			{
				query = AccountDocQueryBuilder.GetAccountDocTurnoverQuery();
			}
			else
			{
				query = AccountDocQueryBuilder.GetAccountDocTurnoverByDateQuery();
				query.Parameters["PRM_TIME_FROM"].ParamValue = DateTimeHelper.ToLogDate(dateFrom.Value);
				query.Parameters["PRM_TIME_TO"].ParamValue = DateTimeHelper.ToLogDate(dateTo.Value);
			}

			query.Parameters[SyncConst.Account.CurrencyID].ParamValue = currencyID;
			query.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;
			query.Parameters[SyncConst.Account.AccountTypeID].ParamValue = accountTypeID;
			query.Parameters[SyncConst.AccountDoc.AccountDocType].ParamValue = docType;

			// isCredit only chooses which transaction direction the ActionType parameter filters
			// on; the rest of the query is identical for both sides.
			if (isCredit)
			{
				query.Parameters[SyncConst.AccountTrans.ActionType].ParamValue = 
					(int)AccountTransactionActionType.Credit;
			}
			else
			{
				query.Parameters[SyncConst.AccountTrans.ActionType].ParamValue = 
					(int)AccountTransactionActionType.Debet;
			}

			return query;
		}
	}
}
