/*
 * Applies a payment refund document to the accounts that an earlier payment document charged.
 * ProcessAccountAction first loads the payment document, its transactions and its accounts. It
 * then checks currency, client, sum, completeness and that the payment was not cancelled. Next,
 * inside nested access contexts and one TransactionContext, it calls ProcessAccounts to change
 * each account balance. ProcessAccounts works from per-account figures built by CreateAccountInfo.
 * Finally the action inserts the refund account document and one transaction row per changed
 * account, and every Build*Query helper splits a Guid into the two long id columns through
 * GuidHelper.ToInt64.
 */
using System;
using System.Data;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	[Serializable]
	internal sealed class PaymentRefundAccountAction : DocumentAction
	{
		#region Private Fields
		/// <summary>
		/// Never null, because the constructor rejects null; every query builder reads DocID,
		/// PaymentDocID and DocSum from it.
		/// </summary>
		private PaymentRefundDocument _document;
		#endregion

		/// <summary>
		/// The two flags go to the base class, which exposes them as CheckedDocument and
		/// IsRootServer; ProcessAccountAction and the sum-query builders read them.
		/// </summary>
		public PaymentRefundAccountAction(PaymentRefundDocument document, bool checkedDocument, bool isRootServer)
			: base(checkedDocument, isRootServer)
		{
			if (document == null) throw new ArgumentNullException();
			_document = document;
		}

		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			// The document is validated before the database lock is taken, so a malformed document
			// fails without holding the lock.
			_document.Check();

			// Locking on the dataBase instance serializes refund, lookup and write steps for
			// actions that share this object within the process.
			lock (dataBase)
			{
				IMPDbCommandExecuter m = (IMPDbCommandExecuter)dataBase;

				// Loads the original payment document by PaymentDocID; only the first row is used
				// below.
				DataTable dirDocToRefund = dataBase.GetDir(BuildDocToRefundQuery(), false);
				if (dirDocToRefund.Rows.Count == 0)
				{
					throw new ProcessingException(CultureStrings.DocToRefundNotFound, 147031);
				}

				DataRow rowDocToRefound = dirDocToRefund.Rows[0];
				// TransItemsCount is the number of transactions the payment document declares; it
				// is compared with the rows actually found further down.
				int docTransItemsCount = Convert.ToInt32(rowDocToRefound[SyncConst.AccountDoc.TransItemsCount]);
				int docCurrencyID = Convert.ToInt32(rowDocToRefound[SyncConst.AccountDoc.CurrencyID]);
				decimal docCurrencyRate = Convert.ToDecimal(rowDocToRefound[SyncConst.AccountDoc.CurrencyRate]);
				decimal docSum = Convert.ToDecimal(rowDocToRefound[SyncConst.AccountDoc.DocSum]);

				object docCurrencyAlive = m.GetScalar(BuildIsCurrencyAliveQuery(docCurrencyID));
				if (docCurrencyAlive == null || docCurrencyAlive is DBNull)
				{
					throw new ProcessingException(string.Format(CultureStrings.CurrencyNotFound, docCurrencyID), 147016);
				}

				// Early check against the payment sum alone; ProcessAccounts repeats it with
				// earlier refunds added in.
				if (_document.DocSum > docSum)
				{
					throw new ProcessingException(CultureStrings.DocToRefundBigSum, 147034);
				}

				DataTable dirTransToRefund = dataBase.GetDir(BuildTransToRefundQuery(), false);
				// A count mismatch means the payment's transaction rows are not all present, so
				// the refund cannot be spread over them reliably.
				if (docTransItemsCount != dirTransToRefund.Rows.Count)
				{
					throw new ProcessingException(CultureStrings.DocToRefundNotComplete, 147032);
				}

				DataTable dirAccountsToRefund = dataBase.GetDir(BuildAccountsToRefundQuery(), false);
				if (dirAccountsToRefund.Rows.Count == 0)
				{
					throw new ProcessingException(CultureStrings.AccountsToRefundNotFound, 147033);
				}
				// The client is taken from the first account row and is the only client checked
				// and locked below.
				int clientID = Convert.ToInt32(dirAccountsToRefund.Rows[0][SyncConst.Account.ClntID]);

				object clientAlive = m.GetScalar(BuildIsClientAliveQuery(clientID));
				if (clientAlive == null || clientAlive is DBNull)
				{
					throw new ProcessingException(string.Format(CultureStrings.AccountClientNotFound, clientID), 147011);
				}

				// The DocumentAccessContext is keyed by PaymentDocID and is disposed after all
				// writes, so everything up to the commit runs inside it.
				using (DocumentAccessContext accessContext = new DocumentAccessContext(_document.PaymentDocID))
				{
					// Check cancel document exists
					int cancelDocCount = Convert.ToInt32(m.GetScalar(BuildIsCancelDocExists(_document.PaymentDocID)));
					if (cancelDocCount > 0)
					{
						throw new ProcessingException(CultureStrings.CantRefundCanceledPayment, 147043);
					}

					// All refunds already recorded against this payment; ProcessAccounts subtracts
					// their sums and per-account amounts.
					DataTable dirPaymentRefundDoc = dataBase.GetDir(BuildPaymentRefundDocByParentQuery(), false);

					using (ClientAccountsAccessContext clientAccounts = new ClientAccountsAccessContext(clientID))
					{
						// When the document was not already checked and a row with this DocID
						// exists, the method returns with no writes. A repeated submission of the
						// same refund then changes nothing.
						if (!this.CheckedDocument)
						{
							object docCount = m.GetScalar(BuildIsDocExistsQuery(_document.DocID));
							if (docCount != null && !(docCount is DBNull))
								return;
						}
						
						using (TransactionContext transaction = new TransactionContext(dataBase))
						{
							// Rollback accounts
							List<AccountTrans> accountTrans = ProcessAccounts(dataBase,
								dirTransToRefund, dirPaymentRefundDoc, 
								docCurrencyID, docCurrencyRate, docSum, clientID);

							// An empty list here comes from a remaining sum of zero. For example,
							// a refund DocSum of 0 makes the loop in ProcessAccounts break at
							// once.
							if (accountTrans.Count == 0)
							{
								throw new ProcessingException(string.Format(
									CultureStrings.AccountSubNotEnoughMoney, clientID), 147005);
							}
							
							// Create account doc
							PrepQuery createAccountDocQuery = BuildCreateAccountDocQuery(
								docCurrencyID, docCurrencyRate, accountTrans.Count);
							// The document row records accountTrans.Count as its TransItemsCount;
							// CreateAccountInfo later compares that count with the stored rows
							// when this refund is read back as an earlier refund.
							m.ExecuteNonQuery(createAccountDocQuery);

							foreach (AccountTrans trans in accountTrans)
							{
								PrepQuery createAccountTransQuery = 
									BuildCreateAccountTransQuery(trans);
								m.ExecuteNonQuery(createAccountTransQuery);
							}

							// Commit is reached only when every balance update and every insert
							// above completed without an exception.
							transaction.Commit();
						} // end transaction
					} // end clientID lock
				} // end paymenDocID lock 

			} // end dataBase lock
		}

		/// <summary>
		/// Computes and applies the per-account refund. Each account receives at most what it paid
		/// (in document currency) minus what earlier refunds returned to it, until the new refund's
		/// sum is used up. It returns one AccountTrans per changed account, in the order of the
		/// list from CreateAccountInfo.
		/// </summary>
		private List<AccountTrans> ProcessAccounts(IMPDataBase dataBase, DataTable dirPaymentTrans,
			DataTable dirPaymentRefundDoc, int paymentDocCurrencyID, decimal paymentDocCurrencyRate,
			decimal paymentDocSum, int clientID)
		{
			// Reserved at most once per call; every non-local account updated on the root server
			// then shares the same update number.
			bool rootServerAccountUpdateNumReserved = false;
			long rootServerAccountUpdateNum = 0;

			IMPDbCommandExecuter m = (IMPDbCommandExecuter)dataBase;

			decimal refundDocSum = 0;
			// Calculate returned sum on other refund annuls
			foreach (DataRow refundDoc in dirPaymentRefundDoc.Rows)
			{
				// The sum of all earlier refunds for this payment; each must be in the payment's
				// currency, otherwise the sums could not be added.
				refundDocSum += Convert.ToDecimal(refundDoc[SyncConst.AccountDoc.DocSum]);
				if (Convert.ToInt32(refundDoc[SyncConst.AccountDoc.CurrencyID]) != 
					paymentDocCurrencyID)
				{
					throw new ProcessingException(CultureStrings.InvalidPaymentRefundDocCurrency);
				}
			}

			// Example: payment 100, earlier refunds 30, new refund 80 gives 100 < 110, so the
			// refund is rejected; a new refund of 70 passes.
			if (paymentDocSum < _document.DocSum + refundDocSum)
			{
				throw new ProcessingException(CultureStrings.DocToRefundBigSum, 147034);
			}

			// Fill account info
			List<AccountInfo> accountInfo = CreateAccountInfo(dataBase, dirPaymentTrans,
				dirPaymentRefundDoc);

			List<AccountTrans> accountTrans = new List<AccountTrans>();
			// Takes the smaller of what remains refundable and the new refund's sum. With payment
			// 100, earlier refunds 30 and a new refund of 50, this gives min(70, 50) = 50.
			decimal docSumToReturnRemained = paymentDocSum - refundDocSum;
			if (docSumToReturnRemained > _document.DocSum)
			{
				docSumToReturnRemained = _document.DocSum;
			}

			for (int i = 0; i < accountInfo.Count; i++)
			{	
				// Эта проверка нужна для ускорения
				if (docSumToReturnRemained == 0) break;

				long updateNum = 0;
				// The list is in reverse transaction order, so the account of the last payment
				// transaction is refunded first.
				AccountInfo info = accountInfo[i];
				// DocTransSum вычисляем из AccountSumPaid
				decimal docTransSum = info.AccountDocSumPaid - info.AccountDocSumReturned;
				// Accounts whose paid amount is already fully returned are skipped and get no
				// transaction row.
				if (docTransSum <= 0)
					continue;
				if (docTransSum > docSumToReturnRemained)
				{
					docTransSum = docSumToReturnRemained;
				}

				// Check for cash
				// Округляем, чтобы не возникало ошибок, когда TransSum = 0.9999 и колбаска обламывается
				if (info.AccountType == AccountTargetType.Cash &&
					Math.Floor(info.AccountSum * info.CurrencyRate / paymentDocCurrencyRate) <
					docTransSum)
				{
					throw new ProcessingException(CultureStrings.TransactionAccountSubZerro, 147006);
				}

				// Пересчитываем на нужный курс, DocTransSum отображает изменение DocSum на ровно
				// ницую сумму - не оставляет остаток.
				decimal transSum = (docTransSum * paymentDocCurrencyRate) / info.CurrencyRate;
				// RoundDown, иначе остается остаток.
				transSum = Math.Floor(transSum);
				// Бывают ситуации, когда совершенно дихий (не кассовый) счет оказывается
				// наверняка кассовым. На терминале в этом случае отдается дата "непроведения"
				// для Zero трансакции. О таком случае проинформировать терминал можно, только 
				// создав трансакцию с ненулевой суммой. Мы ее создаем, но на нее не тратим деньги.
				if (transSum == 0)
				{
					// Only transSum becomes 1; docTransSum stays unchanged, so the remaining
					// document sum is reduced by the real amount.
					transSum = 1;
				}

			
				// Получить аккаунт из удаленной БК. Увеличим значение счетчика обновлений.
				if (this.IsRootServer && !info.IsLocal && !rootServerAccountUpdateNumReserved)
				{
					// Reserves a number on the account table's update counter, then reads it back
					// as the value for remote accounts.
					m.ExecuteNonQuery(BuildReserveUpdateNumQuery(SyncConst.Account.TableName));
					rootServerAccountUpdateNum = Convert.ToInt64(
						m.GetScalar(BuildSelectUpdateNumQuery(SyncConst.Account.TableName)));
					rootServerAccountUpdateNumReserved = true;
				}
				
				if (this.IsRootServer && !info.IsLocal)
				{
					// Local accounts, and all accounts on a non-root server, keep updateNum 0.
					updateNum = rootServerAccountUpdateNum;
				}
				
				PrepQuery m1;
				// Cash accounts have their balance decreased and every other account type
				// increased, each by transSum in the account's own currency.
				if (info.AccountType == AccountTargetType.Cash)
				{
					m1 = BuildDecreaseAccountSumQuery(
						info.AccountID1, info.AccountID2, transSum, updateNum, info.IsLocal);
				}
				else
				{
					m1 = BuildIncreaseAccountSumQuery(
						info.AccountID1, info.AccountID2, transSum, updateNum, info.IsLocal);
				}

				m.ExecuteNonQuery(m1);

				AccountTrans trans = new AccountTrans();
				// The transaction is linked to the new refund document through its DocID, not to
				// the payment document.
				QuaneRen.Globals.GuidHelper.ToInt64(_document.DocID, ref trans.AccountDocID1, ref trans.AccountDocID2);
				trans.AccountID1 = info.AccountID1;
				trans.AccountID2 = info.AccountID2;
				trans.ActionType = AccountActionType.UpdateSum;
				trans.DocTransSum = docTransSum;
				// ItemOrder is the index in the reversed account list, so skipped accounts leave
				// gaps in the numbering.
				trans.ItemOrder = i;
				trans.TransSum = transSum;
				trans.CurrencyRate = info.CurrencyRate;
				// Stored transactions carry update number 0 whatever value was used for the
				// account update.
				trans.UpdateNum = 0;
				accountTrans.Add(trans);

				// docTransSum, not transSum, is subtracted, so the loop tracks the sum in document
				// currency.
				docSumToReturnRemained -= docTransSum;
			}

			if (docSumToReturnRemained != 0)
				throw new ProcessingException(string.Format(
					"Payment refund calculation error: invalid docSumToReturnRemained:{0}",
					docSumToReturnRemained));

			return accountTrans;
		}

		/// <summary>
		/// Builds one AccountInfo per payment transaction, reading the paid amounts from the
		/// transaction and balance, type and currency from the account row. It rejects closed,
		/// blocked or missing accounts and accounts with a currency that is not alive. It then adds
		/// each earlier refund transaction's DocTransSum to the matching account's
		/// AccountDocSumReturned.
		/// </summary>
		private List<AccountInfo> CreateAccountInfo(IMPDataBase dataBase,
			DataTable dirPaymentTrans, DataTable dirPaymentRefundDoc)
		{
			IMPDbCommandExecuter m = (IMPDbCommandExecuter)dataBase;

			List<AccountInfo> paymentAccountInfo = new List<AccountInfo>();
			// Iterates backwards, so the returned list is in reverse row order; ProcessAccounts
			// refunds in that order.
			for (int i = dirPaymentTrans.Rows.Count - 1; i >= 0; i--)
			{
				AccountInfo info = new AccountInfo();
				DataRow rowTrans = dirPaymentTrans.Rows[i];
				info.AccountID1 = Convert.ToInt64(rowTrans[SyncConst.AccountTrans.AccountID1]);
				info.AccountID2 = Convert.ToInt64(rowTrans[SyncConst.AccountTrans.AccountID2]);
				// TransSum is the amount in the account's currency and DocTransSum the same
				// payment in document currency; the refund logic uses the document-currency
				// amount.
				info.AccountSumPaid = Convert.ToDecimal(rowTrans[SyncConst.AccountTrans.TransSum]);
				info.AccountDocSumPaid = Convert.ToDecimal(rowTrans[SyncConst.AccountTrans.DocTransSum]);
				info.CurrencyRate = Convert.ToDecimal(rowTrans[SyncConst.AccountTrans.CurrencyRate]);
				info.AccountDocSumReturned = 0;
				
				// Проверка счетов
				DataTable dirAccount = dataBase.GetDir(BuildGetAccountByIDQuery(
					info.AccountID1, info.AccountID2), false);
				if (dirAccount.Rows.Count == 0)
				{
					throw new ProcessingException(CultureStrings.TransPaymentLinkedAccountNotFound, 147002);
				}
				DataRow rowAccount = dirAccount.Rows[0];
				if (Convert.ToInt32(rowAccount[SyncConst.Account.IsClosed]) != 0)
				{
					throw new ProcessingException(CultureStrings.TransPaymentLinkedAccountIsClosed, 147003);
				}
				if (Convert.ToInt32(rowAccount[SyncConst.Account.IsBlocked]) != 0)
				{
					throw new ProcessingException(CultureStrings.TransPaymentLinkedAccountIsBlocked, 147004);
				}
        
				info.IsLocal = Convert.ToInt32(rowAccount[SyncConst.Account.IsLocal]) != 0;			
				info.AccountType = GetAccountType(dataBase, dirAccount);
				info.CurrencyID = Convert.ToInt32(rowAccount[SyncConst.Account.CurrencyID]);
				info.MaxCredit = Convert.ToDecimal(rowAccount[SyncConst.Account.MaxCredit]);
				info.AccountSum = Convert.ToDecimal(rowAccount[SyncConst.Account.AccountSum]);
				
				object paymentAccountCurrencyAlive = m.GetScalar(
					BuildIsCurrencyAliveQuery(info.CurrencyID));
				if (paymentAccountCurrencyAlive == null || paymentAccountCurrencyAlive is DBNull)
				{
					throw new ProcessingException(string.Format(CultureStrings.CurrencyNotFound,
						info.CurrencyID), 147016);
				}

				paymentAccountInfo.Add(info);
			}

			// Собираем уже отданные суммы в AccountDocSumReturned
			for (int i = dirPaymentRefundDoc.Rows.Count - 1; i >= 0; i--)
			{
				DataRow refundDoc = dirPaymentRefundDoc.Rows[i];
				long refundDocID1 = Convert.ToInt64(refundDoc[SyncConst.AccountDoc.AccountDocID1]);
				long refundDocID2 = Convert.ToInt64(refundDoc[SyncConst.AccountDoc.AccountDocID2]);
				// An earlier refund with no transactions, or fewer or more rows than it declares,
				// stops the whole refund.
				long refundDocTransItemsCount = Convert.ToInt32(refundDoc[
					SyncConst.AccountDoc.TransItemsCount]);

				DataTable dirRefundTrans = dataBase.GetDir(BuildTransByDocIDQuery(
					refundDocID1, refundDocID2), false);
				if (refundDocTransItemsCount != dirRefundTrans.Rows.Count ||
					refundDocTransItemsCount == 0)
				{
					throw new ProcessingException(CultureStrings.TransPaymentRefundNotComplete, 147009);
				}

				foreach (DataRow refundTrans in dirRefundTrans.Rows)
				{
					long accountID1 = Convert.ToInt64(refundTrans[SyncConst.AccountTrans.AccountID1]);
					long accountID2 = Convert.ToInt64(refundTrans[SyncConst.AccountTrans.AccountID2]);
					// Используем DocTransSum так как это суммирование по документам
					decimal docTransSum = Convert.ToDecimal(refundTrans[
						SyncConst.AccountTrans.DocTransSum]);

					AccountInfo info = null;
					foreach (AccountInfo item in paymentAccountInfo)
					{
						// Accounts are matched on both id halves; a refund transaction that points
						// to an account outside the payment throws below.
						if (item.AccountID1 == accountID1 && item.AccountID2 == accountID2)
						{
							info = item;
							break;
						}
					}

					if (info == null)
					{
						throw new ProcessingException(CultureStrings.PaymentRefundLinkedToInvalidAccount);
					}

					info.AccountDocSumReturned += docTransSum;
				}
			} // end calc reurned sum

			return paymentAccountInfo;
		}

		/// <summary>
		/// Reads the account type id from the first account row, loads that type's row and maps its
		/// AccountTypeValue through TypeConverter.ToAccountType.
		/// </summary>
		private AccountTargetType GetAccountType(IMPDataBase dataBase, DataTable dirAccount)
		{
			int accountTypeID2 = Convert.ToInt32(
				dirAccount.Rows[0][SyncConst.Account.AccountTypeID]);
			DataTable dirAccountType = dataBase.GetDir(
				BuildAccountTypeQuery(accountTypeID2), false);
			if (dirAccountType.Rows.Count == 0)
			{
				throw new ProcessingException(string.Format(CultureStrings.
					AccountTypeNotFound, accountTypeID2), 147017);
			}

			return TypeConverter.ToAccountType(Convert.ToInt32(
				dirAccountType.Rows[0][SyncConst.AccountType.AccountTypeValue]));
		}

		#region Queries
		private PrepQuery BuildIsClientAliveQuery(int clientID)
		{
			PrepQuery query = ClientQueryBuilder.GetIsClientAliveQuery();
			query.Parameters[SyncConst.Clnt.ClntID].ParamValue = clientID;
			return query;
		}

		private PrepQuery BuildIsCurrencyAliveQuery(int currencyID)
		{
			PrepQuery query = AccountQueryBuilder.GetIsCurrencyAliveQuery();
			query.Parameters[SyncConst.Currency.CurrencyID].ParamValue = currencyID;
			return query;
		}

		/// <summary>
		/// GuidHelper.ToInt64 splits PaymentDocID into two longs, which fill the two id parameters;
		/// the other builders work the same way.
		/// </summary>
		private PrepQuery BuildDocToRefundQuery()
		{
			long docID1 = 0, docID2 = 0;
			QuaneRen.Globals.GuidHelper.ToInt64(_document.PaymentDocID, ref docID1, ref docID2);

			PrepQuery query = AccountDocQueryBuilder.GetAccountDocByIDQuery();
			query.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = docID1;
			query.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = docID2;
			return query;
		}

		private PrepQuery BuildTransByDocIDQuery(long accountDocID1, long accountDocID2)
		{
			PrepQuery query = AccountDocQueryBuilder.GetAccountTransByDocIDQuery();
			query.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = accountDocID1;
			query.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = accountDocID2;
			return query;
		}

		/// <summary>
		/// Selects the payment document's transactions, whose count is compared with the declared
		/// TransItemsCount.
		/// </summary>
		private PrepQuery BuildTransToRefundQuery()
		{
			long docID1 = 0, docID2 = 0;
			QuaneRen.Globals.GuidHelper.ToInt64(_document.PaymentDocID, ref docID1, ref docID2);

			PrepQuery query = AccountDocQueryBuilder.GetAccountTransByDocIDQuery();
			query.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = docID1;
			query.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = docID2;
			return query;
		}

		private PrepQuery BuildAccountsToRefundQuery()
		{
			long docID1 = 0, docID2 = 0;
			QuaneRen.Globals.GuidHelper.ToInt64(_document.PaymentDocID, ref docID1, ref docID2);
			
			PrepQuery query = AccountDocQueryBuilder.GetAccountsByDocTransQuery();
			query.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = docID1;
			query.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = docID2;
			return query;
		}

		/// <summary>
		/// Refunds are found through their parent id columns, which hold the payment document id.
		/// </summary>
		private PrepQuery BuildPaymentRefundDocByParentQuery()
		{
			long docID1 = 0, docID2 = 0;
			QuaneRen.Globals.GuidHelper.ToInt64(_document.PaymentDocID, ref docID1, ref docID2);

			PrepQuery query = AccountDocQueryBuilder.GetPaymentRefundDocByParentQuery();
			query.Parameters[SyncConst.AccountDoc.ParentDocID1].ParamValue = docID1;
			query.Parameters[SyncConst.AccountDoc.ParentDocID2].ParamValue = docID2;
			return query;
		}

		/// <summary>
		/// Builds the insert for the refund document. Its id is DocID, its parent is PaymentDocID,
		/// and its currency and rate are copied from the payment document. DocSum is the refund's
		/// own sum.
		/// </summary>
		private PrepQuery BuildCreateAccountDocQuery(int currencyID,
			decimal currencyRate, int transItemsCount)
		{
			long docID1 = 0, docID2 = 0;
			QuaneRen.Globals.GuidHelper.ToInt64(_document.DocID, ref docID1, ref docID2);
			long parentDocID1 = 0, parentDocID2 = 0;
			QuaneRen.Globals.GuidHelper.ToInt64(_document.PaymentDocID, ref parentDocID1, ref parentDocID2);

			PrepQuery query = AccountDocQueryBuilder.GetCreateAccountDocQuery();
			query.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = docID1;
			query.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = docID2;
			query.Parameters[SyncConst.AccountDoc.AccountDocSource].ParamValue = (int)
				_document.AccountDocSource;
			query.Parameters[SyncConst.AccountDoc.AccountDocTime].ParamValue = QuaneRen.Globals.
				DateTimeHelper.ToLogDate(DateTime.Now);
			query.Parameters[SyncConst.AccountDoc.AccountDocType].ParamValue = (int)
				_document.AccountDocType;
			query.Parameters[SyncConst.AccountDoc.CurrencyID].ParamValue = currencyID;
			query.Parameters[SyncConst.AccountDoc.CurrencyRate].ParamValue = currencyRate;
			query.Parameters[SyncConst.AccountDoc.DCardID].ParamValue = DBNull.Value;
			query.Parameters[SyncConst.AccountDoc.DocSum].ParamValue = _document.DocSum;
			query.Parameters[SyncConst.AccountDoc.ParentDocID1].ParamValue = parentDocID1;
			query.Parameters[SyncConst.AccountDoc.ParentDocID2].ParamValue = parentDocID2;
			query.Parameters[SyncConst.AccountDoc.SAreaID].ParamValue = _document.SAreaID;
			query.Parameters[SyncConst.AccountDoc.SystemID].ParamValue = _document.SystemID;
			query.Parameters[SyncConst.AccountDoc.TransItemsCount].ParamValue = transItemsCount;
			query.Parameters[SyncConst.UpdateNumField].ParamValue = 0;
			return query;
		}

		/// <summary>
		/// Copies every AccountTrans field into the insert parameters one to one.
		/// </summary>
		private PrepQuery BuildCreateAccountTransQuery(AccountTrans accountTrans)
		{
			PrepQuery query = AccountDocQueryBuilder.GetCreateAccountTransQuery();
			query.Parameters[SyncConst.AccountTrans.AccountDocID1].ParamValue = 
				accountTrans.AccountDocID1;
			query.Parameters[SyncConst.AccountTrans.AccountDocID2].ParamValue = 
				accountTrans.AccountDocID2;
			query.Parameters[SyncConst.AccountTrans.AccountID1].ParamValue = 
				accountTrans.AccountID1;
			query.Parameters[SyncConst.AccountTrans.AccountID2].ParamValue = 
				accountTrans.AccountID2;
			query.Parameters[SyncConst.AccountTrans.ActionType].ParamValue = 
				(int)accountTrans.ActionType;
			query.Parameters[SyncConst.AccountTrans.DocTransSum].ParamValue = 
				accountTrans.DocTransSum;
			query.Parameters[SyncConst.AccountTrans.ItemOrder].ParamValue = 
				accountTrans.ItemOrder;
			query.Parameters[SyncConst.AccountTrans.TransSum].ParamValue = 
				accountTrans.TransSum;
			query.Parameters[SyncConst.AccountTrans.CurrencyRate].ParamValue = 
				accountTrans.CurrencyRate;
			query.Parameters[SyncConst.UpdateNumField].ParamValue = 
				accountTrans.UpdateNum;
			return query;
		}

		private PrepQuery BuildGetAccountByIDQuery(long accountID1, long accountID2)
		{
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
		private PrepQuery BuildIncreaseAccountSumQuery(long accountID1, long accountID2,
			decimal sum, long updateNum, bool isLocal)
		{
			PrepQuery query;
			// Это обычная тпо직ная проверка, иначе мы поставим да все нулевые UpdateNum в БД
			if (!this.IsRootServer && !isLocal)
			{
				query = AccountQueryBuilder.GetIncreaseAccountSumQuery();
			}
			else
			{
				query = AccountQueryBuilder.GetIncreaseAccountSumAndSyncStatusFlagQuery();
			}
			query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
			query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
			query.Parameters[SyncConst.Account.AccountSum].ParamValue = sum;
			query.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;
			return query;
		}

		/// <summary>
		/// Same choice of query as BuildIncreaseAccountSumQuery, applied to decreases of cash
		/// accounts.
		/// </summary>
		private PrepQuery BuildDecreaseAccountSumQuery(long accountID1, long accountID2,
			decimal sum, long updateNum, bool isLocal)
		{
			PrepQuery query;
			// Это обычная тпо직ная проверка, иначе мы поставим да все нулевые UpdateNum в БД
			if (!this.IsRootServer && !isLocal)
			{
				query = AccountQueryBuilder.GetDecreaseAccountSumQuery();
			}
			else
			{
				query = AccountQueryBuilder.GetDecreaseAccountSumAndSyncStatusFlagQuery();
			}
			query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
			query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
			query.Parameters[SyncConst.Account.AccountSum].ParamValue = sum;
			query.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;
			return query;
		}

		/// <summary>
		/// Counts cancellation documents whose parent is the given payment; a count above zero
		/// blocks the refund.
		/// </summary>
		private PrepQuery BuildIsCancelDocExists(Guid parentDocID)
		{
			long parentDocID1 = 0, parentDocID2 = 0;
			QuaneRen.Globals.GuidHelper.ToInt64(parentDocID, ref parentDocID1, ref parentDocID2);

			PrepQuery query = AccountDocQueryBuilder.GetIsCancelDocExistsByParentIDQuery();
			query.Parameters[SyncConst.AccountDoc.ParentDocID1].ParamValue = parentDocID1;
			query.Parameters[SyncConst.AccountDoc.ParentDocID2].ParamValue = parentDocID2;
			return query;
		}
		#endregion

		/// <summary>
		/// Per-account working data for a refund. The Paid fields come from the payment
		/// transaction, the balance fields from the account row, and AccountDocSumReturned from
		/// earlier refunds of the same payment.
		/// </summary>
		private class AccountInfo
		{
			public long AccountID1;
			public long AccountID2;
			public bool IsLocal;
			public int CurrencyID;
			public decimal CurrencyRate;
			public AccountTargetType AccountType;
			public decimal MaxCredit;
			public decimal AccountSum;
			public decimal AccountSumPaid;
			public decimal AccountDocSumPaid;
			public decimal AccountDocSumReturned;
		}
	}
}
