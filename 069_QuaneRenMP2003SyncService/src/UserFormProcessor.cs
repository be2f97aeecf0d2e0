/*
 * Copies locally stored client form results and their items into SAM tables in packets. Process
 * first runs SendNotParsedLocalFormItems. It then repeatedly fetches up to packetSize local
 * headers and passes each packet to ProcessLocalForm, which creates missing SAM headers, and then
 * to ProcessLocalFormItems, which creates missing SAM items. Each writing step stamps new rows
 * with the next update number of its SAM table, marks the local rows read, reserves that number,
 * and rolls back if the reserved number differs. A stop request is checked before each packet and
 * each header row and is rethrown. Process logs other errors and swallows them.
 */
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using System;

namespace QuaneRen.MP2003.SyncService
{
	internal sealed class UserFormProcessor : IntegrationServiceBase
	{
		private IMPDataBase dataBase;
		/// <summary>
		/// Maximum rows per GetDir fetch. A packet smaller than this ends the fetch loop.
		/// </summary>
		private int packetSize;

		#region IProcessor Members

		/// <summary>
		/// dataBase must also implement IMPDbCommandExecuter, because every method casts it to that
		/// type.
		/// </summary>
		public UserFormProcessor(
			IMPDataBase dataBase,
			int packetSize,
			CheckTerminatedHandler checkTerminatedHandler) : base(checkTerminatedHandler)
		{
			this.dataBase   = dataBase;
			this.packetSize = packetSize;
		}

		public override void Process()
		{
			try
			{
				int             totalCount = 0;
				IMPDbCommandExecuter dbCE  = (IMPDbCommandExecuter)dataBase;

				PrepQuery selectLocalFormQuery = UserFormQueryBuilder.SelectLocalFormQuery();
				// Only local headers aimed at SAM are selected. The unparsed-items query gets the
				// same filter.
				selectLocalFormQuery.Parameters[SyncConst.LocalClntFormResult.TargetSystem].ParamValue = ((int)SystemType.SAM);

				// Runs before any header is read. If it throws, the header loop below is skipped
				// on this call, and the error reaches the catch blocks.
				SendNotParsedLocalFormItems();

				DateTime startTime = DateTime.Now;
				DataTable localFormDir;
				
				// Each pass reruns the same query with unchanged parameters. Progress therefore
				// depends on rows marked read in the previous pass no longer being returned.
				do 
				{
					if (IsTerminated) 
						throw new AbortException(CultureStrings.OperationAborted);
					
					localFormDir = dataBase.GetDir(selectLocalFormQuery, packetSize);
					// An empty packet ends the loop at once. With no rows at all, neither the
					// start message nor the finish message is written.
					if (localFormDir.Rows.Count == 0) 
						break;

					// The start message is written once, on the first non-empty packet.
					if (totalCount == 0) 
						Log.Write(CultureStrings.LocalClntFormProcessingStartedMsg, Log.MessageType.Notification, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.UserFormProcessorStarted));

					// Headers are committed in their own transaction before items are handled. If
					// ProcessLocalFormItems fails, the headers of this packet stay copied.
					ProcessLocalForm(localFormDir);

					ProcessLocalFormItems(localFormDir);

					// The count is added only after both steps succeed. A full packet means more
					// rows may remain: with packetSize 100, 100 rows loops again, while 37 rows
					// stops.
					totalCount += localFormDir.Rows.Count;
				}
				while(localFormDir.Rows.Count >= packetSize);

				if (totalCount > 0)
				{
					// Only the Hours, Minutes and Seconds parts are reported, so whole days are
					// dropped. A run of 26 hours is logged as 2 hours.
					TimeSpan workDuration = DateTime.Now - startTime;
					Log.Write(string.Format(CultureStrings.LocalClntFormProcessingFinishedMsg,
						totalCount, workDuration.Hours, workDuration.Minutes, workDuration.Seconds),
						Log.MessageType.Notification, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.UserFormProcessorStarted));
				}
			}
			catch (AbortException ex)
			{
				// Stop requests are logged without event info and rethrown to the caller.
				Log.Write(ex, Log.MessageType.Error, null);
				throw;
			}
			catch (Exception ex)
			{
				// Any other failure is logged and swallowed, and Process returns normally.
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.UserFormProcessorError));
			}
		}

		#endregion

		/// <summary>
		/// Moves local item rows returned by the unparsed-items query into the SAM items table, one
		/// transaction per packet, without going through their headers.
		/// </summary>
		private void SendNotParsedLocalFormItems()
		{
			try 
			{
				int             totalCount    = 0;
				IMPDbCommandExecuter dbCE     = (IMPDbCommandExecuter)dataBase;
				PrepQuery       localFormQuery     = UserFormQueryBuilder.SelectNotParsedLocalFormItemsQuery();
				PrepQuery       reserveUpdNumQuery = QueryBuilder.ReserveUpdateNumQuery();
				PrepQuery       getUpdNumQuery     = QueryBuilder.SelectUpdateNumQuery();
			
				localFormQuery.Parameters[SyncConst.LocalClntFormResult.TargetSystem].ParamValue = ((int)SystemType.SAM);

				// Both update-number queries target the SAM items directory, so stamped numbers
				// come from that table's counter.
				reserveUpdNumQuery.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, SyncConst.SAMClntFormResultItems.TableName);
				getUpdNumQuery.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, SyncConst.SAMClntFormResultItems.TableName);

				DateTime startTime = DateTime.Now;
				DataTable localFormDirItems;
				do 
				{
					if (IsTerminated) 
						throw new AbortException(CultureStrings.OperationAborted);
					
					localFormDirItems  = dataBase.GetDir(localFormQuery, packetSize);
					if (localFormDirItems.Rows.Count == 0) 
						break;  

					if (totalCount == 0) 
						Log.Write(CultureStrings.NotParsedLocalClntFormProcessingStartedMsg, Log.MessageType.Notification, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.UserFormProcessorStarted));

					// The table is named after the SAM items table for UpdateDir. It is then
					// renamed to the local items table before MarkLocalAsRead builds its query
					// from it.
					localFormDirItems.TableName = SyncConst.SAMClntFormResultItems.TableName;
					// Next number is current plus one. If the current number is 41, every row of
					// this packet is stamped 42. The read happens before the transaction begins.
					int exUpdateNum  = Convert.ToInt32(dbCE.GetScalar(getUpdNumQuery)) + 1;
					for (int i = 0; i < localFormDirItems.Rows.Count; i++)
					{
						localFormDirItems.Rows[i][SyncConst.UpdateNumField] = exUpdateNum;
					}

					dataBase.BeginTransaction();           
					
					dataBase.UpdateDir(localFormDirItems);
					localFormDirItems.TableName = SyncConst.LocalClntFormResultItems.TableName;
					MarkLocalAsRead(dbCE, localFormDirItems);

					// The check expects the reservation to move the counter to exactly the stamped
					// number, 42 in the example. Any other value throws, and the catch rolls the
					// packet back.
					dbCE.ExecuteNonQuery(reserveUpdNumQuery);
					int nowUpdateNum = Convert.ToInt32(dbCE.GetScalar(getUpdNumQuery));
					if (exUpdateNum != nowUpdateNum) 
						throw new MPException(CultureStrings.UpdateNumMismatch);
				
					dataBase.EndTransaction(true);
					// Counted only after the packet commits. Earlier committed packets stay
					// committed if a later one fails.
					totalCount  += localFormDirItems.Rows.Count;
				}
				while(localFormDirItems.Rows.Count >= packetSize);

				if (totalCount > 0)
				{
					TimeSpan workDuration = DateTime.Now - startTime;
					Log.Write(string.Format(CultureStrings.NotParsedLocalClntFormProcessingFinishedMsg,
						totalCount, workDuration.Hours, workDuration.Minutes, workDuration.Seconds),
						Log.MessageType.Notification, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.UserFormProcessorStarted));
				}
			}
			catch (Exception )
			{
				// Ends the transaction without committing and rethrows to Process. This also runs
				// when the failure came from the fetch, before any transaction began.
				dataBase.EndTransaction(false);
				throw;
			}
		}

		/// <summary>
		/// Creates a SAM header for each header in the packet that SAM lacks, all in one
		/// transaction that shares one update number.
		/// </summary>
		private void ProcessLocalForm(DataTable localFormDir)
		{
			IMPDbCommandExecuter dbCE              = (IMPDbCommandExecuter)dataBase;
			PrepQuery       isSAMFormExistsQuery   = UserFormQueryBuilder.IsSAMFormExistsQuery();
			PrepQuery       createSAMFormQuery     = UserFormQueryBuilder.CreateSAMFormQuery();
			PrepQuery       getUpdNumQuery         = QueryBuilder.SelectUpdateNumQuery();
			PrepQuery       reserveUpdNumQuery     = QueryBuilder.ReserveUpdateNumQuery();

			getUpdNumQuery.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, SyncConst.SAMClntFormResult.TableName);
			reserveUpdNumQuery.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, SyncConst.SAMClntFormResult.TableName);                        

			// Read before the transaction. Every header created in this packet gets this same
			// number.
			int exUpdateNum = Convert.ToInt32(dbCE.GetScalar(getUpdNumQuery)) + 1;

			try
			{
				dataBase.BeginTransaction();           

				foreach (DataRow localFormRow in localFormDir.Rows)
				{
					if (IsTerminated) 
						throw new AbortException(CultureStrings.OperationAborted);

					FillIsSAMFormExistsQuery(isSAMFormExistsQuery, localFormRow);
					object samFormId = dbCE.GetScalar(isSAMFormExistsQuery);
					// A null, DBNull or zero result means SAM has no such header. Any nonzero id
					// means it exists, so no insert is made.
					if (samFormId == null || samFormId is DBNull || Convert.ToInt32(samFormId) == 0)
					{
						FillCreateSAMFormQuery(createSAMFormQuery, localFormRow, exUpdateNum);
						dbCE.ExecuteNonQuery(createSAMFormQuery);
					}
				}

				// Marks every row of the packet read, including the ones skipped as already
				// present in SAM.
				MarkLocalAsRead(dbCE, localFormDir);
				// Same reservation check as for items: the reserved number must equal the one
				// stamped on new headers, or the whole packet rolls back.
				dbCE.ExecuteNonQuery(reserveUpdNumQuery);
				int nowUpdateNum = Convert.ToInt32(dbCE.GetScalar(getUpdNumQuery));
				if (exUpdateNum != nowUpdateNum) 
					throw new MPException(CultureStrings.UpdateNumMismatch);

				dataBase.EndTransaction(true);
			}
			catch (Exception )
			{
				// Undoes all header inserts and marks for this packet, then rethrows to Process.
				dataBase.EndTransaction(false);
				throw;
			}
		}

		/// <summary>
		/// For each header in the packet, loads its local items and creates the SAM items that are
		/// missing, all in one transaction with one update number.
		/// </summary>
		private void ProcessLocalFormItems(DataTable localFormDir)
		{
			IMPDbCommandExecuter	dbCE                  = (IMPDbCommandExecuter)dataBase;
			PrepQuery       isSamFormItemExistsQuery  = UserFormQueryBuilder.IsSAMFormItemExistsQuery();
			PrepQuery       createSAMFormItemQuery    = UserFormQueryBuilder.CreateSAMFormItemQuery();
			PrepQuery       selectLocalFormItemsByID  = UserFormQueryBuilder.SelectLocalFormItemsByIDQuery();                    
			PrepQuery       getUpdNumQuery            = QueryBuilder.SelectUpdateNumQuery();
			PrepQuery       reserveUpdNumQuery        = QueryBuilder.ReserveUpdateNumQuery();

			getUpdNumQuery.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, SyncConst.SAMClntFormResultItems.TableName);
			reserveUpdNumQuery.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, SyncConst.SAMClntFormResultItems.TableName);
                                                            
			int exUpdateNum  = Convert.ToInt32(dbCE.GetScalar(getUpdNumQuery)) + 1;
			try
			{                                              
				dataBase.BeginTransaction();           

				foreach (DataRow localFormDirRow in localFormDir.Rows)
				{                                                        
					if (IsTerminated) 
						throw new AbortException(CultureStrings.OperationAborted);

					FillSelectLocalFormItemsByIDQuery(selectLocalFormItemsByID, localFormDirRow);
					// Items of one header are selected by area, system and result id.
					DataTable localFormDirItems = dataBase.GetDir(selectLocalFormItemsByID, true);
					// Named after the local items table so that MarkLocalAsRead builds its query
					// against that table.
					localFormDirItems.TableName = SyncConst.LocalClntFormResultItems.TableName;
					
					foreach (DataRow localFormDirItemsRow in localFormDirItems.Rows)
					{                             
						// Same null, DBNull or zero rule as for headers. Both branches call
						// MarkLocalAsRead on this header's whole item table, not just on the
						// current row.
						FillIsSAMFormItemExistsQuery(isSamFormItemExistsQuery, localFormDirItemsRow);
						object samFormId = dbCE.GetScalar(isSamFormItemExistsQuery);
						if (samFormId != null && !(samFormId is DBNull) && Convert.ToInt32(samFormId) != 0)  
							MarkLocalAsRead(dbCE, localFormDirItems);       
						else
						{                                        
							FillCreateSAMFormItemQuery(createSAMFormItemQuery, localFormDirItemsRow, exUpdateNum);                            
							dbCE.ExecuteNonQuery(createSAMFormItemQuery);                            
							MarkLocalAsRead(dbCE, localFormDirItems);                                                                                  
						}
					}
				}                                

				// Reserved once after all headers, so the number stamped on every new item in the
				// packet must still be the next one.
				dbCE.ExecuteNonQuery(reserveUpdNumQuery);
				int nowUpdateNum = Convert.ToInt32(dbCE.GetScalar(getUpdNumQuery));
				if (exUpdateNum != nowUpdateNum) 
					throw new MPException(CultureStrings.UpdateNumMismatch);

				dataBase.EndTransaction(true);
			}
			catch (Exception )
			{
				dataBase.EndTransaction(false);
				throw;
			}
		}

		/// <summary>
		/// Headers are matched on area, system and result id. The local row must carry columns
		/// under the SAM table's column names.
		/// </summary>
		private void FillIsSAMFormExistsQuery(PrepQuery query, DataRow localRequestRow)
		{
			query.Parameters[SyncConst.SAMClntFormResult.SAreaID].ParamValue = localRequestRow[SyncConst.SAMClntFormResult.SAreaID];
			query.Parameters[SyncConst.SAMClntFormResult.SystemID].ParamValue = localRequestRow[SyncConst.SAMClntFormResult.SystemID];
			query.Parameters[SyncConst.SAMClntFormResult.ClntFormResultID].ParamValue = localRequestRow[SyncConst.SAMClntFormResult.ClntFormResultID];
		}

		/// <summary>
		/// Items are matched on the header key plus the item id.
		/// </summary>
		private void FillIsSAMFormItemExistsQuery(PrepQuery query, DataRow localRequestItemRow)
		{
			query.Parameters[SyncConst.SAMClntFormResultItems.SAreaID].ParamValue = localRequestItemRow[SyncConst.SAMClntFormResultItems.SAreaID];
			query.Parameters[SyncConst.SAMClntFormResultItems.SystemID].ParamValue = localRequestItemRow[SyncConst.SAMClntFormResultItems.SystemID];
			query.Parameters[SyncConst.SAMClntFormResultItems.ClntFormResultID].ParamValue = localRequestItemRow[SyncConst.SAMClntFormResultItems.ClntFormResultID];
			query.Parameters[SyncConst.SAMClntFormResultItems.ClntFormItemID].ParamValue = localRequestItemRow[SyncConst.SAMClntFormResultItems.ClntFormItemID];
		}

		/// <summary>
		/// Reads the header row through LocalClntFormResultItems column names, so the header packet
		/// must expose those columns too.
		/// </summary>
		private void FillSelectLocalFormItemsByIDQuery(PrepQuery query, DataRow localRequestRow)
		{
			query.Parameters[SyncConst.LocalClntFormResultItems.SAreaID].ParamValue     = localRequestRow[SyncConst.LocalClntFormResultItems.SAreaID];
			query.Parameters[SyncConst.LocalClntFormResultItems.SystemID].ParamValue    = localRequestRow[SyncConst.LocalClntFormResultItems.SystemID];
			query.Parameters[SyncConst.LocalClntFormResultItems.ClntFormResultID].ParamValue = localRequestRow[SyncConst.LocalClntFormResultItems.ClntFormResultID];        
		}

		/// <summary>
		/// Copies every header field and the delete flag from the local row. Only the update number
		/// comes from the caller.
		/// </summary>
		private void FillCreateSAMFormQuery(PrepQuery query, DataRow localRequestRow, int updateNum)
		{
			query.Parameters[SyncConst.SAMClntFormResult.SAreaID].ParamValue         = localRequestRow[SyncConst.SAMClntFormResult.SAreaID];
			query.Parameters[SyncConst.SAMClntFormResult.SystemID].ParamValue        = localRequestRow[SyncConst.SAMClntFormResult.SystemID];
			query.Parameters[SyncConst.SAMClntFormResult.ClntFormResultID].ParamValue= localRequestRow[SyncConst.SAMClntFormResult.ClntFormResultID];
            query.Parameters[SyncConst.SAMClntFormResult.ItemsCount].ParamValue      = localRequestRow[SyncConst.SAMClntFormResult.ItemsCount];        
			query.Parameters[SyncConst.SAMClntFormResult.ClntFormID].ParamValue      = localRequestRow[SyncConst.SAMClntFormResult.ClntFormID];
			query.Parameters[SyncConst.SAMClntFormResult.ClntID].ParamValue          = localRequestRow[SyncConst.SAMClntFormResult.ClntID];        
			query.Parameters[SyncConst.SAMClntFormResult.FillTime].ParamValue        = localRequestRow[SyncConst.SAMClntFormResult.FillTime];
			query.Parameters[SyncConst.UpdateNumField].ParamValue                    = updateNum;
			query.Parameters[SyncConst.DelFlagField].ParamValue                      = localRequestRow[SyncConst.DelFlagField];
		}

		/// <summary>
		/// Copies the item key, value and delete flag from the local row, with the caller's update
		/// number.
		/// </summary>
		private void FillCreateSAMFormItemQuery(PrepQuery query, DataRow localRequestItemRow, int updateNum)
		{
			query.Parameters[SyncConst.SAMClntFormResultItems.SAreaID].ParamValue         = localRequestItemRow[SyncConst.SAMClntFormResultItems.SAreaID];
			query.Parameters[SyncConst.SAMClntFormResultItems.SystemID].ParamValue        = localRequestItemRow[SyncConst.SAMClntFormResultItems.SystemID];
			query.Parameters[SyncConst.SAMClntFormResultItems.ClntFormResultID].ParamValue= localRequestItemRow[SyncConst.SAMClntFormResultItems.ClntFormResultID];
			query.Parameters[SyncConst.SAMClntFormResultItems.ClntFormItemID].ParamValue  = localRequestItemRow[SyncConst.SAMClntFormResultItems.ClntFormItemID];
			query.Parameters[SyncConst.SAMClntFormResultItems.ClntFormItemVal].ParamValue = localRequestItemRow[SyncConst.SAMClntFormResultItems.ClntFormItemVal];
			query.Parameters[SyncConst.UpdateNumField].ParamValue                         = updateNum;                
			query.Parameters[SyncConst.DelFlagField].ParamValue                           = localRequestItemRow[SyncConst.DelFlagField];
		}
	}
}
