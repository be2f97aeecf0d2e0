/*
 * Runs a singleton TCP service for price-checker terminals that answers each scanned code with a
 * screen packet. Start opens a guest session, the database mediator and settings, then listens on
 * the configured port, and OnAcceptTcpClient serves each connection in a blocking read loop. Each
 * received code is stripped of a prefix, looked up first as a goods item through a throwaway
 * receipt and then as a discount card, and the text result is turned into bytes by one of the
 * CreatePacket builders. Lookups join fields with the 0x1C character, and GetHostPacket splits on
 * it to pick a packet layout. Start, Stop and changes to the _clients table take _startStopGuard,
 * and Stop raises _isStoped before tearing down so that late callbacks exit quietly.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.Globals.Threads;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents.Services;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Service;
using QuaneRen.MP2003.Wrappers;
using Session = QuaneRen.MP2003.Documents.Services.Session;
using CashDesk = QuaneRen.MP2003.Globals.CashDesk;

namespace ServerScantechService
{
	#region Класс ServiceManager

	internal class ServiceManager : IRunableService

	{
		#region Поля

		/// <summary>
		/// Lazily created under Guard; Stop sets it back to null, so the next GetUniqueInstance
		/// call builds a fresh instance with a new mediator.
		/// </summary>
		private static ServiceManager _kioskServiceMgr;

		private static readonly object Guard = new object();

		/// <summary>
		/// Opened in Start, and closed either when Start fails or in Stop.
		/// </summary>
		readonly MPBaseMediator _dataBase = new MPBaseMediator();

		/// <summary>
		/// Serialises Start and Stop, and guards adding or replacing entries in _clients from
		/// accept callbacks.
		/// </summary>
		readonly object _startStopGuard = new object();

		/// <summary>
		/// Backing delegate for EndService: raised with true and the exception when Start fails,
		/// and with false and null from Stop.
		/// </summary>
		private EventHandler<SafeThread.EndEventArgs> _serviceEndEvent;

		/// <summary>
		/// Данные прайс-чекера
		/// </summary>
		protected TcpListener Server;

		/// <summary>
		/// Данные параметров работы
		/// </summary>
		private SettingsMain _settingsMain;

		/// <summary>
		/// Данные текущей торговой точки
		/// </summary>
		private int _hostStationId;

		/// <summary>
		/// Справочник активных подключений
		/// </summary>
		private Dictionary<string, TcpClient> _clients;

		/// <summary>
		/// Set before the listener and sockets are closed, so callbacks that complete afterwards
		/// return or swallow their errors instead of logging them.
		/// </summary>
		private bool _isStoped;

		/// <summary>
		/// Формат денежных сумм
		/// </summary>
		private readonly string _moneyFormat;

		#endregion

		#region Constructor&Destructor

		private ServiceManager()
		{
			// With coins hidden, amounts render as whole numbers: 123.45 becomes "123" under N0
			// and "123.45" under N2.
			_moneyFormat = Money.DoNotShowCoins ? "N0" : "N2";
		}

		#endregion

		#region Static

		internal static ServiceManager GetUniqueInstance()
		{
			lock (Guard)
			{
				return _kioskServiceMgr ?? (_kioskServiceMgr = new ServiceManager());
			}
		}

		#endregion

		/// <summary>
		/// Открыть сессию на старт
		/// </summary>
		public void Start()
		{
			lock (_startStopGuard)
			{
				// IsRunning only tests Server, so a second Start without a Stop throws here,
				// before any resource is touched.
				if (IsRunning) throw new DeviceException(CultureStrings.ServiceAlreadyRunning);

				try
				{
					// The guest session is only used to read the system ID, which later identifies
					// this host in every probe receipt built by FindGoodInfo.
					Session session = ManagementService.GetUniqueInstance().OpenGuestSession(true);
					_hostStationId = session.EnviromentSettings.SystemID;

					#region Старт поддержки процедур работы с БД
					_dataBase.Open(null, false, false);
					#endregion

					#region Загрузка настроек
					_settingsMain = new SettingsMain(_dataBase);
					_settingsMain.Load();

					// FindGoodInfo cannot build a receipt without a cash profile, so startup is
					// refused outright.
					if (!_settingsMain.CashProfileId.HasValue) throw new MPException(CultureStrings.CashProfileNotSelected);
					#endregion

					// Recreated on every Start; keys are client IP addresses.
					_clients = new Dictionary<string, TcpClient>();

					_isStoped = false;

					if (Server == null)
					{
						//Создается локальный порт для подключения
						Server = new TcpListener(IPAddress.Parse("0.0.0.0"), _settingsMain.ServerPort);
					}

					//Прослушивать
					Server.Start();

					//Привязать метод который обрабатывает соединение
					Server.BeginAcceptTcpClient(OnAcceptTcpClient, Server);

					Log.Write(CultureStrings.ServerStarted, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PDT_SERVERSTARTED));
				}
				catch (Exception exc)
				{
					// Any startup failure closes the database, signals EndService with an error
					// and rethrows to the caller.
					Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PDT_ERROR_SERVICEWORK));

					_dataBase?.Close();

					_serviceEndEvent?.Invoke(this, new SafeThread.EndEventArgs(true, exc));

					throw;
				}
			}
		}

		/// <summary>
		/// Остановить работу сервиса
		/// </summary>
		public void Stop()
		{
			lock (_startStopGuard)
			{
				_isStoped = true;

				// Tries up to three times, since enumerating _clients can throw while accept
				// callbacks change it.
				CloseClient(3);

				if (Server != null)
				{
					// Stopping the listener completes the pending accept; that callback sees
					// _isStoped and returns without re-arming.
					Server.Stop();
					Server = null;
				}

				_dataBase?.Close();

				_serviceEndEvent?.Invoke(this, new SafeThread.EndEventArgs(false, null));

				// Drops the singleton so the next Start runs on a new instance.
				_kioskServiceMgr = null;
			}
		}

		public bool IsRunning
		{
			get { return Server != null; }
		}

		public event EventHandler<SafeThread.EndEventArgs> EndService
		{
			add { _serviceEndEvent += value; }
			// Removal is skipped when no handler is attached.
			remove { if (_serviceEndEvent != null) _serviceEndEvent -= value; }
		}

		#region Private methods

		/// <summary>
		/// Инициализировать подключение
		/// </summary>
		private void OnAcceptTcpClient(IAsyncResult result)
		{
			// Runs once per accepted connection and keeps its thread in a blocking read loop until
			// the peer closes or a read fails.
			string stationId = string.Empty;
			TcpClient remoteClient = null;

			try
			{
				if (_isStoped) return;

				var listener = (TcpListener)result.AsyncState;
				// Re-arms the accept before finishing this one, so other terminals can connect
				// while this callback serves its client.
				listener.BeginAcceptTcpClient(OnAcceptTcpClient, Server);
				
				remoteClient = listener.EndAcceptTcpClient(result);

				var dataStream = remoteClient.GetStream();

				// Clients are keyed by remote address, so a new connection from the same terminal
				// closes and replaces the older one; the older loop then fails and its finally
				// block leaves the new entry alone.
				stationId = ((IPEndPoint)remoteClient.Client.RemoteEndPoint).Address.ToString();

				//сохранить подключение в пул
				lock (_startStopGuard)
				{
					if (_clients.ContainsKey(stationId))
					{
						try { _clients[stationId].Close(); }
						catch (Exception) { }

						_clients.Remove(stationId);
					}

					_clients.Add(stationId, remoteClient);
				}

				while (remoteClient.Connected)
				{
					// Each read of up to 255 bytes is treated as one scan; if it holds several
					// lines, only the last non-empty one is used, so "123\r\n456\r\n" yields
					// "456".
					var buffer = new byte[255];
					int read = dataStream.Read(buffer, 0, buffer.Length);

					if (read > 0)
					{
						var isWriteAccessDenied = false;
						//Раскодировать данные
						var barcode = Encoding.GetEncoding(1251).GetString(buffer, 0, read);
						// Code page 1251 is a single-byte encoding, so the character count matches
						// the byte count read.
						var multiText = barcode.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
						if (multiText.Length != 0) barcode = multiText[multiText.Length - 1];

						//удалить лишние символы
						if (barcode.IndexOf('#') == 0 ||
							barcode.IndexOf('*') == 0 ||
							barcode.IndexOf('i') == 0 ||
							barcode.IndexOf('%') == 0 ||
							barcode.IndexOf('P') == 0) barcode = barcode.Substring(1);
						else if (barcode.IndexOf('A') == 0 ||
							barcode.IndexOf('F') == 0)
						{
							// For 'A' and 'F' codes, the last character is also dropped when
							// IsCheckDigit is off: "A4601234567893" becomes "460123456789".
							barcode = barcode.Substring(1);

							//при отключенной контрольной сумме
							if (!_settingsMain.IsCheckDigit) isWriteAccessDenied = true;
						}
						else if (barcode.IndexOf('E') == 0) barcode = barcode.Substring(2);

						// 'E' codes lose two leading characters rather than one.
						if (isWriteAccessDenied) barcode = barcode.Substring(0, barcode.Length - 1);

						//Найти штрихкод
						var response = GetHostPacket(stationId, barcode);

						//отправить принятие
						Thread.Sleep(50);
						dataStream.Write(response, 0, response.Length);
					}
					else
					{
						// A zero-byte read means the peer has closed, so the loop ends and the
						// finally block removes the client.
						dataStream.Write(new byte[0], 0, 0);
						break; // 0 bytes: the peer has closed
					}

					Thread.Sleep(50);
				}
			}
			catch (Exception exc)
			{
				// Once stopped, reads fail because the sockets were closed on purpose, so those
				// errors are not logged.
				if (!_isStoped)
				{
					Log.Write(exc, this);
				}
			}
			finally
			{
				// Removes the entry only if it still maps this address to this very client, so a
				// replacement connection is not closed by the old one's cleanup.
				if (!_isStoped &&
					!string.IsNullOrEmpty(stationId) &&
					_clients.ContainsKey(stationId) &&
					_clients[stationId] == remoteClient)
				{
					//удалить подключение
					try { _clients[stationId].Close(); }
					catch (Exception) { }

					_clients.Remove(stationId);
				}	
			}
		}

		/// <param name="barcode">штрих-код</param>
		private byte[] GetHostPacket(string stationId, string barcode)
		{
			// Goods results arrive as "name\x1Cprice", card results as a series of "\x1Cfield"
			// items, and messages as plain text.
			var responseInfo = GetBarcodeInfo(stationId, barcode);

			// "Milk\x1C89.90" splits into two parts with a non-empty name and becomes a product
			// packet. "\x1CКлиент: X\x1CКарта: 1" has an empty first part, so it becomes a
			// multi-line message. Text with no separator is word-wrapped as a single message.
			var responses = responseInfo.Split('\x1C');

			return (responses.Length == 2 && responses[0].Length != 0)
					? CreatePacketProduct(responses[0], responses[1])
					: (responses.Length > 1) ? CreatePacketMessage(responses) : CreatePacketMessage(responseInfo);
		}

		/// <summary>
		/// count is the number of attempts. A full pass sets it to zero, and each exception costs
		/// one attempt plus a 50 ms pause.
		/// </summary>
		private void CloseClient(int count)
		{
			while (count > 0)
			{
				try
				{
					foreach (var items in _clients)
					{
						try
						{
							items.Value.Close();
						}
						catch (Exception) { }
					}

					_clients.Clear();
					count = 0;
				}
				catch (Exception)
				{
					count--;
					Thread.Sleep(50);
				}
			}
		}

		/// <summary>
		/// Получить данные о штрих-коде
		/// </summary>
		/// <param name="stationId">Клиентская станция</param>
		/// <param name="barcode">Штрих-код</param>
		private string GetBarcodeInfo(string stationId, string barcode)
		{
			// Opened only when the goods lookup finds nothing, and closed in finally on every
			// path.
			Session sessionKiosk = null;

			try
			{
				// The terminal's IP address selects its sales area; a missing or zero area means
				// the terminal is answered as out of service.
				int? sareaId = _settingsMain.GetDeviceSArea(stationId);

				#region Проверка наличия устройства и его торговой точки

				if (!sareaId.HasValue)
				{
					Log.Write(string.Format(CultureStrings.DeviceIsAbsent, stationId), Log.MessageType.Trace, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PDT_DEVISENOTREGISTER));
					return CultureStrings.OutOfService;
				}

				if (sareaId.Value == 0)
				{
					Log.Write(string.Format(CultureStrings.DeviceSAreaIsZero, stationId), Log.MessageType.Trace, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PDT_DEVISENOTREGISTER));
					return CultureStrings.OutOfService;
				}
				#endregion

				#region Информация о товаре

				// Any non-empty text, including the goods error and several-packs messages, ends
				// the lookup here, so card lookup runs only when the receipt produced no items.
				string barcodeInfo = FindGoodInfo(sareaId.Value, barcode);
				if (barcodeInfo.Length != 0) return barcodeInfo;
				#endregion

				sessionKiosk = ManagementService.GetUniqueInstance().OpenGuestSession(true);

				#region Проверка наличия точки продаж
				SArea sArea = SArea.FindAlive(sareaId.Value, sessionKiosk);
				if (sArea == null)
				{
					Log.Write(string.Format(CultureStrings.SAreaNotFound, sareaId.Value), Log.MessageType.Trace, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PDT_DEVISENOTREGISTER));
					return CultureStrings.OutOfService;
				}
				#endregion

				#region Информация о карте клиента

				barcodeInfo = FindDCardInfo(sessionKiosk, sArea, barcode);
				if (barcodeInfo.Length != 0) return barcodeInfo;
				#endregion

				// Reached when the code matches neither a goods item nor a card.
				return CultureStrings.InfoNotFound;
			}
			catch (Exception exc)
			{
				Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PDT_ERROR_SERVICEWORK));
				return CultureStrings.ServiceErrorResponse;
			}
			finally
			{
				sessionKiosk?.Close();
			}
		}

		/// <summary>
		/// Probes the code by adding it to a kiosk receipt for the sales area and reading back the
		/// lines. An empty result lets GetBarcodeInfo try cards, and more than one line is reported
		/// as several packs.
		/// </summary>
		private string FindGoodInfo(int sareaId, string barcode)
		{
			SimpleReceipt simpleReceiptReader = null;
			try
			{
				if (_settingsMain.CashProfileId.HasValue)
					simpleReceiptReader = new SimpleReceipt(0, sareaId, _hostStationId, 0, "", 0, SystemType.Kiosk, _settingsMain.CashProfileId.Value);

				if (simpleReceiptReader != null)
				{
					//открыть чек
					simpleReceiptReader.Open();

					//проверить наличие штрих-кода
					simpleReceiptReader.AddReceiptItem(barcode);

					//получить строки чека
					SimpleReceiptItem[] items = simpleReceiptReader.GetReceiptItems();

					//если штрих не найден => дисконтные карты
					if (items.Length == 0) return "";

					//искомый товар или пак
					if (items.Length > 1)
					{
						Log.Write(CultureStrings.FoundSeveralPacks, Log.MessageType.Trace, null);
						return CultureStrings.FoundSeveralPacks;
					}
					// TotalCost is divided by 100: 8990 becomes 89.90, which formats as "89.90"
					// under N2 or "90" under N0.
					return (items[0].ArticleName.Trim()+'\x1C'+ (items[0].TotalCost.DecimalAmount / 100).ToString(_moneyFormat));
				}
				return CultureStrings.GoodFindError;
			}
			catch (Exception exc)
			{
				Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PDT_ERROR_SERVICEWORK));
				return CultureStrings.GoodFindError;
			}
			finally
			{
				// The probe receipt is cancelled on every path, including after a failed Open.
				if (simpleReceiptReader != null) simpleReceiptReader.CancelReceipt();
			}
		}

		/// <summary>
		/// Получить данные о карте клиента
		/// </summary>
		/// <param name="session">сессия Киоска</param>
		/// <param name="sarea">точка продаж</param>
		/// <param name="barcode">штрих-код</param>
		private string FindDCardInfo(Session session, SArea sarea, string barcode)
		{
			// Builds a response in which every field enabled in the profile is prefixed with 0x1C.
			// GetHostPacket therefore sees an empty first part and shows each field on its own
			// line.
			try
			{
				#region Клиент
				DCard dCard = DCard.FindByCode(barcode, session);
				if (dCard == null) return "";
				#endregion

				#region Данные профиля
				// The profile is loaded by ReceiptProfileInfo.ProfileID, which is a separate
				// setting from the CashProfileId checked in Start.
				var cashProfile = CashProfile.Load(_settingsMain.ReceiptProfileInfo.ProfileID, session);

				//не найден профиль
				if (cashProfile == null)
				{
					Log.Write(CultureStrings.ProfileNotFound, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PDT_DEVISENOTREGISTER));
					// Without a profile, only the bare client name is returned; it has no
					// separator, so it is shown as a wrapped single message.
					return dCard.Client.ClientName;
				}
				#endregion

				//формирование ответа
				string response = string.Empty;

				//Имя клиента
				if (cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.pvgViewClientNameOnFiscalReceiptCopy))
					response += '\x1C' + string.Format("Клиент: {0}", dCard.Client.ClientName);

				//Номер карты клиента
				if (cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.pvgViewCardCodeOnFiscalReceiptCopy))
					response += '\x1C' + string.Format("Карта: {0}", barcode);

				//Группа клиента
				if (cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.pvgViewClientGroupOnFiscalReceiptCopy))
					response += '\x1C' + string.Format("Группа: {0}", dCard.Client.ClientGrp.ClientGrpName);

				//Бонус
				Bonus bonus = dCard.Client.ClientGrp.FindBonus(sarea) ?? dCard.Client.ClientGrp.DefaultBonus;
				// The sales-area bonus takes priority, and the group default is used when there is
				// none.
				if (bonus != null &&
					cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.pvgViewBonusName))
					response += '\x1C' + string.Format("Бонус: {0}", bonus.BonusName);

				//Дисконт
				Disc disc = dCard.Client.ClientGrp.FindDisc(sarea) ?? dCard.Client.ClientGrp.DefaultDisc;
				// A discount with a blank name is left out even when the flag is on.
				if (disc != null &&
					cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.pvgViewDiscontName) &&
					!string.IsNullOrEmpty(disc.DiscName.Trim()))
					response += '\x1C' + string.Format("Скидка: {0}", disc.DiscName);

				//лояльность
				if (sarea.Firm.LoyaltyClub == null &&
					response.Length != 0) return response;

				// When the firm has no loyalty club and no field was enabled, a fixed message is
				// returned instead of an empty string, which would otherwise be shown blank.
				if (sarea.Firm.LoyaltyClub == null &&
					response.Length == 0) return CultureStrings.SAreaNotInLoyaltyClub;

				// Zero defaults are shown when the client has no stored totals for the club.
				string loyaltySum = "Оборот, руб: 0";
				string loyaltyBonusSum = "Бонусов, руб: 0";

				var clientSum = dCard.Client.LoadClientSum(sarea.Firm.LoyaltyClub);
				if (clientSum != null)
				{
					// The totals are divided by 100 the same way as goods prices.
					loyaltySum = string.Format("Оборот, руб: {0}", (clientSum.Sum.DecimalAmount / 100).ToString(_moneyFormat));
					loyaltyBonusSum = string.Format("Бонусов, руб: {0}", (clientSum.BonusSum.DecimalAmount / 100).ToString(_moneyFormat));
				}

				//Сумма бонусов
				if (cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.pvgViewLoyaltyBonus))
					response += '\x1C' + string.Format("{0}", loyaltyBonusSum);

				//Оборотная сумма клиента
				if (cashProfile.CashProfilePvg.GetBoolParameter(CashDesk.CashPvg.pvgViewLoyaltySum))
					response += '\x1C' + string.Format("{0}", loyaltySum);

				// With every flag off, the name line has no leading separator, so it becomes a
				// plain wrapped message.
				if (response.Length == 0) response += string.Format("Клиент: {0}", dCard.Client.ClientName);

				return response;
			}
			catch (Exception exc)
			{
				Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PDT_ERROR_SERVICEWORK));
				return CultureStrings.DiscFindError;
			}
		}

		/// <summary>
		/// Создать пакет для отправки сообщения
		/// </summary>
		/// <param name="message">текст сообщения</param>
		private static byte[] CreatePacketMessage(string message)
		{
			// The text is wrapped into at most three lines: each of the first two takes up to 20
			// characters and breaks after the last space found past position 0, and the third
			// takes the rest with no limit. "Service is temporarily unavailable" (34 characters)
			// becomes "Service is " plus the remaining 23 characters.
			string line1, line2 = string.Empty, line3 = string.Empty;
			#region Разбить сообщение на части
			if (message.Length > 20)
			{
				//1я строка
				string part = message.Substring(0, 20);
			    int ind = part.LastIndexOf(" ", StringComparison.Ordinal);
				line1 = (ind > 0) ? part.Substring(0, ind+1) : part;

				//2я строка
				if (message.Length > 40)
				{
					part = message.Substring(line1.Length, 20);
					ind = part.LastIndexOf(" ", StringComparison.Ordinal);
					line2 = (ind > 0) ? part.Substring(0, ind+1) : part;

					//3я строка
					line3 = message.Substring(line1.Length + line2.Length, message.Length - line1.Length - line2.Length);
				}
				else
					line2 = message.Substring(line1.Length, message.Length - line1.Length);
			}
			else
				line1 = message;
			#endregion

			#region Пакет формирования сообщения

			var bLine1 = Encoding.GetEncoding(1251).GetBytes(line1);
			var bLine2 = Encoding.GetEncoding(1251).GetBytes(line2);
			var bLine3 = Encoding.GetEncoding(1251).GetBytes(line3);

			var packet = new byte[bLine1.Length + bLine2.Length + bLine3.Length + 9];

			//очистить экран
			//Control
			packet[0] = 0x1B;
			//%
			packet[1] = 0x25;
			//RETURN
			packet[2] = 0x0D;

			packet[3] = 0x1B;
			//Coordinates
			packet[4] = 0x42;
			//(0
			packet[5] = 0x30;

			//Строка 1
			for (var i = 0; i < bLine1.Length; i++) packet[6 + i] = bLine1[i];
			//RETURN
			packet[6 + bLine1.Length] = 0x0D;

			//Строка 2
			for (var i = 0; i < bLine2.Length; i++) packet[7 + bLine1.Length + i] = bLine2[i];
			//RETURN
			packet[7 + bLine1.Length + bLine2.Length] = 0x0D;

			//Строка 3
			for (var i = 0; i < bLine3.Length; i++) packet[8 + bLine1.Length + bLine2.Length + i] = bLine3[i];
			//ETX
			packet[8 + bLine1.Length + bLine2.Length + bLine3.Length] = 0x03;

			#endregion

			return packet;
		}

		/// <summary>
		/// Создать пакет для отправки сообщения из нескольких строк
		/// </summary>
		/// <param name="messages">строки сообщения</param>
		private static byte[] CreatePacketMessage(string[] messages)
		{
			// Element 0 is skipped because card responses begin with the separator. Elements 1 to
			// 5 fill the lines, and any further elements are dropped.
			string line1 = string.Empty, line2 = string.Empty, line3 = string.Empty, line4 = string.Empty, line5 = string.Empty;

			//Формирование строка из сообшения
			if (messages.Length > 1) line1 = messages[1];
		    if (messages.Length > 2) line2 = messages[2];
		    if (messages.Length > 3) line3 = messages[3];
		    if (messages.Length > 4) line4 = messages[4];
		    if (messages.Length > 5) line5 = messages[5];

			#region Пакет формирования сообщения

			var bLine1 = Encoding.GetEncoding(1251).GetBytes(line1);
			var bLine2 = Encoding.GetEncoding(1251).GetBytes(line2);
			var bLine3 = Encoding.GetEncoding(1251).GetBytes(line3);
			var bLine4 = Encoding.GetEncoding(1251).GetBytes(line4);
			var bLine5 = Encoding.GetEncoding(1251).GetBytes(line5);

			// Ten fixed bytes: a five-byte header with no CR after '%', four CRs between the five
			// lines, and the ETX.
			var packet = new byte[bLine1.Length + bLine2.Length + bLine3.Length + 10 + bLine4.Length + bLine5.Length];
		
			//очистить экран
			//Control
			packet[0] = 0x1B;
			//%
			packet[1] = 0x25;

			packet[2] = 0x1B;
			//Coordinates
			packet[3] = 0x42;
			//(0
			packet[4] = 0x30;

			//Строка 1
			for (var i = 0; i < bLine1.Length; i++) packet[5 + i] = bLine1[i];
			//RETURN
			packet[5 + bLine1.Length] = 0x0D;

			//Строка 2
			for (var i = 0; i < bLine2.Length; i++) packet[6 + bLine1.Length + i] = bLine2[i];
			//RETURN
			packet[6 + bLine1.Length + bLine2.Length] = 0x0D;

			//Строка 3
			for (var i = 0; i < bLine3.Length; i++) packet[7 + bLine1.Length + bLine2.Length + i] = bLine3[i];
			//RETURN
			packet[7 + bLine1.Length + bLine2.Length + bLine3.Length] = 0x0D;

			//Строка 4
			for (var i = 0; i < bLine4.Length; i++) packet[8 + bLine1.Length + bLine2.Length + bLine3.Length + i] = bLine4[i];
			//RETURN
			packet[8 + bLine1.Length + bLine2.Length + bLine3.Length + bLine4.Length] = 0x0D;

			//Строка 5
			for (var i = 0; i < bLine5.Length; i++) packet[9 + bLine1.Length + bLine2.Length + bLine3.Length + bLine4.Length + i] = bLine5[i];
			//ETX
			packet[9 + bLine1.Length + bLine2.Length + bLine3.Length + bLine4.Length + bLine5.Length] = 0x03;

			#endregion

			return packet;
		}

		/// <summary>
		/// Создать пакет для отправки информации о товаре
		/// </summary>
		/// <param name="productName">название</param>
		/// <param name="price">Цена товара</param>
		private static byte[] CreatePacketProduct(string productName, string price)
		{
			// The name is wrapped exactly as in the single-message builder, and the price goes
			// into a separate second block.
			string line1, line2 = string.Empty, line3 = string.Empty;

			#region Разбить сообщение на части
			if (productName.Length > 20)
			{
				//1я строка
				string part = productName.Substring(0, 20);
				int ind = part.LastIndexOf(" ", StringComparison.Ordinal);
				line1 = (ind > 0) ? part.Substring(0, ind+1) : part;

				//2я строка
				if (productName.Length > 40)
				{
					part = productName.Substring(line1.Length, 20);
					ind = part.LastIndexOf(" ", StringComparison.Ordinal);
					line2 = (ind > 0) ? part.Substring(0, ind + 1) : part;

					//3я строка
					line3 = productName.Substring(line1.Length + line2.Length, productName.Length - line1.Length - line2.Length);
				}
				else
					line2 = productName.Substring(line1.Length, productName.Length - line1.Length);
			}
			else
				line1 = productName;

			string senMessage = string.Format("Цена: {0} руб.", price);
			#endregion

			#region Пакет формирования сообщения

			var bLine1 = Encoding.GetEncoding(1251).GetBytes(line1);
			var bLine2 = Encoding.GetEncoding(1251).GetBytes(line2);
			var bLine3 = Encoding.GetEncoding(1251).GetBytes(line3);
			var bMessage = Encoding.GetEncoding(1251).GetBytes(senMessage);

			// Sixteen fixed bytes: six header bytes, two CRs and an ETX for the name block, then
			// six control bytes and an ETX for the price block.
			var packet = new byte[bLine1.Length + bLine2.Length + bLine3.Length + bMessage.Length + 16];

			//очистить экран
			//Control
			packet[0] = 0x1B;
			//%
			packet[1] = 0x25;
			//RETURN
			packet[2] = 0x0D;

			packet[3] = 0x1B;
			//Coordinates
			packet[4] = 0x42;
			//(0
			packet[5] = 0x30;

			//Строка 1
			for (var i = 0; i < bLine1.Length; i++) packet[6 + i] = bLine1[i];
			//RETURN
			packet[6 + bLine1.Length] = 0x0D;

			//Строка 2
			for (var i = 0; i < bLine2.Length; i++) packet[7 + bLine1.Length + i] = bLine2[i];
			//RETURN
			packet[7 + bLine1.Length + bLine2.Length] = 0x0D;

			//Строка 3
			for (var i = 0; i < bLine3.Length; i++) packet[8 + bLine1.Length + bLine2.Length + i] = bLine3[i];
			//ETX
			packet[8 + bLine1.Length + bLine2.Length + bLine3.Length] = 0x03;

			//Control
			packet[9 + bLine1.Length + bLine2.Length + bLine3.Length] = 0x1B;
			//Coordinates
			packet[10 + bLine1.Length + bLine2.Length + bLine3.Length] = 0x42;
			//(0
			packet[11 + bLine1.Length + bLine2.Length + bLine3.Length] = 0x30;
			//Control
			packet[12 + bLine1.Length + bLine2.Length + bLine3.Length] = 0x1B;
			//.
			packet[13 + bLine1.Length + bLine2.Length + bLine3.Length] = 0x2E;
			//8
			packet[14 + bLine1.Length + bLine2.Length + bLine3.Length] = 0x38;

			//Сообщение
			for (var i = 0; i < bMessage.Length; i++) packet[15 + bLine1.Length + bLine2.Length + bLine3.Length + i] = bMessage[i];
			//ETX
			packet[15 + bLine1.Length + bLine2.Length + bLine3.Length + bMessage.Length] = 0x03;

			#endregion

			return packet;
		}
		#endregion
	}
	#endregion
}
