/*
 * Computes the credit and debit turnover of the account identified by client, account type and
 * currency, optionally within a date range. ProcessAccountAction runs under a lock on the database
 * object and builds one query per direction with BuildAccountTurnoverQuery. It runs both as
 * scalars and stores the pair in Result, which stays null until processing finishes.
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

	internal sealed class AccountTurnoverAction : AccountLoader
	{
		private int clientID;

		private int accountTypeID;

		private int currencyID;

		private DateTime? dateFrom;

		private DateTime? dateTo;

		private Turnover? result;

		public AccountTurnoverAction(int clientID, int accountTypeID, int currencyID,
			bool isRootServer) : base(isRootServer)
		{
			this.clientID = clientID;
			this.accountTypeID = accountTypeID;
			this.currencyID = currencyID;
		}

		/// <summary>
		/// Both bounds are set together, so BuildAccountTurnoverQuery can read dateTo.Value
		/// whenever dateFrom is non-null.
		/// </summary>
		public AccountTurnoverAction(int clientID, int accountTypeID, int currencyID,
			DateTime dateFrom, DateTime dateTo, bool isRootServer) :
			this(clientID, accountTypeID, currencyID, isRootServer)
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
			lock (dataBase)
			{
				IMPDbCommandExecuter dbCommand = (IMPDbCommandExecuter)dataBase;

				// The two queries differ only in the ActionType parameter, set to the credit or
				// debit value.
				PrepQuery creditQuery = BuildAccountTurnoverQuery(true);
				PrepQuery debetQuery = BuildAccountTurnoverQuery(false);

				object creditObject = dbCommand.GetScalar(creditQuery);
				object debetObject = dbCommand.GetScalar(debetQuery);

				Turnover turnover = new Turnover();

				// Each side falls back to a zero Money when its scalar is null or DBNull, so both
				// values are always set after a successful run.
				if (creditObject == null || creditObject is DBNull)
				{
					turnover.Credit = new Money();
				}
				else
				{
					turnover.Credit = new Money(Convert.ToDecimal(creditObject));
				}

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

			// Without a start date the query has no time parameters; with one, both bounds are
			// converted by DateTimeHelper.ToLogDate and bound.
			if (dateFrom == null)
			{
				query = AccountDocQueryBuilder.GetAccountTurnoverQuery();
			}
			else
			{
				query = AccountDocQueryBuilder.GetAccountTurnoverByDateQuery();
				query.Parameters["PRM_TIME_FROM"].ParamValue = DateTimeHelper.ToLogDate(dateFrom.Value);
				query.Parameters["PRM_TIME_TO"].ParamValue = DateTimeHelper.ToLogDate(dateTo.Value);
			}

			query.Parameters[SyncConst.Account.CurrencyID].ParamValue = currencyID;
			query.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;
			query.Parameters[SyncConst.Account.AccountTypeID].ParamValue = accountTypeID;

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
