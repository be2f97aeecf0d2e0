/*
 * Copies recent bonus rows from a local source query into the table named by
 * SyncConst.BackAccountTrans.TableName, one packet at a time, with each packet in its own
 * transaction. Every packet reads the stored update number for that table and stamps the copied
 * rows with that number plus one. It then writes the rows, marks the source rows through
 * MarkLocalAsRead, reserves the number and checks it before committing. The loop stops on an empty
 * packet, on a short packet, or after maxPacketsCount packets. Termination checks run between
 * packets and between rows.
 */
using System;
using System.Data;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SyncService.Loyalty
{
	internal sealed class BonusProcessor : IntegrationServiceBase
	{
		IMPDataBase dataBase;

		int packetSize;
		int maxPacketsCount;
		int goodsRefundPeriod;
		

		public BonusProcessor(IMPDataBase dataBase, int packetSize, int maxPacketsCount, int goodsRefundPeriod, CheckTerminatedHandler checkTerminatedHandler) : base(checkTerminatedHandler)
		{
			this.dataBase = dataBase;
			this.packetSize = packetSize;
			this.maxPacketsCount = maxPacketsCount;
			this.goodsRefundPeriod = goodsRefundPeriod;
		}

		public override void Process()
		{
			try
			{
				int allBonusRowCount = 0;
				int packetCounter = 1;
				

				bool lastPacketProcessed = false;

				IMPDbCommandExecuter dbCE = (IMPDbCommandExecuter)dataBase;

				// The window starts at midnight so that today counts as one of the
				// goodsRefundPeriod days; with 14, the start is midnight 13 days before today.
				DateTime startTransTime = DateTime.Now.Date - TimeSpan.FromDays(goodsRefundPeriod) + TimeSpan.FromDays(1);

				//Загружаем бонусы за последние {goodsRefundPeriod} дней начиная со  startTransTime
				PrepQuery selectBonusCmd = QueryBuilder.SelectBonusQuery();
				selectBonusCmd.Parameters[SyncConst.SalesBonus.TransTime].ParamValue = DateTimeHelper.ToLogDate(startTransTime);

				PrepQuery selectUpdateNumCmd = QueryBuilder.SelectUpdateNumQuery();
				selectUpdateNumCmd.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, SyncConst.BackAccountTrans.TableName);
				
				PrepQuery reserveUpdateNumCmd = QueryBuilder.ReserveUpdateNumQuery();
				reserveUpdateNumCmd.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, SyncConst.BackAccountTrans.TableName);

				// The schema table is fetched once and reused as the write buffer for every
				// packet.
				DataTable bonusDir = dataBase.GetDirSchema(SyncConst.BackAccountTrans.TableName);
                			
				DateTime startTime = DateTime.Now;
				while (!lastPacketProcessed)
				{
					if (IsTerminated)
						throw new AbortException(CultureStrings.OperationAborted);
					// The buffer is cleared so that the previous packet's rows are not passed to
					// UpdateDir again.
					bonusDir.Clear();

					DataTable localBonusDir = dataBase.GetDir(selectBonusCmd, packetSize);
					// The same query is sent on every pass. An empty result ends the loop before
					// the start message is logged, and a result shorter than packetSize means this
					// packet is the last one.
					if (localBonusDir.Rows.Count == 0)
						break;
					if (localBonusDir.Rows.Count < packetSize)
						lastPacketProcessed = true;

					if (allBonusRowCount == 0)
					{
						Log.Write(CultureStrings.BonusProcessingStarted, Log.MessageType.Trace, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusSyncStarted));
					}

					// The expected update number is read before the transaction opens; every row
					// in this packet is stamped with it.
					int localBonusUpdateNum = Convert.ToInt32(dbCE.GetScalar(selectUpdateNumCmd)) + 1;

					dataBase.BeginTransaction();
						
					foreach(DataRow localBonusRow in localBonusDir.Rows)
					{
						if (IsTerminated)
						{
							dataBase.EndTransaction(false);
							throw new AbortException(CultureStrings.OperationAborted);
						}
						DataRow bonusRow = bonusDir.NewRow();
						bonusRow[SyncConst.BackAccountTrans.AccountTypeID] = localBonusRow[SyncConst.SalesBonus.AccountType];
						bonusRow[SyncConst.BackAccountTrans.AutoCreateAccount] = 1;
						bonusRow[SyncConst.BackAccountTrans.AccountDocSource] = localBonusRow[SyncConst.SalesBonus.AccountDocSource];
						bonusRow[SyncConst.BackAccountTrans.BackAccountTransID] = localBonusRow[SyncConst.SalesBonus.BonusTransID];
						bonusRow[SyncConst.BackAccountTrans.ClientID] = localBonusRow[SyncConst.SalesBonus.ClientID];
						bonusRow[SyncConst.BackAccountTrans.CurrencyID] = localBonusRow[SyncConst.SalesBonus.CurrencyID];
						bonusRow[SyncConst.BackAccountTrans.SAreaID] = localBonusRow[SyncConst.SalesBonus.SAreaID];
						bonusRow[SyncConst.BackAccountTrans.SystemID] = localBonusRow[SyncConst.SalesBonus.SystemID];
						bonusRow[SyncConst.BackAccountTrans.TransSum] = localBonusRow[SyncConst.SalesBonus.BonusSum];
						bonusRow[SyncConst.BackAccountTrans.TransTime] = localBonusRow[SyncConst.SalesBonus.TransTime];
						bonusRow[SyncConst.BackAccountTrans.TransType] = localBonusRow[SyncConst.SalesBonus.TransType];
						bonusRow[SyncConst.UpdateNumField] = localBonusUpdateNum;
						// Bonus rows are always written as not deleted, unlike the client sums,
						// which copy the flag from the source row.
						bonusRow[SyncConst.DelFlagField] = 0;
						bonusDir.Rows.Add(bonusRow);
					}
						
					dataBase.UpdateDir(bonusDir);
					MarkLocalAsRead(dbCE, localBonusDir);
					// After the reserve command, the stored number must equal the value read
					// earlier plus one. Otherwise an MPException is thrown, the generic catch
					// rolls the packet back, and no further packets are processed in this call.
					dbCE.ExecuteNonQuery(reserveUpdateNumCmd);

					int newLocalBonusUpdateNum = Convert.ToInt32(dbCE.GetScalar(selectUpdateNumCmd));

					if(localBonusUpdateNum != newLocalBonusUpdateNum)
						throw new MPException(CultureStrings.UpdateNumMismatch);

					dataBase.EndTransaction(true);

					packetCounter += 1;
					allBonusRowCount += localBonusDir.Rows.Count;

					// packetCounter starts at 1 and grows after each commit, so with
					// maxPacketsCount 20 the loop stops after the 20th packet; 0 means no limit.
					if (packetCounter > maxPacketsCount && maxPacketsCount != 0)
					{
						Log.Write(CultureStrings.BonusMaxPacketsExceed, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusSyncMaxPacketsExceed));
						break;
					}
				}
				if (allBonusRowCount > 0)
				{
					TimeSpan spent = DateTime.Now - startTime;
					Log.Write(String.Format(CultureStrings.BonusProcessingFinished, allBonusRowCount, spent.Hours, spent.Minutes, spent.Seconds), Log.MessageType.Trace, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusSyncStarted));
				}
			}
			catch (AbortException ex)
			{
				// An abort rolls back and is rethrown, so that the service thread stops.
				Log.Write(ex, Log.MessageType.Information, null);
				dataBase.EndTransaction(false);
				throw;
			}
			catch (Exception ex)
			{
				// Any other failure is logged and rolled back but not rethrown, so the caller goes
				// on to its next processor.
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusTransferToAccountError));
				dataBase.EndTransaction(false);
			}
		}
	}
}
