/*
 * Copies locally queued requests and their items into the sync tables of one target system, SAM or
 * Loyalty, working in packets of at most packetSize rows. Process first pushes not-parsed items,
 * then repeatedly fetches local requests and hands each packet to ProcessLocalRequest for the
 * request rows and then to ProcessLocalRequestItems for their items. Every batch runs in its own
 * transaction stamped with a reserved update number: read the sync directory's counter, write rows
 * with counter + 1, mark local rows read, increment the counter, and commit only if it now equals
 * the stamped number. Termination checks throw AbortException, which reaches the caller; other
 * failures in Process are logged and not rethrown.
 */
using System;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService
{
	internal sealed class RequestProcessor : IntegrationServiceBase
	{
		#region Internal Variables
		/// <summary>
		/// Chosen once from the target system type; supplies the sync table names, the target
		/// system value and the log message templates.
		/// </summary>
		private RequestProcessorInfoBase infoProvider;
		private IMPDataBase dataBase;
		/// <summary>
		/// Upper bound on rows fetched per pass, and also the stop test: a pass returning fewer
		/// rows ends the loop.
		/// </summary>
		private int packetSize;
		#endregion

		#region Constructors
		public RequestProcessor(SystemType targetSystemType, IMPDataBase dataBase, int packetSize, CheckTerminatedHandler checkTerminatedHandler) : base(checkTerminatedHandler)
		{
			this.infoProvider = CreateInfoProvider(targetSystemType);
			this.dataBase = dataBase;
			this.packetSize = packetSize;
		}
		#endregion

		#region Save/Restore/create info methods
		/// <summary>
		/// Only SAM and Loyalty are supported. Any other system type fails at construction,
		/// before any work is done.
		/// </summary>
		private static RequestProcessorInfoBase CreateInfoProvider(SystemType targetSystemType)
		{
			switch (targetSystemType)
			{
				case SystemType.SAM:
					return new SAMRequestInfoProvider();
				case SystemType.Loyalty:
					return new PCInfoProvider();
				default:
					throw new MPException("targetSystemType not supported");
			}
		}

		#endregion

		#region Process local requests
		/// <summary>
		/// Process local requests
		/// </summary>
		public override void Process()
		{
			try
			{
				int totalRecordsCount = 0;
				IMPDbCommandExecuter executer = (IMPDbCommandExecuter)this.dataBase;
				PrepQuery selectCommand = RequestQueryBuilder.SelectLocalRequestQuery();
				// Only local requests addressed to this processor's target system are fetched.
				selectCommand.Parameters[SyncConst.LocalRequest.TargetSystem].ParamValue = (int)this.infoProvider.TargetSystemType;

				// Not-parsed items are pushed before new requests; an abort there propagates,
				// other failures land in the general catch below.
				this.SendNotParsedLocalRequestItems();

				DateTime msgStartTime = DateTime.Now;
				DataTable localRequestDir;
				// The same select runs every pass with no offset, so each pass sees whatever still
				// matches it after earlier passes. With packetSize 100 and 250 matching rows the
				// passes return 100, 100 and 50, and 50 < 100 ends the loop; with exactly 200 a
				// third pass returns 0 and breaks.
				do
				{
					if (this.IsTerminated)
					{
						throw new AbortException(CultureStrings.OperationAborted);
					}

					localRequestDir = this.dataBase.GetDir(selectCommand, this.packetSize);

					if (localRequestDir.Rows.Count == 0)
					{
						break;
					}
					// The start message is written once, and only when there is at least one row.
					if (totalRecordsCount == 0)
					{
						Log.Write(this.infoProvider.LocalRequestProcessingStartedMsg, Log.MessageType.Inf, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.SYNC_SERVICE_COMMON_STARTED));
					}
					// Requests are committed before their items, in separate transactions, so a
					// failure in the items step leaves this packet's request rows already
					// committed.
					this.ProcessLocalRequest(localRequestDir);
					this.ProcessLocalRequestItems(localRequestDir);
					totalRecordsCount += localRequestDir.Rows.Count;
				}
				while (localRequestDir.Rows.Count >= this.packetSize);
				if (totalRecordsCount > 0)
				{
					TimeSpan msgTotalTime = DateTime.Now - msgStartTime;
					// Template arguments are the row count followed by the elapsed hours, minutes
					// and seconds.
					Log.Write(
						string.Format(
							this.infoProvider.LocalRequestProcessingFinishedMsg,
							totalRecordsCount,
							msgTotalTime.Hours, msgTotalTime.Minutes, msgTotalTime.Seconds),
						Log.MessageType.Inf, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.SYNC_SERVICE_COMMON_STARTED));
				}
			}
			catch (AbortException ex)
			{
				// An abort is logged at debug level and rethrown to the caller.
				Log.Write(ex, Log.MessageType.Dbg);
				throw;
			}
			catch (Exception e)
			{
				// Any other exception is logged and swallowed, so Process returns normally.
				Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.SYNC_SERVICE_COMMON_FAILED));
			}
		}

		/// <summary>
		/// Inserts request header rows into the target request sync table for one packet, all in
		/// one transaction with a single reserved update number.
		/// </summary>
		private void ProcessLocalRequest(System.Data.DataTable localRequestDir)
		{
			IMPDbCommandExecuter executer = (IMPDbCommandExecuter)this.dataBase;
			PrepQuery isRequestSyncExistsQuery = RequestQueryBuilder.IsRequestSyncExistsQuery(this.infoProvider.TargetRequestSyncTableName);
			PrepQuery createRequestSyncQuery = RequestQueryBuilder.CreateRequestSyncQuery(this.infoProvider.TargetRequestSyncTableName);
			PrepQuery selectUpdateNumCommand = QueryBuilder.SelectUpdateNumQuery();
			selectUpdateNumCommand.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, this.infoProvider.TargetRequestSyncTableName);
			PrepQuery reserveUpdateNumCommand = QueryBuilder.ReserveUpdateNumQuery();
			reserveUpdateNumCommand.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, this.infoProvider.TargetRequestSyncTableName);
			// If the stored counter is 41, rows are stamped 42; after the reserve step the counter
			// reads 42 and the check passes. If something else increments it in between, the
			// reread gives 43 and the packet is rolled back.
			int localUpdateNum = Convert.ToInt32(executer.GetScalar(selectUpdateNumCommand)) + 1;

			try
			{
				this.dataBase.BeginTransaction();
				foreach (DataRow localRequestRow in localRequestDir.Rows)
				{
					if (this.IsTerminated)
					{
						throw new AbortException(CultureStrings.OperationAborted);
					}
					this.FillIsRequestSyncExistsQuery(isRequestSyncExistsQuery, localRequestRow);
					object result = executer.GetScalar(isRequestSyncExistsQuery);
					// A nonzero scalar leaves the existing sync row alone, yet the local row is
					// still marked read below with the rest of the packet.
					if (result == null || result is System.DBNull || // REQUEST does not exist
						Convert.ToInt32(result) == 0) // REQUEST exists, deleted flag (last item) = false
					{
						this.FillCreateRequestSyncQuery(createRequestSyncQuery, localRequestRow, localUpdateNum);
						executer.ExecuteNonQuery(createRequestSyncQuery);
					}
				}
				// Order matters: marking and the counter increment happen inside the transaction,
				// and the reread confirms the counter moved exactly once to the stamped number.
				this.MarkLocalAsRead(executer, localRequestDir);
				executer.ExecuteNonQuery(reserveUpdateNumCommand);
				int endUpdateNum = Convert.ToInt32(executer.GetScalar(selectUpdateNumCommand));
				if (localUpdateNum != endUpdateNum)
				{
					throw new MPException(CultureStrings.UpdateNumMismatch);
				}
				this.dataBase.EndTransaction(true);
			}
			catch (Exception)
			{
				// Any failure, an abort included, rolls back every insert and mark for this
				// packet, then rethrows.
				this.dataBase.EndTransaction(false);
				throw;
			}
		}

		/// <summary>
		/// For each request in the packet, fetches its local items and inserts them into the target
		/// items sync table, under one transaction and one reserved update number for the whole
		/// packet.
		/// </summary>
		private void ProcessLocalRequestItems(System.Data.DataTable localRequestDir)
		{
			IMPDbCommandExecuter executer = (IMPDbCommandExecuter)this.dataBase;
			PrepQuery isRequestItemsSyncExistsQuery = RequestQueryBuilder.IsRequestItemsSyncExistsQuery(this.infoProvider.TargetRequestItemsSyncTableName);
			PrepQuery createRequestItemsSyncQuery = RequestQueryBuilder.CreateRequestItemsSyncQuery(this.infoProvider.TargetRequestItemsSyncTableName);
			PrepQuery selectLocalRequestItemsCommand = RequestQueryBuilder.SelectLocalRequestItemsByIDQuery();
			PrepQuery selectUpdateNumCommand = QueryBuilder.SelectUpdateNumQuery();
			selectUpdateNumCommand.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, this.infoProvider.TargetRequestItemsSyncTableName);
			PrepQuery reserveUpdateNumCommand = QueryBuilder.ReserveUpdateNumQuery();
			reserveUpdateNumCommand.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, this.infoProvider.TargetRequestItemsSyncTableName);
			int localUpdateNum = Convert.ToInt32(executer.GetScalar(selectUpdateNumCommand)) + 1;

			try
			{
				this.dataBase.BeginTransaction();
				foreach (DataRow localRequestRow in localRequestDir.Rows)
				{
					if (this.IsTerminated)
					{
						throw new AbortException(CultureStrings.OperationAborted);
					}
					this.FillSelectLocalRequestItemsByIDQuery(selectLocalRequestItemsCommand, localRequestRow);
					DataTable requestItemsTable = this.dataBase.GetDir(selectLocalRequestItemsCommand, true);
					// Renamed to the local items table because builders such as MarkAsReadQuery
					// take the table name from DataTable.TableName.
					requestItemsTable.TableName = SyncConst.LocalRequestItems.TableName;
					foreach (DataRow localRequestItemRow in requestItemsTable.Rows)
					{
						this.FillIsRequestItemSyncExistsQuery(isRequestItemsSyncExistsQuery, localRequestItemRow);
						object result = executer.GetScalar(isRequestItemsSyncExistsQuery);
						// Both branches mark the fetched items read; only the else branch inserts
						// a sync row.
						if (result != null && !(result is System.DBNull) && // REQUEST ITEM exists
							Convert.ToInt32(result) != 0)  // Deleted flag (last item) = true
						{
							// Request deleted from other resource. It will be deleted from MetraEmpl
							// when PC checkitems is imported
							this.MarkLocalAsRead(executer, requestItemsTable);
							continue;
						}
						else
						{ // REQUEST ITEM NOT exists or deleted flag (last item) = false
							this.FillCreateRequestItemSyncQuery(createRequestItemsSyncQuery, localRequestItemRow, localUpdateNum);
							executer.ExecuteNonQuery(createRequestItemsSyncQuery);
							this.MarkLocalAsRead(executer, requestItemsTable);
						}
					}
				}
				// The counter is reserved once per packet, even if no item was inserted.
				executer.ExecuteNonQuery(reserveUpdateNumCommand);
				int endUpdateNum = Convert.ToInt32(executer.GetScalar(selectUpdateNumCommand));
				if (localUpdateNum != endUpdateNum)
				{
					throw new MPException(CultureStrings.UpdateNumMismatch);
				}
				this.dataBase.EndTransaction(true);
			}
			catch (Exception)
			{
				this.dataBase.EndTransaction(false);
				throw;
			}
		}
		

		/// <summary>
		/// Send the not parsed items to the remote system
		/// </summary>
		private void SendNotParsedLocalRequestItems()
		{
			try
			{
				int totalRecordsCount = 0;
				IMPDbCommandExecuter executer = (IMPDbCommandExecuter)this.dataBase;
				// get the local items
				PrepQuery selectCommand = RequestQueryBuilder.SelectNotParsedLocalRequestItemsQuery();
				selectCommand.Parameters[SyncConst.LocalRequest.TargetSystem].ParamValue = (int)this.infoProvider.TargetSystemType;
				PrepQuery reserveUpdateNumCommand = QueryBuilder.ReserveUpdateNumQuery();
				reserveUpdateNumCommand.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, this.infoProvider.TargetRequestItemsSyncTableName);
				PrepQuery selectUpdateNumCommand = QueryBuilder.SelectUpdateNumQuery();
				selectUpdateNumCommand.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, this.infoProvider.TargetRequestItemsSyncTableName);

				DateTime msgStartTime = DateTime.Now;
				DataTable localItemsDir;
				do
				{
					if (this.IsTerminated)
					{
						throw new AbortException(CultureStrings.OperationAborted);
					}
					localItemsDir = this.dataBase.GetDir(selectCommand, this.packetSize);
					if (localItemsDir.Rows.Count == 0)
					{ // nothing more to do
						break;
					}
					if (totalRecordsCount == 0)
					{
						Log.Write(this.infoProvider.NotParsedRequestsProcessingStartedMsg, Log.MessageType.Inf, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.SYNC_SERVICE_COMMON_STARTED));
					}
					// UpdateDir writes rows to the table named by TableName, so the packet is
					// first pointed at the target items sync table.
					localItemsDir.TableName = this.infoProvider.TargetRequestItemsSyncTableName;
					// The counter is reread for each packet, so every packet gets its own number.
					int localUpdateNum = Convert.ToInt32(executer.GetScalar(selectUpdateNumCommand)) + 1;
					for (int i = 0; i < localItemsDir.Rows.Count; i++)
					{
						// Every row in the packet is stamped with the reserved number before being
						// written.
						localItemsDir.Rows[i][SyncConst.UpdateNumField] = localUpdateNum;
					}
					this.dataBase.BeginTransaction();
					this.dataBase.UpdateDir(localItemsDir);
					// Pointed back at the local items table so the marking step updates local
					// rows, not the sync rows just written.
					localItemsDir.TableName = SyncConst.LocalRequestItems.TableName;
					this.MarkLocalAsRead(executer, localItemsDir);
					executer.ExecuteNonQuery(reserveUpdateNumCommand);
					int endUpdateNum = Convert.ToInt32(executer.GetScalar(selectUpdateNumCommand));
					if (localUpdateNum != endUpdateNum)
					{
						throw new MPException(CultureStrings.UpdateNumMismatch);
					}
					this.dataBase.EndTransaction(true);
					totalRecordsCount += localItemsDir.Rows.Count;
				}
				while (localItemsDir.Rows.Count >= this.packetSize);
				if (totalRecordsCount > 0)
				{
					TimeSpan msgTotalTime = DateTime.Now - msgStartTime;
					Log.Write(
						string.Format(
							this.infoProvider.NotParsedRequestsProcessingFinishedMsg,
							totalRecordsCount,
							msgTotalTime.Hours, msgTotalTime.Minutes, msgTotalTime.Seconds),
						Log.MessageType.Inf, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.SYNC_SERVICE_COMMON_STARTED));
				}
			}
			catch (Exception)
			{
				// Rolls back the current packet and rethrows; packets committed in earlier passes
				// stay committed.
				this.dataBase.EndTransaction(false);
				throw;
			}
		}

		/// <summary>
		/// The sync row is identified by SAreaID, SystemID and RequestID copied from the local
		/// request row.
		/// </summary>
		private void FillIsRequestSyncExistsQuery(PrepQuery query, DataRow localRequestRow)
		{
			query.Parameters[SyncConst.RequestSync.SAreaID].ParamValue = localRequestRow[SyncConst.LocalRequest.SAreaID];
			query.Parameters[SyncConst.RequestSync.SystemID].ParamValue = localRequestRow[SyncConst.LocalRequest.SystemID];
			query.Parameters[SyncConst.RequestSync.RequestID].ParamValue = localRequestRow[SyncConst.LocalRequest.RequestID];
		}

		/// <summary>
		/// Item identity adds RequestKey to the three request key columns.
		/// </summary>
		private void FillIsRequestItemSyncExistsQuery(PrepQuery query, DataRow localRequestItemRow)
		{
			query.Parameters[SyncConst.RequestItemsSync.SAreaID].ParamValue = localRequestItemRow[SyncConst.LocalRequestItems.SAreaID];
			query.Parameters[SyncConst.RequestItemsSync.SystemID].ParamValue = localRequestItemRow[SyncConst.LocalRequestItems.SystemID];
			query.Parameters[SyncConst.RequestItemsSync.RequestID].ParamValue = localRequestItemRow[SyncConst.LocalRequestItems.RequestID];
			query.Parameters[SyncConst.RequestItemsSync.RequestKey].ParamValue = localRequestItemRow[SyncConst.LocalRequestItems.RequestKey];
		}
		/// <summary>
		/// Binds the parent request's key so that only that request's items are fetched.
		/// </summary>
		private void FillSelectLocalRequestItemsByIDQuery(PrepQuery query, DataRow localRequestRow)
		{
			query.Parameters[SyncConst.LocalRequestItems.SAreaID].ParamValue = localRequestRow[SyncConst.LocalRequest.SAreaID];
			query.Parameters[SyncConst.LocalRequestItems.SystemID].ParamValue = localRequestRow[SyncConst.LocalRequest.SystemID];
			query.Parameters[SyncConst.LocalRequestItems.RequestID].ParamValue = localRequestRow[SyncConst.LocalRequest.RequestID];
		}
		private void FillCreateRequestSyncQuery(PrepQuery query, DataRow localRequestRow, int updateNum)
		{
			query.Parameters[SyncConst.RequestSync.SAreaID].ParamValue = localRequestRow[SyncConst.LocalRequest.SAreaID];
			query.Parameters[SyncConst.RequestSync.SystemID].ParamValue = localRequestRow[SyncConst.LocalRequest.SystemID];
			query.Parameters[SyncConst.RequestSync.RequestID].ParamValue = localRequestRow[SyncConst.LocalRequest.RequestID];
			query.Parameters[SyncConst.RequestSync.ItemsCount].ParamValue = localRequestRow[SyncConst.LocalRequest.ItemsCount];
			query.Parameters[SyncConst.RequestSync.RequestTime].ParamValue = localRequestRow[SyncConst.LocalRequest.RequestTime];
			query.Parameters[SyncConst.RequestSync.RequestType].ParamValue = localRequestRow[SyncConst.LocalRequest.RequestType];
			// The update field takes the reserved batch number, while the delete flag is copied
			// from the local row.
			query.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;
			query.Parameters[SyncConst.DelFlagField].ParamValue = localRequestRow[SyncConst.DelFlagField];
		}

		private void FillCreateRequestItemSyncQuery(PrepQuery query, DataRow localRequestItemRow, int updateNum)
		{
			query.Parameters[SyncConst.RequestItemsSync.SAreaID].ParamValue = localRequestItemRow[SyncConst.LocalRequestItems.SAreaID];
			query.Parameters[SyncConst.RequestItemsSync.SystemID].ParamValue = localRequestItemRow[SyncConst.LocalRequestItems.SystemID];
			query.Parameters[SyncConst.RequestItemsSync.RequestID].ParamValue = localRequestItemRow[SyncConst.LocalRequestItems.RequestID];
			query.Parameters[SyncConst.RequestItemsSync.RequestKey].ParamValue = localRequestItemRow[SyncConst.LocalRequestItems.RequestKey];
			query.Parameters[SyncConst.RequestItemsSync.RequestVal].ParamValue = localRequestItemRow[SyncConst.LocalRequestItems.RequestVal];
			// As for request rows, the item row carries the batch number and the local row's
			// delete flag.
			query.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;
			query.Parameters[SyncConst.DelFlagField].ParamValue = localRequestItemRow[SyncConst.DelFlagField];
		}

		#endregion
	}
}
