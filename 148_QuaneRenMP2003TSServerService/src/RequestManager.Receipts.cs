/*
 * Runs the receipt pipeline of the partial RequestManager. Request threads are handed
 * gateActionList; a single gate thread closes each gate once its close time passes and moves the
 * receipt into printerActionQueue. A pool of printer threads pays each receipt and parks failures
 * in failedPaymentList. Start clears the shared collections, launches printer threads, then the
 * gate thread, then the request threads, and StartRollback is called separately. Stop runs in
 * order: request threads first, then the gate thread closes every remaining gate, then printer
 * threads exit once the queue is empty, and finally the rollback thread stops.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.Service
{
	/// <summary>
	/// Обработка чеков прохода: потоки запросов (RequestThreadManager), поток турникетов,
	/// потоки печати и поток отката.
	/// </summary>
	internal sealed partial class RequestManager
	{
		#region Composite

		private RequestThreadManager requestThreadManager = new RequestThreadManager();
		private RollbackThread rollbackThread = new RollbackThread();
		private RequestList<GateActionItem> gateActionList = new RequestList<GateActionItem>();
		private RequestQueue<PaymentItem> printerActionQueue = new RequestQueue<PaymentItem>();
		private RequestList<RollbackActionItem> rollbackActionList = new RequestList<RollbackActionItem>();
		private FailedPaymentList failedPaymentList = new FailedPaymentList();
		private Thread gateThread;
		private List<Thread> printerThreads = new List<Thread>();
		/// <summary>
		/// volatile so that the gate and printer threads see the flag set by StopReceiptProcessing
		/// without a cached value.
		/// </summary>
		private volatile bool isGateTerminated;

		#endregion

		#region Start and stop

		partial void StartReceiptProcessing(int requestPool, int printerPool)
		{
			// A restart is refused while a gate thread is alive or printer threads are still
			// listed; Stop clears printerThreads, so Start, Stop, Start is allowed.
			if (gateThread != null && gateThread.IsAlive)
				throw new TSException(CultureStrings.GateThreadAlreadyRunning);
			if (printerThreads.Count != 0)
				throw new TSException(CultureStrings.PrinterThreadAlreadyRunning);

			// Items from a previous run are dropped and the stop flag is reset before any worker
			// starts, so new threads never see old state.
			gateActionList.Clear();
			printerActionQueue.Clear();
			failedPaymentList.Clear();
			isGateTerminated = false;

			// A printerPool of 0 starts no printer threads, and nothing then takes items off
			// printerActionQueue.
			for (int i = 0; i < printerPool; i++)
			{
				Thread thread = new Thread(new ThreadStart(PrinterThreadProc));
				thread.IsBackground = true;
				printerThreads.Add(thread);
				thread.Start();
			}

			gateThread = new Thread(new ThreadStart(GateThreadProc));
			gateThread.IsBackground = true;
			gateThread.Start();

			requestThreadManager.Start(requestPool, workdayManager, profile, requestQueue, gateActionList
				, outputActionList, printerActionQueue, rollbackActionList, outputActionList, workdayManager);
		}

		/// <summary>
		/// Запуск потока отката. Он читает незавершенные возвраты из базы и ищет их кассовые
		/// устройства, поэтому запускается после загрузки устройств (TSServer.Start).
		/// </summary>
		public void StartRollback()
		{
			rollbackThread.Start(rollbackActionList, failedPaymentList);
		}

		partial void StopReceiptProcessing()
		{
			// Запросы дорабатывают, открытые турникеты закрываются, чеки дописываются.
			requestThreadManager.Stop();
			requestThreadManager.ReleaseConnections();
			// This is set after the request threads stop; the gate thread picks it up on its next
			// pass and closes all gates.
			isGateTerminated = true;

			// Polls every 100 ms with no timeout. The gate thread sleeps one ProcessingPeriod
			// before its closing pass, so the wait lasts at least that long.
			while (gateThread != null && gateThread.IsAlive)
				Thread.Sleep(100);
			gateThread = null;

			// A printer thread leaves only when the queue is empty and the gate thread is gone, so
			// this waits until every queued receipt has been processed.
			foreach (Thread thread in printerThreads)
			{
				while (thread.IsAlive)
					Thread.Sleep(100);
			}
			printerThreads.Clear();

			rollbackThread.Stop();
		}

		#endregion

		#region Processing

		/// <summary>
		/// On success, the article name and price become both the current and the default display
		/// message; any load failure puts the device into error state with OutOfService shown.
		/// </summary>
		partial void ShowArticle(VirtualDevice virtualDevice)
		{
			if (!workdayManager.IsDataLoaded)
			{
				virtualDevice.SetErrorState(CultureStrings.WorkdayDataNotLoaded);
				virtualDevice.OutputDevice.SafeSetDefaultMessage(CultureStrings.OutOfService);
				virtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
				return;
			}

			ArticleLoader articleLoader = new ArticleLoader(workdayManager.SessID, profile.SareaID, profile.SystemID
				, workdayManager.CashierID, workdayManager.WorkdayID, profile.CashDeskProfileID);
			string artName;
			Money price;
			if (!articleLoader.LoadGoodItem(virtualDevice.PackID, out artName, out price))
			{
				virtualDevice.SetErrorState(CultureStrings.ArtLoadError);
				virtualDevice.OutputDevice.SafeSetDefaultMessage(CultureStrings.OutOfService);
				virtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
				return;
			}

			// price.DecimalAmount is divided by 100 before formatting, for example 15000 becomes
			// 150.
			string[] messages = new string[] { artName, string.Format(CultureStrings.Price, price.DecimalAmount / 100) };
			virtualDevice.OutputDevice.SafeSetDefaultMessage(messages);
			virtualDevice.OutputDevice.SafeShowMessage(messages);
		}

		/// <summary>
		/// Поток турникетов: по истечении времени турникет закрывается, чек уходит в очередь печати.
		/// </summary>
		private void GateThreadProc()
		{
			while (true)
			{
				try
				{
					// The sleep comes first, so even the final stop pass runs one ProcessingPeriod
					// after the flag is set.
					Thread.Sleep(ProcessingPeriod);
					// count is read once and decremented on each removal; items appended during
					// this pass are handled on the next one.
					int count = gateActionList.Count;
					// При остановке закрываются все открытые турникеты.
					bool closeAll = isGateTerminated;
					for (int i = 0; i < count; i++)
					{
						GateActionItem item = gateActionList[i];
						if (!closeAll && DateTime.UtcNow < item.UtcCloseTime)
							continue;
						// A failed close only marks the device in error; the receipt is still
						// queued for payment.
						if (!item.VirtualDevice.GateDevice.SafeSendClose())
							item.VirtualDevice.SetErrorState(CultureStrings.GateCloseError);
						printerActionQueue.Enqueue(new PaymentItem(item.VirtualDevice, item.Receipt, item.PaymentParameters));
						// i-- and count-- keep the index on the item that shifted into slot i. For
						// example, with 3 items, removing index 0 leaves i at 0 after the loop
						// step and count at 2.
						gateActionList.RemoveAt(i);
						i--;
						count--;
					}
					// The loop ends only after a pass made with closeAll; any other exception is
					// logged and the loop continues.
					if (closeAll)
						break;
				}
				catch (ThreadAbortException e)
				{
					// On .NET Framework the runtime rethrows ThreadAbortException at the end of
					// this catch block, so an aborted thread still ends.
					Log.Write(e, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errExitbyThread));
				}
				catch (Exception e)
				{
					Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errUnknown));
				}
			}
		}

		/// <summary>
		/// Поток печати: чек закрывается оплатой; неудачный уходит в список повтора.
		/// </summary>
		private void PrinterThreadProc()
		{
			while (true)
			{
				try
				{
					// A null from Dequeue is treated as an empty queue; the thread then either
					// exits or sleeps one ProcessingPeriod.
					PaymentItem item = printerActionQueue.Dequeue();
					if (item == null)
					{
						// Очередь пуста: выход после закрытия всех турникетов.
						if (isGateTerminated && (gateThread == null || !gateThread.IsAlive))
							break;
						Thread.Sleep(ProcessingPeriod);
						continue;
					}
					// A false result is logged and the item is kept in failedPaymentList, which
					// StartRollback hands to the rollback thread; it is not requeued here.
					if (!item.Receipt.Payment(item.PaymentParameters))
					{
						Log.Write(CultureStrings.ReceiptSaveError, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.RC_OperationFailed));
						failedPaymentList.Add(new FailedPaymentItem(item));
					}
				}
				catch (ThreadAbortException e)
				{
					Log.Write(e, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errExitbyThread));
				}
				catch (Exception e)
				{
					Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errUnknown));
				}
			}
		}

		#endregion
	}
}
