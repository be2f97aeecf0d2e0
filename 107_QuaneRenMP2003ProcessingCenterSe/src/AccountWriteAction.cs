/*
 * Writes account rows and account documents with their transactions, received from a client, into
 * the database inside one transaction while holding the database object's lock. Account rows are
 * upserted: an existence query on the two-part ID picks either an insert or an update. Documents
 * are inserted only when absent, followed by their transactions, and documents that already exist
 * are skipped together with their transactions. Six prepared queries are built once per action and
 * reused for every row, and the Fill methods overwrite their parameters before each execution. The
 * cancellation callback is polled before every row and document, so an abort throws before the
 * commit.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	#region Internal types
	internal sealed class AccountWriteAction : SyncAction
	{
		/// <summary>
		/// Used only to fill the start and finish log messages.
		/// </summary>
		private int clientID;
		/// <summary>
		/// Either input may be null or empty, and the matching section is then skipped without
		/// logging.
		/// </summary>
		private System.Data.DataTable accountDir;
		/// <summary>
		/// Each entry pairs a document with the transactions that are inserted right after it.
		/// </summary>
		private List<KeyValuePair<AccountDocSync, AccountTransSync[]>> accountDocList;

		/// <summary>
		/// Created once per action and shared by all rows. Parameter values from the previous row
		/// stay in place until the next Fill call overwrites them, so each Fill method has to set
		/// every parameter its query uses.
		/// </summary>
		private PrepQuery isAccountSyncExistsQuery = AccountQueryBuilder.IsAccountSyncExistsQuery();
		private PrepQuery insertAccountSyncQuery = AccountQueryBuilder.GetCreateAccountSyncQuery();
		private PrepQuery updateAccountSyncQuery = AccountQueryBuilder.UpdateAccountSyncAndSyncStatusFlagParamByIDQuery();

		private PrepQuery isAccountDocSyncExistsQuery = AccountDocQueryBuilder.IsAccountDocSyncExistsQuery();
		private PrepQuery insertAccountDocSyncQuery = AccountDocQueryBuilder.GetCreateAccountDocSyncQuery();
		private PrepQuery insertAccountTransSyncQuery = AccountDocQueryBuilder.GetCreateAccountTransSyncQuery();

		/// <summary>
		/// Invoked through IsTerminated before each account row and each document; a true result
		/// aborts the whole write.
		/// </summary>
		private CheckTerminatedHandler checkTerminatedHandler = null;

		public AccountWriteAction(int clientID, System.Data.DataTable accountDir,
			List<KeyValuePair<AccountDocSync, AccountTransSync[]>> accountDocList,
			CheckTerminatedHandler checkTerminatedHandler)
		{
			this.clientID = clientID;
			this.accountDir = accountDir;
			this.accountDocList = accountDocList;
			this.checkTerminatedHandler = checkTerminatedHandler;
		}
				
		protected override void ProcessSyncAction(IMPDataBase dataBase)
		{
			// The same object serves as both IMPDataBase and command executer; if it does not
			// implement IMPDbCommandExecuter, the cast throws InvalidCastException.
			IMPDbCommandExecuter executer = (IMPDbCommandExecuter)dataBase;

			// Locking the database object serializes this write with the read and open-account
			// actions, which lock the same instance.
			lock(dataBase)
			{
				// Commit is reached only after both sections finish. An abort or a failing command
				// leaves the using block without calling it.
				using(TransactionContext transContext = new TransactionContext(dataBase))
				{
					#region Write account's
					if(accountDir != null && accountDir.Rows.Count > 0)
					{
						Log.Write(string.Format(CultureStrings.AccountWriteStarted, clientID),
							Log.MessageType.Notification, MPLogInfoHolder.GetLogInfo(
							LogEventCodes.ProcessingServer.Common));				

						// This start time covers only the account loop. The finish message reports
						// its hours, minutes and seconds together with the row count.
						DateTime startTime = DateTime.Now;

						foreach(System.Data.DataRow rowAccountSync in accountDir.Rows)
						{
							// Checked once per row, so a cancelled run stops between commands,
							// never in the middle of one.
							if(IsTerminated)
								throw new AbortException(CultureStrings.OperationAborted);

							FillIsAccountSyncExistsQuery(rowAccountSync);
							object scalar = executer.GetScalar(isAccountSyncExistsQuery);
							// No scalar, or DBNull, means the account is absent. For example, a
							// row whose ID pair is unknown is inserted with status Actual and
							// update number 0, while a known pair is updated in place.
							if(scalar == null || scalar is System.DBNull)
							{
								FillCreateAccountSyncQuery(rowAccountSync);
								executer.ExecuteNonQuery(insertAccountSyncQuery);
							}
							else
							{
								FillUpdateAccountSyncQuery(rowAccountSync);
								executer.ExecuteNonQuery(updateAccountSyncQuery);
							}
						}

						TimeSpan ts = DateTime.Now - startTime;
						Log.Write(string.Format(CultureStrings.AccountWriteFinished,
							accountDir.Rows.Count, ts.Hours, ts.Minutes, ts.Seconds, clientID),
							Log.MessageType.Notification, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.Common));
					}
					#endregion

					#region Write account documents and transactions
					if(accountDocList != null && accountDocList.Count > 0)
					{
						// Separate timer for the document section, reported in its own finish
						// message.
						DateTime startTime = DateTime.Now;

						foreach(KeyValuePair<AccountDocSync, AccountTransSync[]> item
							in accountDocList)
						{
							if(IsTerminated)
								throw new AbortException(CultureStrings.OperationAborted);

							AccountDocSync accountDocSync = item.Key;

							FillIsAccountDocSyncExistsQuery(accountDocSync);
							object scalar = executer.GetScalar(isAccountDocSyncExistsQuery);

							// Only absent documents are written. When the document exists, neither
							// it nor any of its transactions is inserted, so sending the same list
							// again adds nothing.
							if(scalar == null || scalar is System.DBNull)
							{
								// Looks for at least one transaction flagged Local. Example: if
								// every transaction is non-local, or the array is empty,
								// localTrans stays false and the document's UpdateNum becomes 999.
								// A single local transaction keeps the UpdateNum the document
								// arrived with.
								bool localTrans = false;
								foreach(AccountTransSync transItem in item.Value)
								{
									if(transItem.IsLocal == (int)AccountLocationType.Local)
									{
										localTrans = true;
										break;
									}
								}

								if(!localTrans)
									accountDocSync.UpdateNum = 999;

								// The document row goes in before its transactions. Each
								// transaction is inserted with its own UpdateNum, which the 999
								// override above does not change.
								FillCreateAccountDocSyncQuery(accountDocSync);
								executer.ExecuteNonQuery(insertAccountDocSyncQuery);							

								foreach(AccountTransSync transItem in item.Value)
								{
									FillCreateAccountTransSyncQuery(transItem);
									executer.ExecuteNonQuery(insertAccountTransSyncQuery);							
								}
							}
						}
						// The count in the message is the full list length, including documents
						// skipped because they already existed.
						TimeSpan ts = DateTime.Now - startTime;
						Log.Write(string.Format(CultureStrings.AccountDocWriteFinished,
							accountDocList.Count, ts.Hours, ts.Minutes, ts.Seconds, clientID),
							Log.MessageType.Notification, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.Common));				
					}
					#endregion

					// A single commit covers account rows, documents and transactions together.
					transContext.Commit();
				}
			}
		}
		
		/// <summary>
		/// Calls the handler on every read, so cancellation is noticed at the next row or document.
		/// </summary>
		private bool IsTerminated
		{ get{ return checkTerminatedHandler(); } }

		/// <summary>
		/// The existence check keys only on the two halves of the account ID.
		/// </summary>
		private void FillIsAccountSyncExistsQuery(System.Data.DataRow rowAccountSync)
		{
			isAccountSyncExistsQuery.Parameters[SyncConst.Account.AccountID1].ParamValue =
				rowAccountSync[SyncConst.Account.AccountID1];
			isAccountSyncExistsQuery.Parameters[SyncConst.Account.AccountID2].ParamValue =
				rowAccountSync[SyncConst.Account.AccountID2];
		}

		private void FillIsAccountDocSyncExistsQuery(AccountDocSync accountDocSync)
		{
			isAccountDocSyncExistsQuery.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue =
				accountDocSync.AccountDocID1;
			isAccountDocSyncExistsQuery.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue =
				accountDocSync.AccountDocID2;
		}

		/// <summary>
		/// Copies every account and account-type column from the row, then sets SyncStatusFlag to
		/// Actual and the update number to 0 whatever the incoming row holds.
		/// </summary>
		private void FillCreateAccountSyncQuery(System.Data.DataRow rowAccountSync)
		{
			insertAccountSyncQuery.Parameters[SyncConst.Account.AccountID1].ParamValue =
				rowAccountSync[SyncConst.Account.AccountID1];
			insertAccountSyncQuery.Parameters[SyncConst.Account.AccountID2].ParamValue =
				rowAccountSync[SyncConst.Account.AccountID2];
			insertAccountSyncQuery.Parameters[SyncConst.Account.AccountSum].ParamValue =
				rowAccountSync[SyncConst.Account.AccountSum];
			insertAccountSyncQuery.Parameters[SyncConst.Account.AccountTypeID].ParamValue =
				rowAccountSync[SyncConst.Account.AccountTypeID];
			insertAccountSyncQuery.Parameters[SyncConst.Account.ClntID].ParamValue =
				rowAccountSync[SyncConst.Account.ClntID];
			insertAccountSyncQuery.Parameters[SyncConst.Account.CloseTime].ParamValue =
				rowAccountSync[SyncConst.Account.CloseTime];
			insertAccountSyncQuery.Parameters[SyncConst.Account.Description].ParamValue =
				rowAccountSync[SyncConst.Account.Description];
			insertAccountSyncQuery.Parameters[SyncConst.Account.CurrencyID].ParamValue =
				rowAccountSync[SyncConst.Account.CurrencyID];
			insertAccountSyncQuery.Parameters[SyncConst.Account.IsBlocked].ParamValue =
				rowAccountSync[SyncConst.Account.IsBlocked];
			insertAccountSyncQuery.Parameters[SyncConst.Account.IsClosed].ParamValue = 
				rowAccountSync[SyncConst.Account.IsClosed];
			insertAccountSyncQuery.Parameters[SyncConst.Account.IsLocal].ParamValue =
				rowAccountSync[SyncConst.Account.IsLocal];
			insertAccountSyncQuery.Parameters[SyncConst.Account.MaxCredit].ParamValue =
				rowAccountSync[SyncConst.Account.MaxCredit];
			insertAccountSyncQuery.Parameters[SyncConst.Account.OpenTime].ParamValue =
				rowAccountSync[SyncConst.Account.OpenTime];
			insertAccountSyncQuery.Parameters[SyncConst.AccountType.AccountTypeValue].ParamValue =
				rowAccountSync[SyncConst.AccountType.AccountTypeValue];
			insertAccountSyncQuery.Parameters[SyncConst.AccountType.AccountKindValue].ParamValue =
				rowAccountSync[SyncConst.AccountType.AccountKindValue];

			insertAccountSyncQuery.Parameters[SyncConst.Account.SyncStatusFlag].ParamValue = (int)SyncStatus.Actual;
			insertAccountSyncQuery.Parameters[SyncConst.UpdateNumField].ParamValue = 0;
		}
		
		/// <summary>
		/// Sets only the ID keys, times, description, blocked and closed flags, credit limit and
		/// sum. Type, currency, client and local flag are not passed to the update query.
		/// </summary>
		private void FillUpdateAccountSyncQuery(System.Data.DataRow rowAccountSync)
		{
			updateAccountSyncQuery.Parameters[SyncConst.Account.AccountID1].ParamValue =
				rowAccountSync[SyncConst.Account.AccountID1];
			updateAccountSyncQuery.Parameters[SyncConst.Account.AccountID2].ParamValue =
				rowAccountSync[SyncConst.Account.AccountID2];
			updateAccountSyncQuery.Parameters[SyncConst.Account.CloseTime].ParamValue =
				rowAccountSync[SyncConst.Account.CloseTime];
			updateAccountSyncQuery.Parameters[SyncConst.Account.Description].ParamValue =
				rowAccountSync[SyncConst.Account.Description];
			updateAccountSyncQuery.Parameters[SyncConst.Account.IsBlocked].ParamValue =
				rowAccountSync[SyncConst.Account.IsBlocked];
			updateAccountSyncQuery.Parameters[SyncConst.Account.IsClosed].ParamValue = 
				rowAccountSync[SyncConst.Account.IsClosed];
			updateAccountSyncQuery.Parameters[SyncConst.Account.MaxCredit].ParamValue =
				rowAccountSync[SyncConst.Account.MaxCredit];
			updateAccountSyncQuery.Parameters[SyncConst.Account.OpenTime].ParamValue =
				rowAccountSync[SyncConst.Account.OpenTime];
			updateAccountSyncQuery.Parameters[SyncConst.Account.AccountSum].ParamValue =
				rowAccountSync[SyncConst.Account.AccountSum];
		}

		/// <summary>
		/// UpdateNum is read from the object, which ProcessSyncAction may already have set to 999.
		/// </summary>
		private void FillCreateAccountDocSyncQuery(AccountDocSync accountDocSync)
		{
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue =
				accountDocSync.AccountDocID1;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue =
				accountDocSync.AccountDocID2;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.AccountDocSource].ParamValue =
				accountDocSync.AccountDocSource;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.AccountDocTime].ParamValue =
				accountDocSync.AccountDocTime;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.AccountDocType].ParamValue =
				accountDocSync.AccountDocType;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.CurrencyID].ParamValue =
				accountDocSync.CurrencyID;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.CurrencyRate].ParamValue =
				accountDocSync.CurrencyRate;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.DCardID].ParamValue =
				accountDocSync.DCardID;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.DocSum].ParamValue =
				accountDocSync.DocSum;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.ParentDocID1].ParamValue =
				accountDocSync.ParentDocID1;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.ParentDocID2].ParamValue =
				accountDocSync.ParentDocID2;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.SAreaID].ParamValue =
				accountDocSync.SAreaID;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.SystemID].ParamValue =
				accountDocSync.SystemID;
			insertAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.TransItemsCount].ParamValue =
				accountDocSync.TransItemsCount;

			insertAccountDocSyncQuery.Parameters[SyncConst.UpdateNumField].ParamValue =
				accountDocSync.UpdateNum;
		}

		/// <summary>
		/// The local flag's parameter is keyed by SyncConst.Account.IsLocal, the same key the
		/// account queries use.
		/// </summary>
		private void FillCreateAccountTransSyncQuery(AccountTransSync accountTransSync)
		{
			insertAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.AccountDocID1].ParamValue =
				accountTransSync.AccountDocID1;
			insertAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.AccountDocID2].ParamValue =
				accountTransSync.AccountDocID2;
			insertAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.AccountID1].ParamValue =
				accountTransSync.AccountID1;
			insertAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.AccountID2].ParamValue =
				accountTransSync.AccountID2;
			insertAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.ActionType].ParamValue =
				accountTransSync.ActionType;
			insertAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.CurrencyRate].ParamValue =
				accountTransSync.CurrencyRate;
			insertAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.DocTransSum].ParamValue =
				accountTransSync.DocTransSum;
			insertAccountTransSyncQuery.Parameters[SyncConst.Account.IsLocal].ParamValue =
				accountTransSync.IsLocal;
			insertAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.ItemOrder].ParamValue =
				accountTransSync.ItemOrder;
			insertAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.TransSum].ParamValue =
				accountTransSync.TransSum;

			insertAccountTransSyncQuery.Parameters[SyncConst.UpdateNumField].ParamValue =
				accountTransSync.UpdateNum;
		}
	}
	#endregion
}
