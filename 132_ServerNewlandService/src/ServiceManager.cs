/*
 * Runs a TCP server that answers barcode scans from networked terminals: each read from a
 * connection is taken as a barcode, and the reply is a byte packet holding either an article name
 * and price or discount-card client details. Start loads settings through a database mediator and
 * opens a listener. Each accepted connection is served inside the accept callback, which first
 * re-arms accepting and then loops reading and replying until the peer closes. Replies flow from
 * GetHostPacket to GetBarcodeInfo, which tries FindGoodInfo and then FindDCardInfo. The resulting
 * text, with fields split by character 0x1C, picks one of three packet builders, while Start, Stop
 * and the client table share one lock.
 */
namespace ServerNewlandService
{
    using System;
    using System.Collections.Generic;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    using QuaneRen.Globals;
    using QuaneRen.Devices;
    using QuaneRen.Globals.Threads;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.Globals.CashDesk;
    using QuaneRen.MP2003.Documents.Domain;
    using QuaneRen.MP2003.Wrappers;
    using QuaneRen.MP2003.Documents.Services;
    using QuaneRen.MP2003.MobileDataServer.Service;
    using QuaneRen.MP2003.DataProviders;
    using QuaneRen.Globals.Units;

    /// <summary>
    /// There is one shared instance between Stop calls; it holds the listener, the per-address
    /// client table and the loaded settings that every connection reads.
    /// </summary>
    internal class ServiceManager : IRunableService
    {
        #region Members

        /// <summary>
        /// Opened in Start and closed both when Start fails and in Stop; SettingsMain reads through
        /// it.
        /// </summary>
        private readonly MPBaseMediator _dataBase = new MPBaseMediator();
        /// <summary>
        /// Null until Start loads it; connection handlers read IsCheckDigit, the
        /// device-to-sales-area mapping, the cash profile id and the receipt profile from it.
        /// </summary>
        private SettingsMain _settingsMain = null;

        /// <summary>
        /// Cleared by Stop, so the next GetUniqueInstance call builds a fresh manager.
        /// </summary>
        private static ServiceManager _kioskServiceMgr;
        private static readonly object Guard;
       
        /// <summary>
        /// Serializes Start and Stop, and also guards adding and replacing entries in _clients
        /// inside the accept callback.
        /// </summary>
        private readonly object _startStopGuard = new object();
        /// <summary>
        /// Raised with an error flag and the exception when Start fails, and with (false, null)
        /// from Stop.
        /// </summary>
        private  EventHandler<SafeThread.EndEventArgs> _serviceEndEvent;

        /// <summary>
        /// System id of the guest session's environment, read in Start and passed to SimpleReceipt
        /// in FindGoodInfo.
        /// </summary>
        private int _hostStationId = 0;

        /// <summary>
        /// Non-null exactly while the service runs; IsRunning is derived from it and Stop sets it
        /// back to null.
        /// </summary>
        protected TcpListener Server;
        /// <summary>
        /// Keyed by the remote IP address text, so one terminal address has at most one live
        /// connection; a new dictionary is created on each Start.
        /// </summary>
        private Dictionary<string, TcpClient> _clients = null;
        /// <summary>
        /// Set by Stop before sockets are closed, so accept callbacks stop re-arming and errors
        /// caused by the shutdown are not logged.
        /// </summary>
        private bool _isStoped = false;

        /// <summary>
        /// Format for prices and sums: N0 shows no fractional part, N2 shows two decimals; the
        /// constructor picks it from Money.DoNotShowCoins.
        /// </summary>
        private string _moneyFormat = "N0";
        #endregion Members
       
        #region Custom Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        private ServiceManager()
        {
            _moneyFormat = Money.DoNotShowCoins ? "N0" : "N2";
        }

        static ServiceManager()
        {
            Guard = new object();
        }
        #endregion Custom Constructors

        #region Custom Methods

        /// <summary>
        /// Returns the shared instance, creating it on the first call or on the first call after
        /// Stop.
        /// </summary>
        internal static ServiceManager GetUniqueInstance()
        {
            // The lock ensures that concurrent first calls create only one instance.
            lock (Guard)
            {
                if (_kioskServiceMgr == null)
                {
                    _kioskServiceMgr = new ServiceManager();
                }
                return _kioskServiceMgr;
            }
        }

        #endregion Custom Methods

        #region IRunableService Members

        public void Start()
        {
            lock (_startStopGuard)
            {
                // A second Start while the listener exists throws instead of opening another
                // listener.
                if (IsRunning)
                  throw new DeviceException(CultureStrings.ServiceAlreadyRunning);

                try
                {
                    // The session is used here only to read the environment system id.
                    Session session = ManagementService.GetUniqueInstance().OpenGuestSession( true);
                    _hostStationId = session.EnviromentSettings.SystemID;

                    _dataBase.Open(null, false, false);

                    _settingsMain = new SettingsMain(_dataBase);
                    _settingsMain.Load();

                    // A cash profile is required because FindGoodInfo builds its lookup receipt
                    // with it; without one, Start fails through the catch below.
                    if (_settingsMain.CashProfileId == null)
                    {
                        throw new MPException(CultureStrings.CashProfileNotSelected);
                    }


                    _clients = new Dictionary<string, TcpClient>();
                    _isStoped = false;

                    // The listener is reused if it still exists; after Stop it is null, so a
                    // restart creates a new one on the port from the settings just loaded.
                    if (Server == null)
                    {
                        Server = new TcpListener(System.Net.IPAddress.Parse("0.0.0.0"), _settingsMain.ServerPort);
                    }

                    Server.Start();
                    // The listener is passed as async state; OnAcceptTcpClient reads it back to
                    // finish the accept.
                    Server.BeginAcceptTcpClient(OnAcceptTcpClient, Server);

                    Log.Write(CultureStrings.ServerStarted, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ServerStartedInfo));
                }

                catch (Exception ex)
                {
                    // On any failure the database is closed, subscribers get an end event carrying
                    // the exception, and the exception is rethrown to the caller.
                    Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.GeneralError));
                    if (_dataBase != null)
                        _dataBase.Close();

                    if (_serviceEndEvent != null)
                        _serviceEndEvent(this, new SafeThread.EndEventArgs(true, ex));

                    throw;
                }
            }
        }

        public void Stop()
        {
            lock (_startStopGuard)
            {
                // Set first, so callbacks woken by the socket closes below see the stop and
                // neither log nor remove entries while CloseClient clears the table.
                _isStoped = true;

                // Up to three attempts to close all connections; see CloseClient.
                CloseClient(3);

                if (Server != null)
                {
                    Server.Stop();
                    // Nulling makes IsRunning false and makes a later Start create a new listener.
                    Server = null;
                }

                if (_dataBase != null)
                {
                    _dataBase.Close();
                }

                if (_serviceEndEvent != null)
                {
                    _serviceEndEvent(this, new SafeThread.EndEventArgs(false, null));
                }

                // Detaches the singleton; GetUniqueInstance will build a new one next time.
                _kioskServiceMgr = null;
            }
        }

        public bool IsRunning
        {
            get
            {
                return (Server != null);
            }
        }

        public event EventHandler<SafeThread.EndEventArgs> EndService
        {
            add
            {
                _serviceEndEvent += value;
            }
            remove
            {
                if (_serviceEndEvent != null)
                    _serviceEndEvent -= value;
            }
        }

        #endregion IRunableService Members

        #region Event Handling

        /// <summary>
        /// Accept callback that also serves the accepted connection for its whole life, so it
        /// returns only when the peer closes, a read or write fails, or the service stops.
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
              // Re-arming before EndAcceptTcpClient lets further terminals connect while this
              // callback stays in the read loop below; once stopped, nothing is re-armed.
              listener.BeginAcceptTcpClient(OnAcceptTcpClient, Server);
              client = listener.EndAcceptTcpClient(result);
              NetworkStream stream = client.GetStream();
              // The remote IP address identifies the station; GetBarcodeInfo maps this string to a
              // sales area through the settings.
              stationId = ((System.Net.IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();

              lock (_startStopGuard)
              {
                // An older connection from the same address is closed before being replaced. If
                // its callback ends during the one-second pause, it removes its own entry; if it
                // ends later, it finds the entry replaced and leaves it, because the finally only
                // removes an entry that still points at its own client.
                if (_clients.ContainsKey(stationId))
                {
                  try
                  {
                    _clients[stationId].GetStream().Close();
                    _clients[stationId].Close();
                    Thread.Sleep(1000);
                  }
                  catch (Exception)
                  {}
                }
                _clients[stationId] = client; // a station that reconnects replaces its old connection
              }


              while (client.Connected)
              {
                byte[] bytes = new byte[255];
                // Read blocks until data arrives; each read of up to 255 bytes is processed as one
                // request.
                int readTotal = stream.Read(bytes, 0, bytes.Length);

                if (readTotal > 0)
                {
                  string data = System.Text.Encoding.UTF8.GetString(bytes, 0, readTotal);
                  //берем штрихкод
                  string[] stringSeparators = new string[] { "\n", "\r" };
                  // When one read holds several lines, only the last non-empty one is used, e.g.
                  // "111\r\n222\r\n" gives "222"; if no line is non-empty, data keeps the raw
                  // text.
                  string[] lines = data.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
                  if (lines.Length > 0)
                    data = lines[lines.Length - 1];

                  // When IsCheckDigit is off, 13- and 8-character codes lose their last character,
                  // e.g. "4600000000001" becomes "460000000000"; other lengths pass unchanged.
                  if (!_settingsMain.IsCheckDigit)
                  {
                    if (data.Length == 13 || data.Length == 8)
                      data = data.Substring(0, data.Length - 1);
                  }

                  byte[] outBytes = GetHostPacket(stationId, data);

                  Thread.Sleep(50);
                  stream.Write(outBytes, 0, outBytes.Length);
                }
                else
                {
                  stream.Write(new byte[0], 0, 0);
                  break; // 0 bytes: the peer has closed
                }
                Thread.Sleep(50);
              }
            }


          }

          catch (Exception ex)
          {
            // Closing sockets in Stop makes pending reads throw, and those exceptions are not
            // logged.
            if (!_isStoped)
              Log.Write(ex, this);
          }
          finally
          {
            // Only the connection still registered under this address is closed and removed; a
            // replacement from the same address is left alone. After Stop, CloseClient clears the
            // table instead. If the failure came before the address was read, stationId is empty
            // and nothing is removed.
            if (!string.IsNullOrEmpty(stationId))
            {
              if (_clients.ContainsKey(stationId) && _clients[stationId] == client && !_isStoped)
              { 
                try
                {
                   _clients[stationId].Close();
                }
                catch (Exception)
                { }
                  _clients.Remove(stationId);
              }
            }
          }
        }

        #endregion Event Handling

        /// <summary>
        /// Picks the packet layout from the GetBarcodeInfo text split at 0x1C. Exactly two parts
        /// with a non-empty first part is a name and price, e.g. "Milk\x1C45" gives
        /// CreatePacketProduct("Milk", "45"). More parts, or two with an empty first, are message
        /// lines, e.g. "\x1CCard line" splits to ["", "Card line"]. Text without a separator
        /// becomes one wrapped message.
        /// </summary>
        private byte[] GetHostPacket(string stationId, string barcode)
        {
            byte[] outBytes;
            string barcodeInfo = GetBarcodeInfo(stationId, barcode);

            string[] packs = barcodeInfo.Split((char)0x1C);
            if (packs.Length == 2 && packs[0].Length != 0)
                outBytes = CreatePacketProduct(packs[0], packs[1]);
            else
                if (packs.Length > 1)
                    outBytes = CreatePacketMessage(packs);
                else
                    outBytes = CreatePacketMessage(barcodeInfo);

            return outBytes;
        }

        /// <summary>
        /// Tries up to count times to close every client and clear the table. If the enumeration or
        /// Clear throws, it waits 50 ms and retries, and after the last failed attempt it returns
        /// without clearing. Failures of individual Close calls are ignored; with count 0 nothing
        /// happens.
        /// </summary>
        private void CloseClient(int count)
        {
          while (count > 0)
          {
            try
            {
              foreach (KeyValuePair<string, TcpClient> pair in _clients)
              {
                try
                {
                  pair.Value.Close();
                }
                catch (Exception)
                { }
              }
              _clients.Clear();
              count = 0;
            }
            catch (Exception)
            {
              count = count - 1;
              Thread.Sleep(50);
            }
          }
        }

        /// <summary>
        /// Turns a station address and barcode into reply text; every failure becomes a message
        /// string rather than an exception, so the connection loop always has something to send.
        /// </summary>
        private string GetBarcodeInfo(string stationId, string barcode)
        {
            Session session = null;
            try
            {
                // Null means the address has no device entry and 0 means no sales area is set;
                // both answer OutOfService.
                int? sareaId = this._settingsMain.GetDeviceSArea(stationId);

                if (sareaId == null)
                {
                    Log.Write(string.Format(CultureStrings.DeviceIsAbsent, stationId), Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ObjectNotFound));
                    return CultureStrings.OutOfService;
                }

                if (sareaId == 0)
                {
                    Log.Write(string.Format(CultureStrings.DeviceSAreaIsZero, stationId), Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ObjectNotFound));
                    return CultureStrings.OutOfService;
                }

                // Articles are tried first. FindGoodInfo returns an empty string only when the
                // barcode matched no article, so any other text, including its error messages, is
                // returned without trying a discount card.
                string result = this.FindGoodInfo((int)sareaId, barcode);

                if (result.Length != 0)
                    return result;

                // This session is opened only for the sales-area and card lookups and is closed in
                // finally, including after early returns and exceptions.
                session =  ManagementService.GetUniqueInstance().OpenGuestSession(true);
                

                SArea sarea = SArea.FindAlive((int)sareaId, session);

                if (sarea == null)
                {
                    Log.Write(string.Format(CultureStrings.SAreaNotFound, (int)sareaId), Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ObjectNotFound));
                    return CultureStrings.OutOfService;
                }

                result = this.FindDCardInfo(session, sarea, barcode);

                if (result.Length != 0)
                    return result;


                return CultureStrings.InfoNotFound;
            }
            catch (Exception ex)
            { 
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.GeneralError));
                return CultureStrings.ServiceErrorResponse;
            }
            finally
            { 
                if (session != null)
                    session.Close();
            }
        }
        

        /// <summary>
        /// Looks up the barcode by opening a receipt for the sales area with the configured cash
        /// profile and adding the barcode as an item. The receipt is cancelled in finally whenever
        /// it was created. One item yields the name, 0x1C and the price; zero items give an empty
        /// string; several give a message.
        /// </summary>
        private string FindGoodInfo(int sareaId, string barcode)
        {
            SimpleReceipt sale = null;

            try
            {
                if (this._settingsMain.CashProfileId != null)
                    sale = new SimpleReceipt(0, sareaId, this._hostStationId, 0, "", 0, SystemType.AutonomousCashregister, (int)this._settingsMain.CashProfileId);

                if (sale != null)
                {
                    sale.Open();
                    sale.AddReceiptItem(barcode);

                    SimpleReceiptItem[] items = sale.GetReceiptItems();

                    if (items.Length == 0)
                        return "";

                    if (items.Length > 1)
                    {
                        Log.Write(CultureStrings.FoundSeveralPacks, Log.MessageType.Error, null);
                        return CultureStrings.FoundSeveralPacks;
                    }

                    // The price is TotalCost.DecimalAmount divided by 100 and formatted with
                    // _moneyFormat; the name is trimmed.
                    return items[0].ArticleName.Trim() + (char)0x1C + (items[0].TotalCost.DecimalAmount / 100).ToString(_moneyFormat);
                }
                else
                    return CultureStrings.GoodFindError;
            }
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.GeneralError));
                return CultureStrings.GoodFindError;
            }
            finally
            { 
                if (sale != null)
                    sale.CancelReceipt();
            }
        }

        /// <summary>
        /// Builds client-info text for a discount card; an empty string means no card has this
        /// code, so GetBarcodeInfo reports nothing found. Each line enabled by a GetBoolParameter
        /// flag of the cash profile is appended with a leading 0x1C, so a non-empty result normally
        /// starts with the separator and GetHostPacket sends it as lines.
        /// </summary>
        private string FindDCardInfo(Session session, SArea sarea, string barcode)
        {
            try
            {
                DCard card = DCard.FindByCode(barcode, session);

                if (card == null)
                    return "";

                // The profile id comes from ReceiptProfileInfo, not the CashProfileId used for the
                // article lookup. If the profile cannot be loaded, the bare client name is
                // returned; it has no separator and becomes one wrapped message.
                CashProfile cashProfile = CashProfile.Load(this._settingsMain.ReceiptProfileInfo.ProfileID, session);

                if (cashProfile == null)
                {
                    Log.Write(CultureStrings.ProfileNotFound, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ObjectNotFound));
                    return card.Client.ClientName;
                }

                string result = string.Empty;

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.PrintClientInfoInfoLn))
                    result += ((char)0x1C) + string.Format("Клиент: {0}", card.Client.ClientName);

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.PrintClientInfoDCodeLn))
                    result += ((char)0x1C) + string.Format("Карта: {0}", barcode);

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.PrintClientInfoGroupLn))
                    result += ((char)0x1C) + string.Format("Группа: {0}", card.Client.ClientGrp.ClientGrpName);

                // The group's bonus for this sales area is preferred over its default; the
                // discount below is chosen the same way.
                Bonus bonus = card.Client.ClientGrp.FindBonus(sarea) ?? card.Client.ClientGrp.DefaultBonus;

                if (bonus != null && cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.PrintClientInfoBonusLn))
                    result += ((char)0x1C) + string.Format("Бонус: {0}", bonus.BonusName);

                Disc disc = card.Client.ClientGrp.FindDisc(sarea) ?? card.Client.ClientGrp.DefaultDisc;

                if (disc != null && cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.PrintClientInfoDiscLn))
                {
                    // A discount whose name is blank after trimming is not shown.
                    if (!string.IsNullOrEmpty(disc.DiscName.Trim()))
                        result += ((char)0x1C) + string.Format("Скидка: {0}", disc.DiscName);
                }

                // Without a loyalty club no sums are added: the lines gathered so far are
                // returned, or a not-in-club message if none were enabled.
                if (sarea.Firm.LoyaltyClub == null && result.Length != 0)
                    return result;

                if (sarea.Firm.LoyaltyClub == null && result.Length == 0)
                    return CultureStrings.SAreaNotInLoyaltyClub;


                // Defaults shown when LoadClientSum finds no sum record for the club.
                string sum = "Оборот, руб: 0";
                string bsum = "Бонусов, руб: 0";

                ClientSum clientSum = card.Client.LoadClientSum(sarea.Firm.LoyaltyClub);

                if (clientSum != null)
                {
                    sum = string.Format("Оборот, руб: {0}", (clientSum.Sum.DecimalAmount / 100).ToString(_moneyFormat));
                    bsum = string.Format("Бонусов, руб: {0}", (clientSum.BonusSum.DecimalAmount / 100).ToString(_moneyFormat));
                }

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.PrintClientInfoBonusSumLn))
                    result += ((char)0x1C) + string.Format("{0}", bsum);

                if (cashProfile.CashProfilePvg.GetBoolParameter(CashPvg.PrintClientInfoBalanceSumLn))
                    result += ((char)0x1C) + string.Format("{0}", sum);

                // If every line is disabled, the client line is sent without a leading separator,
                // so it becomes a single wrapped message rather than a line packet.
                if (result.Length == 0)
                    result += string.Format("Клиент: {0}", card.Client.ClientName);
                return result;
            }
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.GeneralError));
                return CultureStrings.DiscFindError;
            }
        }

        /// <summary>
        /// Packs one message into up to three lines: six fixed leading bytes, then line one, 0x0a,
        /// line two, 0x0a, line three and 0x03. Unused lines stay empty, so the layout never
        /// changes. The array holds the line bytes plus 9: six leading bytes, two line feeds and
        /// one terminator.
        /// </summary>
        private static byte[] CreatePacketMessage(string message)
        {
            string str1;
            string str2 = string.Empty;
            string str3 = string.Empty;

            // A message over 25 characters is broken after the last space within its first 25
            // characters, the space staying on line one; with no space past position 0 the line is
            // cut at 25. E.g. a 30-character text whose last such space is at index 19 gives a
            // 20-character first line and a 10-character second.
            if (message.Length > 25)
            {
                string str = message.Substring(0, 25);
                int pos = str.LastIndexOf(" ", StringComparison.Ordinal);
                if (pos > 0)
                    str1 = str.Substring(0, pos + 1);
                else
                    str1 = str;

                // Over 50 characters, the second line is cut the same way from the next 25 and the
                // third takes all remaining characters; up to 50, the second line takes the rest.
                if (message.Length > 50)
                {
                    str = message.Substring(str1.Length, 25);
                    pos = str.LastIndexOf(" ", StringComparison.Ordinal);
                    if (pos > 0)
                        str2 = str.Substring(0, pos + 1);
                    else
                        str2 = str;

                    str3 = message.Substring(str1.Length + str2.Length, message.Length - str1.Length - str2.Length);
                }
                else
                {
                    str2 = message.Substring(str1.Length, message.Length - str1.Length);
                }
            }
            else
                str1 = message;

            // Sizes are counted in UTF-8 bytes, while the 25-character limits above count
            // characters, so Cyrillic text takes two bytes per letter.
            byte[] bytes1 = System.Text.Encoding.UTF8.GetBytes(str1);
            byte[] bytes2 = System.Text.Encoding.UTF8.GetBytes(str2);
            byte[] bytes3 = System.Text.Encoding.UTF8.GetBytes(str3);

            byte[] outBytes = new byte[bytes1.Length + bytes2.Length + bytes3.Length + 9];

            int index = 0;

            outBytes[index] = 0x1b;
            index++;
            outBytes[index] = 0x24;
            index++;
            outBytes[index] = 0x0a;
            index++;

            outBytes[index] = 0x1b;
            index++; 
            outBytes[index] = 0x42;
            index++;
            outBytes[index] = 0x30;
            index++;


            for (int i = 0; i < bytes1.Length; i++)
                outBytes[i + index] = bytes1[i];

            index = index + bytes1.Length;

            outBytes[index] = 0x0a;
            index++;

            for (int i = 0; i < bytes2.Length; i++)
                outBytes[i + index] = bytes2[i];

            index = index + bytes2.Length;
            outBytes[index] = 0x0a;
            index++;

            for (int i = 0; i < bytes3.Length; i++)
                outBytes[i + index] = bytes3[i];

            index = index + bytes3.Length;
            outBytes[index] = 0x03;


            return outBytes;
        }

        /// <summary>
        /// Takes lines from index 1 onward and ignores index 0, which is empty for FindDCardInfo
        /// text because it starts with 0x1C. At most seven lines, indices 1 to 7, are sent, and any
        /// beyond are dropped. Lines are not wrapped, and missing ones stay empty, so seven line
        /// slots always appear.
        /// </summary>
        private static byte[] CreatePacketMessage(string[] messages)
        {
            string str0 = string.Empty;
            string str1 = string.Empty;
            string str2 = string.Empty;
            string str3 = string.Empty;
            string str4 = string.Empty;
            string str5 = string.Empty;
            string str6 = string.Empty;

            if (messages.Length>1)
                str0 =  messages[1];

            if (messages.Length>2)
                str1 =  messages[2];


            if (messages.Length>3)
                str2 =  messages[3];


            if (messages.Length>4)
                str3 =  messages[4];


            if (messages.Length>5)
                str4 =  messages[5];


            if (messages.Length>6)
                str5 =  messages[6];


            if (messages.Length>7)
                str6 =  messages[7];



            byte[] bytes0 = System.Text.Encoding.UTF8.GetBytes(str0);
            byte[] bytes1 = System.Text.Encoding.UTF8.GetBytes(str1);
            byte[] bytes2 = System.Text.Encoding.UTF8.GetBytes(str2);
            byte[] bytes3 = System.Text.Encoding.UTF8.GetBytes(str3);
            byte[] bytes4 = System.Text.Encoding.UTF8.GetBytes(str4);
            byte[] bytes5 = System.Text.Encoding.UTF8.GetBytes(str5);
            byte[] bytes6 = System.Text.Encoding.UTF8.GetBytes(str6);

            // The 12 extra bytes are five leading bytes, six line feeds and one terminator.
            byte[] outBytes = new byte[bytes0.Length + bytes1.Length + bytes2.Length + 12 + bytes3.Length +
                                          bytes4.Length + bytes5.Length + bytes6.Length];

            int index = 0;

            outBytes[index] = 0x1b;
            index++;
            outBytes[index] = 0x24;
            index++;
            outBytes[index] = 0x1b;
            index++;

            outBytes[index] = 0x42;
            index++;
            outBytes[index] = 0x30;
            index++;


            for (int i = 0; i < bytes0.Length; i++)
                outBytes[i + index] = bytes0[i];

            index = index + bytes0.Length;
            outBytes[index] = 0x0a;
            index++;

            for (int i = 0; i < bytes1.Length; i++)
                outBytes[i + index] = bytes1[i];

            index = index + bytes1.Length;
            outBytes[index] = 0x0a;
            index++;

            for (int i = 0; i < bytes2.Length; i++)
                outBytes[i + index] = bytes2[i];

            index = index + bytes2.Length;
            outBytes[index] = 0x0a;
            index++;

            for (int i = 0; i < bytes3.Length; i++)
                outBytes[i + index] = bytes3[i];

            index = index + bytes3.Length;
            outBytes[index] = 0x0a;
            index++;

            for (int i = 0; i < bytes4.Length; i++)
                outBytes[i + index] = bytes4[i];

            index = index + bytes4.Length;
            outBytes[index] = 0x0a;
            index++;

            for (int i = 0; i < bytes5.Length; i++)
                outBytes[i + index] = bytes5[i];

            index = index + bytes5.Length;
            outBytes[index] = 0x0a;
            index++;

            for (int i = 0; i < bytes6.Length; i++)
                outBytes[i + index] = bytes6[i];

            index = index + bytes6.Length;
            outBytes[index] = 0x03;


            return outBytes;
        }

        /// <summary>
        /// Builds the article packet: the name is wrapped into up to three lines exactly as in
        /// CreatePacketMessage(string) and closed by 0x03. A second block with six leading bytes of
        /// its own follows, holding the price line and another 0x03.
        /// </summary>
        private static byte[] CreatePacketProduct(string productName, string price)
        {
            string str1;
            string str2 = string.Empty;
            string str3 = string.Empty;

            if (productName.Length > 25)
            {
                string str = productName.Substring(0, 25);
                int pos = str.LastIndexOf(" ", StringComparison.Ordinal);
                if (pos > 0)
                    str1 = str.Substring(0, pos + 1);
                else
                    str1 = str;

                if (productName.Length > 50)
                {
                    str = productName.Substring(str1.Length, 25);
                    pos = str.LastIndexOf(" ", StringComparison.Ordinal);
                    if (pos > 0)
                        str2 = str.Substring(0, pos + 1);
                    else
                        str2 = str;

                    str3 = productName.Substring(str1.Length + str2.Length, productName.Length - str1.Length - str2.Length);
                }
                else
                {
                    str2 = productName.Substring(str1.Length, productName.Length - str1.Length);
                }
            }
            else
                str1 = productName;    


            // The price text from FindGoodInfo, e.g. "45", is placed into the labelled price line
            // with its currency suffix.
            string priceStr = string.Format("Цена: {0} руб.", price);
            byte[] bytes1 = System.Text.Encoding.UTF8.GetBytes(str1);
            byte[] bytes2 = System.Text.Encoding.UTF8.GetBytes(str2);
            byte[] bytes3 = System.Text.Encoding.UTF8.GetBytes(str3);
            byte[] bytes4 = System.Text.Encoding.UTF8.GetBytes(priceStr);

            // The 16 extra bytes are six leading bytes, two line feeds and 0x03 for the name
            // block, plus six leading bytes and 0x03 for the price block.
            byte[] outBytes = new byte[bytes1.Length + bytes2.Length + bytes3.Length + bytes4.Length + 16];

            int index = 0;

            outBytes[index] = 0x1b;
            index++;
            outBytes[index] = 0x24;
            index++;
            outBytes[index] = 0x0a;
            index++;
            outBytes[index] = 0x1b;
            index++;
            outBytes[index] = 0x42;
            index++;
            outBytes[index] = 0x30;
            index++;

            for (int i = 0; i < bytes1.Length; i++)
                outBytes[i + index] = bytes1[i];

            index = index + bytes1.Length;
            outBytes[index] = 0x0a;
            index++;

            for (int i = 0; i < bytes2.Length; i++)
                outBytes[i + index] = bytes2[i];

            index = index + bytes2.Length;
            outBytes[index] = 0x0a;
            index++;

            for (int i = 0; i < bytes3.Length; i++)
                outBytes[i + index] = bytes3[i];

            index = index + bytes3.Length;
            outBytes[index] = 0x03;
            index++;

            outBytes[index] = 0x1b;
            index++;
            outBytes[index] = 0x42;
            index++;
            outBytes[index] = 0x30;
            index++;

            outBytes[index] = 0x1b;
            index++;
            outBytes[index] = 0x2e;
            index++;
            outBytes[index] = 0x38;
            index++;

            for (int i = 0; i < bytes4.Length; i++)
                outBytes[i + index] = bytes4[i];

            index = index + bytes4.Length;
            outBytes[index] = 0x03;     
       
            return outBytes;
        }

    }
}
