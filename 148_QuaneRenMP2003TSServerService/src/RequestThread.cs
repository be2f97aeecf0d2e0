/*
 * Runs one worker thread that takes input-device messages from a shared queue and turns each one
 * into a paid gate pass. For each message it builds a SafeReceipt on the thread's own database
 * connection, adds the discount card and the device's pack, and sets the line quantity from the
 * card's activity. It then charges the payment device and opens the gate. Card activity is
 * recorded only after the gate opens, and follow-up work goes to shared lists: gate closing,
 * delayed display output, and a rollback item when the gate fails after a charge. Failures set the
 * virtual device's error state, and the loop moves on to the next message.
 */
using System;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.TSServer;

namespace QuaneRen.MP2003.TSServer.Service
{
	#region RequestThread

	/// <summary>
	/// Поток обработки клиентских запросов.
	/// </summary>
	internal sealed  class RequestThread
	{
		#region Composite

		/// <summary>
		/// Тред.
		/// </summary>
		private Thread thread;

		/// <summary>
		/// Признак необходимости остановки потока.
		/// </summary>
		private bool isTerminated;

		/// <summary>
		/// Данные о рабочем дне.
		/// </summary>
		private IWorkdayData workdayData;

		/// <summary>
		/// Настройки.
		/// </summary>
		private Profile profile;

		/// <summary>
		/// Очередь обрабатываемых сообщений.
		/// </summary>
		private RequestQueue<InputDeviceMessage> requestQueue;

		/// <summary>
		/// Очередь ожидающих закрытия турникетов.
		/// </summary>
		private RequestList<GateActionItem> gateActionList;

		/// <summary>
		/// Очередь сообщений для вывода.
		/// </summary>
		private RequestList<OutputActionItem> outputMessageList;

		/// <summary>
		/// Очередь задач.
		/// </summary>
		private RequestQueue<PaymentItem> printerActionQueue;

		/// <summary>
		/// Очередь операций отката.
		/// </summary>
		private RequestList<RollbackActionItem> rollbackActionList;

		/// <summary>
		/// Активность дисконтных карт.
		/// </summary>
		private DCardActivityList dcardActivityList;

		#endregion

		#region Public
		
		/// <summary>
		/// Запуск потока.
		/// </summary>
		/// <param name="workdayData">Данные рабочего дня.</param>
		/// <param name="profile">Инфо кассы.</param>
		/// <param name="requestQueue">Очередь обрабатываемых сообщений.</param>
		/// <param name="gateActionList">Очередь ожидающих закрытия турникетов.</param>
		/// <param name="outputMessageList">Очередь сообщений для вывода.</param>
		/// <param name="printerActionQueue">Очередь задач.</param>
		/// <param name="dataBase">База данных.</param>
		public void Start(IWorkdayData workdayData
			, Profile profile
			, RequestQueue<InputDeviceMessage> requestQueue
			,RequestList<GateActionItem> gateActionList
			, RequestList<OutputActionItem> outputMessageList
			, RequestQueue<PaymentItem> printerActionQueue
			, RequestList<RollbackActionItem> rollbackActionList
			, DCardActivityList dcardActivityList
			, IMPDataBase dataBase)
		{
			// Start may be called again only after the previous thread has exited. All shared
			// collections and the connection are stored before the thread is created, so
			// ThreadProc never sees them unset.
			if (IsRunning)
				throw new TSException(CultureStrings.RequestThreadAlreadyRunning);

			this.workdayData = workdayData;
			this.profile = profile;
			this.requestQueue = requestQueue;
			this.gateActionList = gateActionList;
			this.outputMessageList = outputMessageList;
			this.printerActionQueue = printerActionQueue;
			this.rollbackActionList = rollbackActionList;
			this.dcardActivityList = dcardActivityList;
			this.dataBase = dataBase;

			// The flag is reset so a stopped instance can be started again. The new thread is a
			// background thread, so it does not keep the process alive on exit.
			isTerminated = false;
			thread = new Thread(new ThreadStart(ThreadProc));
			thread.IsBackground = true;
			
			thread.Start();
		}

		/// <summary>
		/// Остановка потока.
		/// </summary>
		public void Stop()
		{
			// The flag is read only at the top of each loop pass, so Stop blocks, polling every
			// 100 ms, until the message in progress is finished.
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
			while(!isTerminated)
			{
				try
				{
					// Dequeue yields null when the queue is empty. The thread then sleeps 50 ms
					// and polls again instead of blocking.
					InputDeviceMessage messageItem = requestQueue.Dequeue();
					if (messageItem == null)
					{
						Thread.Sleep(50);
						continue;
					}
					// Every dequeued message counts as a request. The error left by the previous
					// request is cleared so the device reflects only the outcome of this one.
					messageItem.VirtualDevice.RequestCount++;
					messageItem.VirtualDevice.ClearErrorState();

					// Without loaded workday data there are no session, cashier or workday IDs for
					// the receipt, so the request is refused.
					if (!workdayData.IsDataLoaded)
					{
						messageItem.VirtualDevice.SetErrorState(
							CultureStrings.WorkdayDataNotLoaded);
						messageItem.VirtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
						continue;
					}
					
					// A new receipt is built for each message from the workday and profile IDs and
					// this thread's own connection. It is not reused across messages.
					SafeReceipt receipt = new SafeReceipt(workdayData.SessID
						, profile.SareaID
						, profile.SystemID
						, workdayData.CashierID
						, workdayData.WorkdayID
						, profile.CashDeskProfileID
						, dataBase);

					if (!receipt.Open())
					{
						messageItem.VirtualDevice.SetErrorState(string.Format("{0}: {1}"
							, CultureStrings.ReceiptOpenError, receipt.LastMessage));
						messageItem.VirtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
						continue;
					}
					if (!receipt.SetPaymentType(messageItem.VirtualDevice.PaymentType))
					{
						messageItem.VirtualDevice.SetErrorState(string.Format("{0}: {1}"
							, CultureStrings.SetPaymentTypeError, receipt.LastMessage));
						messageItem.VirtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
						continue;
					}

					// The message code serves both as the discount card here and as the payment
					// card further down.
					receipt.AddDiscountCard(messageItem.Code);

					// Добавление строки в чек
					if (!receipt.AddReceiptItem(messageItem.VirtualDevice.PackID))
					{
						messageItem.VirtualDevice.SetErrorState(string.Format("{0}: {1}"
							, CultureStrings.ReceiptAddItemError, receipt.LastMessage));
						messageItem.VirtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
						continue;
					}
					
					// Получение активности карты
					int requestCount = dcardActivityList.GetCurrentActivity(messageItem.VirtualDevice.DeviceID, messageItem.VirtualDevice.PackID, messageItem.Code);
					// The receipt line quantity is the card's current activity for this device and
					// pack plus one: a returned 0 gives 1, and a returned 2 gives 3. It is set
					// before ReceiptSum is read below.
					++requestCount;

					// Проверка числа элементов чека					
					SimpleReceiptItem [] receiptItems = receipt.GetReceiptItems();
					// Несоответствие числа элементов чека
					if (receiptItems.Length != 1)
					{
						messageItem.VirtualDevice.SetErrorState(CultureStrings.InvalidReceiptItemsCount);
						messageItem.VirtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
						continue;
					}
					
					// попробовать изменить кол-во игр
					if (!receipt.SetGamesCount(0, requestCount))
					{
						messageItem.VirtualDevice.SetErrorState(CultureStrings.SetGamesCountFailed);
						messageItem.VirtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
						continue;
					}

					// Оплата
					bool isAccountNotEnoughMoney = false;
					PaymentParameters paymentParameters;
					// A zero sum skips the payment device entirely and builds local parameters
					// instead: empty money, the message code as card number, and the transaction
					// type mapped from the device's payment type. The gate therefore still opens.
					if (receipt.ReceiptSum.Amount != 0)
					{
						paymentParameters = messageItem.VirtualDevice.PaymentDevice.SafePayment(messageItem.Code, receipt.ReceiptSum, messageItem.VirtualDevice.PaymentType, out isAccountNotEnoughMoney);
					}
					else
					{
						TransactionType transactionType = TypeConventer.ToPaymentTransactionType(messageItem.VirtualDevice.PaymentType);
						paymentParameters = new PaymentParameters(new QuaneRen.Globals.Units.Money(), "", "", messageItem.Code, "", transactionType);
					}

					// Null parameters mean payment failed. The out flag separates two cases. A
					// card without enough funds keeps the device in service and queues its article
					// text for later display. Any other failure sets the error state.
					if (paymentParameters == null)
					{
						// Недостаточно средств
						if (isAccountNotEnoughMoney)
						{
							messageItem.VirtualDevice.OutputDevice.SafeShowMessage(
								CultureStrings.AccountNotEnoughMoney);
							SendArtItemToQueue(messageItem.VirtualDevice, receipt);
						}
						else
						{
							// Не можем провести действия с картой - отправляем турникер на обслуживание.
							messageItem.VirtualDevice.SetErrorState(CultureStrings.PaymentError);
							messageItem.VirtualDevice.OutputDevice.SafeShowMessage(CultureStrings.PaymentError);
						}
						continue;
					}

					//  Вычисляем время для отключения турникета
					DateTime gateCloseTimeout = DateTime.UtcNow
						+ TimeSpan.FromMilliseconds(messageItem.VirtualDevice.GateDevice.GateOpenTimeout);
					
					// Элемент очереди ожидающих закрытия турникетов
					GateActionItem gateActionItem = new GateActionItem(messageItem.VirtualDevice
						, gateCloseTimeout, receipt, paymentParameters);

					// Открываем турникет
					if (!messageItem.VirtualDevice.GateDevice.SafeSendOpen())
					{
						// A failed gate after a zero-sum pass has nothing to refund, so the
						// request is dropped without changing the device state.
						if (paymentParameters.Summa.Amount == 0)
							continue;
						// Делаем возврат
						RollbackActionItem rollbackActionItem = CreateRollbackActionItem(messageItem.VirtualDevice, paymentParameters);
						// After a real charge, a rollback item carrying a freshly reserved
						// transaction-log ID is queued so the payment can be cancelled later.
						rollbackActionList.Add(rollbackActionItem);
						messageItem.VirtualDevice.SetErrorState(CultureStrings.GateOpenError);
						messageItem.VirtualDevice.OutputDevice.SafeShowMessage(CultureStrings.OutOfService);
						continue;
					}
					
					// Обновляем активность карты
					dcardActivityList.UpdateActivity(messageItem.VirtualDevice.DeviceID, messageItem.VirtualDevice.PackID, messageItem.Code);
					
					// Турникет открылся - помещаем турникер в очередь закрытия
					gateActionList.Add(gateActionItem);

					// ПРИВЕТСТВИЕ и ВЫХОД,+ ЭКРАННЫЙ вывод.
					string[] artWelcomeMessages = CreateArtWelcomeMessages(receipt);
					// The article name and price become the device's default text. The configured
					// exit message is split on semicolons, so "A;B" shows two lines, and is shown
					// now. The welcome text is queued for output again once EventBlockTime
					// milliseconds have passed.
					messageItem.VirtualDevice.OutputDevice.SafeSetDefaultMessage(artWelcomeMessages);
					String[] strExit = profile.CashParameters[CashSPvg.ExitMessage].Split(';');
					messageItem.VirtualDevice.OutputDevice.SafeShowMessage(strExit);
					// Помещаем в очередь ожидающих вывода на порт
					DateTime outputTimeout = DateTime.UtcNow+ TimeSpan.FromMilliseconds(
						messageItem.VirtualDevice.EventBlockTime);
					outputMessageList.Add(new OutputActionItem(messageItem.VirtualDevice, outputTimeout, artWelcomeMessages));
				}
				catch (ThreadAbortException e)
				{
					// On .NET Framework the runtime re-raises a thread abort after this block, so
					// the loop ends once the abort is logged.
					Log.Write(e, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errExitbyThread));
				}
				catch (DeviceException e)
				{
					// A device exception abandons only the current message, and the loop
					// continues.
					Log.Write(e, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errExitbyThread));
				}
				catch (Exception e)
				{
					// Any other exception is logged and the loop continues with the next message,
					// so one bad request does not stop the worker.
					Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errUnknown));
				}
			}
		}
		
		/// <summary>
		/// Формирование сообщений о начале работы с артикулом.
		/// </summary>
		/// <param name="receipt">Данные чека с артикулом.</param>
		private static string[] CreateArtWelcomeMessages(
			SafeReceipt receipt)
		{
			// Выбираем элементы чека
			SimpleReceiptItem [] receiptItems = receipt.GetReceiptItems();
			// Both callers run after ThreadProc's single-line check, so index 0 exists. The price
			// is divided by 100 before formatting; for example, 1500 is shown as 15.
			return new string[]{
				receiptItems[0].ArticleName,
				string.Format(CultureStrings.Price, receiptItems[0].Price.DecimalAmount/100)};
		}

		/// <summary>
		/// Used when funds are short. The welcome text is queued for display after EventBlockTime
		/// ms, after the not-enough-money message that was already shown.
		/// </summary>
		private void SendArtItemToQueue(
			VirtualDevice virtualDevice
			, SafeReceipt receipt)
		{
			// ждем после приветствия
			DateTime outputTimeout = DateTime.UtcNow+ TimeSpan.FromMilliseconds(
				virtualDevice.EventBlockTime);
			string[] outputMessages = CreateArtWelcomeMessages(receipt);
			outputMessageList.Add(new OutputActionItem(virtualDevice
								  , outputTimeout, outputMessages));
		}

		/// <summary>
		/// Uses a separate short-lived connection, not the thread's own, to reserve the next
		/// primary key of the transaction-log table. The connection is closed even if the
		/// reservation throws, and that exception then reaches ThreadProc's general handler.
		/// </summary>
		private static RollbackActionItem CreateRollbackActionItem(
			VirtualDevice virtualDevice
			, PaymentParameters paymentParameters)
		{
			MPBaseMediator dataBase = new MPBaseMediator();
			try
			{
				dataBase.Open(null, false, false);
				int rollbackID = dataBase.ReservePK(SyncConst.TSTransLog.TableName, SyncConst.TSTransLog.TransLogID);
				return new RollbackActionItem(rollbackID, virtualDevice, paymentParameters);
			}
			finally
			{
				dataBase.Close();
			}
		}
				
		#endregion
		#region DataBase
		/// <summary>
		/// База
		/// </summary>
		private IMPDataBase dataBase;
		#endregion
	}
	#endregion
}
