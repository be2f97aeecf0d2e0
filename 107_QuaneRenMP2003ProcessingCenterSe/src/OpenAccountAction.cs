/*
 * Opens a new account for a client, after checking that the currency, account type, client and
 * client group exist and that no open account with the same type, currency and client exists. It
 * then inserts the account and exposes the new Guid through Result. The checks and the insert run
 * under a client accounts access context, the database object's lock and one transaction, nested
 * in that order. The credit limit comes from the caller or, by default, from the account type.
 * Non-local clients get an update number reserved on the account table, and only a root server may
 * do that.
 */
using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	#region Internal types
	internal sealed class OpenAccountAction : AccountAction
	{	
		private int accountTypeID;
		private int currencyID;
		private int clientID;
		private string comment;
		private bool isBlocked;
		/// <summary>
		/// Null until the insert commits, and stays null if any check throws.
		/// </summary>
		private Guid? result = null;
		/// <summary>
		/// Null means no explicit limit was given; ProcessAccountAction then fills it from the
		/// account type.
		/// </summary>
		private decimal? maxCredit = null;
		
		public OpenAccountAction(int accountTypeID, int currencyID,
				int clientID, string comment, bool isBlocked, bool isRootServer) :
			base(isRootServer)
		{
			this.accountTypeID = accountTypeID;
			this.currencyID = currencyID;
			this.clientID = clientID;
			this.comment = comment;
			this.isBlocked = isBlocked;	
		}

		public OpenAccountAction(int accountTypeID, int currencyID,
				int clientID, decimal maxCredit, string comment, bool isBlocked,
				bool isRootServer) :
				this(accountTypeID, currencyID, clientID, comment, isBlocked, isRootServer)
		{
			// An explicit limit must be positive: 0 or -5 throw, while 100 is kept. The chained
			// constructor has already stored the other fields.
			if(maxCredit <= 0)
				throw new ProcessingException(CultureStrings.InvalidMaxCredit);
			this.maxCredit = maxCredit;
		}

		public Guid? Result
		{
			get{ return result; }
		}

		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			using(new ClientAccountsAccessContext(clientID))
			{
				lock(dataBase)
				{
					using(TransactionContext transContext = new TransactionContext(dataBase))
					{
						IMPDbCommandExecuter executer = (IMPDbCommandExecuter)dataBase;
			
						// Each failed lookup throws with its own numeric code, so the first
						// missing item ends the action before anything is written.
						System.Data.DataTable currencyRec = dataBase.GetDir(BuildCurrencyQuery(), false);
						if(currencyRec.Rows.Count == 0)
							throw new ProcessingException(string.Format(
								CultureStrings.CurrencyNotFound, currencyID), 147016);
						System.Data.DataTable accTypeRec = dataBase.GetDir(BuildAccountTypeQuery(), false);
						if(accTypeRec.Rows.Count == 0)
							throw new ProcessingException(string.Format(
								CultureStrings.AccountTypeNotFound, accountTypeID), 147017);
						object grpIDClnt = executer.GetScalar(BuildClientGrpIDQuery());
						if(grpIDClnt == null || grpIDClnt is System.DBNull)
							throw new ProcessingException(string.Format(
								CultureStrings.ClientNotFound, clientID), 147011);
						object grpTypeID = executer.GetScalar(
							BuildClientGrpTypeIDQuery(Convert.ToInt32(grpIDClnt)));
						if(grpTypeID == null || grpTypeID is System.DBNull)
							throw new ProcessingException(string.Format(
								CultureStrings.ClientGrpNotFound, grpIDClnt), 147018);
						ClientGrpType grpType = TypeConverter.ToClientGrpType(Convert.ToInt32(grpTypeID));
						// An open account with the same type, currency and client already existing
						// blocks the insert. The message names the type and currency from the rows
						// just read.
						if(dataBase.GetDir(BuildSimilarOpenedAccountQuery(), false).Rows.Count > 0)
							throw new ProcessingException(string.Format(
								CultureStrings.AccountAlreadyExists,
								accTypeRec.Rows[0][SyncConst.AccountType.AccountTypeName],
								currencyRec.Rows[0][SyncConst.Currency.CurrencyName],
								clientID), 147019);

						long updateNum = 0;
						AccountTargetType targetType = TypeConverter.ToAccountType(
							Convert.ToInt32(accTypeRec.Rows[0][SyncConst.AccountType.AccountTypeValue]));
						// Worked example: an Actual type with MaxCredit 500 and no explicit limit
						// opens with 500. A non-Actual type opens with 0, and giving it an
						// explicit limit throws code 147048.
						decimal creditType = Convert.ToDecimal(accTypeRec.Rows[0][SyncConst.AccountType.MaxCredit]);
						if(targetType != AccountTargetType.Actual)
							creditType = 0;

						if(targetType != AccountTargetType.Actual && maxCredit != null)
							throw new ProcessingException(CultureStrings.AccountMaxCreditSetDenied, 147048);
						if(maxCredit == null)
							maxCredit = creditType;

						// Non-local clients need a reserved update number. Only a root server may
						// create them, and the reserve-then-select pair on the account table runs
						// inside the same lock and transaction. Local accounts keep update number
						// 0.
						bool isLocalAccount = grpType == ClientGrpType.Local;
						if(!isLocalAccount)
						{
							if(!IsRootServer)
								throw new ProcessingException(CultureStrings.GlobalAccountOnLocalCreateDenied, 147014);
								
							executer.ExecuteNonQuery(BuildReserveUpdateNumQuery(SyncConst.Account.TableName));
							updateNum = Convert.ToInt64(
								executer.GetScalar(BuildSelectUpdateNumQuery(SyncConst.Account.TableName)));
						}
						// The Guid is generated here, and PrepareCreateAccountQuery splits it into
						// two longs for storage.
						Guid accountID = Guid.NewGuid();
			
						PrepQuery createAccQuery = PrepareCreateAccountQuery(accountID, isLocalAccount,
							maxCredit.Value, updateNum);
						executer.ExecuteNonQuery(createAccQuery);
						// Result is assigned only after Commit returns, so callers never see an ID
						// for an uncommitted account.
						transContext.Commit();
						result = accountID;
					}
				}
			}
		}
		
		private PrepQuery BuildCurrencyQuery()
		{
			PrepQuery query = AccountQueryBuilder.GetCurrencyDataQuery();
			query.Parameters[SyncConst.Currency.CurrencyID].ParamValue = currencyID;
			return query;
		}
		
		private PrepQuery BuildAccountTypeQuery()
		{
			PrepQuery query = AccountQueryBuilder.GetAccountTypeDataQuery();
			query.Parameters[SyncConst.AccountType.AccountTypeID].ParamValue = accountTypeID;
			return query;
		}
		
		private PrepQuery BuildClientGrpIDQuery()
		{
			PrepQuery query = ClientQueryBuilder.GetClientGrpIDByClinetIDQuery();
			query.Parameters[SyncConst.Clnt.ClntID].ParamValue = clientID;
			return query;
		}
		
		private PrepQuery BuildClientGrpTypeIDQuery(int clientGrpID)
		{
			PrepQuery query = ClientQueryBuilder.GetClientGrpTypeByGrpIDQuery();
			query.Parameters[SyncConst.ClntGrp.ClntGrpID].ParamValue = clientGrpID;
			return query;
		}
	
		private PrepQuery BuildSimilarOpenedAccountQuery()
		{
			PrepQuery query = AccountQueryBuilder.GetFindOpenedAccountByAKQuery();
			query.Parameters[SyncConst.Account.AccountTypeID].ParamValue = accountTypeID;
			query.Parameters[SyncConst.Account.CurrencyID].ParamValue = currencyID;
			query.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;
			return query;
		}

		/// <summary>
		/// A new account starts with a zero sum, no close time, not closed, opened now, and status
		/// Changed. Rows written by AccountWriteAction are stored as Actual instead.
		/// </summary>
		private PrepQuery PrepareCreateAccountQuery(Guid accountID, bool isLocal,
			decimal maxCreadit, long updateNum)
		{
			long accID1;
			long accID2;
			GuidHelper.ToInt64(accountID, out accID1, out accID2);
		
			PrepQuery query = AccountQueryBuilder.GetCreateAccountQuery();
			query.Parameters[SyncConst.Account.AccountID1].ParamValue = accID1;
			query.Parameters[SyncConst.Account.AccountID2].ParamValue = accID2;
			query.Parameters[SyncConst.Account.AccountSum].ParamValue = 0;
			query.Parameters[SyncConst.Account.AccountTypeID].ParamValue = accountTypeID;
			query.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;
			query.Parameters[SyncConst.Account.CloseTime].ParamValue = DBNull.Value;
			query.Parameters[SyncConst.Account.Description].ParamValue = comment;
			query.Parameters[SyncConst.Account.CurrencyID].ParamValue = currencyID;
			query.Parameters[SyncConst.Account.IsBlocked].ParamValue = isBlocked ? 1 : 0;
			query.Parameters[SyncConst.Account.IsClosed].ParamValue = 0;
			query.Parameters[SyncConst.Account.IsLocal].ParamValue = isLocal ? 1 : 0;
			query.Parameters[SyncConst.Account.MaxCredit].ParamValue = maxCreadit;
			query.Parameters[SyncConst.Account.OpenTime].ParamValue = DateTimeHelper.ToLogDate(DateTime.Now);

			query.Parameters[SyncConst.Account.SyncStatusFlag].ParamValue = (int)SyncStatus.Changed;
			query.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;			

			return query;
		}
	}
	#endregion
}
