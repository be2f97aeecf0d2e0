/*
 * Retries, on one background thread, the cancellation of payments whose gate failed to open, and
 * the completion of receipts from a failed-payment list. Rollback items are loaded from the
 * transaction-log table at Start, persisted there when a cancellation attempt fails, deleted once
 * it succeeds, and saved again at Stop. Pending refunds therefore survive a restart. Each item is
 * retried at most once every ItemProcessPeriod milliseconds.
 */
using System;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.MP2003.TSServer;
using QuaneRen.Devices;
using QuaneRen.MP2003.DataProviders;
using System.Data;

namespace QuaneRen.MP2003.TSServer.Service
{
	#region RollbackThread

	/// <summary>
	/// Поток обработки операций отката.
	/// </summary>
	internal class RollbackThread
	{
		#region Composite

		/// <summary>
		/// Minimum gap, in milliseconds, between two attempts on the same item.
		/// </summary>
		private const int ItemProcessPeriod = 3000;
		
		/// <summary>
		/// Поток.
		/// </summary>
		private Thread thread;

		/// <summary>
		/// Признак необходимости остановки потока.
		/// </summary>
		private bool isTerminated;
		
		private RequestList<RollbackActionItem> rollbackActionList;
		
		private FailedPaymentList failedPaymentList;
		
		#endregion
		#region Public

		/// <summary>
		/// Запуск потока.
		/// </summary>
		public void Start(RequestList<RollbackActionItem> rollbackActionList, FailedPaymentList failedPaymentList)
		{
			if (IsRunning)
				throw new TSException(CultureStrings.RollbackThreadAlreadyRunning);
			this.rollbackActionList = rollbackActionList;
			this.failedPaymentList = failedPaymentList;
			isTerminated = false;
			// Loading runs synchronously before the thread exists and replaces the list's
			// contents, so items saved by the last run are present before the first pass.
			LoadItems();
			thread = new Thread(new ThreadStart(ThreadProc));
			thread.IsBackground = true;

			thread.Start();
		}

		/// <summary>
		/// Остановка потока.
		/// </summary>
		public void Stop()
		{
			isTerminated = true;
			while (IsRunning)
			{
				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Признак, что поток работает.
		/// </summary>
		public bool IsRunning
		{
			get { return thread != null && thread.IsAlive; }
		}
		#endregion

		#region Processing
		
		/// <summary>
		/// Код потока.
		/// </summary>
		private void ThreadProc()
		{
			// The stop flag is checked after each 50 ms pause. On stop, unsaved rollback items are
			// written to the database before the loop exits.
			while (true)
			{
				try
				{
					Thread.Sleep(50);
					if (isTerminated)
					{
						SaveItems();
						break;
					}
					// Removing at i and stepping both i and count back keeps the scan on the next
					// item. With three items, removing item 0 makes the former item 1 the new item
					// 0, and the loop handles it next.
					int count = rollbackActionList.Count;
					for (int i = 0; i < count; i++)
					{
						RollbackActionItem actionItem = rollbackActionList[i];
						if (ProcessRollbackItem(actionItem))
						{
							rollbackActionList.RemoveAt(i);
							i--;
							count--;
						}
					}
					count = failedPaymentList.Count;
					for (int i = 0; i < count; i++)
					{
						FailedPaymentItem item = failedPaymentList[i];
						// If a receipt cannot refresh its connection, the remaining failed
						// payments wait for the next pass.
						if(item.Receipt.RefreshConnection()==false)
							break;
						if(ProcessPaymentItem(item))
						{
							failedPaymentList.RemoveAt(i);
							i--;
							count--;
						}
					}
				}
				catch (ThreadAbortException e)
				{
					// The runtime re-raises a thread abort after logging, which ends the otherwise
					// endless loop. Other exceptions are logged and the loop goes on.
					Log.Write(e, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errExitbyThread));
				}
				catch (Exception e)
				{
					Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errUnknown));
				}
			}
		}

		private bool ProcessPaymentItem(FailedPaymentItem paymentItem)
		{
			// An item tried at time t is skipped until t plus 3 s. The time is stamped before the
			// attempt, so failed attempts wait too.
			if (paymentItem.LastUtcActionTime != null
				&& DateTime.UtcNow < paymentItem.LastUtcActionTime + TimeSpan.FromMilliseconds(ItemProcessPeriod))
				return false;
			paymentItem.LastUtcActionTime = DateTime.UtcNow;

			// True from PaymentByRestSum removes the item; false keeps it for a later pass.
			if(paymentItem.Receipt.PaymentByRestSum(paymentItem.PaymentParameters))
				return true;
			Log.Write(CultureStrings.ReceiptSaveError, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errExitbyThread));
			return false;
		}

		private bool ProcessRollbackItem(RollbackActionItem actionItem)
		{
			if (actionItem.LastUtcActionTime != null
				&& DateTime.UtcNow < actionItem.LastUtcActionTime + TimeSpan.FromMilliseconds(ItemProcessPeriod))
				return false;
			actionItem.LastUtcActionTime = DateTime.UtcNow;
			CashDeskPaymentType paymentType = actionItem.VirtualDevice.PaymentType;
			
			// Cancellation is attempted only while the device is active. Success deletes the
			// stored row and drops the item. Otherwise the item is persisted once and stays in the
			// list.
			if(actionItem.VirtualDevice.IsActive && actionItem.VirtualDevice.PaymentDevice.SafeCancel(actionItem.PaymentParameters, paymentType))
			{
				Delete(actionItem);
				return true;
			}
			Save(actionItem);
			return false;
		}

		/// <summary>
		/// Skips items already stored. On a connection or query failure it returns false and
		/// IsSaved stays unset, so the next failed attempt tries again.
		/// </summary>
		private bool Save(RollbackActionItem actionItem)
		{
			if (actionItem.IsSaved)
				return true;
			
			IMPDataBase dataBase = new MPBaseMediator();
			try
			{
				dataBase.Open(null, false, false);
				Save(actionItem, dataBase);
				return true;
			}
			catch (Exception e)
			{
				Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errUnknown));
				return false;
			}
			finally
			{
				dataBase.Close();
			}
		}

		private static bool Save(RollbackActionItem actionItem, IMPDataBase dataBase)
		{
			if (actionItem.IsSaved)
				return true;

			try
			{
				// The connection must also implement IMPDbCommandExecuter. A failed cast is caught
				// below and logged like a query error.
				IMPDbCommandExecuter dbCommandExecuter = (IMPDbCommandExecuter)dataBase;
				PrepQuery query = TransQueryBuilder.CreateTrans();
				query.Parameters[SyncConst.TSTransLog.TransLogID].ParamValue = actionItem.TransLogID;
				query.Parameters[SyncConst.TSTransLog.ACode].ParamValue = actionItem.PaymentParameters.ACode;
				query.Parameters[SyncConst.TSTransLog.CardNumber].ParamValue = actionItem.PaymentParameters.CardNumber;
				query.Parameters[SyncConst.TSTransLog.Mfo].ParamValue = actionItem.PaymentParameters.MFO;
				query.Parameters[SyncConst.TSTransLog.RCode].ParamValue = actionItem.PaymentParameters.RCode;
				query.Parameters[SyncConst.TSTransLog.TransSum].ParamValue = actionItem.PaymentParameters.Summa.Amount;
				query.Parameters[SyncConst.TSTransLog.TransID].ParamValue = actionItem.PaymentParameters.TransactionId;
				query.Parameters[SyncConst.TSTransLog.TransInfo].ParamValue = actionItem.PaymentParameters.TransactionInfo;
				query.Parameters[SyncConst.TSTransLog.TransType].ParamValue = (int)actionItem.PaymentParameters.TransactionType;
				query.Parameters[SyncConst.TSTransLog.VirtualDeviceId].ParamValue = actionItem.VirtualDevice.DeviceID;
				dbCommandExecuter.ExecuteNonQuery(query);
				// The item is marked saved only after the insert succeeds, which stops later Save
				// calls from writing the row twice.
				actionItem.IsSaved = true;
				return true;
			}
			catch (Exception e)
			{
				Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errUnknown));
				return false;
			}
		 }

		/// <summary>
		/// Errors here are only logged; the caller still treats the item as done.
		/// </summary>
		private static void Delete(RollbackActionItem actionItem)
		{
			IMPDataBase dataBase = new MPBaseMediator();
			try
			{
				dataBase.Open(null, false, false);
				IMPDbCommandExecuter dbCommandExecuter = (IMPDbCommandExecuter)dataBase;
				PrepQuery query = TransQueryBuilder.DeleteTransByID();
				query.Parameters[SyncConst.TSTransLog.TransLogID].ParamValue = actionItem.TransLogID;
				dbCommandExecuter.ExecuteNonQuery(query);
			}
			catch (Exception e)
			{
				Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errUnknown));
			}
			finally
			{
				dataBase.Close();
			}
		}
		
		/// <summary>
		/// One connection is used for the whole list. If opening it fails, nothing is saved and the
		/// error is logged.
		/// </summary>
		private void SaveItems()
		{
			IMPDataBase dataBase = new MPBaseMediator();
			try
			{
				dataBase.Open(null, false, false);
				foreach (RollbackActionItem rollbackActionItem in rollbackActionList)
				{
					Save(rollbackActionItem, dataBase);
				}
			}
			catch (Exception e)
			{
				Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errUnknown));
			}
			finally
			{
				dataBase.Close();
			}
		}

		/// <summary>
		/// The list is cleared first so a restart does not duplicate items. Rows that CreateItem
		/// cannot convert are skipped.
		/// </summary>
		private void LoadItems()
		{
			IMPDataBase dataBase = new MPBaseMediator();
			rollbackActionList.Clear();
			try
			{
				dataBase.Open(null, false, false);
				PrepQuery query = TransQueryBuilder.GetAllTrans();
				DataTable dataTable = dataBase.GetDir(query, false);
				foreach (DataRow row in dataTable.Rows)
				{
					RollbackActionItem rollbackActionItem = CreateItem(row);
					if (rollbackActionItem == null)
						continue;
					rollbackActionList.Add(rollbackActionItem);
				}
			}
			catch (Exception e)
			{
				Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errUnknown));
			}
			finally
			{
				dataBase.Close();
			}
		}

		private static RollbackActionItem CreateItem(DataRow row)
		{
			try
			{
				// TransID is read and passed to the payment parameters.
				int transLogID = Convert.ToInt32(row[SyncConst.TSTransLog.TransLogID]);
				// The stored type and sum are integers, converted back to TransactionType and
				// Money. Nullable text columns become an empty string, except TransID, which stays
				// null.
				TransactionType transactionType = (TransactionType)Convert.ToInt32(row[SyncConst.TSTransLog.TransType]);
				int virtualDeviceId = Convert.ToInt32(row[SyncConst.TSTransLog.VirtualDeviceId]);
				string cardNumber = (string)row[SyncConst.TSTransLog.CardNumber];
				QuaneRen.Globals.Units.Money transSum = new QuaneRen.Globals.Units.Money(Convert.ToInt32(row[SyncConst.TSTransLog.TransSum]));
				// может быть null
				string transID = null;
				if (!(row[SyncConst.TSTransLog.TransID] is DBNull))
					transID = (string)row[SyncConst.TSTransLog.TransID];
				string aCode = "";
				if (!(row[SyncConst.TSTransLog.ACode] is DBNull))
					aCode = (string)row[SyncConst.TSTransLog.ACode];
				string rCode = "";
				if (!(row[SyncConst.TSTransLog.RCode] is DBNull))
					rCode = (string)row[SyncConst.TSTransLog.RCode];
				string mfo = "";
				if (!(row[SyncConst.TSTransLog.Mfo] is DBNull))
					mfo = (string)row[SyncConst.TSTransLog.Mfo];
				string transInfo = "";
				if (!(row[SyncConst.TSTransLog.TransInfo] is DBNull))
					transInfo = (string)row[SyncConst.TSTransLog.TransInfo];
				VirtualDevice virtualDevice = DeviceRepository.Instance.GetVirtualDevice(virtualDeviceId);
				PaymentParameters paymentParameters = new PaymentParameters(transSum, aCode, rCode, cardNumber, mfo, transactionType);
				paymentParameters.TransactionInfo = transInfo;
				paymentParameters.TransactionId = transID;

				// The item is marked saved because its row already exists. If the repository
				// yields no device for the stored ID, the constructor's ArgumentNullException is
				// caught below and the row is skipped.
				RollbackActionItem rollbackActionItem = new RollbackActionItem(transLogID, virtualDevice, paymentParameters, true);
				return rollbackActionItem;
			}
			catch (Exception e)
			{
				Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errUnknown));
				return null;
			}
		}
		#endregion
	}
	#endregion
}
