/*
 * Cancels a whole account document by writing a new canceling document that reverses each of its
 * transactions. ProcessAccountAction validates under a lock on the database: the target document
 * must exist, must not itself be a cancel, must have every transaction row its header counts, must
 * not already be canceled and, for a payment, must not have been refunded. It then holds the
 * document and every client touched by its accounts, opens a transaction, inserts the cancel
 * header and lets ProcessAccounts adjust each balance and insert the mirrored transaction rows
 * before committing. The Build* helpers fill prepared queries, splitting each Guid into two 64-bit
 * halves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Класс, служащий для выполнения дейтсвий с документом отмены целиком.
	/// </summary>	
	internal sealed class CancelAccountAction : DocumentAction
	{
		/// <summary>
		/// The cancel request; the constructor rejects null, so every method can dereference it.
		/// DocIDToCancel names the document being reversed, DocID the new canceling document.
		/// </summary>
		private CancelDocument document;
		public CancelAccountAction(CancelDocument document, bool checkedDocument,
			bool isRootServer)
			: base(checkedDocument, isRootServer)
		{
			if (document == null)
			{
				throw new ArgumentNullException();
			}
			this.document = document;
		}

		/// <summary>
		/// Every check runs before the first write, so a rejected cancel stores nothing; each
		/// failure is a ProcessingException with its own numeric code. All reads and writes happen
		/// inside lock(dataBase), which serializes them with any other code locking the same
		/// object.
		/// </summary>
		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			// The request is checked before the lock is taken or any query runs.
			document.Check();
			DataTable dirDocToCancel, dirTransToCancel;
			IMPDbCommandExecuter executer = (IMPDbCommandExecuter)dataBase;
			lock (dataBase)
			{
				dirDocToCancel = dataBase.GetDir(BuildGetDocQuery(document.DocIDToCancel), false);
				if (dirDocToCancel.Rows.Count == 0)
				{
					throw new ProcessingException(CultureStrings.DocToCancelNotFound, 147007);
				}

				// Type, item count, currency, rate and sum are all read from the first row of the
				// lookup by the document's ID pair.
				AccountDocType type = TypeConverter.ToAccountDocType(Convert.ToInt32(dirDocToCancel.Rows[0][SyncConst.AccountDoc.AccountDocType]));
				if (type == AccountDocType.ADT_CANCELING)
				{
					throw new ProcessingException(CultureStrings.CantCancelCancelDoc, 147037);
				}
				int transItemsCount = Convert.ToInt32(dirDocToCancel.Rows[0][SyncConst.AccountDoc.TransItemsCount]);
				dirTransToCancel = dataBase.GetDir(BuildGetTransQuery(document.DocIDToCancel), false);
				// The header's TransItemsCount must equal the rows actually found; for example a
				// count of 3 with only 2 stored rows, or a count of 0, is rejected, so a partial
				// or empty document is never reversed.
				if (transItemsCount != dirTransToCancel.Rows.Count || transItemsCount == 0)
				{
					throw new ProcessingException(CultureStrings.TransToCancelNotComplete, 147009);
				}

				// Holds the document being canceled for all remaining checks and writes.
				using (DocumentAccessContext dhc = new DocumentAccessContext(document.DocIDToCancel))
				{
					// For a document not marked as checked, a cancel whose DocID is already stored
					// counts as done: the method returns without error, so a repeated request
					// writes nothing.
					if (!CheckedDocument)
					{
						object scalar = executer.GetScalar(BuildIsDocExistsQuery(document.DocID));
						if (scalar != null && !(scalar is DBNull))
						{
							//Документ есть в базе, значит, его не нужно обрабатывать.
							return;
						}
					}

					//Проверить, существует ли отмена для данного документа.
					if (Convert.ToInt32(executer.GetScalar(BuildIsCancelDocExists((Guid)document.DocIDToCancel))) > 0)
					{
						// Any existing document whose parent ID pair is this one counts as an
						// earlier cancel.
						throw new ProcessingException(CultureStrings.DocumentAlreadyCanceled, 147010);
					}

					//Проверяем: возврат ли отменяется, возвращался ли он?
					if (type == AccountDocType.ADT_PAYMENT)
					{
						// A payment that has a refund document pointing to it cannot be canceled;
						// other document types skip this query.
						if (Convert.ToInt32(executer.GetScalar(BuildIsPaymentRefundDocExists(document.DocIDToCancel))) > 0)
						{
							throw new ProcessingException(CultureStrings.CantCancelRefundedPayment, 147042);
						}
					}

					// Distinct client IDs, so ClientAccountsAccessContext is given each client
					// once even when several rows share a client.
					List<int> clientList = new List<int>();
					//Проверить счета и транзакции.
					foreach (DataRow transRow in dirTransToCancel.Rows)
					{
						long accID1 = Convert.ToInt64(transRow[SyncConst.AccountTrans.AccountID1]);
						long accID2 = Convert.ToInt64(transRow[SyncConst.AccountTrans.AccountID2]);

						// Each transaction row's account must resolve to a client and that client
						// must pass the alive query; either miss aborts before anything is
						// written.
						object objClientId = executer.GetScalar(BuildClientByAccountQuery(accID1, accID2));
						if (objClientId == null || objClientId is DBNull)
						{
							throw new ProcessingException(CultureStrings.TransCancelLinkedAccountNotFound, 147002);
						}
						int clientID = Convert.ToInt32(objClientId);
						object scalarResult = executer.GetScalar(BuildIsClientAliveQuery(clientID));
						if (scalarResult == null || scalarResult is DBNull)
						{
							throw new ProcessingException(String.Format(CultureStrings.ClientNotFound, clientID),
								147011);
						}
						if (!clientList.Contains(clientID))
						{
							clientList.Add(clientID);
						}
					}

					// Clients are held before the transaction opens; the nesting document, then
					// clients, then transaction is released in reverse order.
					using (ClientAccountsAccessContext caac = new ClientAccountsAccessContext(clientList.ToArray()))
					{
						using (TransactionContext childTransactionContext = new TransactionContext(dataBase))
						{
							// The canceled document's ID halves become the ParentDocID of the new
							// header, which is what the already-canceled query later matches on.
							long docID1 = 0, docID2 = 0;
							GuidHelper.ToInt64(document.DocIDToCancel, ref docID1, ref docID2);
							// Currency, rate and sum are copied unchanged from the canceled
							// header, and the item count passed is the number of rows that will be
							// mirrored.
							int currencyID = Convert.ToInt32(dirDocToCancel.Rows[0][SyncConst.AccountDoc.CurrencyID]);
							decimal currencyRate = Convert.ToDecimal(dirDocToCancel.Rows[0][SyncConst.AccountDoc.CurrencyRate]);
							decimal docSum = Convert.ToDecimal(dirDocToCancel.Rows[0][SyncConst.AccountDoc.DocSum]);
							//2. Создать AccountDoc
							executer.ExecuteNonQuery(BuildCreateAccountDocQuery(docID1, docID2, currencyID, currencyRate, docSum, dirTransToCancel.Rows.Count));
							//3. для каждого счета создать транзакцию
							ProcessAccounts(dataBase, dirTransToCancel);
							// Commit is reached only after the header, every balance update and
							// every transaction row have been written; an exception from
							// ProcessAccounts leaves the transaction uncommitted.
							childTransactionContext.Commit();
						}
					}
				}
			}
		}

		/// <summary>
		/// Reverses each transaction row: re-reads the account, rejects missing, closed or blocked
		/// accounts, inverts the action, applies the amount to the balance, then inserts a mirrored
		/// row under the new document's ID. A root-server update number is reserved at most once
		/// per document and shared by every non-local account.
		/// </summary>
		private void ProcessAccounts(IMPDataBase dataBase, DataTable dirTransToCancel)
		{
			bool updateNumReserved = false;
			long docUpdateNum = 0;
			IMPDbCommandExecuter executer = (IMPDbCommandExecuter)dataBase;
			// Rows are walked from last to first; ItemOrder below renumbers them so the first row
			// processed gets order 0.
			for (int index = dirTransToCancel.Rows.Count - 1; index >= 0; index--)
			{
				long accountDocUpdateNum = 0;
				DataRow transRow = dirTransToCancel.Rows[index];
				long account1ID1 = Convert.ToInt64(transRow[SyncConst.Account.AccountID1]);
				long account1ID2 = Convert.ToInt64(transRow[SyncConst.Account.AccountID2]);
				DataTable dirAccount = dataBase.GetDir(BuildGetAccountForCancelByIDQuery(account1ID1, account1ID2), false);
				if (dirAccount.Rows.Count == 0)
				{
					throw new ProcessingException(CultureStrings.TransCancelLinkedAccountNotFound, 147002);
				}
				DataRow account1 = dirAccount.Rows[0];
				if (Convert.ToInt32(account1[SyncConst.Account.IsClosed]) != 0)
				{
					throw new ProcessingException(CultureStrings.TransCancelLinkedAccountIsClosed, 147003);
				}
				if (Convert.ToInt32(account1[SyncConst.Account.IsBlocked]) != 0)
				{
					throw new ProcessingException(CultureStrings.TransCancelLinkedAccountIsBlocked, 147004);
				}

				int clientID = Convert.ToInt32(account1[SyncConst.Account.ClntID]);

				AccountTargetType targetType = TypeConverter.ToAccountType(Convert.ToInt32(account1[SyncConst.AccountType.AccountTypeValue]));
				decimal accountSum = Convert.ToDecimal(account1[SyncConst.Account.AccountSum]);
				decimal transSum = Convert.ToDecimal(transRow[SyncConst.AccountTrans.TransSum]);
				decimal docTransSum = Convert.ToDecimal(transRow[SyncConst.AccountTrans.DocTransSum]);
				decimal currencyRate = Convert.ToDecimal(transRow[SyncConst.AccountTrans.CurrencyRate]);

				AccountActionType transTypeToCancel = TypeConverter.ToAccountActionType(Convert.ToInt32(transRow[SyncConst.AccountTrans.ActionType]));
				// Any action other than AAT_SUB is reversed by AAT_SUB; only AAT_SUB becomes
				// AAT_ADD.
				AccountActionType actionType = AccountActionType.AAT_SUB;
				if (transTypeToCancel == AccountActionType.AAT_SUB)
				{
					actionType = AccountActionType.AAT_ADD;
				}
				if (targetType == AccountTargetType.ATT_ACTIVE)
				{
					// For an active account accountSum becomes the headroom MaxCredit minus
					// AccountSum; for example MaxCredit 1000 and AccountSum 300 give 700, so an
					// add of 800 is rejected below. Other account types keep their stored
					// AccountSum.
					accountSum = Convert.ToDecimal(account1[SyncConst.Account.MaxCredit]) - Convert.ToDecimal(account1[SyncConst.Account.AccountSum]);
				}

				bool isLocalAccount = (Convert.ToInt32(account1[SyncConst.Account.IsLocal]) == 0 ? false : true);
				// On the root server the first non-local account reserves and reads an update
				// number for the account table; later non-local accounts reuse it instead of
				// reserving again.
				if (IsRootServer && !isLocalAccount && !updateNumReserved)
				{
					executer.ExecuteNonQuery(BuildReserveUpdateNumQuery(SyncConst.Account.TableName));
					docUpdateNum = Convert.ToInt64(executer.GetScalar(BuildSelectUpdateNumQuery(SyncConst.Account.TableName)));
					updateNumReserved = true;
				}
				// Local accounts, and every account on a non-root server, pass an update number of
				// 0.
				if (IsRootServer && !isLocalAccount)
				{
					accountDocUpdateNum = docUpdateNum;
				}
				// For an add, transSum must not exceed accountSum (headroom for active accounts,
				// stored balance otherwise); for example a non-active balance of 50 against an
				// amount of 80 throws. An active account then goes through the increase query and
				// any other through the decrease query.
				if (actionType == AccountActionType.AAT_ADD)
				{
					//1. добавить деньги на счет, если счет активный - проверить, 
					//	что сумма денег на счете после пополнения не больше суммы Max-AccountSum					
					if (accountSum < transSum)
					{
						throw new ProcessingException(String.Format(CultureStrings.AccountSubNotEnoughMoney, clientID),
							147005);
					}
					else
					{
						if (targetType == AccountTargetType.ATT_ACTIVE)
						{
							executer.ExecuteNonQuery(BuildIncreaseAccountSumQuery(account1ID1, account1ID2, transSum, accountDocUpdateNum, isLocalAccount));
						}
						else
						{
							executer.ExecuteNonQuery(BuildDecreaseAccountSumQuery(account1ID1, account1ID2, transSum, accountDocUpdateNum, isLocalAccount));
						}
					}
				}
				else
				{
					// For a subtract, an active account must hold at least transSum in its stored
					// AccountSum and is decreased; any other account is increased with no balance
					// check.
					if (targetType == AccountTargetType.ATT_ACTIVE)
					{
						if (Convert.ToDecimal(account1[SyncConst.Account.AccountSum]) < transSum)
						{
							// На счете не хватает денег для отмены транзакции,  которая была на этот счет произведена
							throw new ProcessingException(CultureStrings.TransactionAccountSubZerro,
								147006);
						}
						else
						{
							executer.ExecuteNonQuery(BuildDecreaseAccountSumQuery(account1ID1, account1ID2, transSum, accountDocUpdateNum, isLocalAccount));
						}
					}
					else
					{
						executer.ExecuteNonQuery(BuildIncreaseAccountSumQuery(account1ID1, account1ID2, transSum, accountDocUpdateNum, isLocalAccount));
					}
				}
				//2. Создать транзакцию по счету.
				long docID1 = 0, docID2 = 0;
				// New transaction rows belong to the canceling document, not the canceled one.
				GuidHelper.ToInt64((Guid)document.DocID, ref docID1, ref docID2);
				AccountTrans newAccountTrans;
				newAccountTrans.AccountDocID1 = docID1;
				newAccountTrans.AccountDocID2 = docID2;
				newAccountTrans.AccountID1 = account1ID1;
				newAccountTrans.AccountID2 = account1ID2;
				newAccountTrans.ActionType = actionType;
				// DocTransSum, TransSum and CurrencyRate are copied from the original row
				// unchanged; only the action and order differ.
				newAccountTrans.DocTransSum = docTransSum;
				// With 3 rows, index 2 gets order 0, index 1 order 1 and index 0 order 2, so the
				// mirrored rows run in reverse of the original order.
				newAccountTrans.ItemOrder = dirTransToCancel.Rows.Count - index - 1;
				newAccountTrans.TransSum = transSum;
				newAccountTrans.CurrencyRate = currencyRate;
				// Transaction rows are always written with update number 0, unlike the balance
				// updates above.
				newAccountTrans.UpdateNum = 0;
				PrepQuery preparedQuery = BuildCreateAccountTransQuery(newAccountTrans);
				executer.ExecuteNonQuery(preparedQuery);
			}
		}

		#region Queries

		/// <summary>
		/// Documents are keyed by an ID pair, so the Guid is split into two longs before filling
		/// the parameters, as in the other builders here.
		/// </summary>
		private PrepQuery BuildGetDocQuery(Guid docID)
		{
			long docIDFirst = 0, docIDTwo = 0;
			GuidHelper.ToInt64(docID, ref docIDFirst, ref docIDTwo);
			PrepQuery retVal = AccountDocQueryBuilder.GetAccountDocByIDQuery();
			retVal.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = docIDFirst;
			retVal.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = docIDTwo;
			return retVal;
		}

		private PrepQuery BuildGetTransQuery(Guid docID)
		{
			long docIDFirst = 0, docIDTwo = 0;
			GuidHelper.ToInt64(docID, ref docIDFirst, ref docIDTwo);
			PrepQuery retVal = AccountDocQueryBuilder.GetAccountTransByDocIDQuery();
			retVal.Parameters[SyncConst.AccountTrans.AccountDocID1].ParamValue = docIDFirst;
			retVal.Parameters[SyncConst.AccountTrans.AccountDocID2].ParamValue = docIDTwo;
			return retVal;
		}

		/// <summary>
		/// Matches documents whose parent ID pair equals the given document; ProcessAccountAction
		/// treats a result above zero as an existing cancel.
		/// </summary>
		private PrepQuery BuildIsCancelDocExists(Guid parentDocID)
		{
			long docID1 = 0, docID2 = 0;
			GuidHelper.ToInt64(parentDocID, ref docID1, ref docID2);
			PrepQuery retVal = AccountDocQueryBuilder.GetIsCancelDocExistsByParentIDQuery();
			retVal.Parameters[SyncConst.AccountDoc.ParentDocID1].ParamValue = docID1;
			retVal.Parameters[SyncConst.AccountDoc.ParentDocID2].ParamValue = docID2;
			return retVal;
		}

		private PrepQuery BuildIsPaymentRefundDocExists(Guid parentDocID)
		{
			long docID1 = 0, docID2 = 0;
			GuidHelper.ToInt64(parentDocID, ref docID1, ref docID2);
			PrepQuery retVal = AccountDocQueryBuilder.GetIsPaymentRefundDocExistsByParentIDQuery();
			retVal.Parameters[SyncConst.AccountDoc.ParentDocID1].ParamValue = docID1;
			retVal.Parameters[SyncConst.AccountDoc.ParentDocID2].ParamValue = docID2;
			return retVal;
		}

		private PrepQuery BuildCurrencyQuery(int currencyID)
		{
			PrepQuery retVal = AccountQueryBuilder.GetCurrencyDataQuery();
			retVal.Parameters[SyncConst.Currency.CurrencyID].ParamValue = currencyID;
			return retVal;
		}

		private PrepQuery BuildClientGrpIDQuery(int clientID)
		{
			PrepQuery retVal = ClientQueryBuilder.GetClientGrpIDByClinetIDQuery();
			retVal.Parameters[SyncConst.Clnt.ClntID].ParamValue = clientID;
			return retVal;
		}

		private PrepQuery BuildClientGrpTypeIDQuery(int clientGrpID)
		{
			PrepQuery retVal = ClientQueryBuilder.GetClientGrpTypeByGrpIDQuery();
			retVal.Parameters[SyncConst.ClntGrp.ClntGrpID].ParamValue = clientGrpID;
			return retVal;
		}

		private PrepQuery BuildClientByAccountQuery(long accountDocID1, long accountDocID2)
		{
			PrepQuery retVal = AccountQueryBuilder.GetClientByAccountQuery();
			retVal.Parameters[SyncConst.Account.AccountID1].ParamValue = accountDocID1;
			retVal.Parameters[SyncConst.Account.AccountID2].ParamValue = accountDocID2;
			return retVal;
		}

		private PrepQuery BuildIsClientAliveQuery(int clientID)
		{
			PrepQuery retVal = ClientQueryBuilder.GetIsClientAliveQuery();
			retVal.Parameters[SyncConst.Clnt.ClntID].ParamValue = clientID;
			return retVal;
		}

		/// <summary>
		/// The new header takes its own ID from document.DocID and its parent from the arguments;
		/// its type is always ADT_CANCELING, its time is the local clock when the query is built,
		/// DCardID is null and the update number is 0.
		/// </summary>
		private PrepQuery BuildCreateAccountDocQuery(long parentDocID1, long parentDocID2, int currencyID,
			decimal currencyRate, decimal docSum, int transItemsCount)
		{
			long docID1 = 0, docID2 = 0;
			GuidHelper.ToInt64(document.DocID, ref docID1, ref docID2);

			PrepQuery retVal = AccountDocQueryBuilder.GetCreateAccountDocQuery();
			retVal.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = docID1;
			retVal.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = docID2;
			retVal.Parameters[SyncConst.AccountDoc.AccountDocSource].ParamValue = (int)document.AccountDocSource;
			retVal.Parameters[SyncConst.AccountDoc.AccountDocTime].ParamValue = DateTimeHelper.ToLogDate(DateTime.Now);
			retVal.Parameters[SyncConst.AccountDoc.AccountDocType].ParamValue = (int)AccountDocType.ADT_CANCELING;
			retVal.Parameters[SyncConst.AccountDoc.CurrencyID].ParamValue = currencyID;
			retVal.Parameters[SyncConst.AccountDoc.CurrencyRate].ParamValue = currencyRate;
			retVal.Parameters[SyncConst.AccountDoc.DCardID].ParamValue = DBNull.Value;
			retVal.Parameters[SyncConst.AccountDoc.DocSum].ParamValue = docSum;
			retVal.Parameters[SyncConst.AccountDoc.ParentDocID1].ParamValue = parentDocID1;
			retVal.Parameters[SyncConst.AccountDoc.ParentDocID2].ParamValue = parentDocID2;
			retVal.Parameters[SyncConst.AccountDoc.SAreaID].ParamValue = document.SAreaID;
			retVal.Parameters[SyncConst.AccountDoc.SystemID].ParamValue = document.SystemID;
			retVal.Parameters[SyncConst.AccountDoc.TransItemsCount].ParamValue = transItemsCount;
			retVal.Parameters[SyncConst.UpdateNumField].ParamValue = 0;

			return retVal;
		}

		private PrepQuery BuildCreateAccountTransQuery(AccountTrans accountTrans)
		{
			PrepQuery retVal = AccountDocQueryBuilder.GetCreateAccountTransQuery();
			retVal.Parameters[SyncConst.AccountTrans.AccountDocID1].ParamValue = accountTrans.AccountDocID1;
			retVal.Parameters[SyncConst.AccountTrans.AccountDocID2].ParamValue = accountTrans.AccountDocID2;
			retVal.Parameters[SyncConst.AccountTrans.AccountID1].ParamValue = accountTrans.AccountID1;
			retVal.Parameters[SyncConst.AccountTrans.AccountID2].ParamValue = accountTrans.AccountID2;
			retVal.Parameters[SyncConst.AccountTrans.ActionType].ParamValue = (int)accountTrans.ActionType;
			retVal.Parameters[SyncConst.AccountTrans.DocTransSum].ParamValue = accountTrans.DocTransSum;
			retVal.Parameters[SyncConst.AccountTrans.CurrencyRate].ParamValue = accountTrans.CurrencyRate;
			retVal.Parameters[SyncConst.AccountTrans.ItemOrder].ParamValue = accountTrans.ItemOrder;
			retVal.Parameters[SyncConst.AccountTrans.TransSum].ParamValue = accountTrans.TransSum;
			retVal.Parameters[SyncConst.UpdateNumField].ParamValue = accountTrans.UpdateNum;
			return retVal;
		}

		private PrepQuery BuildGetAccountForCancelByIDQuery(long accountDocID1, long accountDocID2)
		{
			PrepQuery retVal = AccountQueryBuilder.GetAccountForCancelByIDQuery();
			retVal.Parameters[SyncConst.Account.AccountID1].ParamValue = accountDocID1;
			retVal.Parameters[SyncConst.Account.AccountID2].ParamValue = accountDocID2;
			return retVal;
		}

		/// <summary>
		/// On the root server or for a local account the variant that also sets the sync status
		/// flag is used; a non-local account on a non-root server gets the plain variant. The
		/// AccountSum parameter carries the transaction amount.
		/// </summary>
		private PrepQuery BuildIncreaseAccountSumQuery(long accountID1, long accountID2, decimal sum, long updateNum,
			bool isLocal)
		{
			PrepQuery retVal;
			if (IsRootServer || isLocal)
			{
				retVal = AccountQueryBuilder.GetIncreaseAccountSumAndSyncStatusFlagQuery();
			}
			else
			{
				retVal = AccountQueryBuilder.GetIncreaseAccountSumQuery();
			}
			retVal.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
			retVal.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
			retVal.Parameters[SyncConst.Account.AccountSum].ParamValue = sum;
			retVal.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;
			return retVal;
		}

		/// <summary>
		/// Same selection rule and parameters as BuildIncreaseAccountSumQuery, using the decrease
		/// queries.
		/// </summary>
		private PrepQuery BuildDecreaseAccountSumQuery(long accountID1, long accountID2, decimal sum, long updateNum,
			bool isLocal)
		{
			PrepQuery retVal;
			if (IsRootServer || isLocal)
			{
				retVal = AccountQueryBuilder.GetDecreaseAccountSumAndSyncStatusFlagQuery();
			}
			else
			{
				retVal = AccountQueryBuilder.GetDecreaseAccountSumQuery();
			}
			retVal.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
			retVal.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
			retVal.Parameters[SyncConst.Account.AccountSum].ParamValue = sum;
			retVal.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;
			return retVal;
		}
		#endregion
	}

}
