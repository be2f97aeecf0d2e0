/*
 * Copies client sum rows from a local query into the table named by SyncConst.ClntSum.TableName in
 * packets of packetSize rows. Each packet runs in one transaction, where the rows are stamped with
 * the next update number, written with UpdateDir, and their source rows marked by the
 * MarkLocalAsRead override. The update number is then reserved and checked before the commit.
 * Termination is checked before each packet and before each row. An abort rolls back and is
 * rethrown; any other error is logged and rolled back without being rethrown.
 */
using System;
using System.Data;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SyncService.Loyalty
{
	internal sealed class ClientSumProcessor : IntegrationServiceBase
	{
		IMPDataBase dataBase;

		int packetSize;
		int maxPacketsCount;


		public ClientSumProcessor(IMPDataBase dataBase, int packetSize, int maxPacketsCount, CheckTerminatedHandler checkTerminatedHandler) : base(checkTerminatedHandler)
		{
			this.dataBase = dataBase;
			this.packetSize = packetSize;
			this.maxPacketsCount = maxPacketsCount;
		}

		public override void Process()
		{
			try
			{
				int allClientSumRowCount = 0;
				int packetCounter = 1;
				
				bool lastPacketProcessed = false;
				
				IMPDbCommandExecuter dbCE = (IMPDbCommandExecuter)dataBase;

				PrepQuery selectPCClientSumCmd = QueryBuilder.SelectPCClntSumQuery();

				PrepQuery selectUpdateNumCmd = QueryBuilder.SelectUpdateNumQuery();
				selectUpdateNumCmd.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, SyncConst.ClntSum.TableName);

				PrepQuery reserveUpdateNumCmd = QueryBuilder.ReserveUpdateNumQuery();
				reserveUpdateNumCmd.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, SyncConst.ClntSum.TableName);

				// The schema table is built once outside the loop and cleared inside each
				// transaction before it is refilled.
				DataTable clientSumDir = dataBase.GetDirSchema(SyncConst.ClntSum.TableName);
                			
				DateTime startTime = DateTime.Now;
				while (!lastPacketProcessed)
				{
					if (IsTerminated)
						throw new AbortException(CultureStrings.OperationAborted);

					// The query has no parameters and is sent again on every pass. Zero rows ends
					// the loop, and fewer than packetSize rows marks the last packet.
					DataTable localClientSumDir = dataBase.GetDir(selectPCClientSumCmd, packetSize);
					if (localClientSumDir.Rows.Count == 0)
						break;
					if (localClientSumDir.Rows.Count < packetSize)
						lastPacketProcessed = true;

					if (allClientSumRowCount == 0)
					{
						Log.Write(CultureStrings.ClientSumProcessingStarted, Log.MessageType.Trace, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusSyncStarted));
					}

					// The next update number is the stored value plus one, read before
					// BeginTransaction and applied to every row of the packet.
					int localClientSumUpdateNum = Convert.ToInt32(dbCE.GetScalar(selectUpdateNumCmd)) + 1;

					dataBase.BeginTransaction();
						
					clientSumDir.Clear();

					foreach(DataRow localClientSumRow in localClientSumDir.Rows)
					{
						if (IsTerminated)
						{
							dataBase.EndTransaction(false);
							throw new AbortException(CultureStrings.OperationAborted);
						}
						DataRow clientSumRow = clientSumDir.NewRow();
						clientSumRow[SyncConst.ClntSum.ClntBonus] = localClientSumRow[SyncConst.PCClntSum.ClntBonus];
						clientSumRow[SyncConst.ClntSum.ClntID] = localClientSumRow[SyncConst.PCClntSum.ClntID];
						clientSumRow[SyncConst.ClntSum.CurrencyID] = localClientSumRow[SyncConst.PCClntSum.CurrencyID];
						clientSumRow[SyncConst.ClntSum.LoyaltyClubID] = localClientSumRow[SyncConst.PCClntSum.LoyaltyClubID];
						clientSumRow[SyncConst.ClntSum.Sum] = localClientSumRow[SyncConst.PCClntSum.Sum];
						clientSumRow[SyncConst.ClntSum.UpdateTime] = localClientSumRow[SyncConst.PCClntSum.UpdateTime];
						clientSumRow[SyncConst.UpdateNumField] = localClientSumUpdateNum;
						// The delete flag is copied from the source row, so deletions are passed
						// on as well as updates.
						clientSumRow[SyncConst.DelFlagField] = localClientSumRow[SyncConst.DelFlagField];
						clientSumDir.Rows.Add(clientSumRow);
					}
						
					dataBase.UpdateDir(clientSumDir);
					MarkLocalAsRead(dbCE, localClientSumDir);
					dbCE.ExecuteNonQuery(reserveUpdateNumCmd);

					// The commit happens only if the number stored after the reserve command
					// matches the one stamped on the rows. A mismatch throws and rolls back the
					// whole packet.
					int newLocalClientSumUpdateNum = Convert.ToInt32(dbCE.GetScalar(selectUpdateNumCmd));

					if(localClientSumUpdateNum != newLocalClientSumUpdateNum)
						throw new MPException(CultureStrings.UpdateNumMismatch);

					dataBase.EndTransaction(true);

					packetCounter += 1;
					allClientSumRowCount += localClientSumDir.Rows.Count;

					// With the counter starting at 1, a limit of N allows N packets; a limit of 0
					// never stops the loop here.
					if (packetCounter > maxPacketsCount && maxPacketsCount != 0)
					{
						Log.Write(CultureStrings.ClientSumMaxPacketsExceed, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusSyncMaxPacketsExceed));
						break;
					}
				}
				if (allClientSumRowCount > 0)
				{
					TimeSpan spent = DateTime.Now - startTime;
					Log.Write(String.Format(CultureStrings.ClientSumProcessingFinished, allClientSumRowCount, spent.Hours, spent.Minutes, spent.Seconds), Log.MessageType.Trace, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusSyncStarted));
				}
			}
			catch (AbortException ex)
			{
				Log.Write(ex, Log.MessageType.Information, null);
				dataBase.EndTransaction(false);
				throw;
			}
			catch (Exception ex)
			{
				// Errors other than aborts are swallowed after rollback, so the sync cycle that
				// called Process keeps running.
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusTransferToAccountError));
				dataBase.EndTransaction(false);
			}
		}

		/// <summary>
		/// One prepared command is reused for all rows. Its parameters are rebound for each row
		/// from all seven copied columns, including the delete flag and the update time, and it
		/// runs once per row. Process calls this after UpdateDir and before EndTransaction(true).
		/// </summary>
		protected override void MarkLocalAsRead(IMPDbCommandExecuter dbCE, DataTable dir)
		{
			PrepQuery markCmd = QueryBuilder.MarkPCClntSumAsReadQuery();
			foreach(DataRow dirRow in dir.Rows)
			{
				markCmd.Parameters[SyncConst.PCClntSum.ClntBonus].ParamValue = dirRow[SyncConst.PCClntSum.ClntBonus];
				markCmd.Parameters[SyncConst.PCClntSum.ClntID].ParamValue = dirRow[SyncConst.PCClntSum.ClntID];
				markCmd.Parameters[SyncConst.PCClntSum.CurrencyID].ParamValue = dirRow[SyncConst.PCClntSum.CurrencyID];
				markCmd.Parameters[SyncConst.PCClntSum.LoyaltyClubID].ParamValue = dirRow[SyncConst.PCClntSum.LoyaltyClubID];
				markCmd.Parameters[SyncConst.PCClntSum.Sum].ParamValue = dirRow[SyncConst.PCClntSum.Sum];
				markCmd.Parameters[SyncConst.PCClntSum.UpdateTime].ParamValue = dirRow[SyncConst.PCClntSum.UpdateTime];
				markCmd.Parameters[SyncConst.DelFlagField].ParamValue = dirRow[SyncConst.DelFlagField];
				dbCE.ExecuteNonQuery(markCmd);
			}
		}
	}
}
