/*
 * Runs a single TCP server that answers barcode strings sent by remote stations with product,
 * discount-card or certificate details, each packed as a JSON command. Start loads the settings,
 * opens the database and begins asynchronous accepts. Each accepted connection is then served on
 * its own callback thread: it reads a barcode, resolves it through GetBarcodeInfo and writes the
 * packed reply back. GetBarcodeInfo tries, in order, a QR code with a price, a goods lookup
 * through a temporary receipt that is cancelled afterwards, a discount card, and finally an online
 * certificate fetched over HTTP. The accept callbacks and Stop share a client table keyed by
 * remote IP address. Stop closes every connection, the listener and the database, then clears the
 * singleton so the next GetUniqueInstance builds a fresh instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.Globals.Threads;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents.Services;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.MobileDataServer.Service;
using QuaneRen.MP2003.Wrappers;
using ServerAndroidScannerService.Commands;
using ServerAndroidScannerService.Dtos;
using ServerAndroidScannerService.Enums;

namespace ServerAndroidScannerService
{
    /// <summary>
    /// Created only through GetUniqueInstance. It implements the start/stop contract of
    /// IRunableService and reports its end through the EndService event.
    /// </summary>
    internal class ServiceManager : IRunableService
    {
        /// <summary>
        /// Holds the single instance. Stop sets it back to null, so an instance that was stopped is
        /// never handed out again.
        /// </summary>
        private static ServiceManager _kioskServiceMgr;

        /// <summary>
        /// Сохранение единственного экземпляра класса
        /// </summary>
        private static readonly object Guard;

        /// <summary>
        /// Backing delegate for EndService. Start raises it on failure and Stop raises it on
        /// shutdown.
        /// </summary>
        private EventHandler<SafeThread.EndEventArgs> _serviceEndEvent;

        /// <summary>
        /// Database connection opened in Start and closed in Stop, or in Start when Start fails.
        /// </summary>
        private readonly MPBaseMediator _dataBase = new MPBaseMediator();
        /// <summary>
        /// Listener created in Start when it is null and set back to null in Stop. Its presence
        /// alone decides IsRunning.
        /// </summary>
        protected TcpListener Server;

        /// <summary>
        /// Settings loaded in Start. They supply the port, the cash profile and the mapping from a
        /// station to its sales area.
        /// </summary>
        private SettingsMain _settingsMain;

        /// <summary>
        /// Serializes Start and Stop, and also guards changes to _clients when a new connection
        /// registers.
        /// </summary>
        private readonly object _startStopGuard = new object();

        /// <summary>
        /// System id of the host taken from the guest session in Start. It is passed as the station
        /// when receipts are built.
        /// </summary>
        private int _hostStationId;

        /// <summary>
        /// Open connections keyed by the remote IP address string, so each address holds at most
        /// one entry.
        /// </summary>
        private Dictionary<string, TcpClient> _clients;

        /// <summary>
        /// Set by Stop so accept callbacks that run afterwards do nothing, stay silent on errors
        /// and skip their own cleanup.
        /// </summary>
        private bool _isStoped = false;

        /// <summary>
        /// Format for loyalty sums: "N0" drops the fractional part, while "N2" keeps two decimals,
        /// so 1234.5 shows as 1,235 or 1,234.50 in the current culture.
        /// </summary>
        private string _moneyFormat = "N0";

        private ServiceManager()
        {
            // Reads the coin setting once, so a later change to Money.DoNotShowCoins has no effect
            // on an existing instance.
            _moneyFormat = Money.DoNotShowCoins ? "N0" : "N2";
        }

        static ServiceManager()
        {
            Guard = new object();
        }

        internal static ServiceManager GetUniqueInstance()
        {
            // The lock makes concurrent first calls share one instance instead of each creating
            // its own.
            lock (Guard)
                return _kioskServiceMgr ?? (_kioskServiceMgr = new ServiceManager());
        }

        public void Start()
        {
            // The lock is taken by hand because the "already running" branch must release it
            // before throwing, while the try/finally below releases it on every other path.
            Monitor.Enter(this._startStopGuard);
            if (IsRunning)
            {
                Monitor.Exit(this._startStopGuard);
                throw new DeviceException(CultureStrings.ServiceAlreadyRunning);
            }
            try
            {
                // The guest session is only used to read the host system id; nothing here keeps it
                // open or closes it.
                Session session = ManagementService.GetUniqueInstance().OpenGuestSession(true);
                _hostStationId = session.EnviromentSettings.SystemID;
                _dataBase.Open(null, false, false);
                _settingsMain = new SettingsMain(_dataBase);
                _settingsMain.Load();

                // A cash profile is required, because every goods lookup builds its receipt from
                // CashProfileId.
                if (_settingsMain.CashProfileId == null)
                    throw new MPException(CultureStrings.CashProfileNotSelected);
                // Starts each run with an empty client table and clears the stop flag, so the
                // accept callbacks work again after an earlier Stop.
                _clients = new Dictionary<string, TcpClient>();
                _isStoped = false;

                if (Server == null)
                    Server = new TcpListener(IPAddress.Parse("0.0.0.0"), _settingsMain.ServerPort);

                Server.Start();

                // Only the first accept is started here; each callback starts the next one.
                Server.BeginAcceptTcpClient(OnAcceptTcpClient, Server);

                Log.Write(string.Format(CultureStrings.ServerStarted, _settingsMain.ServerPort), Log.MessageType.Confirmation,
                          MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServerStarted));

            }
            catch (Exception exp)
            {
                Log.Write(exp,
                          MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServerStartedException));

                // Closes the database again so a failed start leaves nothing open, then reports
                // the failure and rethrows.
                _dataBase?.Close();

                // Passes true and the exception, where Stop passes false and null.
                _serviceEndEvent?.Invoke(this, new SafeThread.EndEventArgs(true, exp));

                throw;
            }
            finally
            {
                Monitor.Exit(this._startStopGuard);
            }
        }

        public void Stop()
        {
            lock (this._startStopGuard)
            {
                // Set before anything is closed, so accept callbacks that fail because of the
                // shutdown neither log the failure nor touch _clients.
                _isStoped = true;

                // Closes all client connections, retrying the whole pass up to three times if it
                // throws.
                CloseClient(3);

                if (Server != null)
                {
                    Server.Stop();
                    // Clearing the listener makes IsRunning false and makes the next Start create
                    // a new listener on the port then configured.
                    Server = null;
                }
                _dataBase?.Close();
                _serviceEndEvent?.Invoke(this, new SafeThread.EndEventArgs(false, null));
                // Drops the singleton, so a later GetUniqueInstance returns a new, unstarted
                // instance.
                _kioskServiceMgr = null;
            }
        }

        public bool IsRunning => Server != null;

        public event EventHandler<SafeThread.EndEventArgs> EndService
        {
            add { _serviceEndEvent += value; }
            remove
            {
                // Skips removal when no handler is attached.
                if (_serviceEndEvent != null)
                    _serviceEndEvent -= value;
            }
        }

        /// <summary>
        /// Accept callback. It also serves the accepted connection for its whole lifetime on the
        /// same thread, answering one barcode per read until the peer closes.
        /// </summary>
        private void OnAcceptTcpClient(IAsyncResult result)
        {
            string stationId = string.Empty;
            TcpClient client = null;
            try
            {
                if (!_isStoped)
                {
                    TcpListener listener = (TcpListener)result.AsyncState;
                    // Starts the next accept before finishing this one, so further stations can
                    // connect while this thread stays in the read loop below.
                    listener.BeginAcceptTcpClient(OnAcceptTcpClient, Server);
                    client = listener.EndAcceptTcpClient(result);

                    NetworkStream stream = client.GetStream();
                    // The remote IP address string identifies the station. It is the key in
                    // _clients and is used to look up the station's sales area.
                    stationId = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                    lock (this._startStopGuard)
                    {
                        // A station that connects again from the same address has its old
                        // connection closed first. The one-second pause happens while the lock is
                        // still held.
                        if (_clients.ContainsKey(stationId))
                        {
                            try
                            {
                                _clients[stationId].GetStream().Close();
                                _clients[stationId].Close();
                                Thread.Sleep(1000);
                            }
                            catch (Exception)
                            {
                                // ignored
                            }
                        }
                            
                        _clients[stationId] = client; // a station that reconnects replaces its old connection
                    }

                    Console.WriteLine("Start thread");

                    // Each pass reads up to 255 bytes as a single request, so a barcode split
                    // across reads is treated as two requests.
                    while (client.Connected)
                    {
                        Console.WriteLine("Start " + DateTime.Now.ToString("hh.mm.ss.ffffff"));
                        var buffer = new byte[255];
                        var readBytes = stream.Read(buffer, 0, buffer.Length);

                        if (readBytes > 0)
                        {
                            var barcode = Encoding.UTF8.GetString(buffer, 0, readBytes);
                            // Keeps only the last non-empty line, so "123\r\n456\r\n" gives "456".
                            // If the data holds only line breaks, the raw text is kept.
                            var bList = barcode.Split(new[] { '\n', '\r' },
                                                      StringSplitOptions.RemoveEmptyEntries);

                            if (bList.Length > 0)
                            {
                                barcode = bList[bList.Length - 1];
                            }

                            // Every request gets exactly one packed reply, including error
                            // replies, because GetBarcodeInfo catches its own exceptions.
                            var commandToSend =
                                Converter.PackCommand(GetBarcodeInfo(stationId, barcode));

                            Thread.Sleep(50);

                            stream.Write(commandToSend, 0, commandToSend.Length);
                        }
                        else
                        {
                            // A read of 0 bytes means the peer finished sending. The zero-length
                            // write sends nothing, and the loop ends.
                            stream.Write(new byte[0], 0, 0);
                            break;
                        }
                        Thread.Sleep(50);
                    }

                    Console.WriteLine("Stop thread");

                }
            }
            catch (SocketException e) when (e.ErrorCode == 10004)
            {
                // ignored
            }
            catch (Exception e)
            {
                // Errors caused by the shutdown are not logged.
                if (!_isStoped)
                    Log.Write(e, this);
            }
            finally
            {
                if (!string.IsNullOrEmpty(stationId))
                {
                    // Removes the entry only if it still points to this connection. A station that
                    // reconnected has already been replaced, and its new connection must stay.
                    // After Stop, the table was already cleared.
                    if (_clients.ContainsKey(stationId) && _clients[stationId] == client && !_isStoped)
                    {
                        try
                        {
                            _clients[stationId].Close();
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                        _clients.Remove(stationId);
                    }
                }
            }
        }

        /// <summary>
        /// Closes and forgets every client connection. If the pass throws, it waits 50 ms and tries
        /// again until count attempts are used up. After that, any remaining connections stay in
        /// the table.
        /// </summary>
        private void CloseClient(int count)
        {
            while (count > 0)
            {
                try
                {
                    // Enumeration throws if an accept callback changes _clients meanwhile, which
                    // is what the retry loop absorbs.
                    foreach (KeyValuePair<string, TcpClient> client in _clients)
                    {
                        try
                        {
                            client.Value.Close();
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }

                    _clients.Clear();

                    // A full pass succeeded, so the loop ends.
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
        /// Returns the media URL for the station's sales area. It gives null when the station has
        /// no area, the area is 0, there is no cash profile or an error occurs, and an empty string
        /// when the receipt has no URL. It opens a throwaway receipt just to read the URL and
        /// always cancels it.
        /// </summary>
        private string GetContent(string stationId)
        {
            SimpleReceipt receiptWrapper = null;
            try
            {
                var saId = _settingsMain.GetDeviceSArea(stationId);
                if (saId == null)
                {
                    Log.Write(string.Format(CultureStrings.DeviceIsAbsent, stationId),
                              Log.MessageType.Detail,
                              MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.DeviceIsAbsent));
                    return null;
                }
                // An area id of 0 counts as unassigned, just like a missing one.
                if (saId == 0)
                {
                    Log.Write(string.Format(CultureStrings.DeviceSAreaIsZero, stationId),
                              Log.MessageType.Detail,
                              MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.DeviceIsAbsent));
                    return null;
                }
                if (_settingsMain.CashProfileId != null)
                    receiptWrapper = new SimpleReceipt(0,
                                                 saId.Value,
                                                 _hostStationId, 0, "", 0,
                                                 SystemType.PDT,
                                                 _settingsMain.CashProfileId.Value);
                if (receiptWrapper != null)
                {
                    receiptWrapper.Open();
                    if (!String.IsNullOrEmpty(receiptWrapper.CurrentMediaUrl))
                        return receiptWrapper.CurrentMediaUrl;
                    else return "";
                }
                else return null;
            }
            catch (Exception ex)
            {
                Log.Write(ex,
                          MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServerStartedException));
                return null;
            }
            finally
            {
                // The receipt exists only to read data, so it is cancelled on every path,
                // including early returns and exceptions.
                receiptWrapper?.CancelReceipt();
            }
        }
        /// <summary>
        /// Turns one barcode into the reply command. A barcode of the form "code;price" is looked
        /// up as a QR product with that price. Otherwise it tries goods, then a discount card, then
        /// an online certificate, and returns the first hit or a not-found error. Every exception
        /// becomes an error command, so callers always get a command to send.
        /// </summary>
        private TcpCommand GetBarcodeInfo(string stationId, string barcode)
        {
            Session session = null;
            try
            {
                var sareaId = _settingsMain.GetDeviceSArea(stationId);
                if (sareaId == null)
                {
                    Log.Write(string.Format(CultureStrings.DeviceIsAbsent, stationId),
                              Log.MessageType.Detail,
                              MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.DeviceIsAbsent));
                    // A station without a sales area gets an out-of-service reply instead of a
                    // search result.
                    return new TcpCommand(MsgCmd.ErrorConnection, CultureStrings.OutOfService);
                }
                if (sareaId == 0)
                {
                    Log.Write(string.Format(CultureStrings.DeviceSAreaIsZero, stationId),
                              Log.MessageType.Detail,
                              MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.DeviceIsAbsent));
                    return new TcpCommand(MsgCmd.ErrorConnection, CultureStrings.OutOfService);
                }

                var splitBarcode = barcode.Split(';');
                // More than one ';' is rejected, so "a;b;c" is an invalid-format error.
                if (splitBarcode.Length > 2)
                {
                    Log.Write(CultureStrings.InvalidBarcodeFormat,
                              Log.MessageType.Detail,
                              MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.DeviceIsAbsent));

                    return new TcpCommand(MsgCmd.ErrorSearch, CultureStrings.InvalidBarcodeFormat);
                }

                if (splitBarcode.Length == 2)
                {
                    var barcodeCode = splitBarcode[0];
                    decimal barcodePrice;
                    // Both separators are accepted: "ABC;12,50" and "ABC;12.50" both give the code
                    // ABC and the price 12.50.
                    if (!decimal.TryParse(splitBarcode[1].Replace(",", "."), NumberStyles.Any,
                        CultureInfo.InvariantCulture, out barcodePrice))
                    {
                        Log.Write(CultureStrings.InvalidBarcodeFormat,
                            Log.MessageType.Detail,
                            MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.DeviceIsAbsent));

                        return new TcpCommand(MsgCmd.ErrorSearch, CultureStrings.ConvertPriceQrError);
                    }

                    var productQrInfo = FindGoodInfo(sareaId.Value, barcodeCode, stationId, true, barcodePrice);

                    // A QR barcode never falls through to card or certificate lookup; a miss is
                    // reported as not found straight away.
                    return productQrInfo ?? new TcpCommand(MsgCmd.ErrorSearch, CultureStrings.InfoNotFound);
                }

                // FindGoodInfo returns null only when the receipt found no item, so a failed or
                // failing goods lookup returns its error here instead of trying cards.
                var productInfo = FindGoodInfo(sareaId.Value, barcode, stationId, false);
                if (productInfo != null)
                    return productInfo;

                // The session is opened only when the goods lookup misses, and the finally block
                // closes it.
                session = ManagementService.GetUniqueInstance().OpenGuestSession(true);
                var sarea = SArea.FindAlive(sareaId.Value, session);
                if (sarea == null)
                {
                    Log.Write(string.Format(CultureStrings.SAreaNotFound, sareaId.Value),
                              Log.MessageType.Detail,
                              MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.DeviceIsAbsent));
                    return new TcpCommand(MsgCmd.ErrorConnection, CultureStrings.OutOfService);
                }

                productInfo = FindDCardInfo(session, sarea, barcode, stationId);
                if (productInfo != null)
                    return productInfo;

                // Runs only when no card matched the barcode.
                productInfo = FindOnlineCertificateInfo(session, barcode);
                if (productInfo != null)
                    return productInfo;

                return new TcpCommand(MsgCmd.ErrorSearch, CultureStrings.InfoNotFound);
            }
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServerStartedException));
                return new TcpCommand(MsgCmd.ErrorSearch, CultureStrings.ServiceErrorResponse);
            }
            finally
            {
                session?.Close();
            }
        }

        /// <summary>
        /// Wraps the product data together with the price read from the QR code into a ProductQr
        /// command.
        /// </summary>
        private TcpCommand CreateProductQrTcpCommand(SimpleReceiptItem[] receiptItems, string stationId, decimal priceQr)
        {
            var productQrDto = new ProductQrDto(
                CreateProductDto(receiptItems, stationId),
                priceQr);

            return new TcpCommand(MsgCmd.ProductQr, JsonConvert.SerializeObject(productQrDto));
        }

        /// <summary>
        /// Uses only the first item; FindGoodInfo passes exactly one. An offline certificate item
        /// is answered as a certificate whose nominal comes from the item price, and every other
        /// item as a product.
        /// </summary>
        private TcpCommand CreateProductTcpCommand(SimpleReceiptItem[] receiptItems, string stationId)
        {
            if (receiptItems[0].IsOfflineCertificate == true)
            {
                var certificateDto = new CertificateDto(CertificateType.Offline)
                {
                    Nominal = receiptItems[0].Price.DecimalAmount / 100
                };

                return new TcpCommand(MsgCmd.Certificate, JsonConvert.SerializeObject(certificateDto));
            }

            var productDto = CreateProductDto(receiptItems, stationId);
            return new TcpCommand(MsgCmd.ProductDto, JsonConvert.SerializeObject(productDto));
        }

        /// <summary>
        /// Fills the product data from the first item. The price is its total cost divided by 100,
        /// so 12345 becomes 123.45. The image bytes are sent only when an image is set. The media
        /// URL costs a second receipt through GetContent.
        /// </summary>
        private ProductDto CreateProductDto(SimpleReceiptItem[] receiptItems, string stationId)
        {
            return new ProductDto
            {
                ImageData = (receiptItems[0].Image == null) ? null : receiptItems[0].ImageArray,
                Name = receiptItems[0].ArticleName.Trim(),
                Price = receiptItems[0].TotalCost.DecimalAmount / 100,
                MediaUrl = GetContent(stationId)
            };
        }

        /// <summary>
        /// Looks up the barcode by adding it to a temporary receipt for the sales area. It returns
        /// null when nothing was added, so the caller can try cards. It returns an error when
        /// several packs match or when no cash profile is set, and otherwise a product or QR
        /// product command. The receipt is always cancelled.
        /// </summary>
        private TcpCommand FindGoodInfo(int sareaId, string barcode, string stationId, bool isQr, decimal priceQr = 0)
        {
            SimpleReceipt receiptWrapper = null;
            try
            {
                if (_settingsMain.CashProfileId != null)
                    receiptWrapper = new SimpleReceipt(
                        0,
                        sareaId,
                        _hostStationId,
                        0,
                        "", 0,
                        SystemType.PDT,
                        _settingsMain.CashProfileId.Value);

                if (receiptWrapper != null)
                {
                    receiptWrapper.Open();
                    receiptWrapper.AddReceiptItem(barcode);
                    SimpleReceiptItem[] receipts = receiptWrapper.GetReceiptItems();
                    // An empty item list is the only case that lets GetBarcodeInfo go on to card
                    // and certificate lookup.
                    if (receipts.Length == 0)
                        return null;
                    if (receipts.Length > 1)
                    {
                        Log.Write(CultureStrings.FoundSeveralPacks,
                                  Log.MessageType.Detail,
                                  MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.DeviceIsAbsent));
                        // One barcode matching several packs cannot be answered with a single
                        // product, so it is reported as an error.
                        return new TcpCommand(MsgCmd.ErrorSearch, CultureStrings.FoundSeveralPacks);
                    }

                    if (isQr)
                        return CreateProductQrTcpCommand(receipts, stationId, priceQr);

                    return CreateProductTcpCommand(receipts, stationId);
                }

                // Without a cash profile no receipt can be built, and this is reported as a lookup
                // error rather than null.
                return new TcpCommand(MsgCmd.ErrorSearch, string.Format(CultureStrings.GoodFindError, barcode));
            }
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServerStartedException));
                return new TcpCommand(MsgCmd.ErrorSearch, string.Format(CultureStrings.GoodFindError, barcode));
            }
            finally
            {
                // Cancelled on every path so the lookup leaves no open receipt behind.
                receiptWrapper?.CancelReceipt();
            }
        }

        /// <summary>
        /// Returns null when the barcode is no discount card. Otherwise it builds the card reply
        /// from the client and group fields that the receipt profile switches on, plus loyalty
        /// totals when a loyalty club exists. Exceptions become an error command.
        /// </summary>
        private TcpCommand FindDCardInfo(Session session, SArea sarea, string barcode, string stationId)
        {
            try
            {
                var dCard = DCard.FindByCode(barcode, session);
                if (dCard == null)
                    return null;

                // Loads the profile through ReceiptProfileInfo.ProfileID, not through the
                // CashProfileId used for receipts.
                var cashProfile = CashProfile.Load(_settingsMain.ReceiptProfileInfo.ProfileID, session);
                if (cashProfile == null)
                {
                    Log.Write(string.Format(CultureStrings.ProfileNotFound, _settingsMain.ReceiptProfileInfo.ProfileID),
                              Log.MessageType.Detail,
                              MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.DeviceIsAbsent));
                    return new TcpCommand(MsgCmd.ErrorConnection,
                                          $"Профиль киоска для клиента {dCard.Client.ClientName} не найден.");
                }
                var cardInfo = new CardDto();

                // Stays true only while no profile switch has added a field to the reply; it
                // decides the two fallbacks below.
                var onlyBarcode = true;

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.ShowClientName))
                {
                    cardInfo.Name = dCard.Client.ClientName;
                    onlyBarcode = false;
                }

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.ShowClientBarcode))
                {
                    cardInfo.Barcode = barcode;
                    onlyBarcode = false;
                }

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.ShowClientGrpName))
                {
                    cardInfo.Group = dCard.Client.ClientGrp.ClientGrpName;
                    onlyBarcode = false;
                }

                // The group's bonus for this sales area takes priority, then the group default.
                var bonus = dCard.Client.ClientGrp.FindBonus(sarea) ?? dCard.Client.ClientGrp.DefaultBonus;
                if (bonus != null && cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.ShowClientBonusName))
                {
                    cardInfo.Bonus = bonus.BonusName;
                    onlyBarcode = false;
                }

                var disc = dCard.Client.ClientGrp.FindDisc(sarea) ?? dCard.Client.ClientGrp.DefaultDisc;
                // A discount whose name is blank after trimming is not shown.
                if (disc != null && cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.ShowClientDiscName) && !string.IsNullOrEmpty(disc.DiscName.Trim()))
                {
                    cardInfo.Discount = disc.DiscName;
                    onlyBarcode = false;
                }

                // With no loyalty club and nothing enabled, the reply carries an empty card,
                // without loyalty data and without a media URL.
                if ((sarea.Firm.LoyaltyClub == null) && onlyBarcode)
                {
                    return new TcpCommand(MsgCmd.CardDto,
                                          JsonConvert.SerializeObject(cardInfo));
                }
                if ((sarea.Firm.LoyaltyClub == null) && onlyBarcode)
                {
                    Log.Write(CultureStrings.SAreaNotInLoyaltyClub,
                              Log.MessageType.Confirmation,
                              MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.DeviceIsAbsent));

                    return new TcpCommand(MsgCmd.ErrorConnection,
                                          CultureStrings.SAreaNotInLoyaltyClub);
                }

                // These labels are sent with zero values when the client has no sums for the club.
                var loyaltySum = "Оборот: 0";
                var loyaltyBonusSum = "Бонусов: 0";
                var clientSum = dCard.Client.LoadClientSum(sarea.Firm.LoyaltyClub);
                if (clientSum != null)
                {
                    // Sums are divided by 100 and formatted with _moneyFormat, so 123450 shows as
                    // 1,235 under "N0" or as 1,234.50 under "N2".
                    loyaltySum = $"Оборот: {(clientSum.Sum.DecimalAmount / 100).ToString(_moneyFormat)}";
                    loyaltyBonusSum = $"Бонусов: {(clientSum.BonusSum.DecimalAmount / 100).ToString(_moneyFormat)}";
                }

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.ShowClientLoyaltyBonusSum))
                {
                    cardInfo.LoyaltyBonusSum = loyaltyBonusSum;
                    onlyBarcode = false;
                }

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.ShowClientLoyaltySum))
                {
                    cardInfo.LoyaltySum = loyaltySum;
                    onlyBarcode = false;
                }

                // When the profile enables nothing, the client name is still sent so the reply is
                // not empty.
                if (onlyBarcode)
                    cardInfo.Name = dCard.Client.ClientName;

                cardInfo.MediaUrl = GetContent(stationId);

                return new TcpCommand(MsgCmd.CardDto, JsonConvert.SerializeObject(cardInfo));
            }
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServerStartedException));
                return new TcpCommand(MsgCmd.ErrorSearch, string.Format(CultureStrings.DiscFindError, barcode));
            }
        }

        /// <summary>
        /// Composite format for the certificate service base address. The placeholder takes the
        /// server value from the cash profile, followed by a fixed path segment.
        /// </summary>
        private readonly string ServerFulPath = @"http://{0}/18BC649B-5C23-4cac-BF2A-096F1AAAE206";
        /// <summary>
        /// Filled by FindOnlineCertificateInfo before each request and read by
        /// RequestSqlPlaginAndFillCertificate, so the two must run in that order.
        /// </summary>
        private string ServerPathFromCash;
        /// <summary>
        /// Request format: {0} is the base address built from ServerFulPath, and {1} is the escaped
        /// certificate key.
        /// </summary>
        private string UrlGetCertificateInfo = @"{0}/GetCertInfo?cert_key={1}";
        /// <summary>
        /// HTTP timeout in milliseconds, set before each request from the profile value given in
        /// seconds.
        /// </summary>
        private int _timeout;

        /// <summary>
        /// Looks the barcode up as an online certificate. It returns null when the profile has no
        /// certificate server, so the caller reports not found. Otherwise it returns a certificate
        /// command, and any failure, including a certificate that is not found, comes back as a
        /// certificate lookup error.
        /// </summary>
        private TcpCommand FindOnlineCertificateInfo(Session session, string barcode)
        {
            try
            {
                var cashProfile = CashProfile.Load(_settingsMain.ReceiptProfileInfo.ProfileID, session);
                ServerPathFromCash = cashProfile.CashProfileSPvg.GetStrParameter(CashSPvg.OnlineCertificateServerURL);
                // The profile value is in seconds, so 30 gives a timeout of 30000 ms.
                _timeout = cashProfile.CashProfilePvg.GetIntParameter(CashPvg.HttpClientTimeout)*1000;
                if (string.IsNullOrEmpty(ServerPathFromCash))
                {
                    return null;
                }
                var certificateInfo = new CertificateDto(CertificateType.Online);
                // Fills certificateInfo in place, or throws when the certificate cannot be read.
                RequestSqlPlaginAndFillCertificate(UrlGetCertificateInfo, barcode, certificateInfo);

                return new TcpCommand(MsgCmd.Certificate, JsonConvert.SerializeObject(certificateInfo));
            }
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServerStartedException));
                return new TcpCommand(MsgCmd.ErrorSearch, string.Format(CultureStrings.CertificateFindError, barcode));
            }
        }

        /// <summary>
        /// Sends a GET for the certificate key and reads the XML reply into the DTO. Each of
        /// cert_value, sum and is_lock must occur exactly once. Any failure, including a missing
        /// tag, is logged and rethrown as a single DeviceException that wraps the original.
        /// </summary>
        private void RequestSqlPlaginAndFillCertificate(string urlRequest, string certificateKey, CertificateDto certificateDto)
        {
            var httpWebRequest =
                (HttpWebRequest)WebRequest.Create(string.Format(urlRequest, string.Format(ServerFulPath, ServerPathFromCash),
                    Uri.EscapeDataString(certificateKey)));
            try
            {
                httpWebRequest.Timeout = _timeout;
                using (var response = httpWebRequest.GetResponse())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        var doctXml = new System.Xml.XmlDocument();
                        // With no resolver, the parser does not fetch external resources that the
                        // reply refers to.
                        doctXml.XmlResolver = null;
                        if (stream != null)
                        {
                            doctXml.Load(stream);
                            var certValueNodeList = doctXml.GetElementsByTagName("cert_value");
                            if (certValueNodeList.Count == 1)
                            {
                                // Amounts arrive as integers in hundredths, so a cert_value of
                                // 5000 gives a nominal of 50.
                                var certValue = int.Parse(certValueNodeList[0].InnerText);
                                certificateDto.Nominal = (decimal)certValue / 100;
                            }
                            else
                            {
                                throw new DeviceException("Сертификат не найден!");
                            }
                            var certBalanceNodeList = doctXml.GetElementsByTagName("sum");
                            if (certBalanceNodeList.Count == 1)
                            {
                                var certBalance = int.Parse(certBalanceNodeList[0].InnerText);
                                certificateDto.Balance = (decimal)certBalance / 100;
                            }
                            else
                            {
                                throw new DeviceException("Сертификат не найден!");
                            }
                            var certIsLockNodeList = doctXml.GetElementsByTagName("is_lock");
                            if (certIsLockNodeList.Count == 1)
                            {
                                // bool.Parse accepts only true or false, ignoring case; any other
                                // text throws and ends in the wrapping exception below.
                                var certValue = bool.Parse(certIsLockNodeList[0].InnerText);
                                certificateDto.LockedState = certValue ? "Заблокирован" : "Не заблокирован";
                            }
                            else
                            {
                                throw new DeviceException("Сертификат не найден!");
                            }
                        }
                        else
                        {
                            throw new DeviceException("Сертификат не найден!");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                // The original error is kept as the inner exception, and the caller turns this
                // into a certificate lookup error reply.
                throw new DeviceException("Сервер сертификатов недоступен!", e);
            }
        }


    }
}
