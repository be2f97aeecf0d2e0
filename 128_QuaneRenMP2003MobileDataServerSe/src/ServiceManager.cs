/*
 * Runs a kiosk scanning service: one shared manager loads settings and a cash profile from the
 * database, then opens a kiosk server on TCP and answers its events. Each scan goes through
 * GetBarcodeInfo, which tries goods, then discount cards, then postponed receipts, and replies
 * with a short semicolon-separated string headed by a type symbol. Per-station state lives in
 * contextList, keyed by station ID, and holds an open basket; a basket is opened in server-basket
 * mode or when a barcode starts with the postpone prefix. Start must succeed before any event
 * arrives. A basket sum request in postpone mode stores the receipt through the postponed receipt
 * service and then clears the station's context.
 */
using System;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Data;

using QuaneRen.Devices;
using QuaneRen.Devices.Kiosks;

using QuaneRen.Globals;
using QuaneRen.Globals.Threads;
using QuaneRen.Globals.Units;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.ServiceInterfaces;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Wrappers;

using QuaneRen.MP2003.Documents.Services;
using QuaneRen.MP2003.Documents.Domain;

using QuaneRen.MP2003.OnlineServices;
using QuaneRen.MP2003.ProcessingCashDesk.Service;

namespace QuaneRen.MP2003.MobileDataServer.Service.KioskTerm
{
	/// <summary>
	/// Менеджер сервера КПП, отвечает за инициализацию, запуск/остановку сервера, 
	/// обработку событий сервера.
	/// </summary>
	internal class ServiceManager : IRunableService
	{
		#region PUBLIC CONSTANTS
		/// <summary>
		/// Код товара не найден.
		/// </summary>
		private const string NotFoundSymbol="N";
		/// <summary>
		/// Информация о скидочной карте.
		/// </summary>
		private const string DiscInfoSymbol="C";
		/// <summary>
		/// Товар с весом.
		/// </summary>
		private const string WeightGoodSymbol="V";
		/// <summary>
		/// товар штучный.
		/// </summary>
		private const string PieceGoodSymbol="P";
		/// <summary>
		/// Символ группирующих сообщений.
		/// </summary>
		private const string GroupModeSymbol="GROUP";
		/// <summary>
		/// Символ разделителя информации по сумме в корзине.
		/// </summary>
		private const char SumInfoDataDelimiter='\n';		
		/// <summary>
		/// Максимально возможное число символов в информационной строке по скидочной карте.
		/// </summary>
		private const int IndicatorRowMaxSymbolsCount=20;
		#endregion

		#region PRIVATE CONSTANTS
		/// <summary>
		/// Length of a receipt barcode, measured once by building one from the arguments 1,1,1,1;
		/// GetBarcodeInfo tries the postponed receipt lookup only for barcodes of exactly this
		/// length.
		/// </summary>
		private static readonly int PostponedReceiptBarcodeLength=
			CashDeskHelper.CreateReceiptBarcode(1,1,1,1).Length;

		#endregion

		/// <summary>
		/// Reply timeout handed to the postponed receipt service proxy when Start creates it.
		/// </summary>
		private const int ReplyTimeout=30000;		

		/// <summary>
		/// The single instance, created lazily by GetUniqueInstance under the guard lock.
		/// </summary>
		private static ServiceManager kioskServiceMgr=null;
		private static object guard=null;
		
		/// <summary>
		/// Backing delegate for EndService; OnServerShutdown raises it.
		/// </summary>
		private EventHandler<SafeThread.EndEventArgs> serviceEndEvent=null;

		/// <summary>
		/// Taken from settings in Start and null before the first Start; IsRunning depends on it.
		/// </summary>
		private IKioskServer kioskServer=null;		
		private SettingsMain settingsMain=null;
		/// <summary>
		/// System ID read from a guest session in Start; every basket and every workday lookup uses
		/// it as the host station.
		/// </summary>
		private int hostStationId=0;
		/// <summary>
		/// Opened in Start and closed by Stop or by a failed Start; SettingsMain reads from it.
		/// </summary>
		private MPBaseMediator dataBase=new MPBaseMediator();
		/// <summary>
		/// Makes Start and Stop run one at a time.
		/// </summary>
		private object startStopGuard=new object();
		/// <summary>
		/// Maps station ID strings to KioskContext; ClearContext only clears a context and never
		/// removes its key, and Start and Stop empty the whole table.
		/// </summary>
		private Hashtable contextList=new Hashtable();
		private PostponedRecServiceProxy postponedRecService=null;
		/// <summary>
		/// Must be registered before any scan that opens a basket, because GetBarcodeInfo asks it
		/// for IWorkdayManager.
		/// </summary>
		private IServiceContainer serviceContainer=null;

		//***************************************************************
		// Работа диспетчера сервера
		//***************************************************************

		private ServiceManager()
		{
			
		}

		/// <summary>
		/// Creates the lock object before any call to GetUniqueInstance can use it.
		/// </summary>
		static ServiceManager()
		{
			kioskServiceMgr=null;
			guard=new object();
		}		

		internal static ServiceManager GetUniqueInstance()
		{
			lock(guard)
			{
				if(kioskServiceMgr==null)
					kioskServiceMgr=new ServiceManager();

				return kioskServiceMgr;
			}
		}

		/// <summary>
		/// Stores the container that GetBarcodeInfo later queries for the workday manager.
		/// </summary>
		internal void RegisterServiceContainer(IServiceContainer serviceContainer)
		{
			this.serviceContainer=serviceContainer;
		}

		//***************************************************************
		// Реализация интерфейса IRuablServer
		//***************************************************************

		/// <summary>
		/// Запускает службу КПП.
		/// </summary>
		public void Start()
		{
			// Holding the lock for the whole start stops a concurrent Stop from seeing a
			// half-built state.
			lock(startStopGuard)
			{
				Session session=null;

				// Start fails if the server is already open.
				if(IsRunning)
					throw new DeviceException(CultureStrings.ServiceAlreadyRunning);					

				// First phase loads settings; a failure here closes the database and rethrows, and
				// the finally block closes the guest session in every case.
				try
				{
					// Settings and the cash profile must load before the kiosk server is taken
					// from them.
					session=ManagementService.GetUniqueInstance().OpenGuestSession(true);
					hostStationId=session.EnviromentSettings.SystemID;

					// Drops baskets left from a previous run so a restart begins with no station
					// contexts.
					contextList.Clear();

					dataBase.Open(null,false,false);
					settingsMain=new SettingsMain(dataBase);
					settingsMain.Load();

					// A cash profile is required because every receipt built later reads
					// CashProfileID.Value.
					if(!settingsMain.CashProfileID.HasValue)
						throw new MPException(CultureStrings.CashProfileNotSelected);
					
					kioskServer=settingsMain.KioskServer;
					postponedRecService=new PostponedRecServiceProxy(settingsMain.DataServerParam,
						ReplyTimeout);
				}
				catch(Exception exp)
				{
					Log.Write(exp,MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Exception));

					if(dataBase!=null)
						dataBase.Close();

					throw;
				}
				finally
				{
					if(session!=null)
						session.Close();
				}

				// Second phase attaches the handlers before opening, so they are in place from the
				// moment the server starts.
				try
				{
					SubscribeKioskServerEvents();
					// Listens on the configured port with the loopback address 127.0.0.1.
					kioskServer.Open(new Port(PortType.TCP_IP, settingsMain.ServerPort,
						"127.0.0.1"));
					// записываем в лог информацию о старте сервера
					Log.Write(CultureStrings.ServerStarted, Log.MessageType.Information,
						MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Information));
				}
				catch(Exception exp)
				{
					Log.Write(exp,MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Exception));

					if(dataBase!=null)
						dataBase.Close();

					// On failure the handlers are detached again; kioskServer stays assigned, but
					// IsRunning stays false while the server is not open.
					UnsubscribeKioskServerEvents();
					throw;
				}
			}
		}

		/// <summary>
		/// Останавливает службу.
		/// </summary>
		public void Stop()
		{
			// Stop does nothing when the service is not running.
			lock(startStopGuard)
			{
				if(!IsRunning)
					return;
		
				// The server is closed before its handlers are detached, so events raised while it
				// closes still reach this class.
				kioskServer.Close();
				UnsubscribeKioskServerEvents();
				contextList.Clear();

				if(dataBase!=null)
					dataBase.Close();
						
			}
		}

		/// <summary>
		/// Показывает состояние службы (запущена или нет).
		/// </summary>
		public bool IsRunning
		{
			get
			{
				// Running means a server exists and reports itself open.
				return kioskServer!=null && kioskServer.IsOpened;
			}
		}

		/// <summary>
		/// Событие происходит после завершения службы
		/// </summary>
		public event EventHandler<SafeThread.EndEventArgs> EndService
		{
			add
			{
				serviceEndEvent+=value;
			}
			remove
			{
				serviceEndEvent-=value;
			}
		}

		//***************************************************************
		// Вспомогательные функции, связанные с сервером КПП
		//***************************************************************
		/// <summary>
		/// Подписка событий сервера КПП.
		/// </summary>
		private void SubscribeKioskServerEvents()
		{
			// Each subscription here has a matching removal in UnsubscribeKioskServerEvents; a new
			// delegate on the same target and method removes the earlier one.
			kioskServer.ServerShutdown+=new EventHandler < KioskServerShutdownEventArgs >
				(OnServerShutdown);

			kioskServer.Connected+=new EventHandler< KioskConnectedEventArgs >(OnKioskConnected);
			kioskServer.Disconnected+=new EventHandler< KioskDisconnectedEventArgs >
				(OnKioskDisconnected);
			kioskServer.Scanned+=new EventHandler< KioskScannedEventArgs >(OnKioskScanned);

			kioskServer.Error+=new EventHandler< KioskErrorEventArgs >(OnServerError);
			kioskServer.ClearBasket+=new EventHandler< KioskClearBasketEventArgs >(OnClearBasket);
			kioskServer.RequestBasketSum+=new EventHandler< KioskSumEventArgs >(OnRequestBasketSum);			
		}

		/// <summary>
		/// Отписка событий сервера КПП.
		/// </summary>
		private void UnsubscribeKioskServerEvents()
		{
			kioskServer.ServerShutdown-=new EventHandler < KioskServerShutdownEventArgs >
										   (OnServerShutdown);

			kioskServer.Connected-=new EventHandler< KioskConnectedEventArgs >(OnKioskConnected);
			kioskServer.Disconnected-=new EventHandler< KioskDisconnectedEventArgs >
				(OnKioskDisconnected);
			kioskServer.Scanned-=new EventHandler< KioskScannedEventArgs >(OnKioskScanned);

			kioskServer.Error-=new EventHandler< KioskErrorEventArgs >(OnServerError);
			kioskServer.ClearBasket-=new EventHandler< KioskClearBasketEventArgs >(OnClearBasket);
			kioskServer.RequestBasketSum-=new EventHandler< KioskSumEventArgs >
				(OnRequestBasketSum);			
		}

		/// <summary>
		/// Обработка события подключения станции.
		/// </summary>
		private void OnKioskConnected(object sender, KioskConnectedEventArgs args)
		{
			Log.Write(string.Format(CultureStrings.KioskConnected,args.StationID),Log.MessageType.Information,
				MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Information));
		}

		/// <summary>
		/// Обработка события отключения станции.
		/// </summary>
		private void OnKioskDisconnected(object sender, KioskDisconnectedEventArgs args)
		{
			Log.Write(string.Format(CultureStrings.KioskDisconnected,args.StationID),
				Log.MessageType.Error,
				MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));				

			// A disconnected station loses its basket state, so on reconnecting it starts with an
			// empty context.
			ClearContext(args.StationID);
		}		

		/// <summary>
		/// Обработка события отключения сервера КПП.
		/// </summary>
		private void OnServerShutdown(object sender, KioskServerShutdownEventArgs args)
		{
			// Logs the shutdown reason, then forwards the error flag and exception to EndService
			// subscribers.
			if(args.IsError)
			{
				if(args.Exception!=null)
					Log.Write(CultureStrings.ServerErrorShutdown+args.Exception.Message,
						Log.MessageType.Exception,MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Exception));
				else
					Log.Write(CultureStrings.ServerErrorShutdownUnknown,Log.MessageType.Exception,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Exception));				
			}
			else
			{
				// записываем в лог информацию об остановке сервера
				Log.Write(CultureStrings.ServerStopped, Log.MessageType.Information,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Information));
			}

			// Copies the delegate first so that removing a handler between the null check and the
			// call cannot leave it null.
			EventHandler<SafeThread.EndEventArgs> savedEvent=serviceEndEvent;

			if(savedEvent!=null)
				savedEvent(this,new SafeThread.EndEventArgs(args.IsError,args.Exception));
		}

		/// <summary>
		/// Обработка общей ошибки сервера.
		/// </summary>
		private void OnServerError(object sender, KioskErrorEventArgs args)
		{			
			Log.Write(args.Exception,
				MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Exception));
		}		

		/// <summary>
		/// Обработка события сканирования.
		/// </summary>
		private void OnKioskScanned(object sender, KioskScannedEventArgs args)
		{
			// The kiosk server sends back whatever string is left in HostResponse.
			args.HostResponse=GetBarcodeInfo(args.StationID,args.Barcode);			
		}

		/// <summary>
		/// Обработка события очистки корзины.
		/// </summary>
		private void OnClearBasket(object sender, KioskClearBasketEventArgs args)
		{
			ClearContext(args.StationID);
		}

		/// <summary>
		/// Обработка события запроса суммы в корзине.
		/// </summary>
		private void OnRequestBasketSum(object sender, KioskSumEventArgs args)
		{
			// Defaults to an empty reply when the station has no open basket.
			args.SumInfo="";
			KioskContext context=null;

			if(contextList.ContainsKey(args.StationID))
				context=(KioskContext)contextList[args.StationID];

			if(context!=null && context.Basket!=null && context.Basket.IsOpen)
			{
				// In postpone mode a sum request closes the group: a non-empty basket is stored as
				// a postponed receipt and its summary returned, an empty one gives an empty reply,
				// and the context is cleared in both cases.
				if(context.IsPostponeReceiptMode)
				{
					if(context.Basket.ItemsCount!=0)			
						args.SumInfo=PostponeReceipt(context.Basket,context.CashierName,
							context.SAreaName);
					else
						args.SumInfo="";

					ClearContext(args.StationID);
				}
				else
					args.SumInfo=context.Basket.ReceiptSum.Amount.ToString();
			}
		}

		/// <summary>
		/// Проверяет, переключиться ли в режим отложенного чека.
		/// </summary>
		/// <param name="barcode">Штриход назначения.</param>
		/// <param name="cashierPsw">При результате true представляет код кассира.</param>
		/// <returns>true - переключиться, false - оставить обычный режим.</returns>
		private bool CheckPostponedMode(string barcode, out string cashierPsw)
		{
			// The prefix test ignores case through ToUpper, but the cashier code keeps the
			// original case; with prefix "pp", barcode "PP1234" gives true and the code "1234". An
			// empty prefix matches every barcode.
			cashierPsw="";
			string modePrefix=settingsMain.PostponeModePrefix.ToUpper();

			if(barcode.ToUpper().StartsWith(modePrefix))
			{
				cashierPsw=barcode.Substring(modePrefix.Length);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Откладывает чек.
		/// </summary>
		/// <param name="basket">Корзина с чеком.</param>
		/// <returns>Отложенный чек.</returns>
		private string PostponeReceipt(SimpleReceipt basket,string cashierName,
			string storeName)
		{
			// Builds the reply GROUP followed at once by the sum with no delimiter, then time,
			// store name, cashier name, item count, total discount and receipt barcode, each after
			// a newline.
			string barcodeOfReceipt=CashDeskHelper.CreateReceiptBarcode(basket.SAreaID,
				basket.SystemID,basket.SessID,basket.SystemNumber);
			string time=DateTimeHelper.ToLogDate(DateTime.Now);

			StringBuilder disposeMessage=new StringBuilder();
			disposeMessage.Append(GroupModeSymbol);
			disposeMessage.Append(basket.ReceiptSum.Amount.ToString());
			disposeMessage.Append(SumInfoDataDelimiter);
			disposeMessage.Append(time);
			disposeMessage.Append(SumInfoDataDelimiter);
			disposeMessage.Append(storeName);
			disposeMessage.Append(SumInfoDataDelimiter);
			disposeMessage.Append(cashierName);
			disposeMessage.Append(SumInfoDataDelimiter);
			disposeMessage.Append(CalculateItemsCount(basket).ToString());
			disposeMessage.Append(SumInfoDataDelimiter);
			disposeMessage.Append(basket.TotalDiscount.Amount.ToString());
			disposeMessage.Append(SumInfoDataDelimiter);
			disposeMessage.Append(barcodeOfReceipt);

			// A row with the receipt keys, update number 1, delete flag 0 and the serialized
			// basket is added to the service's table, and that table is passed to AddReceipt.
			DataTable dataTable=postponedRecService.PostponedTable;
			DataRow row=dataTable.NewRow();

			row[SyncConst.PostponedRec.CashierID]=basket.CashierID;
			row[SyncConst.PostponedRec.CashierName]=cashierName;
			row[SyncConst.PostponedRec.PostponedRecNum]=basket.SystemNumber;
			row[SyncConst.PostponedRec.PostponedRecTime]=time;
			row[SyncConst.PostponedRec.SareaID]=basket.SAreaID;
			row[SyncConst.PostponedRec.SessID]=basket.SessID;
			row[SyncConst.PostponedRec.SystemID]=basket.SystemID;
			row[SyncConst.UpdateNumField]=1;
			row[SyncConst.DelFlagField]=0;
			row[SyncConst.PostponedRec.PostponedRecData]=basket.SerializeReceipt();
			dataTable.Rows.Add(row);

			postponedRecService.AddReceipt(dataTable);			

			return disposeMessage.ToString();
		}		

		/// <summary>
		/// Загружает простого кассира по его коду.
		/// </summary>
		/// <param name="cashierPsw">Код кассира.</param>
		/// <returns>Найденный кассир.</returns>		
		public SimpleCashier LoadCashier(string cashierPsw,int sareaID)
		{
			// Passes null as the first loader argument and forwards the code and sales area.
			return SimpleCashierLoader.Load(null,cashierPsw,sareaID);
		}		

		/// <summary>
		/// Находит информацию по товару, скидочной карте, чеку - для передачи на
		/// устройство отображения.
		/// </summary>
		/// <param name="barcode">Штрихкод.</param>		
		private string GetBarcodeInfo(string stationID,string barcode)
		{
			// Any exception in the lookup is logged and turned into N, and the guest session is
			// closed in finally.
			Session session=null;
			bool isPostponeMode=false;

			try
			{				
				// The scanning station must map to a sales area; a missing mapping or area 0 gives
				// N.
				int? sareaID=settingsMain.GetDeviceSArea(stationID);	
	
				if(!sareaID.HasValue)
				{
					Log.Write(string.Format(CultureStrings.DeviceIsAbsent,stationID),
						Log.MessageType.Error,
						MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));

					return NotFoundSymbol;
				}

				if(sareaID.Value==0)
				{
					Log.Write(string.Format(CultureStrings.DeviceSAreaIsZero,stationID),
						Log.MessageType.Error,
						MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));

					return NotFoundSymbol;
				}

				// найти текущую торговую точку
				session=ManagementService.GetUniqueInstance().OpenGuestSession(true);
				// The sales area must also exist as a live record in the database.
				SArea sarea=SArea.FindAlive(sareaID.Value,session);

				if(sarea==null)
				{
					Log.Write(string.Format(CultureStrings.SAreaNotFound,sareaID.Value),
						Log.MessageType.Error,
						MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));
					
					return NotFoundSymbol;
				}				

				string cashierPsw="";
				isPostponeMode=CheckPostponedMode(barcode,out cashierPsw);
				KioskContext context=null;			
				
				if(contextList.ContainsKey(stationID))
					context=(KioskContext)contextList[stationID];	

				// инициализировать корзину
				if(settingsMain.KioskServer.IsServerBasketMode || isPostponeMode)
				{
					if(context==null || context.Basket==null || !context.Basket.IsOpen)
					{
						int cashierID=0;
						string cashierName="";

						if(isPostponeMode)
						{
							// In postpone mode the cashier is found from the code after the
							// prefix; that cashier's ID goes into the workday and the basket.
							SimpleCashier cashier=LoadCashier(cashierPsw,sareaID.Value);
							cashierID=cashier.CashierID;
							cashierName=cashier.Name;
						}							

						int workdayID=0;
						int sessNumber=0;					

						IWorkdayManager workdayManager=
							serviceContainer.GetService<IWorkdayManager>();
						
						// The workday manager's shared lock covers both the check and the open, so
						// two stations cannot both open a workday; if no open workday is found,
						// the exception ends in N.
						lock(workdayManager.Guard)
						{
							if(workdayManager.NeedReopenWorkdayOrSess(sarea.SAreaID,
								hostStationId))
								workdayManager.OpenWorkDay(sarea.SAreaID,hostStationId,
									cashierID,out workdayID,out sessNumber);
							else if(!workdayManager.FindLastOpenedWorkDay(sarea.SAreaID,
								hostStationId,out workdayID,out sessNumber))
							throw new MPException(CultureStrings.WorkDayNotFound);
						}

						SimpleReceipt basket=new SimpleReceipt(0,sareaID.Value,
							hostStationId,cashierID,"",0,SystemType.ServerKioskTermNetService,
							settingsMain.CashProfileID.Value);

						// A basket that fails to open gives a C reply with an error text instead
						// of N.
						if(!basket.Open())
							return string.Format("{0};{1}",DiscInfoSymbol,CultureStrings.ErrOpenReceipt);					

						// Replaces any closed or empty context for this station.
						context=new KioskContext(basket,cashierName,sarea.Name,isPostponeMode); 
						contextList[stationID]=context;

						// The scan that starts a postponed group only gets GROUP back and is not
						// looked up as a good.
						if(isPostponeMode)
							return GroupModeSymbol;
					}				
				}

				// A postpone barcode scanned while the station already has an open basket gets N
				// and is neither looked up nor added.
				if(isPostponeMode && context!=null && context.Basket.IsOpen)
					return NotFoundSymbol;
								
				//*******************************************************
				// Поиск кода
				string result="";

				// ищем товар
				result=FindGoodInfo(sareaID.Value,barcode,context);

				if(result.Length>0)
					return result;

				// если не товар, то ищем дисконтную карту
				result=FindDCardInfo(session,sarea,barcode);

				if(result.Length>0)
					return result;

				if(barcode.Length==PostponedReceiptBarcodeLength)
				{
					result=FindPostponedRec(session,barcode);

					if(result.Length>0)
						return result;
				}

				return NotFoundSymbol;
			}
			catch(Exception exp)
			{
				Log.Write(exp,MPLogInfoHolder.
					GetLogInfo(LogEventCodes.PDTService.Exception));

				return NotFoundSymbol;
			}
			finally
			{
				if(session!=null)
					session.Close();
			}
		}		
		
		/// <summary>
		/// Ищет товар.
		/// </summary>
		/// <param name="barcode">Штрихкод.</param>
		/// <param name="context">Контекст.</param>
		/// <returns>Информация о товаре.</returns>
		private string FindGoodInfo(int sareaID,string barcode,KioskContext context)
		{
			// Resolves the barcode on a throwaway receipt, which the finally block always cancels,
			// so the lookup never changes the station basket by itself.
			SimpleReceipt findReceipt=null;

			try
			{
				findReceipt=new SimpleReceipt(0,sareaID,hostStationId,0,"",0,
					SystemType.ServerKioskTermNetService,settingsMain.CashProfileID.Value);
				findReceipt.Open();
				findReceipt.AddReceiptItem(barcode);

				SimpleReceiptItem[] items=findReceipt.GetReceiptItems();
	
				// No item means the code is not a good; the barcode is still passed to the open
				// basket, and the empty result lets the caller try cards and receipts.
				if(items.Length==0)
				{
					if(context!=null && context.Basket!=null && context.Basket.IsOpen)				
						context.Basket.AddReceiptItem(barcode);
					
					return "";
				}
				else if(items.Length>1)
				{
					Log.Write(CultureStrings.FoundSeveralPacks,Log.MessageType.Error);
					return NotFoundSymbol;
				}

				Quantity qt=items[0].Quantity;
				// Unit price is total cost divided by quantity; for example 0.5 of a weighed good
				// costing 60 gives a price of 120.
				Money price=items[0].TotalCost/qt;
				Money cost=items[0].TotalCost;								

				// информация по штриход-коду для отображения
				string text="";
				string goodName=items[0].ShortArticleName.Trim();

				if(goodName.Length==0)
					goodName=items[0].ArticleName.Trim();
 
				string priceStr=price.Amount.ToString();
				string sumStr=cost.Amount.ToString();

				// Piece goods give "P;name;price"; other goods give "V;name;price;quantity;sum".
				if(qt.Type==Quantity.QuantityTypes.Piece)
					text=string.Format("{0};{1};{2}",PieceGoodSymbol,goodName,priceStr);
				else
					text=string.Format("{0};{1};{2};{3};{4}",WeightGoodSymbol,goodName,
						priceStr,qt.Amount,sumStr); 

				// If the good is found but the basket refuses it, the reply is N, so the kiosk
				// shows nothing the basket does not hold.
				if(context!=null && context.Basket!=null && context.Basket.IsOpen)
				{
					// добавляем товар в корзину
					if(!context.Basket.AddReceiptItem(barcode))
					{
						Log.Write(context.Basket.LastMessage,Log.MessageType.Error);
						return NotFoundSymbol;
					}
				}				

				return text;
				
			}
			catch(Exception exp)
			{
				Log.Write(exp,MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Exception));
				return NotFoundSymbol;
			}
			finally
			{
				if(findReceipt!=null)
					findReceipt.CancelReceipt();
			}
		}		

		/// <summary>
		/// Найти информацию о карте по штрихкоду.
		/// </summary>
		/// <param name="barcode">Штрихкод.</param>
		/// <param name="sarea">Торговая точка</param>
		/// <returns>Информация о найденной карте.</returns>
		private string FindDCardInfo(Session session,SArea sarea,string barcode)
		{
			// An empty string tells GetBarcodeInfo to go on to the postponed receipt check.
			DCard dcard=DCard.FindByCode(barcode,session);

			if(dcard==null)
				return "";

			// Uses the receipt profile ID rather than CashProfileID; without that profile the
			// reply is the bare client name with no C prefix.
			CashProfile profile=CashProfile.Load(this.settingsMain.ReceiptProfileInfo.ProfileID,
					session);

			if(profile==null)
			{
				Log.Write(CultureStrings.ProfileNotFound,Log.MessageType.Information,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.Error));
				return dcard.Client.ClientName;
			}

			string data="";

			// Each enabled field is added with a trailing ";", and only the first one is padded
			// with spaces to 21 characters; "Ivanov;" is 7 long, so 14 spaces are added, and a
			// first field longer than 20 is not padded.
			if(profile.CashProfilePvg.GetBoolParameter(CashPvg.HideClientName))
			{
				bool first=data.Length==0;
				data+=dcard.Client.ClientName+";";

				if(first && data.Length<=IndicatorRowMaxSymbolsCount)
					data+=new string(' ',IndicatorRowMaxSymbolsCount-data.Length+1);
			}	

			if(profile.CashProfilePvg.GetBoolParameter(CashPvg.HideBarcode))
			{
				bool first=data.Length==0;
				data+=barcode+";";

				if(first && data.Length<=IndicatorRowMaxSymbolsCount)
					data+=new string(' ',IndicatorRowMaxSymbolsCount-data.Length+1);
			}	

			if(profile.CashProfilePvg.GetBoolParameter(CashPvg.ShowClientGrpName))
			{
				bool first=data.Length==0;
				data+=dcard.Client.ClientGrp.ClientGrpName+";";

				if(first && data.Length<=IndicatorRowMaxSymbolsCount)
					data+=new string(' ',IndicatorRowMaxSymbolsCount-data.Length+1);
			}	

			// The bonus set for this sales area wins; the client group's default bonus is used
			// otherwise.
			Bonus bonus=dcard.Client.ClientGrp.FindBonus(sarea);

			if(bonus==null)
				bonus=dcard.Client.ClientGrp.DefaultBonus;

			if(bonus!=null && profile.CashProfilePvg.GetBoolParameter(CashPvg.ShowBonusName))
			{
				bool first=data.Length==0;
				data+=bonus.BonusName+";";

				if(first && data.Length<=IndicatorRowMaxSymbolsCount)
					data+=new string(' ',IndicatorRowMaxSymbolsCount-data.Length+1);
			}	

			// The discount is chosen the same way: sales-area discount first, then the group
			// default.
			Disc disc=dcard.Client.ClientGrp.FindDisc(sarea);

			if(disc==null)
				disc=dcard.Client.ClientGrp.DefaultDisc;

			if(disc!=null && profile.CashProfilePvg.GetBoolParameter(CashPvg.ShowDiscName))
			{
				bool first=data.Length==0;
				data+=disc.DiscName+";";

				if(first && data.Length<=IndicatorRowMaxSymbolsCount)
					data+=new string(' ',IndicatorRowMaxSymbolsCount-data.Length+1);
			}	

			// Without a loyalty club no balances are shown: the reply holds the collected fields,
			// or a not-in-club message when no field was enabled.
			if(sarea.Firm.LoyaltyClub==null && data.Length!=0)
				return string.Format("{0};{1}",DiscInfoSymbol,data);
			else if(sarea.Firm.LoyaltyClub==null && data.Length==0)
				return string.Format("{0};{1}",DiscInfoSymbol,
					CultureStrings.SAreaNotInLoyaltyClub);
			
			// Balances read "0" when the client has no sum record in the club; otherwise they
			// carry the turnover and bonus labels.
			string turnover="0";
			string prize="0";

			ClientSum sum=dcard.Client.LoadClientSum(sarea.Firm.LoyaltyClub);

			if(sum!=null)
			{
				turnover=CultureStrings.TurnoverLabel+sum.Sum.ToString();
				prize=CultureStrings.BonusLabel+sum.BonusSum.ToString();
			}

			if(profile.CashProfilePvg.GetBoolParameter(CashPvg.ShowBonusBalance))
			{
				bool first=data.Length==0;
				data+=prize+";";

				if(first && data.Length<=IndicatorRowMaxSymbolsCount)
					data+=new string(' ',IndicatorRowMaxSymbolsCount-data.Length+1);
			}

			if(profile.CashProfilePvg.GetBoolParameter(CashPvg.ShowOperationSum))
			{
				bool first=data.Length==0;
				// Turnover is added without a trailing ";".
				data+=turnover;

				if(first && data.Length<=IndicatorRowMaxSymbolsCount)
					data+=new string(' ',IndicatorRowMaxSymbolsCount-data.Length+1);
			}			

			if(data.Length!=0)
				return string.Format("{0};{1}",DiscInfoSymbol,data);

			// When the profile enables no fields at all, the reply falls back to the client name.
			return string.Format("{0};{1}",DiscInfoSymbol,dcard.Client.ClientName);
		}

		/// <summary>
		/// Находит отсроченный чек.
		/// </summary>
		/// <param name="session">Сессия доступа к базе данных.</param>
		/// <param name="barcode">Штрихкод чека.</param>
		/// <returns>Информация о чеке.</returns>
		private string FindPostponedRec(Session session,string barcode)
		{
			// Returns empty when the barcode does not parse or the service has no matching
			// receipt; otherwise the stored bytes of the first row are rebuilt into a receipt and
			// its sum is shown.
			int storeID;
			int sessID;
			int stationID;
			int receiptID;

			if(!CashDeskHelper.TryParseReceiptBarcode(barcode,out storeID,out sessID,
				out stationID,out receiptID))
				return "";
			
			DataTable table=postponedRecService.GetReceipt(receiptID,stationID,sessID,storeID);

			if(table.Rows.Count==0)
				return "";

			byte[] data=(byte[])table.Rows[0][SyncConst.PostponedRec.PostponedRecData];

			SimpleReceipt basket=new SimpleReceipt(0,storeID,
				sessID,0,"",0,data,null,
				SystemType.ServerKioskTermNetService,settingsMain.CashProfileID.Value);

			string message=string.Format(CultureStrings.ReceiptSumInfo,basket.ReceiptSum);

			return string.Format("{0};{1}",DiscInfoSymbol,message);
		}

		/// <summary>
		/// Очистка данных в контексте станции.
		/// </summary>
		/// <param name="stationID">Идентификатор станции.</param>
		private void ClearContext(string stationID)
		{
			// Clears the station's context but leaves its key in the table; an unknown station
			// does nothing.
			KioskContext context=null;
			
			if(contextList.ContainsKey(stationID))
				context=(KioskContext)contextList[stationID];	
				
			if(context!=null)
				context.Clear();
		}

		/// <summary>
		/// Подсчитывает количество чековых строк в чеке.
		/// </summary>
		/// <param name="basket">Чек.</param>
		/// <returns>Количество строк.</returns>
		private static int CalculateItemsCount(SimpleReceipt basket)
		{
			// Whole piece items count by their quantity and every other item counts as one; 3
			// pieces plus 0.5 of a weighed good gives 4.
			int result=0;

			foreach(SimpleReceiptItem item in basket.GetReceiptItems())
			{
				if(item.Quantity.Type==Quantity.QuantityTypes.Piece &&
					item.Quantity.PartialType==Quantity.PartialTypes.None)
					result+=item.Quantity.Amount;
				else
					result++;
			}

			return result;
		}
	}
}
