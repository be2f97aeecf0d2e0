using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using QuaneRen.Globals;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using static QuaneRen.MP2003.Globals.LogEventCodes;
using QuaneRen.MP2003.Globals;
using static QuaneRen.MP2003.Globals.SyncConst;
using SstScoDto;
using SstScoDto.Events;
using SstScoDto.Requests;
using SstScoDto.Responses;
using SstScoPlugin.ReceiptWrapper;
using SstScoPlugin.Settings;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager;
using DomainCommon = SstScoPlugin.ReceiptWrapper.DomainCommon;
using QuaneRen.MP2003.Globals.Common;
using Newtonsoft.Json;
using QuaneRen.Globals.Units;
using Newtonsoft.Json.Linq;
using System.Drawing;
using Domain = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using Devices = QuaneRen.Devices;
using SyncConst = QuaneRen.MP2003.Globals.SyncConst;
using DevicesSettingInfo = QuaneRen.MP2003.Wrappers.DevicesSettingInfo;

namespace SstScoPlugin.TcpServer
{
    /// <summary>
    /// One instance serves every connection. The receipt, the domain context, the payment types and
    /// the login flags are fields rather than per-client values, so two connected clients drive the
    /// same receipt. Client sockets are tracked in _clients under _sync so that Stop can close
    /// them. _syncInit serialises EvInit and EvAuth, _syncPickList serialises catalogue queries,
    /// and _synqShowQr keeps the QR helper threads' use of the stream apart from the payment
    /// thread's cleanup.
    /// </summary>
    public class TcpServerManager
    {

        #region Поля

        /// <summary>
        /// Сервер
        /// </summary>
        private TcpListener _server;

        /// <summary>
        /// Признак необходимости остановки сервера
        /// </summary>
        private bool _isRun;

        /// <summary>
        /// Контекст приложения ККМ
        /// </summary>
        private DomainCommon _domainCommon;

        /// <summary>
        /// Текущий чек
        /// </summary>
        private SimpleReceipt _curentReceipt;

        /// <summary>
        /// Типы оплат в кассе
        /// </summary>
        private List<PaymentTypeDto> _paymentTypes = new List<PaymentTypeDto>();

        /// <summary>
        /// Настрйоки плагина
        /// </summary>
        private SettingsMain _settingsMain;

        /// <summary>
        /// Признак инициализированного плагина
        /// </summary>
        private bool _isInit;

        /// <summary>
        /// Признак инициализированной смены
        /// </summary>
        private bool _isScoInit;
        /// <summary>
        /// Признак авторизованного пользователя
        /// </summary>
        private bool _isAuth;

        /// <summary>
        /// Признак остановки потока для вывода QR-кодов
        /// </summary>
        private bool _isStopShowQrMessageThread;

        /// <summary>
        /// Соединения клиентов
        /// </summary>
        private List<TcpClient> _clients = new List<TcpClient>();

        /// <summary>
        /// Идентификатор отображения QR-кода
        /// </summary>
        private int? _showQrId;

        #endregion

        #region Синхронизация

        /// <summary>
        /// Объект для синхронизации потоков
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Объект для синхронизации потоков при инициализации
        /// </summary>
        private readonly object _syncInit = new object();
        /// <summary>
        /// Объект для синхронизации списков
        /// </summary>
        private readonly object _syncPickList = new object();
        /// <summary>
        /// Объект для синхронизации потоков отображения QR-кода
        /// </summary>
        private object _synqShowQr = new object();

        #endregion

        /// <summary>
        /// The constructor sets nothing up. Start must run first, because ReadData, WriteData and
        /// Init all read _settingsMain, which stays null until Start assigns it.
        /// </summary>
        public TcpServerManager()
        {
        }

        #region Методы

        /// <summary>
        /// Запуск сервера
        /// </summary>
        public void Start(SettingsMain settings)
        {
            // Start holds _sync, the same lock that Stop and the per-client list updates use. A
            // start therefore cannot interleave with a stop, or with a client being added to or
            // removed from _clients.
            lock (_sync)
            {
                // Settings are stored before anything else. The accept callback can start as soon
                // as BeginAcceptTcpClient is called, and ReadData and WriteData read the IsLoging
                // flag from these settings on the first message.
                _settingsMain = settings;
                IPEndPoint localEndpoint = new IPEndPoint(IPAddress.Parse("0.0.0.0"), settings.ServerPort);
                _server = new TcpListener(localEndpoint);
                // The 30000 ms send timeout is set on the listening socket itself. Accepted client
                // sockets are configured separately in the accept callback.
                _server.Server.SendTimeout = 30000;
                _server.Start();
                // SockeHelper.SetKeepAlive receives 1000 and 10 here. OnAcceptTcpClient passes the
                // same pair for every accepted client, so change both calls together if either
                // value changes.
                SockeHelper.SetKeepAlive(_server.Server, 1000, 10);
                // _isRun must be true before the first accept is queued. OnAcceptTcpClient returns
                // at once when it finds the flag cleared, and that is how Stop ends the chain of
                // accepts.
                _isRun = true;
                // The listener is passed as the async state because the callback reads it back
                // from AsyncState rather than from _server, which Stop later sets to null.
                _server.BeginAcceptTcpClient(OnAcceptTcpClient, _server);
                // Both flags are reset on every start, so after a restart the client must send
                // EvInit or EvAuth again. EvAuth re-runs Init while _isScoInit is false, and most
                // events refuse to work until EvAuth sets _isAuth.
                _isScoInit = false;
                _isAuth = false;
            }
        }

        /// <summary>
        /// Остановка сервера
        /// </summary>
        public void Stop()
        {
            // Stop takes _sync, so it cannot run while Start is building the listener or while a
            // connection is being added to or removed from _clients.
            lock (_sync)
            {
                // _isRun is cleared first. The accept callback that fires when the listener is
                // stopped then returns at its first check instead of calling EndAcceptTcpClient
                // and queuing another accept.
                _isRun = false;
                if (_server != null)
                {
                    // Disconnect is attempted only when the socket reports Connected. The listener
                    // is stopped in either case, and the field is set to null so a second Stop
                    // skips this block.
                    if (_server.Server != null && _server.Server.Connected)
                    {
                        _server.Server.Disconnect(false);
                    }
                    // Stopping the listener completes the pending asynchronous accept. The
                    // callback then runs, finds _isRun false and returns.
                    _server.Stop();
                    _server = null;
                }
                // Closing each client socket makes the read in that client's loop fail or see the
                // disconnect, which ends its OnAcceptTcpClient loop. A failing Close is swallowed
                // so the remaining clients are still closed.
                foreach (TcpClient client in _clients)
                {
                    try
                    {
                        client.Close();
                    }
                    catch
                    {
                    }
                }
                // The list is emptied here. Each connection's finally block later calls Remove on
                // it, finds nothing and leaves the list unchanged.
                _clients.Clear();
            }
        }

        /// <summary>
        /// Ожидание и обработка запросов от клиента
        /// </summary>
        private void OnAcceptTcpClient(IAsyncResult result)
        {
            // Runs on a thread-pool thread once for each accepted connection and stays inside the
            // loop below for the whole life of that connection. Several connections therefore run
            // this method at the same time and share every field of the class, including the
            // current receipt.
            try
            {
                // Stop clears _isRun before closing the listener. The last callback raised by the
                // closed listener exits here without calling EndAcceptTcpClient or queuing another
                // accept.
                if (!_isRun)
                {
                    return;
                }
                // The listener comes from the async state set by Start or by the previous
                // callback. Anything else ends the chain of accepts.
                TcpListener tcpListener = result.AsyncState as TcpListener;
                if (tcpListener == null)
                {
                    return;
                }
                // The next accept is queued before this connection is served. The loop below
                // blocks until this client leaves, so queuing the accept afterwards would keep
                // every other client waiting.
                tcpListener.BeginAcceptTcpClient(OnAcceptTcpClient, tcpListener);
                // The using block disposes the client when its loop ends or throws.
                using (TcpClient client = tcpListener.EndAcceptTcpClient(result))
                {
                    try
                    {
                        // Keep-alive uses the same arguments as the listener socket in Start.
                        SockeHelper.SetKeepAlive(client.Client, 1000, 10);
                        // The client joins _clients under _sync so Stop can find and close it. The
                        // finally block below removes it again.
                        lock (_sync)
                        {
                            _clients.Add(client);
                        }
                        // Each pass is one exchange: read a framed request, dispatch it through
                        // RunMethod, write a reply that carries the same Key and MethodType with
                        // the handler's result as Data, and then read the client's answer to that
                        // reply. Handlers may insert their own request and answer pairs on the
                        // same stream before the reply, so the two sides must stay strictly in
                        // turn.
                        while (client.Client.Connected)
                        {
                            // Получаем входящий поток
                            System.Net.Sockets.NetworkStream stream = client.GetStream();
                            {
                                // Считывваем запрос
                                string strRequest = ReadData(stream, client);
                                // The envelope is read with object Data only to get MethodType and
                                // Key. The raw JSON is kept in StrData so each handler can
                                // deserialize it again with its own typed Data. When ReadData
                                // returns an empty string after a disconnect, Json.NET yields null
                                // and the next line throws; the outer catch logs that before the
                                // client is removed.
                                MessageDto<object> request = JsonConvert.DeserializeObject<MessageDto<object>>(strRequest);
                                request.StrData = strRequest;
                                // Обрабатываем запрос
                                object data = RunMethod<object>(request, client, stream);
                                // Формируем ответ
                                string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
                                {
                                    Data = data,
                                    Key = request.Key,
                                    MessageType = SstScoDto.MessageType.Request,
                                    MethodType = request.MethodType
                                });
                                // The reply is sent with MessageType Request, like every other
                                // outgoing message built in this class.
                                WriteData(stream, strResponse);
                                // получаем ответ
                                string strMessage = ReadData(stream, client);
                                MessageDto<object> message = JsonConvert.DeserializeObject<MessageDto<object>>(strMessage);
                                message.StrData = strMessage;
                                CheckResponse(message);
                            }
                        }
                    }
                    finally
                    {
                        // Removal runs however the loop ends, including after Stop has already
                        // cleared the list.
                        lock (_sync)
                        {
                            _clients.Remove(client);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in a connection, from a damaged frame to an unexpected handler
                // exception, ends that connection's loop and is only logged. The listener keeps
                // accepting because the next accept was already queued.
                Log.Write(ex, this);
            }
        }

        /// <summary>
        /// Reads one frame from the stream and decodes it as UTF-8: the bytes between a byte of
        /// value 2 and a byte of value 3. A frame may span several reads, and partial bytes collect
        /// in listData until the end marker arrives. The method returns string.Empty when the
        /// connection drops first, and throws on a chunk whose markers are out of order or whose
        /// end arrives without a start.
        /// </summary>
        private string ReadData(NetworkStream stream, TcpClient client)
        {
            // listData lives across reads so that a frame split over several Read calls is joined
            // here. A new start marker empties it.
            List<byte> listData = new List<byte>();
            // The loop ends in one of three ways: it returns a complete frame, it throws, or
            // SockeHelper.IsConnected reports the socket gone, in which case the method falls
            // through to string.Empty.
            while (SockeHelper.IsConnected(client.Client))
            {
                // A fresh zero-filled buffer is used for each read. Its unused tail holds zeros,
                // which match neither marker, so the searches below only find markers in the bytes
                // actually read.
                byte[] data = new byte[65535];
                int readed = stream.Read(data, 0, data.Length);
                // The first 2 and the last 3 in the chunk are taken. For a chunk that holds one
                // whole frame, such as 2 {...} 3, these two positions bound the JSON text.
                int indexStart = Array.IndexOf<byte>(data, Convert.ToByte(2));
                int indexFinish = Array.LastIndexOf<byte>(data, Convert.ToByte(3));
                if (indexStart >= 0)
                {
                    // If the last end marker comes before the first start marker, the chunk is
                    // rejected with an exception. That ends the connection through the caller's
                    // catch.
                    if (indexFinish >= 0 && indexFinish < indexStart)
                    {
                        throw new Exception("Поврежден пакет данных (конец пакета раньше начала)!");
                    }
                    else
                    {
                        // A start marker discards any partial frame collected earlier, so only
                        // data after the newest start counts.
                        listData.Clear();
                    }
                    if (indexFinish >= 0)
                    {
                        //Начало и конец в одном пакете
                        byte[] temp = new byte[indexFinish - indexStart - 1];
                        // The copied length excludes both markers. With the start at index 0 and
                        // the end at index 5, the frame text is the four bytes at indexes 1 to 4.
                        // Bytes after the end marker in this chunk are not kept.
                        Array.Copy(data, indexStart + 1, temp, 0, temp.Length);
                        listData.AddRange(temp);
                        string strData = Encoding.UTF8.GetString(listData.ToArray());
                        // Every received frame is written to the log only when the IsLoging
                        // setting is on.
                        if (_settingsMain.IsLoging)
                        {
                            Log.Write(strData ?? "", Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(PDTService.Error));
                        }
                        return strData;
                    }
                    else
                    {
                        // Without an end marker the frame continues in later reads, so everything
                        // from just after the start to the last byte read is kept. With 100 bytes
                        // read and the start at index 10, 89 bytes are stored.
                        byte[] temp = new byte[readed - indexStart - 1];
                        Array.Copy(data, indexStart + 1, temp, 0, temp.Length);
                        listData.AddRange(temp);
                    }
                }
                else
                {
                    // A chunk with no start marker can only continue a frame that has already
                    // begun.
                    if (indexFinish >= 0)
                    {
                        // An end marker with nothing collected yet means the start was never seen,
                        // which is reported as a damaged packet.
                        if (listData.Count == 0)
                        {
                            throw new Exception("Поврежден пакет данных (отсутствует начало пакета)!");
                        }
                        // Only the bytes before the end marker are appended. An end at index 7
                        // adds bytes 0 to 6 to those already held.
                        byte[] temp = new byte[indexFinish];
                        Array.Copy(data, 0, temp, 0, temp.Length);
                        listData.AddRange(temp);
                        string strData = Encoding.UTF8.GetString(listData.ToArray());
                        if (_settingsMain.IsLoging)
                        {
                            Log.Write(strData ?? "", Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(PDTService.Error));
                        }
                        return strData;
                    }
                    else
                    { 
                        // A chunk with neither marker is the middle of a long frame and is
                        // appended whole. The copy uses the count actually read, not the buffer
                        // size.
                        byte[] temp = new byte[readed];
                        Array.Copy(data, 0, temp, 0, temp.Length);
                        listData.AddRange(temp);
                    }
                }
            }
            // An empty string means the connection closed before a frame ended. Callers that
            // deserialize it receive null from Json.NET.
            return string.Empty;
        }

        /// <summary>
        /// Frames a message exactly as ReadData expects: one byte of value 2, the UTF-8 text, and
        /// one byte of value 3, written in a single call. Json.NET escapes control characters
        /// inside JSON strings, so serialized text contains neither marker value.
        /// </summary>
        private void WriteData(NetworkStream stream, string strData)
        {
            List<byte> byData = new List<byte>();
            byData.Add(2);
            byData.AddRange(Encoding.UTF8.GetBytes(strData));
            byData.Add(3);
            stream.Write(byData.ToArray(), 0, byData.Count);
            if (_settingsMain.IsLoging)
            {
                Log.Write(strData ?? "", Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(PDTService.Error));
            }
        }

        /// <summary>
        /// Dispatches one request by MethodType and returns the object sent back as the reply's
        /// Data. Handlers talk to the client mid-way through helpers such as SendUpdateReceipt,
        /// GetQuantity and GetInputValue, and each of these writes a request and waits for its
        /// answer on the same stream. Most handlers turn failures into result objects with Error
        /// text and ResultType.Error instead of throwing.
        /// </summary>
        private object RunMethod<TData>(MessageDto<TData> message, TcpClient client, NetworkStream stream)
        {
            // LastMessage is cleared because several handlers report _domainCommon.LastMessage
            // when it is not empty and fall back to the receipt's message otherwise. Leftover text
            // from an earlier request would otherwise replace the real error.
            if (_domainCommon != null)
            {
                _domainCommon.LastMessage = null;
            }
            // The receipt's error state is reset for the same reason, so each request starts
            // without an earlier failure.
            if (_curentReceipt != null)
            {
                _curentReceipt.ClearError();
            }
            switch (message.MethodType)
            {
                // Запрос списка поддерживаемых событий
                case MethodType.ReqInitMethod:
                    {
                        // These names are sent in reply to ReqInitMethod. Each of the nineteen has
                        // a case in this switch, so add a name here whenever a new event case is
                        // added.
                        List<string> lstEvents = new List<string>();
                        lstEvents.Add("EvInit");
                        lstEvents.Add("EvAuth");
                        lstEvents.Add("EvAddItem");
                        lstEvents.Add("EvAddPayment");
                        lstEvents.Add("EvClose");
                        lstEvents.Add("EvCancelCheck");
                        lstEvents.Add("EvAction");
                        lstEvents.Add("EvBackToForming");
                        lstEvents.Add("EvRemoveItem");
                        lstEvents.Add("EvChangeQuantity");
                        lstEvents.Add("EvGetPickList");
                        lstEvents.Add("EvGetProduct");
                        lstEvents.Add("EvShutdown");
                        lstEvents.Add("EvReturn");
                        lstEvents.Add("EvReturnSelect");
                        lstEvents.Add("EvReturnSelected");
                        lstEvents.Add("EvGetCashBalance");
                        lstEvents.Add("EvMoneyOperation");
                        lstEvents.Add("EvSubtotal");
                        return new ReqInitDto
                        {
                            Events = lstEvents
                        };
                    }
                // Событие EvInit
                case MethodType.EvInit:
                    {
                        // EvInit and EvAuth share _syncInit. With several connections, one of them
                        // cannot rebuild the domain context while another is logging in.
                        lock (_syncInit)
                        {
                            // Init is retried until both Init and the SetPosInfo exchange succeed.
                            // Each failure is shown to the client through SendMessage, and waiting
                            // for its answer paces the retries. An exception thrown by SendMessage
                            // itself leaves the loop and the method, which ends the connection in
                            // the caller's catch.
                            while (true)
                            {
                                try
                                {
                                    Init();
                                    // SetPosInfo sends the configured SystemId to the client as
                                    // its cash code. It goes out as a separate request before the
                                    // EvInit reply.
                                    string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
                                    {
                                        Data = new ReqSetPosInfoDto { CashCode = _settingsMain.SystemId.ToString() },
                                        Key = message.Key,
                                        MessageType = SstScoDto.MessageType.Request,
                                        MethodType = MethodType.SetPosInfo
                                    });
                                    WriteData(stream, strResponse);
                                    // The client's answer to SetPosInfo is read so the stream
                                    // stays in turn; its content is not examined.
                                    strResponse = ReadData(stream, client);
                                    // Marking the shift as initialised stops EvAuth from running
                                    // Init a second time.
                                    _isScoInit = true;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    SendMessage(message, stream, client, ex.Message, "ОШИБКА", false);
                                }
                            }
                        }
                        // The reply to EvInit carries null Data; the useful outcome is the
                        // SetPosInfo message sent above.
                        return null;
                    }
                // Событие EvAuth
                case MethodType.EvAuth:
                    {
                        // Uses the same lock as EvInit, so login, the permission check and opening
                        // the work day all finish before another EvInit can rebuild _domainCommon.
                        lock (_syncInit)
                        {
                            try
                            {
                                // The raw text is deserialized again with EvAuthDto so that
                                // InputValue and AuthType can be read.
                                MessageDto<EvAuthDto> authParam = JsonConvert.DeserializeObject<MessageDto<EvAuthDto>>(message.StrData);
                                if (authParam?.Data != null)
                                {
                                    // EvAuth can arrive without a prior EvInit. In that case Init
                                    // runs here so that _domainCommon exists before Login is
                                    // called.
                                    if (!_isScoInit)
                                    {
                                        Init();
                                        _isScoInit = true;
                                    }
                                    _domainCommon.Login(authParam.Data.InputValue);
                                    // A cashier who logs in but lacks the OperateWithSso
                                    // permission is refused. The exception text becomes the
                                    // reply's Error, with IsAuth false.
                                    if (!_domainCommon.CheckPermission(CashierPermissions.OperateWithSso))
                                    {
                                        throw new Exception("Кассир не имеет права работать на кассе самообслуживания!");
                                    }
                                    // Init sets _isInit and this block clears it, so only the
                                    // first Login-type authentication after each Init opens the
                                    // work day and clears leftover receipts. For example, EvInit
                                    // followed by EvAuth with Login runs ItitReceipt; a second
                                    // EvAuth with Login skips it until Init runs again.
                                    if (_isInit && authParam.Data.AuthType == AuthType.Login)
                                    {
                                        if (!_domainCommon.OpenWorkDay())
                                        {
                                            throw new Exception(_domainCommon.LastMessage);
                                        }
                                        ItitReceipt(message, stream, client);
                                        _isInit = false;
                                    }
                                    // Setting _isAuth unlocks the receipt, payment, action and
                                    // return events, each of which checks it first.
                                    _isAuth = true;
                                    return new ReqAuthDto
                                    {
                                        CashierName = _domainCommon.CurrentCashierName,
                                        IsAuth = true
                                    };
                                }
                                else
                                {
                                    return new ReqAuthDto
                                    {
                                        IsAuth = false,
                                        Error = "Не удается прочитать параметры события!"
                                    };
                                }
                            }
                            catch (Exception ex)
                            {
                                return new ReqAuthDto
                                {
                                    IsAuth = false,
                                    Error = ex.Message
                                };
                            }
                        }
                    }
                // Событие EvAddItem
                case MethodType.EvAddItem:
                    {
                        // Adds an article, several articles, a chosen package with optional tare,
                        // or a discount card to an open sale receipt. Results use Error for a
                        // failure the customer should see and Incomplete when a quantity or weight
                        // is still missing. Unexpected exceptions reach the catch at the bottom
                        // and are returned with IsForCustomer false.
                        try
                        {
                            MessageDto<EvAddItemDto> addItemParam = JsonConvert.DeserializeObject<MessageDto<EvAddItemDto>>(message.StrData);
                            if (addItemParam?.Data != null)
                            {
                                // Authorisation is checked only after the parameters parse, so
                                // unreadable input is reported before a missing login.
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                // A sale receipt is opened when none exists, when the current one
                                // is closed, or when the current one is a refund or another type.
                                // OpenReciept cancels a non-sale receipt before it starts the
                                // sale.
                                if (_curentReceipt == null ||
                                    !_curentReceipt.IsOpen ||
                                    _curentReceipt.ReceiptType != Domain.Receipt.ReceiptType.Sale)
                                {
                                    OpenReciept(message, stream, client);
                                }
                                string inputCode = addItemParam.Data.InputCode;
                                // An empty InputCode is rejected with an exception, which the
                                // final catch turns into an error not shown to the customer.
                                if (!string.IsNullOrEmpty(inputCode))
                                {
                                    if (_curentReceipt != null)
                                    {
                                        // Article and Undefined inputs go through the article
                                        // lookup. Any other ItemType is treated as a discount card
                                        // number in the else branch further down.
                                        if (addItemParam.Data.ItemType == ItemType.Article || addItemParam.Data.ItemType == ItemType.Undefined)
                                        {
                                            // The AutoDivider profile parameter, when positive, is
                                            // a character code that separates several codes in one
                                            // input. With 44 the separator is a comma, so
                                            // "111,222" gives two codes. A missing or non-positive
                                            // value leaves codes empty, and the single-code path
                                            // runs.
                                            int? divider = _domainCommon.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.AutoDivider);
                                            string[] codes = new string[0];
                                            if (divider != null && divider.Value > 0)
                                            {
                                                codes = inputCode.Split(new char[] { (char)divider.Value }, StringSplitOptions.RemoveEmptyEntries);
                                            }
                                            // Only input that splits into two or more codes takes
                                            // the batch path. A single code falls through and is
                                            // looked up as the whole InputCode.
                                            if (codes.Length > 1)
                                            {
                                                // The first loop only checks. Every code must
                                                // resolve to an article that needs no quantity
                                                // prompt, because the batch path cannot ask the
                                                // client for a weight or a count. Nothing is added
                                                // to the receipt until each code has passed.
                                                foreach (string iCode in codes)
                                                {
                                                    Article artTemp;
                                                    try
                                                    {
                                                        if (!_domainCommon.GetArtInfo(iCode, out artTemp))
                                                        {
                                                            // The failing code is put in brackets before the
                                                            // receipt's last message, so the customer sees which
                                                            // part of the input was rejected.
                                                            return new ReqAddItemDto
                                                            {
                                                                Error = "[" + iCode + "] " + _curentReceipt.LastMessage,
                                                                IsForCustomer = true,
                                                                Result = ResultType.Error
                                                            };
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // Lookup exceptions are rethrown with the code
                                                        // prefixed and the original kept as the inner
                                                        // exception. The outer catch returns that text as an
                                                        // error not shown to the customer.
                                                        throw new Exception("[" + iCode + "] " + ex.Message, ex);
                                                    }
                                                    // Three kinds of article need a prompt that the
                                                    // batch path does not send: a simple-fractionary
                                                    // article whose looked-up count is zero, a weighted
                                                    // article with zero weight, and an article with a
                                                    // non-zero CalcmassTbn property. Any of them makes
                                                    // the whole input Incomplete.
                                                    if (artTemp.Pack.QuantityType == Quantity.QuantityTypes.SimpleFractionary &&
                                                        artTemp.Count == new Quantity(0, artTemp.Pack.QuantityType, artTemp.Pack.PartialType))
                                                    {
                                                        return new ReqAddItemDto
                                                        {
                                                            Error = "Необходимо указать количесвто для товара [" + artTemp.ArticleName + "]!",
                                                            IsForCustomer = true,
                                                            Result = ResultType.Incomplete
                                                        };
                                                    }
                                                    if (artTemp.Pack.QuantityType == Quantity.QuantityTypes.Weighted &&
                                                        artTemp.Count == new Quantity(0, Quantity.QuantityTypes.Weighted))
                                                    {
                                                        return new ReqAddItemDto
                                                        {
                                                            Error = "Необходимо взвесить весовой товар [" + artTemp.ArticleName + "]!",
                                                            IsForCustomer = true,
                                                            Result = ResultType.Incomplete
                                                        };
                                                    }
                                                    if (artTemp.Pack.GetNumberProperty(SyncConst.NumProperty.PropertyKey.CalcmassTbn) != 0)
                                                    {
                                                        return new ReqAddItemDto
                                                        {
                                                            Error = "Необходимо указать количесвто для товара [" + artTemp.ArticleName + "]!",
                                                            IsForCustomer = true,
                                                            Result = ResultType.Incomplete
                                                        };
                                                    }
                                                }
                                                // The second loop adds each code with its default
                                                // quantity. If one code fails, the codes before it
                                                // stay on the receipt and the error is returned.
                                                foreach (string iCode in codes)
                                                {
                                                    if (!_curentReceipt.AddReceiptItem(iCode))
                                                    {
                                                        return new ReqAddItemDto
                                                        {
                                                            Error = _curentReceipt.LastMessage,
                                                            IsForCustomer = true,
                                                            Result = ResultType.Error
                                                        };
                                                    }
                                                }
                                                // The updated receipt is pushed to the client before
                                                // the reply, so its display already shows the new
                                                // items when it reads the result.
                                                SendUpdateReceipt(message, stream, client);
                                                return new ReqAddItemDto
                                                {
                                                    Result = ResultType.Ok,
                                                    IsForCustomer = true,
                                                };
                                            }
                                            // Single-code path. artInfo starts as null because
                                            // GetArtInfo may throw before it assigns the value.
                                            Article artInfo = null;
                                            try
                                            {
                                                if (!_domainCommon.GetArtInfo(inputCode, out artInfo))
                                                {
                                                    return new ReqAddItemDto
                                                    {
                                                        Error = _curentReceipt.LastMessage,
                                                        IsForCustomer = true,
                                                        Result = ResultType.Error
                                                    };
                                                }
                                            }
                                            catch (MPDomainException ex)
                                            {
                                                // An unknown article code is tried as a discount
                                                // card number. Any other domain exception is
                                                // rethrown to the outer catch.
                                                if (ex.ArtNotFound)
                                                { 
                                                    try
                                                    {
                                                        if (_curentReceipt.AddDiscountCard(inputCode))
                                                        {
                                                            SendUpdateReceipt(message, stream, client);
                                                            return new ReqAddItemDto
                                                            {
                                                                Result = ResultType.Ok,
                                                                IsForCustomer = true,
                                                            };
                                                        }
                                                        else
                                                        {
                                                            // When neither lookup works, the customer sees both
                                                            // reasons, the article error and the card error, on
                                                            // separate lines.
                                                            return new ReqAddItemDto
                                                            {
                                                                Error = ex.Message + Environment.NewLine +
                                                                _curentReceipt.LastMessage,
                                                                IsForCustomer = true,
                                                                Result = ResultType.Error
                                                            };
                                                        }
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        return new ReqAddItemDto
                                                        {
                                                            Error = ex.Message + Environment.NewLine + ex1.Message,
                                                            IsForCustomer = true,
                                                            Result = ResultType.Error
                                                        };
                                                    }
                                                }
                                                else
                                                {
                                                    throw;
                                                }
                                            }
                                            // An article whose FreepackIsgroup property is
                                            // non-zero and that has more than one package lets the
                                            // customer pick a package. Each row's Id is the
                                            // PackId, and its price cell is DecimalAmount divided
                                            // by 100 in N2 format, so 12345 shows as 123.45 with
                                            // the current culture's separators.
                                            if (artInfo.Pack.GetNumberProperty(SyncConst.NumProperty.PropertyKey.FreepackIsgroup)!=0 && artInfo.Packages.Length>1)
                                            {
                                                List<RowDto> lstArts = new List<RowDto>();
                                                foreach (Article.Package p in artInfo.Packages)
                                                {
                                                    lstArts.Add(new RowDto
                                                    {
                                                        Id = p.PackId.ToString(),
                                                        Cells = new List<string>
                                                        {
                                                            p.PackName,
                                                            (p.Price.DecimalAmount /100M).ToString("N2")
                                                        }
                                                    });
                                                }
                                                // GetSelectedItemId sends the list and waits for the
                                                // customer's choice. It returns null when the client
                                                // reports no result, which is treated as no
                                                // selection below.
                                                string id = GetSelectedItemId(message, stream, client, new ReqGetSelectedItemDto
                                                {
                                                    Attention = false,
                                                    CancelButton = "Нет",
                                                    ForCustomer = true,
                                                    More = false,
                                                    OkButton = "Да",
                                                    Title = "Выбор товара",
                                                    Text = "Выберите товар из списка.",
                                                    ShowFilter = false,
                                                    ShowHeaders = false,
                                                    Headers = new List<HeaderInfoDto>
                                                {
                                                    new HeaderInfoDto
                                                    {
                                                        Width=-1,
                                                        Align=Alignment.Left,
                                                        Name="Наименование"
                                                    },
                                                    new HeaderInfoDto
                                                    {
                                                        Width=-1,
                                                        Align=Alignment.Right,
                                                        Name="Цена"
                                                    },
                                                },
                                                    Rows = lstArts
                                                });
                                                if (string.IsNullOrEmpty(id))
                                                {
                                                    return new ReqAddItemDto
                                                    {
                                                        Error = "Необходимо выбрать товар!",
                                                        IsForCustomer = true,
                                                        Result = ResultType.Error
                                                    };
                                                }
                                                else
                                                {
                                                    // The chosen Id is parsed back into a PackId. A
                                                    // non-numeric Id throws, and the outer catch returns
                                                    // the error.
                                                    if (!_domainCommon.GetArtInfoFromPackId(int.Parse(id), out artInfo))
                                                    {
                                                        return new ReqAddItemDto
                                                        {
                                                            Error = _curentReceipt.LastMessage,
                                                            IsForCustomer = true,
                                                            Result = ResultType.Error
                                                        };
                                                    }
                                                    // From here on, the chosen package's barcode
                                                    // replaces the input code, so the receipt receives
                                                    // that package instead of the one first looked up.
                                                    inputCode = artInfo.BarCode;
                                                }
                                            }
                                            ArtFullScoInfo fullArtInfo = null;
                                            // The PackIsgroup string lists tare package ids
                                            // separated by commas, optionally prefixed with e or
                                            // E, which allows adding the article without tare. For
                                            // "e12,15" the rows are a no-tare row with Id "0" and
                                            // price 0.00, followed by one row for each article
                                            // found for ids 12 and 15.
                                            string strPackIsgroup = artInfo.Pack.GetStringProperty(SyncConst.StrProperty.PropertyKey.PackIsgroup)?.Trim();
                                            if (!string.IsNullOrEmpty(strPackIsgroup))
                                            {
                                                bool elasticPack = false;
                                                List<RowDto> lstBarcodes = new List<RowDto>();
                                                if (strPackIsgroup[0] == 'e' || strPackIsgroup[0] == 'E')
                                                {
                                                    elasticPack = true;
                                                    lstBarcodes.Add(new RowDto
                                                    {
                                                        Id = "0",
                                                        Cells = new List<string>
                                                        {
                                                            "Без упаковки",
                                                            "0.00"
                                                        }
                                                    });
                                                    strPackIsgroup = strPackIsgroup.Substring(1);
                                                }
                                                string[] splitBarcode = strPackIsgroup.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                                List<int> lstPackId = new List<int>();
                                                foreach (string articlePack in splitBarcode)
                                                {
                                                    try
                                                    {
                                                        // Entries that are not integers are skipped
                                                        // silently, so "12,x,15" yields the ids 12 and 15.
                                                        lstPackId.Add(int.Parse(articlePack));
                                                    }
                                                    catch (Exception) { }
                                                }
                                                ArtFullScoInfo[] artsFullInfo;
                                                // Tare rows use the article barcode as their Id,
                                                // which is how the chosen row is matched back to its
                                                // ArtFullScoInfo further down.
                                                if (_domainCommon.GetFullArticles(lstPackId.ToArray(), out artsFullInfo))
                                                {
                                                    foreach (ArtFullScoInfo art in artsFullInfo)
                                                    {
                                                        lstBarcodes.Add(new RowDto
                                                        {
                                                            Id = art.BarCode,
                                                            Cells = new List<string>
                                                            {
                                                                art.ArticleName,
                                                                (art.Price.DecimalAmount /100M).ToString("N2")
                                                            }
                                                        });
                                                    }
                                                }
                                                string packBarcode = string.Empty;
                                                // The customer is asked only when there is a real
                                                // choice; a single row is taken as chosen. With the
                                                // e prefix and no tare articles found, the only row
                                                // is "0", so the article is added without tare.
                                                if (lstBarcodes.Count > 1)
                                                {
                                                    packBarcode = GetSelectedItemId(message, stream, client, new ReqGetSelectedItemDto
                                                    {
                                                        Attention = false,
                                                        CancelButton = "Нет",
                                                        ForCustomer = true,
                                                        More = false,
                                                        OkButton = "Да",
                                                        Title = "Выбор тары",
                                                        Text = "Выберите тару из списка.",
                                                        ShowFilter = false,
                                                        ShowHeaders = false,
                                                        Headers = new List<HeaderInfoDto>
                                                        {
                                                            new HeaderInfoDto
                                                            {
                                                                Width=-1,
                                                                Align=Alignment.Left,
                                                                Name="Наименование"
                                                            },
                                                            new HeaderInfoDto
                                                            {
                                                                Width=-1,
                                                                Align=Alignment.Right,
                                                                Name="Цена"
                                                            },
                                                        },
                                                        Rows = lstBarcodes
                                                    });
                                                }
                                                else if(lstBarcodes.Count == 1)
                                                {
                                                    packBarcode = lstBarcodes[0].Id;
                                                }
                                                // An empty choice or "0" means no tare. That is
                                                // accepted only when the list came from an elastic
                                                // (e-prefixed) string; otherwise the item is
                                                // refused.
                                                if (string.IsNullOrEmpty(packBarcode) || packBarcode == "0")
                                                {
                                                    if (!elasticPack)
                                                    {
                                                        return new ReqAddItemDto
                                                        {
                                                            Error = "Необходимо выбрать тару!",
                                                            IsForCustomer = true,
                                                            Result = ResultType.Error
                                                        };
                                                    }
                                                }
                                                else
                                                {
                                                    // fullArtInfo is the chosen tare article. It later
                                                    // reduces the measured weight and is added to the
                                                    // receipt as a second item.
                                                    List<ArtFullScoInfo> lstArtsFullInfo = new List<ArtFullScoInfo>();
                                                    lstArtsFullInfo.AddRange(artsFullInfo);
                                                    fullArtInfo = lstArtsFullInfo.Find(p => p.BarCode == packBarcode);
                                                }
                                            }
                                            // weight becomes the amount passed to AddReceiptItem.
                                            // A null weight means the receipt's default quantity
                                            // is used.
                                            int? weight = null;
                                            if (artInfo.Pack.QuantityType == Quantity.QuantityTypes.SimpleFractionary)
                                            {
                                                // A simple-fractionary article gets 1000, which
                                                // SendUpdateReceipt shows as quantity 1 because it
                                                // divides fractional amounts by 1000.
                                                weight = 1000;
                                            }
                                            else if (artInfo.Pack.QuantityType == Quantity.QuantityTypes.Weighted)
                                            {
                                                // A weighted article whose looked-up Count is zero
                                                // is weighed through a GetWeight request. A weighted
                                                // article with a non-zero Count keeps weight null
                                                // and is added with its default quantity.
                                                if (artInfo.Count == new Quantity(0, Quantity.QuantityTypes.Weighted))
                                                {
                                                    weight = GetWeight(message, stream, client, artInfo.ArticleName);
                                                    if (weight == null || weight <= 0)
                                                    {
                                                        return new ReqAddItemDto
                                                        {
                                                            Error = "Необходимо взвесить весовой товар!",
                                                            IsForCustomer = true,
                                                            Result = ResultType.Incomplete
                                                        };
                                                    }
                                                    // The tare weight is subtracted from the scale
                                                    // reading. A reading of 1500 with a tare of 200 adds
                                                    // 1300.
                                                    if (fullArtInfo?.WeightTare != null)
                                                    {
                                                        weight = weight - fullArtInfo.WeightTare.Value.Amount;
                                                    }
                                                }
                                            }
                                            else if (artInfo.Pack.GetNumberProperty(SyncConst.NumProperty.PropertyKey.CalcmassTbn) != 0)
                                            {
                                                // Articles with a non-zero CalcmassTbn property ask
                                                // for a whole count, with Fractional set to false.
                                                // The answer is used directly as the amount.
                                                weight = GetQuantity(message, stream, client, artInfo.ArticleName, artInfo.BarCode, false);
                                                if (weight == null || weight <= 0)
                                                {
                                                    return new ReqAddItemDto
                                                    {
                                                        Error = "Необходимо указать количесвто для данного товара!",
                                                        IsForCustomer = true,
                                                        Result = ResultType.Incomplete
                                                    };
                                                }
                                            }
                                            // An Article-type input for a piece-counted article
                                            // uses the quantity sent with the event. Other cases
                                            // use the weight or count worked out above, or the
                                            // default quantity when none was set.
                                            if (addItemParam.Data.ItemType == ItemType.Article &&
                                                artInfo.Count.Type == Quantity.QuantityTypes.Item)
                                            {
                                                if (!_curentReceipt.AddReceiptItem(inputCode,new Quantity(addItemParam.Data.Quantity, Quantity.QuantityTypes.Item)))
                                                {
                                                    return new ReqAddItemDto
                                                    {
                                                        Error = _curentReceipt.LastMessage,
                                                        IsForCustomer = true,
                                                        Result = ResultType.Error
                                                    };
                                                }
                                            }
                                            else
                                            {
                                                if (weight != null)
                                                {
                                                    if (!_curentReceipt.AddReceiptItem(inputCode, new Quantity(weight.Value, artInfo.Count.Type,artInfo.Count.PartialType)))
                                                    {
                                                        return new ReqAddItemDto
                                                        {
                                                            Error = _curentReceipt.LastMessage,
                                                            IsForCustomer = true,
                                                            Result = ResultType.Error
                                                        };
                                                    }
                                                }
                                                else
                                                {
                                                    if (!_curentReceipt.AddReceiptItem(inputCode))
                                                    {
                                                        return new ReqAddItemDto
                                                        {
                                                            Error = _curentReceipt.LastMessage,
                                                            IsForCustomer = true,
                                                            Result = ResultType.Error
                                                        };
                                                    }
                                                }
                                            }
                                            // The tare is added only after the main item succeeds.
                                            // If adding the tare fails, the main item stays on the
                                            // receipt and the error is returned.
                                            if (fullArtInfo != null && !_curentReceipt.AddReceiptItem(fullArtInfo.BarCode))
                                            {
                                                return new ReqAddItemDto
                                                {
                                                    Error = _curentReceipt.LastMessage,
                                                    IsForCustomer = true,
                                                    Result = ResultType.Error
                                                };
                                            }
                                            SendUpdateReceipt(message, stream, client);
                                            return new ReqAddItemDto
                                            {
                                                Result = ResultType.Ok,
                                                IsForCustomer = true,
                                            };
                                        }
                                        else
                                        {
                                            // Discount-card input. On success the receipt is sent
                                            // again so the client shows the discount.
                                            if (_curentReceipt.AddDiscountCard(inputCode))
                                            {
                                                SendUpdateReceipt(message, stream, client);
                                                return new ReqAddItemDto
                                                {
                                                    Result = ResultType.Ok,
                                                    IsForCustomer = true,
                                                };
                                            }
                                            else
                                            {
                                                return new ReqAddItemDto
                                                {
                                                    Error = _curentReceipt.LastMessage,
                                                    IsForCustomer = true,
                                                    Result = ResultType.Error
                                                };
                                            }
                                        }
                                    }
                                    else
                                    {
                                        throw new Exception("Не удается открыть чек!");
                                    }
                                }
                                else
                                {
                                    throw new Exception("Отсуттсвуют введенные данные!");
                                }
                            }
                            else
                            {
                                return new ReqAddItemDto
                                {
                                    Error = "Не удается прочитать параметры события!",
                                    IsForCustomer = false,
                                    Result = ResultType.Error
                                };
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions end here as errors that are not meant for the customer.
                            return new ReqAddItemDto
                            {
                                Error = ex.Message,
                                IsForCustomer = false,
                                Result = ResultType.Error
                            };
                        }
                    }
                // Событие EvAddPayment
                case MethodType.EvAddPayment:
                    {
                        // Records a payment of the chosen type against the open receipt. The
                        // amount comes from the event for cash, from a customer prompt for bonus
                        // points, and is the remaining receipt sum for every other type. Amounts
                        // here are in hundredths and are converted to units when PaymentReceipt is
                        // called.
                        try
                        {
                            MessageDto<EvAddPaymentDto> addPaymentParam = JsonConvert.DeserializeObject<MessageDto<EvAddPaymentDto>>(message.StrData);
                            if (addPaymentParam?.Data != null)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                // The requested type must match an entry built by Init on both
                                // PaymentType and Code. Init gives every entry Code 0, so the
                                // first entry with the requested PaymentType and Code 0 is used.
                                PaymentTypeDto paymentype = _paymentTypes.Find(p => p.PaymentType == addPaymentParam.Data.PaymentType.PaymentType && p.Code == addPaymentParam.Data.PaymentType.Code);
                                if (paymentype != null)
                                {
                                    if (_curentReceipt == null||!_curentReceipt.IsOpen)
                                    {
                                        throw new Exception("Отсутствует чек для оплаты!");
                                    }
                                    // The default amount is RestSum, the sum still owed, so card,
                                    // QR and certificate payments cover the whole remainder.
                                    long paymentSum= _curentReceipt.RestSum;
                                    switch ((CashDeskPaymentType)paymentype.CashDeskPaymentType)
                                    {
                                        // Cash takes the amount sent in the event instead of the
                                        // remainder.
                                        case CashDeskPaymentType.Sale:
                                            paymentSum = addPaymentParam.Data.Sum;
                                            break;
                                        case CashDeskPaymentType.UserPayment2:
                                            paymentSum = addPaymentParam.Data.Sum;
                                            // Bonus payment asks the customer how many points to
                                            // spend. The prompt is pre-filled with
                                            // RestBonusPayment shown as units with two decimals
                                            // and a dot, so 12345 becomes "123.45". Commas are
                                            // replaced and spaces removed so the pre-filled text
                                            // fits the pattern sent with the prompt.
                                            string input = GetInputValue(message, stream, client,
                                                new ReqInputDto
                                                {
                                                    CanBeEmpty = true,
                                                    CancelButton = "Отмена",
                                                    ForCustomer = true,
                                                    Input = (_curentReceipt.RestBonusPayment.Value / 100M).ToString("0.00").Replace(",", ".").Replace(" ", ""),
                                                    OkButton = "Да",
                                                    Regexp = @"^\d{1,6}.{0,1}\d{0,2}$",
                                                    Sources = new List<InputSourceType>
                                                    {
                                                    (InputSourceType.Keyboard)
                                                    },
                                                    Type = InputType.Text,
                                                    Text = "Введите сумму бонусов для оплаты, доступно " + (_curentReceipt.RestBonusPayment.Value / 100M).ToString("0.00").Replace(",", ".").Replace(" ", ""),
                                                    Title = "Оплата бонусами",
                                                });
                                            // Empty or unparsable input counts as a cancelled
                                            // bonus payment: nothing is paid, the receipt is sent
                                            // again, and the reply is Ok.
                                            if (!string.IsNullOrEmpty(input) && CustomParse(input) != null)
                                            {
                                                decimal? dValue = CustomParse(input);
                                                // The parsed units are turned back into hundredths,
                                                // so "12.5" becomes 1250.
                                                paymentSum = (long)(dValue.Value * 100);
                                            }
                                            else
                                            {
                                                SendUpdateReceipt(message, stream, client);
                                                return new ReqAddPaymentDto
                                                {
                                                    IsForCustomer = true,
                                                    Result = ResultType.Ok
                                                };
                                            }
                                            break;
                                    }
                                    // paymentSum is divided by 100 because PaymentReceipt takes
                                    // units, so 1250 is passed as 12.50. The event's InputValue is
                                    // passed as the certificate code, which PaymentReceipt uses
                                    // only for gift cards.
                                    if (PaymentReceipt(message, stream, client, (CashDeskPaymentType)paymentype.CashDeskPaymentType, paymentSum / 100M, false, paymentype.PaymentType, addPaymentParam.Data.InputValue))
                                    {
                                        Thread.Sleep(100);
                                        SendUpdateReceipt(message, stream, client);
                                        return new ReqAddPaymentDto
                                        {
                                            IsForCustomer = true,
                                            Result = ResultType.Ok
                                        };
                                    }
                                    else
                                    {
                                        // On failure the domain message wins when it is not empty.
                                        // It was cleared at the start of RunMethod, so any text
                                        // there came from this payment; otherwise the receipt's
                                        // message is reported.
                                        SendUpdateReceipt(message, stream, client);
                                        return new ReqAddPaymentDto
                                        {
                                            Error = string.IsNullOrEmpty(_domainCommon.LastMessage)?_curentReceipt.LastMessage: _domainCommon.LastMessage,
                                            IsForCustomer = true,
                                            Result = ResultType.Error
                                        };
                                    }
                                }
                                else
                                {
                                    return new ReqAddPaymentDto
                                    {
                                        Error = "Тип оплаты не поддерживается!",
                                        IsForCustomer = true,
                                        Result = ResultType.Error
                                    };
                                }
                            }
                            else
                            {
                                return new ReqAddPaymentDto
                                {
                                    Error = "Не удается прочитать параметры события!",
                                    IsForCustomer = false,
                                    Result = ResultType.Error
                                };
                            }
                        }
                        catch (Exception ex)
                        {
                            return new ReqAddPaymentDto
                            {
                                Error = ex.Message,
                                IsForCustomer = false,
                                Result = ResultType.Error
                            };
                        }
                    }
                // Событие EvClose
                case MethodType.EvClose:
                    {
                        // Finishes a fully paid receipt and tells the client how it was issued.
                        // Unlike most handlers, deserialization here sits outside the try, so
                        // malformed JSON goes up to the connection loop's catch.
                        MessageDto<EvCloseDto> closeParams = JsonConvert.DeserializeObject<MessageDto<EvCloseDto>>(message.StrData);
                        if (closeParams?.Data != null)
                        {
                            try
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                // Closing requires a receipt whose RestSum is exactly zero, so a
                                // partly paid receipt is refused.
                                if (_curentReceipt == null|| _curentReceipt.RestSum!=0)
                                {
                                    throw new Exception("Нет оплаченого чека для печати!");
                                }
                                // An open, fully paid receipt is completed by a Payment call with
                                // no type and a zero sum. A receipt already closed by its last
                                // payment goes straight to the reply.
                                if (_curentReceipt.IsOpen)
                                {
                                    if (PaymentReceipt(message, stream, client, null, 0, false, null))
                                    {
                                        Thread.Sleep(100);
                                        SendUpdateReceipt(message, stream, client);
                                    }
                                    else
                                    {
                                        SendUpdateReceipt(message, stream, client);
                                        throw new Exception(string.IsNullOrEmpty(_domainCommon.LastMessage)?_curentReceipt.LastMessage: _domainCommon.LastMessage);
                                    }
                                }
                                // IsEmail was decided in EvSubtotal. PaymentWindowMessages are
                                // passed through from the receipt.
                                return new ReqCloseDto
                                {
                                    IsForCustomer = true,
                                    ReceiptType = _curentReceipt.IsEmail?SstScoDto.Requests.ReceiptType.Email: SstScoDto.Requests.ReceiptType.Paper,
                                    Result = ResultType.Ok,
                                    PaymentWindowMessages = _curentReceipt.PaymentWindowMessages
                                };
                            }
                            catch (Exception ex)
                            {
                                return new ReqCloseDto
                                {
                                    Error = ex.Message,
                                    IsForCustomer = false,
                                    Result = ResultType.Error,
                                    ReceiptType = SstScoDto.Requests.ReceiptType.Paper
                                };
                            }
                        }
                        else
                        {
                            return new ReqCloseDto
                            {
                                Error = "Не удается прочитать параметры события!",
                                IsForCustomer = false,
                                Result = ResultType.Error,
                                ReceiptType = SstScoDto.Requests.ReceiptType.Paper
                            };
                        }
                    }
                // Событие EvCancelCheck
                case MethodType.EvCancelCheck:
                    {
                        try
                        {
                            // With no open receipt there is nothing to cancel, and the reply is Ok
                            // without any login check.
                            if (_curentReceipt != null && _curentReceipt.IsOpen)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                // CancelReceipt returns false in two cases: the cancel failed
                                // without a device error, or the customer declined to retry after
                                // one. Both report the receipt's last message.
                                if (!CancelReceipt(message, stream, client))
                                {
                                    throw new Exception(_curentReceipt.LastMessage);
                                }
                            }
                            return new ReqCancelCheckDto
                            {
                                IsForCustomer = true,
                                Result = ResultType.Ok
                            };
                        }
                        catch (Exception ex)
                        {
                             return new ReqCancelCheckDto
                             {
                                 Error = ex.Message,
                                 IsForCustomer = false,
                                 Result = ResultType.Error
                             };
                        }
                    }
                // Событие EvAction
                case MethodType.EvAction:
                    {
                        // Runs service commands named in the Args list. An unmatched command still
                        // replies Ok.
                        try
                        {
                            MessageDto<EvActionDto> actionParam = JsonConvert.DeserializeObject<MessageDto<EvActionDto>>(message.StrData);
                            if (actionParam?.Data != null)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                // Each branch checks, as separate tests, that some argument is
                                // named command and that some argument has the given value. The
                                // first branch that matches wins.
                                if (actionParam.Data.Args.Exists(p => p.Name.ToLower() == "command") &&
                                    actionParam.Data.Args.Exists(p => p.Value.ToLower() == "shiftclose"))
                                {
                                    // Shift close. A false result is reported with the domain
                                    // message.
                                    if (!_domainCommon.CloseWorkDay())
                                    {
                                        throw new Exception(_domainCommon.LastMessage);
                                    }
                                }
                                else if (actionParam.Data.Args.Exists(p => p.Name.ToLower() == "command") &&
                                   actionParam.Data.Args.Exists(p => p.Value.ToLower() == "report") && 
                                   actionParam.Data.Args.Exists(p => p.Name.ToLower() == "type") &&
                                   actionParam.Data.Args.Exists(p => p.Value.ToLower() == "x" || p.Value.ToLower() == "xfr"))

                                {
                                    // A report command with a type argument of x or xfr prints the
                                    // X report.
                                    if (!_domainCommon.PrintXReport())
                                    {
                                        throw new Exception(_domainCommon.LastMessage);
                                    }
                                }
                                else if (actionParam.Data.Args.Exists(p => p.Name.ToLower() == "command") &&
                                    actionParam.Data.Args.Exists(p => p.Value.ToLower() == "check_void"))
                                {
                                    // The void flow asks for a receipt number using a pattern of
                                    // exactly eight digits. This code checks only that the answer
                                    // is not empty.
                                    string input = GetInputValue(message, stream, client,
                                        new ReqInputDto
                                        {
                                            Regexp = @"^\d{8}$",
                                            CancelButton = "Нет",
                                            OkButton = "Да",
                                            Sources = new List<InputSourceType>
                                                {
                                                    (InputSourceType.Keyboard)
                                                },
                                            Text = "Введите номер чека для аннулирования",
                                            Title = "Аннулирование чека",
                                            Type = InputType.Text,
                                        });
                                    if (string.IsNullOrEmpty(input))
                                    {
                                        throw new Exception("Не введен номер чека для аннулирования!");
                                    }
                                    // FindNulabelReceipt must find the receipt before the Nulabel
                                    // receipt object below is created.
                                    if (!_domainCommon.FindNulabelReceipt(input))
                                    {
                                        throw new Exception("Чек для аннулирования не найден");
                                    }
                                    // A refund or other non-sale receipt in progress is cancelled
                                    // first. If that cancel hits a device error, the customer is
                                    // asked whether to reset, and the action then fails with a
                                    // request to try again.
                                    if (_curentReceipt != null && _curentReceipt.ReceiptType != Domain.Receipt.ReceiptType.Sale)
                                    {
                                        if (!_curentReceipt.CancelReceipt(out bool cancelError))
                                        {
                                            if (cancelError)
                                            {
                                                _curentReceipt.ResetReceiptError(
                                                    SendQuestion(message, stream, client, _curentReceipt.LastMessage, "ВОПРОС", false, "Да", "Нет"));
                                                throw new Exception("Повторите попытку возврата!");
                                            }
                                            else
                                            {
                                                throw new Exception(_curentReceipt.LastMessage);
                                            }
                                        }
                                    }
                                    // The new Nulabel receipt must report IsOpen; otherwise the
                                    // receipt is treated as not found.
                                    _curentReceipt = new SimpleReceipt(SystemType.Sso, _domainCommon, Domain.Receipt.ReceiptType.Nulabel);
                                    if (!_curentReceipt.IsOpen)
                                    {
                                        throw new Exception("Не найден чек!");
                                    }
                                    // Payment mode is turned on and SetMaxAllNulabelItems is
                                    // applied before the Payment loop starts.
                                    _curentReceipt.IsPaymentMode = true;
                                    _curentReceipt.SetMaxAllNulabelItems();
                                    bool ok = false;
                                    try
                                    {
                                        // The outer loop repeats Payment while each call succeeds
                                        // and the receipt stays open without error, so it ends
                                        // when the receipt closes. After a failure with a device
                                        // error, the message is shown and Payment is retried with
                                        // its fourth argument true until the error clears. After a
                                        // failure without one, the error is reset and Payment is
                                        // retried while IsPaymenting stays true.
                                        do
                                        {
                                            bool error;
                                            ok = _curentReceipt.Payment(CashDeskPaymentType.Sale, 0, false, false, out error, null);
                                            if (!ok)
                                            {
                                                if (error)
                                                {
                                                    do
                                                    {
                                                        SendMessage(message, stream, client, _curentReceipt.LastMessage, "Сбой печати", false);
                                                        _curentReceipt.ResetReceiptError(true);
                                                        ok = _curentReceipt.Payment(CashDeskPaymentType.Sale, 0, false, true, out error, null);
                                                    }
                                                    while (error);
                                                }
                                                else
                                                {
                                                    do
                                                    {
                                                        _curentReceipt.ResetReceiptError(true);
                                                        ok = _curentReceipt.Payment(CashDeskPaymentType.Sale, 0, false, false, out error, null);
                                                    }
                                                    while (_curentReceipt.IsPaymenting);
                                                }
                                            }
                                        }
                                        while (ok && _curentReceipt.IsOpen && !_curentReceipt.IsError);
                                    }
                                    finally
                                    {
                                        // If the loop ends without success, ExitNulabelReceipt
                                        // runs, even when an exception is escaping.
                                        if (!ok)
                                        {
                                            _domainCommon.ExitNulabelReceipt();
                                        }
                                    }
                                    if (!ok)
                                    {
                                        throw new Exception("Не удалось аннулировать чек!");
                                    }
                                }
                                else if (actionParam.Data.Args.Exists(p => p.Name.ToLower() == "command") &&
                                    actionParam.Data.Args.Exists(p => p.Value.ToLower() == "check_copy"))
                                {
                                    // The copy flow asks for the same eight-digit receipt number
                                    // as the void flow.
                                    string input = GetInputValue(message, stream, client,
                                        new ReqInputDto
                                        {
                                            Regexp = @"^\d{8}$",
                                            CancelButton = "Нет",
                                            OkButton = "Да",
                                            Sources = new List<InputSourceType>
                                                {
                                                    (InputSourceType.Keyboard)
                                                },
                                            Text = "Введите номер чека для печати копии",
                                            Title = "Печать копии чека",
                                            Type = InputType.Text,
                                        });
                                    if (string.IsNullOrEmpty(input))
                                    {
                                        throw new Exception("Не введен номер чека для печати копии!");
                                    }
                                    // The number is parsed with int.Parse, so text that is not an
                                    // integer throws and becomes the action's error.
                                    if (!_domainCommon.PrintCopyReceipt(int.Parse(input)))
                                    {
                                        throw new Exception(_domainCommon.LastMessage);
                                    }
                                }
                                else if (actionParam.Data.Args.Exists(p => p.Name.ToLower() == "command") &&
                                    actionParam.Data.Args.Exists(p => p.Value.ToLower() == "bank_report"))
                                {
                                    // The type argument is required. It is parsed as an integer
                                    // and passed to ExecuteUserCommand on the main bank terminal.
                                    string strType = actionParam.Data.Args.Find(p => p.Name.ToLower() == "type")?.Value;
                                    if (string.IsNullOrEmpty(strType))
                                    {
                                        throw new Exception("Не определен тип отчета!");
                                    }
                                    int type = int.Parse(strType);
                                    // The manager taken from BankTerminalHolder is handed back in
                                    // finally on every path, including when the result raises an
                                    // exception.
                                    MPBankTerminalManager bankMan = _domainCommon.DeviceManager.BankTerminalHolder.GetBankTerminalManager(_domainCommon.BankTerminal);
                                    try
                                    {
                                        string mes = (string)bankMan.ExecuteUserCommand(type, null);
                                        if (!string.IsNullOrEmpty(mes))
                                        {
                                            // The code of the first character decides the outcome:
                                            // 1 or 2 raise an error, and anything else is shown as
                                            // a message. In both cases the first two characters
                                            // are stripped from the text.
                                            if (mes[0] == 2 || mes[0] == 1)
                                            {
                                                throw new Exception(mes.Substring(2));
                                            }
                                            else
                                            {
                                                SendMessage(message, stream, client, mes.Substring(2), "", false);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (bankMan != null)
                                        {
                                            _domainCommon.DeviceManager.BankTerminalHolder.FreeBankTerminalManager(bankMan);
                                        }
                                    }
                                }
                                else if (actionParam.Data.Args.Exists(p => p.Name.ToLower() == "command") &&
                                    actionParam.Data.Args.Exists(p => p.Value.ToLower() == "qrphonebank_report"))
                                {
                                    // Works like bank_report but on the phone-QR terminal. Without
                                    // such a terminal the action fails before any manager is
                                    // taken.
                                    string strType = actionParam.Data.Args.Find(p => p.Name.ToLower() == "type")?.Value;
                                    if (string.IsNullOrEmpty(strType))
                                    {
                                        throw new Exception("Не определен тип отчета!");
                                    }
                                    int type = int.Parse(strType);
                                    MPBankTerminalManager bankMan = null;
                                    if (_domainCommon.PhoneQrTerminal != null)
                                    {
                                        bankMan = _domainCommon.DeviceManager.BankTerminalHolder.GetBankTerminalManager(_domainCommon.PhoneQrTerminal);
                                    }
                                    else
                                    {
                                        throw new Exception("Отсутствует банковский терминал для оплаты по QR!");
                                    }
                                    try
                                    {
                                        string mes = (string)bankMan.ExecuteUserCommand(type, null);
                                        if (!string.IsNullOrEmpty(mes))
                                        {
                                            if (mes[0] == 2 || mes[0] == 1)
                                            {
                                                throw new Exception(mes.Substring(2));
                                            }
                                            else
                                            {
                                                SendMessage(message, stream, client, mes.Substring(2), "", false);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (bankMan != null)
                                        {
                                            _domainCommon.DeviceManager.BankTerminalHolder.FreeBankTerminalManager(bankMan);
                                        }
                                    }
                                }
                                else if (actionParam.Data.Args.Exists(p => p.Name.ToLower() == "command") &&
                                    actionParam.Data.Args.Exists(p => p.Value.ToLower() == "qrcashdeskbank_report"))
                                {
                                    // Works like bank_report but on the cash-desk QR terminal,
                                    // with the same handling of the result text.
                                    string strType = actionParam.Data.Args.Find(p => p.Name.ToLower() == "type")?.Value;
                                    if (string.IsNullOrEmpty(strType))
                                    {
                                        throw new Exception("Не определен тип отчета!");
                                    }
                                    int type = int.Parse(strType);
                                    MPBankTerminalManager bankMan = null;
                                    if (_domainCommon.CashQrTerminal != null)
                                    {
                                        bankMan = _domainCommon.DeviceManager.BankTerminalHolder.GetBankTerminalManager(_domainCommon.CashQrTerminal);
                                    }
                                    else
                                    {
                                        throw new Exception("Отсутствует банковский терминал для оплаты по QR!");
                                    }
                                    try
                                    {
                                        string mes = (string)bankMan.ExecuteUserCommand(type, null);
                                        if (!string.IsNullOrEmpty(mes))
                                        {
                                            if (mes[0] == 2 || mes[0] == 1)
                                            {
                                                throw new Exception(mes.Substring(2));
                                            }
                                            else
                                            {
                                                SendMessage(message, stream, client, mes.Substring(2), "", false);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (bankMan != null)
                                        {
                                            _domainCommon.DeviceManager.BankTerminalHolder.FreeBankTerminalManager(bankMan);
                                        }
                                    }
                                }
                                // Reached after any successful branch, and also when no command
                                // matched.
                                return new ReqActionDto
                                {
                                    IsForCustomer = true,
                                    Result = ResultType.Ok
                                };
                            }
                            else
                            {
                                return new ReqActionDto
                                {
                                    Error = "Не удается прочитать параметры события!",
                                    IsForCustomer = false,
                                    Result = ResultType.Error
                                };
                            }
                        }
                        catch (Exception ex)
                        {
                            return new ReqActionDto
                            {
                                Error = ex.Message,
                                IsForCustomer = false,
                                Result = ResultType.Error
                            };
                        }
                    }
                // Событие EvBackToForming
                case MethodType.EvBackToForming:
                    {
                        // Returns the receipt from payment to item entry. Replies reuse
                        // ReqAddPaymentDto, and a missing or closed receipt gives Incomplete.
                        try
                        {
                            if (!_isAuth)
                            {
                                throw new Exception("Кассир не авторизорован!");
                            }
                            if (_curentReceipt == null||!_curentReceipt.IsOpen)
                            {
                                return new ReqAddPaymentDto
                                {
                                    Error = "Отсутствует чек для отмены оплаты оплаты!",
                                    IsForCustomer = true,
                                    Result = ResultType.Incomplete
                                };
                            }
                            else
                            {
                                // Without payments, only the payment-mode flag changes.
                                if (_curentReceipt.Payments.Length == 0)
                                {
                                    _curentReceipt.IsPaymentMode = false;
                                    SendUpdateReceipt(message, stream, client);
                                    return new ReqAddPaymentDto
                                    {
                                        IsForCustomer = true,
                                        Result = ResultType.Ok
                                    };
                                }
                                // With payments, PaymentReceipt is called with isCancel true to
                                // undo them before payment mode is left. On failure the receipt
                                // stays in payment mode.
                                if (PaymentReceipt(message, stream, client, null, 0, true, null))
                                {
                                    _curentReceipt.IsPaymentMode = false;
                                    SendUpdateReceipt(message, stream, client);
                                    return new ReqAddPaymentDto
                                    {
                                        IsForCustomer = true,
                                        Result = ResultType.Ok
                                    };
                                }
                                else
                                {
                                    return new ReqAddPaymentDto
                                    {
                                        Error = string.IsNullOrEmpty(_domainCommon.LastMessage)?_curentReceipt.LastMessage: _domainCommon.LastMessage,
                                        IsForCustomer = true,
                                        Result = ResultType.Error
                                    };
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            return new ReqAddPaymentDto
                            {
                                Error = ex.Message,
                                IsForCustomer = false,
                                Result = ResultType.Error
                            };
                        }
                    }
                // Событие EvRemoveItem
                case MethodType.EvRemoveItem:
                    {
                        // Removes one line, or the discount card, from the open receipt.
                        try
                        {
                            MessageDto<EvRemoveItemDto> removeParams = JsonConvert.DeserializeObject<MessageDto<EvRemoveItemDto>>(message.StrData);
                            if (removeParams?.Data != null)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                if (_curentReceipt != null && _curentReceipt.IsOpen)
                                {
                                    if (removeParams.Data.ItemType == ItemType.Article || removeParams.Data.ItemType == ItemType.Undefined)
                                    {
                                        // Ids count from the end among lines that are not
                                        // cancelled, which is the numbering SendUpdateReceipt
                                        // sends. With five active lines, Id 1 is index 4, the
                                        // newest, and Id 5 is index 0.
                                        ReceiptItem[] activeItems = _curentReceipt.ReceiptItems.Where(i => !i.IsCancel).ToArray();
                                        // Ids outside the range from 1 to the active count are
                                        // refused before indexing.
                                        if (removeParams.Data.Id < 1 || activeItems.Length < removeParams.Data.Id)
                                        {
                                            throw new Exception("Не удается найти позицию в чеке чек!");
                                        }
                                        ReceiptItem itemTemp = activeItems[activeItems.Length - removeParams.Data.Id];
                                        // Отменяем позицию
                                        if (_curentReceipt.CancelReceiptItem(itemTemp.ItemId))
                                        {
                                            SendUpdateReceipt(message, stream, client);
                                            return new ReqRemoveItemDto
                                            {
                                                Result = ResultType.Ok,
                                                IsForCustomer = true,
                                            };
                                        }
                                        else
                                        {
                                            return new ReqRemoveItemDto
                                            {
                                                Error = _curentReceipt.LastMessage,
                                                IsForCustomer = true,
                                                Result = ResultType.Error
                                            };
                                        }
                                    }
                                    else
                                    {
                                        // Any non-article ItemType removes the discount card
                                        // instead of a line.
                                        if (_curentReceipt.DeleteDiscountCard())
                                        {
                                            SendUpdateReceipt(message, stream, client);
                                            return new ReqRemoveItemDto
                                            {
                                                Result = ResultType.Ok,
                                                IsForCustomer = true,
                                            };
                                        }
                                        else
                                        {
                                            return new ReqRemoveItemDto
                                            {
                                                Error = _curentReceipt.LastMessage,
                                                IsForCustomer = true,
                                                Result = ResultType.Error
                                            };
                                        }

                                    }
                                }
                                else
                                {
                                    throw new Exception("Не удается найти открытый чек!");
                                }
                            }
                            else
                            {
                                return new ReqRemoveItemDto
                                {
                                    Error = "Не удается прочитать параметры события!",
                                    IsForCustomer = false,
                                    Result = ResultType.Error
                                };
                            }
                        }
                        catch(Exception ex)
                        {
                            return new ReqRemoveItemDto
                            {
                                Error = ex.Message,
                                IsForCustomer = false,
                                Result = ResultType.Error
                            };
                        }
                    }
                // Событие EvChangeQuantity
                case MethodType.EvChangeQuantity:
                    {
                        try
                        {
                            MessageDto<EvChangeQuantityDto> changeparams = JsonConvert.DeserializeObject<MessageDto<EvChangeQuantityDto>>(message.StrData);
                            if (changeparams?.Data != null)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                if (_curentReceipt != null && _curentReceipt.IsOpen)
                                {
                                    // A line is picked with the same reverse Id numbering as
                                    // EvRemoveItem.
                                    ReceiptItem[] activeItems = _curentReceipt.ReceiptItems.Where(i => !i.IsCancel).ToArray();
                                    if (changeparams.Data.Id < 1 || activeItems.Length < changeparams.Data.Id)
                                    {
                                        throw new Exception("Не удается найти позицию в чеке чек!");
                                    }
                                    ReceiptItem itemTemp = activeItems[activeItems.Length - changeparams.Data.Id];
                                    // A non-zero Quantity from the event is applied directly in
                                    // the line's own amount units, keeping its quantity type and
                                    // partial type.
                                    if (changeparams.Data.Quantity != 0)
                                    {
                                        itemTemp.Count = new Quantity(
                                            changeparams.Data.Quantity,
                                            itemTemp.Count.Type,
                                            itemTemp.Count.PartialType
                                            );
                                    }
                                    else
                                    {
                                        // A zero Quantity asks the customer instead. Fractional is
                                        // true only for weighted lines.
                                        int? weight = GetQuantity(message, stream, client, itemTemp.ArticleNameForView, itemTemp.BarCode, itemTemp.Count.Type == Quantity.QuantityTypes.Weighted);
                                        if (weight == null || weight <= 0)
                                        {
                                            return new ReqChangeQuantityDto
                                            {
                                                Error = "Не указано количество!",
                                                IsForCustomer = true,
                                                Result = ResultType.Incomplete
                                            };
                                        }
                                        else
                                        {
                                            if (itemTemp.Count.Type == Quantity.QuantityTypes.SimpleFractionary)
                                            {
                                                // For simple-fractionary lines the answer is in
                                                // whole units and is scaled by 1000. An answer of 3
                                                // becomes 3000, which SendUpdateReceipt shows as 3
                                                // again.
                                                weight = weight * 1000;
                                            }
                                            itemTemp.Count = new Quantity(
                                               weight.Value,
                                               itemTemp.Count.Type,
                                               itemTemp.Count.PartialType
                                               );
                                        }
                                    }
                                    SendUpdateReceipt(message, stream, client);
                                    return new ReqChangeQuantityDto
                                    {
                                        IsForCustomer = true,
                                        Result = ResultType.Ok
                                    };
                                }
                                else
                                {
                                    throw new Exception("Не удается найти открытый чек!");
                                }
                            }
                            else
                            {
                                return new ReqChangeQuantityDto
                                {
                                    Error = "Не удается прочитать параметры события!",
                                    IsForCustomer = false,
                                    Result = ResultType.Error
                                };
                            }
                        }
                        catch (Exception ex)
                        {
                            return new ReqChangeQuantityDto
                            {
                                Error = ex.Message,
                                IsForCustomer = false,
                                Result = ResultType.Error
                            };
                        }
                    }
                // Событие EvGetPickList
                case MethodType.EvGetPickList:
                    {
                        // Builds the catalogue list for browsing or searching. Any failure is
                        // logged and answered with an empty list rather than an error text.
                        try
                        {
                            MessageDto<EvGetPickListDto> getPickListParams = JsonConvert.DeserializeObject<MessageDto<EvGetPickListDto>>(message.StrData);
                            if (getPickListParams?.Data != null)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                // _syncPickList keeps concurrent catalogue queries from several
                                // connections from running together.
                                lock (_syncPickList)
                                {
                                    ReqGetPickListDto resultValue = new ReqGetPickListDto
                                    {
                                        Items = new List<PickListItemDto>()
                                    };
                                    int? groupId = null;
                                    // The DisplayArtImage profile setting chooses the name field
                                    // shown for articles: ArticleName when it is true, ArtName
                                    // otherwise.
                                    bool showImage = Convert.ToBoolean(_domainCommon.CurrentCashProfile.Parameters[CashPvg.DisplayArtImage]);
                                    // An empty filter browses the groups under groupId and then
                                    // the articles of that group. A filter longer than two
                                    // characters searches. A filter of one or two characters
                                    // returns an empty list. A null Filter throws on Trim and ends
                                    // in the catch.
                                    if (string.IsNullOrEmpty(getPickListParams.Data.Filter.Trim()))
                                    {
                                        // A GroupId that is not an integer starts from the
                                        // SsoGrpRoot profile setting. A value of -1 there, or no
                                        // setting at all, means the top level, groupId null.
                                        if (!int.TryParse(getPickListParams.Data.GroupId, out int groupIdValue))
                                        {
                                            if (_domainCommon.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.SsoGrpRoot) != null)
                                            {
                                                groupId = _domainCommon.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.SsoGrpRoot).Value;
                                                if (groupId == -1)
                                                {
                                                    groupId = null;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            groupId = groupIdValue;
                                        }
                                        GrpInfo[] exGroups;
                                        if (_domainCommon.GetExtGroups(groupId, out exGroups))
                                        {
                                            if (exGroups != null)
                                            {
                                                foreach (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.GrpInfo group in exGroups)
                                                {
                                                    // A group's image is left out when it is the default
                                                    // image and SsoHideDefaultImage is set.
                                                    resultValue.Items.Add(new PickListItemDto
                                                    {
                                                        Id = group.GrpId.ToString(),
                                                        IsGroup = true,
                                                        Name = group.GrpName,
                                                        Image = group.IsDefaulImage && _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoHideDefaultImage] ? null : ImageToImageDto(group.GrpImageArray, group.GrpImage)
                                                    });
                                                }
                                            }
                                        }
                                        else
                                        {
                                            throw new Exception(_domainCommon.LastMessage);
                                        }
                                        // At the top level only groups are listed; articles are
                                        // added only for a specific group.
                                        if (groupId != null)
                                        {
                                            ArtFullScoInfo[] articles;
                                            if (_domainCommon.GetArtsFromExtGroup(groupId.Value, out articles))
                                            {
                                                if (articles != null)
                                                {
                                                    foreach (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.ArtFullScoInfo artInfo in articles)
                                                    {
                                                        // Price is sent as the long of DecimalAmount, the
                                                        // same hundredths scale that the other messages use.
                                                        resultValue.Items.Add(new PickListItemDto
                                                        {
                                                            Id = artInfo.BarCode,
                                                            IsGroup = false,
                                                            Name = showImage ? artInfo.ArticleName : artInfo.ArtName,
                                                            Image = ImageToImageDto(artInfo.ArtImageArray, artInfo.ArtImage),
                                                            Price = (long)artInfo.Price.DecimalAmount
                                                        });
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                throw new Exception(_domainCommon.LastMessage);
                                            }
                                        }
                                    }
                                    else if (getPickListParams.Data.Filter.Length > 2)
                                    {
                                        if (!int.TryParse(getPickListParams.Data.GroupId, out int groupIdValue))
                                        {
                                            if (_domainCommon.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.SsoGrpRoot) != null)
                                            {
                                                groupId = _domainCommon.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.SsoGrpRoot).Value;
                                                if (groupId == -1)
                                                {
                                                    groupId = null;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            groupId = groupIdValue;
                                        }
                                        ArtFullScoInfo[] articles;
                                        // A failed search is not raised: when
                                        // GetFindArtsFromExtGroup returns false, the list simply
                                        // stays empty.
                                        if (_domainCommon.GetFindArtsFromExtGroup(groupId, getPickListParams.Data.Filter, out articles))
                                        {
                                            if (articles != null)
                                            {
                                                foreach (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.ArtFullScoInfo artInfo in articles)
                                                {
                                                    resultValue.Items.Add(new PickListItemDto
                                                    {
                                                        Id = artInfo.BarCode,
                                                        IsGroup = false,
                                                        Name = showImage ? artInfo.ArticleName : artInfo.ArtName,
                                                        Image = ImageToImageDto(artInfo.ArtImageArray, artInfo.ArtImage),
                                                        Price = (long)artInfo.Price.DecimalAmount
                                                    });
                                                }
                                            }
                                        }
                                    }
                                    return resultValue;
                                }
                            }
                            else
                            {
                                throw new Exception("Не удается прочитать параметры события!");
                            }
                        }
                        catch (Exception ex)
                        {
                            // The client receives an empty list with no error text, so the log is
                            // the only record of why.
                            Log.Write(ex, this);
                            return new ReqGetPickListDto()
                            {
                                Items = new List<PickListItemDto>()
                            };
                        }
                    }
                // Событие EvGetProduct
                case MethodType.EvGetProduct:
                    {
                        // Looks up an article for a product check without adding it to the
                        // receipt.
                        try
                        {
                            MessageDto<EvGetProductDto> getProductParams = JsonConvert.DeserializeObject<MessageDto<EvGetProductDto>>(message.StrData);
                            if (getProductParams?.Data != null)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизирован!");
                                }
                                // The work day is opened before the lookup, and a failure is
                                // reported with the domain message.
                                if (!_domainCommon.OpenWorkDay())
                                {
                                    throw new Exception(_domainCommon.LastMessage);
                                }
                                string inputValue = getProductParams.Data.InputValue;
                                if (!string.IsNullOrEmpty(inputValue))
                                {
                                    Article artInfo;
                                    if (!_domainCommon.GetArtInfo(inputValue, out artInfo))
                                    {
                                        return new ReqGetProductDto
                                        {
                                            Error = _curentReceipt.LastMessage,
                                            Result = false
                                        };
                                    }
                                    // RequestWeight is true for a weighted article with a zero
                                    // amount, and Weight carries the amount only for weighted
                                    // articles. A weighted article found with amount 0 therefore
                                    // gives RequestWeight true and Weight 0.
                                    return new ReqGetProductDto
                                    {
                                        Name = artInfo.ArticleName,
                                        Price = (long)artInfo.Price.DecimalAmount,
                                        Barcode = artInfo.BarCode,
                                        BypassWeightControl = false,
                                        FuzzyWeight = false,
                                        LowWeight = false,
                                        RequestWeight = artInfo.Count.Type == Quantity.QuantityTypes.Weighted && artInfo.Count.Amount == 0,
                                        Weight = artInfo.Count.Type != Quantity.QuantityTypes.Weighted ? 0 : artInfo.Count.Amount,
                                        Result = true
                                    };

                                }
                                else
                                {
                                    throw new Exception("Данные отсутствуют!");
                                }
                            }
                            else
                            {
                                return new ReqGetProductDto
                                {
                                    Error = "Не удается прочитать параметры события!",
                                    Result = false
                                };
                            }
                        }
                        catch (Exception ex)
                        {
                            return new ReqGetProductDto
                            {
                                Error = ex.Message,
                                Result = false
                            };
                        }
                    }
                // Событие EvShutdown
                case MethodType.EvShutdown:
                    // Shutdown takes no action here and replies with null Data.
                    return null;
                // Событие EvSubtotal
                case MethodType.EvSubtotal:
                    {

                        // Moves the receipt into payment mode. When SsoSwEmail is set, the
                        // customer is asked whether to print. Declining sets IsPrintToQrLink, and
                        // IsEmail becomes true only if the discount client also has a non-blank
                        // email. Declining with no email on file gives IsPrintToQrLink true and
                        // IsEmail false.
                        try
                        {
                            if(_domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoSwEmail])
                            {
                                _curentReceipt.IsPrintToQrLink = !SendQuestion(message, stream, client, "Подтвердите необходимость печати платёжного документа.", "Печать чека", true, "Печатать", "Не печатать");
                                _curentReceipt.IsEmail = string.IsNullOrEmpty(_curentReceipt.DiscountClientEmail?.Trim()) ? false : _curentReceipt.IsPrintToQrLink;
                            }
                            _curentReceipt.IsPaymentMode = true;
                            SendUpdateReceipt(message, stream, client);
                        }
                        catch (Exception ex)
                        {
                            // Errors here, including a missing current receipt, are returned as
                            // non-customer errors.
                            return new ReqSubtotalDto
                            {
                                Result = ResultType.Error,
                                Error = ex.Message,
                                IsForCustomer = false
                            };
                        }
                        return new ReqSubtotalDto
                        {
                            Result = ResultType.Ok,
                        };
                    }
                // Событие EvReturn
                case MethodType.EvReturn:
                    {
                        // Starts a refund from an earlier receipt number that the customer enters.
                        // The reply sets SelectItems to true so the client asks which lines to
                        // return.
                        try
                        {
                            MessageDto<EvReturnDto> returnParams = JsonConvert.DeserializeObject<MessageDto<EvReturnDto>>(message.StrData);
                            if (returnParams?.Data != null)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                string input = GetInputValue(message, stream, client,
                                    new ReqInputDto
                                    {
                                        Regexp = @"^\d{8}$",
                                        CancelButton = "Нет",
                                        OkButton = "Да",
                                        Sources = new List<InputSourceType>
                                        {
                                            (InputSourceType.Keyboard),
                                        },
                                        Text = "Введите номер чека для возврата",
                                        Title = "Возврат чека",
                                        Type = InputType.Text,
                                    });
                                if (string.IsNullOrEmpty(input))
                                {
                                    throw new Exception("Не введен номер чека для возврата!");
                                }
                                // FindRefundReceipt must succeed before the refund receipt object
                                // is created.
                                if (!_domainCommon.FindRefundReceipt(input))
                                {
                                    throw new Exception("Чек для возврата не найден");
                                }
                                // Only a non-sale receipt in progress is cancelled here. A cancel
                                // that hits a device error asks the customer, resets, and fails
                                // with a request to try again.
                                if (_curentReceipt != null && _curentReceipt.ReceiptType != Domain.Receipt.ReceiptType.Sale)
                                {
                                    if (!_curentReceipt.CancelReceipt(out bool cancelError))
                                    {
                                        if (cancelError)
                                        {
                                            _curentReceipt.ResetReceiptError(
                                                SendQuestion(message, stream, client, _curentReceipt.LastMessage, "ВОПРОС", false, "Да", "Нет"));
                                            throw new Exception("Повторите попытку возврата!");
                                        }
                                        else
                                        {
                                            throw new Exception(_curentReceipt.LastMessage);
                                        }
                                    }
                                }
                                // The new RefundReceipt must report IsOpen. Its lines are sent
                                // straight away so the customer can pick from them.
                                _curentReceipt = new SimpleReceipt(SystemType.Sso, _domainCommon, Domain.Receipt.ReceiptType.RefundReceipt);
                                if (!_curentReceipt.IsOpen)
                                {
                                    throw new Exception("Не найден чек!");
                                }
                                SendUpdateReceipt(message, stream, client);
                                return new ReqReturnDto
                                {
                                    Result = ResultType.Ok,
                                    SelectItems = true,
                                };
                            }
                            else
                            {
                                throw new Exception("Не удается прочитать параметры события!");
                            }
                        }
                        catch (Exception ex)
                        {
                            return new ReqReturnDto
                            {
                                Error = ex.Message,
                                Result = ResultType.Error
                            };
                        }
                    }
                // Событие EvReturnSelect
                case MethodType.EvReturnSelect:
                    {
                        // Changes which refund lines, and how much of each, are selected. Ids
                        // count from the end of RefundReceiptItems, matching the countdown Ids
                        // sent by SendUpdateReceipt. The Input type instead matches an article
                        // code or a barcode.
                        try
                        {
                            MessageDto<EvReturnSelectDto> returnSelectParams = JsonConvert.DeserializeObject<MessageDto<EvReturnSelectDto>>(message.StrData);
                            if (returnSelectParams?.Data != null)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                if (!_curentReceipt.IsOpen || _curentReceipt.ReceiptType != Domain.Receipt.ReceiptType.RefundReceipt)
                                {
                                    throw new Exception("Не найден чек для возврата!");
                                }
                                switch (returnSelectParams.Data.Type)
                                {
                                    // All and Clear delegate entirely to SetMaxAllRefundItems and
                                    // ClearRefundItems on the receipt.
                                    case ReturnSelectType.All:
                                        _curentReceipt.SetMaxAllRefundItems();
                                        break;
                                    case ReturnSelectType.Clear:
                                        _curentReceipt.ClearRefundItems();
                                        break;
                                    case ReturnSelectType.Reset:
                                        {
                                            if (returnSelectParams.Data.Id < 1 || _curentReceipt.RefundReceiptItems.Length < returnSelectParams.Data.Id)
                                            {
                                                throw new Exception("Не удается найти позицию в чеке чек!");
                                            }
                                            OfflineReceiptItem itemTemp = _curentReceipt.RefundReceiptItems[
                                                _curentReceipt.RefundReceiptItems.Length - returnSelectParams.Data.Id];
                                            // Reset sets the chosen line's selected count to zero,
                                            // keeping the line's own quantity type.
                                            itemTemp.SelectedCount = new Quantity(0, itemTemp.Count.Type, itemTemp.Count.PartialType);
                                        }
                                        break;
                                    case ReturnSelectType.Quantity:
                                        {
                                            if (returnSelectParams.Data.Id < 1 || _curentReceipt.RefundReceiptItems.Length < returnSelectParams.Data.Id)
                                            {
                                                throw new Exception("Не удается найти позицию в чеке чек!");
                                            }
                                            OfflineReceiptItem itemTemp = _curentReceipt.RefundReceiptItems[
                                                _curentReceipt.RefundReceiptItems.Length - returnSelectParams.Data.Id];
                                            // The customer enters a quantity. A fractional value
                                            // is asked for only on weighted lines.
                                            int? weight = GetQuantity(message, stream, client, itemTemp.ArticleName, itemTemp.BarCode, itemTemp.Count.Type == Quantity.QuantityTypes.Weighted);
                                            if (weight == null || weight <= 0)
                                            {
                                                return new ReqReturnSelectDto
                                                {
                                                    Error = "Не указано количество!",
                                                    Result = ResultType.Incomplete
                                                };
                                            }
                                            else
                                            {
                                                if (itemTemp.Count.Type == Quantity.QuantityTypes.SimpleFractionary)
                                                {
                                                    weight = weight * 1000;
                                                }
                                                Quantity count = new Quantity(
                                                    weight.Value,
                                                    itemTemp.Count.Type,
                                                    itemTemp.Count.PartialType
                                                );
                                                // The selection may not exceed the original count.
                                                // On a simple-fractionary line of 2000, entering 3
                                                // gives 3000 and is refused, while entering 2 gives
                                                // 2000 and is accepted.
                                                if (itemTemp.Count < count)
                                                {
                                                    throw new Exception("Указано количество больше допустимого!");
                                                }
                                                itemTemp.SelectedCount = count;
                                            }
                                        }
                                        break;
                                    case ReturnSelectType.Input:
                                        {
                                            if (string.IsNullOrEmpty(returnSelectParams.Data.InputValue))
                                            {
                                                throw new Exception("Отсуттсвуют введенные данные!");
                                            }
                                            bool itemIsFind = false;
                                            foreach (OfflineReceiptItem item in _curentReceipt.RefundReceiptItems)
                                            {
                                                // A line matches when the input is an integer equal
                                                // to its ArticleCode, or equals its barcode, and the
                                                // line is not already fully selected. Only the first
                                                // such line is changed, so entering the same barcode
                                                // again moves on to the next line with that barcode
                                                // once the first is full.
                                                if (
                                                    (QuaneRen.MP2003.CashDesk.Globals.Const.IsInteger(returnSelectParams.Data.InputValue) && item.ArticleCode == int.Parse(returnSelectParams.Data.InputValue) ||
                                                    item.BarCode == returnSelectParams.Data.InputValue) && item.Count != item.SelectedCount
                                                    )
                                                {
                                                    int? weight = GetQuantity(message, stream, client, item.ArticleName, item.BarCode, item.Count.Type == Quantity.QuantityTypes.Weighted);
                                                    if (weight == null || weight <= 0)
                                                    {
                                                        return new ReqReturnSelectDto
                                                        {
                                                            Error = "Не указано количество!",
                                                            Result = ResultType.Incomplete
                                                        };
                                                    }
                                                    else
                                                    {
                                                        if (item.Count.Type == Quantity.QuantityTypes.SimpleFractionary)
                                                        {
                                                            weight = weight * 1000;
                                                        }
                                                        Quantity count = new Quantity(
                                                            weight.Value,
                                                            item.Count.Type,
                                                            item.Count.PartialType
                                                            );
                                                        if (item.Count < count)
                                                        {
                                                            throw new Exception("Указано количество больше допустимого!");
                                                        }
                                                        item.SelectedCount = count;
                                                        itemIsFind = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            // When no line matches, or every match is already
                                            // fully selected, the error shows the input.
                                            if (!itemIsFind)
                                            {
                                                throw new Exception("Не удается найти товар [" + returnSelectParams.Data.InputValue + "] в чеке!");
                                            }
                                        }
                                        break;
                                }
                                SendUpdateReceipt(message, stream, client);
                                return new ReqReturnSelectDto
                                {
                                    Result = ResultType.Ok,
                                };
                            }
                            else
                            {
                                throw new Exception("Не удается прочитать параметры события!");
                            }
                        }
                        catch (Exception ex)
                        {
                            return new ReqReturnSelectDto
                            {
                                Error = ex.Message,
                                Result = ResultType.Error
                            };
                        }
                    }
                // Событие EvReturnSelected
                case MethodType.EvReturnSelected:
                    {
                        // Confirms the refund selection and switches the receipt to payment.
                        try
                        {
                            MessageDto<EvReturnSelectedDto> returnSelectedParams = JsonConvert.DeserializeObject<MessageDto<EvReturnSelectedDto>>(message.StrData);
                            if (returnSelectedParams?.Data != null)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                if (!_curentReceipt.IsOpen || _curentReceipt.ReceiptType != Domain.Receipt.ReceiptType.RefundReceipt)
                                {
                                    throw new Exception("Не найден чек для возврата!");
                                }
                                bool isSelected = false;
                                foreach (OfflineReceiptItem item in _curentReceipt.RefundReceiptItems)
                                {
                                    // At least one line must have a non-empty SelectedCount.
                                    if (!item.SelectedCount.IsEmpty)
                                    {
                                        isSelected = true;
                                        break;
                                    }
                                }
                                if (!isSelected)
                                {
                                    throw new Exception("Не выбраны позиции для возврата!");
                                }
                                // With SsoOneItemReturnLimitation set, more than one selected line
                                // is refused.
                                if (_domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoOneItemReturnLimitation] && _curentReceipt.RefundReceiptSelectedItems.Length > 1)
                                {
                                    throw new Exception("Допускается выбор только одной позиции чека!");
                                }
                                _curentReceipt.IsPaymentMode = true;
                                // IsRefundSelected makes SendUpdateReceipt list only the selected
                                // lines and their selected quantities.
                                _curentReceipt.IsRefundSelected = true;
                                SendUpdateReceipt(message, stream, client);
                                return new ReqReturnSelectedDto
                                {
                                    Result = ResultType.Ok,
                                };
                            }
                            else
                            {
                                throw new Exception("Не удается прочитать параметры события!");
                            }
                        }
                        catch (Exception ex)
                        {
                            return new ReqReturnSelectedDto
                            {
                                Error = ex.Message,
                                Result = ResultType.Error
                            };
                        }
                    }
                // Событие EvGetCashBalance
                case MethodType.EvGetCashBalance:
                    {
                        try
                        {
                            MessageDto<EvGetCashBalanceDto> getCashBalanceParams = JsonConvert.DeserializeObject<MessageDto<EvGetCashBalanceDto>>(message.StrData);
                            if (getCashBalanceParams?.Data != null)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                return new ReqGetCashBalanceDto
                                {
                                    Sum = _domainCommon.SumInCashBox
                                };
                            }
                            else
                            {
                                throw new Exception("Не удается прочитать параметры события!");
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed balance query is shown as a message and answered with Sum
                            // 0. An error while showing the message is ignored so the reply still
                            // goes out.
                            try
                            {
                                SendMessage(message, stream, client, ex.Message, "Ошибка!", false);
                            }
                            catch { }
                            return new ReqGetCashBalanceDto
                            {
                                Sum = 0
                            };
                        }
                    }
                // Событие EvMoneyOperation
                case MethodType.EvMoneyOperation:
                    {
                        try
                        {
                            MessageDto<EvMoneyOperationDto> moneyOperationParams = JsonConvert.DeserializeObject<MessageDto<EvMoneyOperationDto>>(message.StrData);
                            if (moneyOperationParams?.Data != null)
                            {
                                if (!_isAuth)
                                {
                                    throw new Exception("Кассир не авторизорован!");
                                }
                                // CashIO receives the inverse of the event's Out flag, so an
                                // outgoing operation passes false.
                                if (!_domainCommon.CashIO(moneyOperationParams.Data.Sum, !moneyOperationParams.Data.Out))
                                {
                                    throw new Exception(_domainCommon.LastMessage);
                                }
                                return new ReqMoneyOperationDto
                                {
                                    Result = ResultType.Ok
                                };
                            }
                            else
                            {
                                throw new Exception("Не удается прочитать параметры события!");
                            }
                        }
                        catch (Exception ex)
                        {
                            return new ReqMoneyOperationDto
                            {
                                Result = ResultType.Error,
                                Error = ex.Message
                            };
                        }
                    }
            }
            // Method types without a case reach this point and reply with null Data.
            return null;
        }

        /// <summary>
        /// Проверка
        /// </summary>
        private void CheckResponse<TData>(MessageDto<TData> message)
        {
        }

        /// <summary>
        /// Adds or cancels a payment on the current receipt; sum is in units, not hundredths. For
        /// sale receipts, a QR payment starts a thread that shows the terminal's code, a QR-scan
        /// payment starts a thread that asks the client for a scanned code, and a gift card caps
        /// the sum at its balance. The finally block stops those threads and clears any QR display
        /// whatever the outcome.
        /// </summary>
        private bool PaymentReceipt<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client, CashDeskPaymentType? paymentType, decimal sum, bool isCancel, SstScoDto.Requests.PaymentType? scoPaymenttype = null, string certificateCode = null)
        {
            // strParam carries the certificate code to Payment and stays empty for every other
            // type.
            string strParam = string.Empty;
            // Показываем QR-код для кассы, вычитываем бонусы
            if (_curentReceipt.ReceiptType == Domain.Receipt.ReceiptType.Sale)
            {
                if (scoPaymenttype == SstScoDto.Requests.PaymentType.Qr)
                {
                    // The stop flag and the previous display Id are reset before the thread
                    // starts, so the thread keeps looping and does not cancel a display left from
                    // an earlier payment.
                    _isStopShowQrMessageThread = false;
                    _showQrId = null;
                    // The helper thread talks to the client on the same stream while this thread
                    // is blocked inside Payment. As a background thread, it does not keep the
                    // process alive.
                    new Thread(new ThreadStart(() => ShowQrMessageThread(message, stream, client))) { IsBackground = true }.Start();
                }
                else if (scoPaymenttype == SstScoDto.Requests.PaymentType.Qrscan)
                {
                    _isStopShowQrMessageThread = false;
                    // The scan thread holds _synqShowQr for its whole run; see GetQrThread.
                    new Thread(new ThreadStart(() => GetQrThread(message, stream, client))) { IsBackground = true }.Start();
                }
                else if (scoPaymenttype == SstScoDto.Requests.PaymentType.Giftcard)
                {
                    // A gift-card payment needs the code sent in the event's InputValue.
                    if (string.IsNullOrEmpty(certificateCode))
                    {
                        throw new Exception("Не удается получить номер подарочного сертификата!");
                    }
                    MPBankTerminalManager bankMan = _domainCommon.DeviceManager.BankTerminalHolder.GetBankTerminalManager(_domainCommon.CertificateTerminal);
                    try
                    {
                        // The certificate balance comes from the certificate terminal. A missing
                        // account stops the payment with an exception, and the manager is released
                        // first by the finally block.
                        var certs = bankMan.GetAccountsInfo(certificateCode);
                        if (certs == null || certs.Length == 0)
                        {
                            throw new Exception("Не удается установить остаток сертификата!");
                        }
                        // The sum is capped at the balance. Paying 50.00 with a balance of 3000
                        // hundredths charges 30.00.
                        if (sum > certs[0].AccountSumma.DecimalAmount / 100)
                        {
                            sum = certs[0].AccountSumma.DecimalAmount / 100;
                        }
                    }
                    finally
                    {
                        if (bankMan != null)
                        {
                            _domainCommon.DeviceManager.BankTerminalHolder.FreeBankTerminalManager(bankMan);
                        }
                    }
                    strParam = certificateCode;
                }
            }
            try
            {
                // Payment's error flag is not consulted here. Any failure resets the receipt error
                // with true and returns false.
                if (!_curentReceipt.Payment(paymentType, sum, isCancel, false, out bool error, strParam))
                {
                    _curentReceipt.ResetReceiptError(true);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            finally
            {
                // After the payment, the display thread is told to stop, and any QR still shown is
                // cancelled under _synqShowQr. This cancel therefore cannot overlap a ShowQr
                // exchange that the thread has started.
                if (scoPaymenttype == SstScoDto.Requests.PaymentType.Qr)
                {
                    _isStopShowQrMessageThread = true;
                    lock (_synqShowQr)
                    {
                        if (_showQrId != null)
                        {
                            try
                            {
                                CancelShowQr(message, stream, client, _showQrId.Value);
                            }
                            catch { }
                        }
                    }
                }
                else if (scoPaymenttype == SstScoDto.Requests.PaymentType.Qrscan)
                {
                    // Taking the lock waits for the scan thread, which holds _synqShowQr until its
                    // terminal exchange ends.
                    lock (_synqShowQr)
                    {
                        _isStopShowQrMessageThread = true;
                    }
                }
            }
        }

        /// <summary>
        /// Polls the receipt's BankTerminalCode every 100 ms while the payment runs and mirrors it
        /// on the client: a new code replaces the displayed QR, and an empty code removes it. For
        /// example, "" then "A" shows A; "A" then "B" cancels A and shows B; "B" then "" cancels B.
        /// The loop ends when PaymentReceipt sets _isStopShowQrMessageThread.
        /// </summary>
        private void ShowQrMessageThread<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client)
        {
            string bankCodeOld = string.Empty;
            try
            {
                do
                {
                    Thread.Sleep(100);
                    string bankCode = _curentReceipt.BankTerminalCode;
                    if (bankCodeOld != bankCode)
                    {
                        // The old display is cancelled under the lock, so PaymentReceipt's cleanup
                        // cannot cancel the same Id at the same moment.
                        lock (_synqShowQr)
                        {
                            if (_showQrId != null)
                            {
                                try
                                {
                                    CancelShowQr(message, stream, client, _showQrId.Value);
                                }
                                catch { }
                            }
                            _showQrId = null;
                        }
                        if (!string.IsNullOrEmpty(bankCode))
                        {
                            lock (_synqShowQr)
                            {
                                // The call Id comes from the clock ticks cast to int, which keeps
                                // the low 32 bits, and is then made non-negative. If the cast
                                // gives int.MinValue, Math.Abs throws OverflowException and the
                                // catch below ends the thread.
                                _showQrId = Math.Abs((int)DateTime.Now.Ticks);
                                ShowQr(message, stream, client, bankCode, _showQrId.Value);
                            }
                        }
                    }
                    // bankCodeOld is updated on each pass, so a code is shown once per change
                    // rather than every 100 ms.
                    bankCodeOld = bankCode;
                } while (!_isStopShowQrMessageThread);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For a QR-scan payment, waits for the receipt to expose its bank terminal, asks the
        /// client for a scanned code and hands it to the terminal. If no code comes back, it stops
        /// the payment. The whole body runs under _synqShowQr.
        /// </summary>
        private void GetQrThread<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client)
        {
            try
            {
                lock (_synqShowQr)
                {
                    MPBankTerminalManager bankMan = null;
                    int count = 0;
                    // The terminal is polled every 500 ms, and an exception while reading it
                    // counts as not ready. The eleventh attempt throws, so the thread gives up
                    // after about 5.5 seconds and the empty outer catch ends it.
                    do
                    {
                        Thread.Sleep(500);
                        try
                        { bankMan = _curentReceipt.BankTerminal; }
                        catch (Exception) { }
                        count++;
                        if (count > 10)
                        {
                            throw new Exception("Не удается получить банковский терминал");
                        }
                    }
                    while (bankMan == null);
                    try
                    {
                        // GetQr writes to the client and blocks for its answer. An empty answer, a
                        // cancel, or any exception stops the terminal's payment.
                        string strQr = GetQr(message, stream, client);
                        if (!string.IsNullOrEmpty(strQr))
                        {
                            bankMan.VirtualPort(strQr);
                        }
                        else
                        {
                            bankMan.StopPayment();
                        }
                    }
                    catch (Exception)
                    {
                        bankMan.StopPayment();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Makes _curentReceipt an open sale receipt. A non-sale receipt is cancelled first; on a
        /// device error the customer is asked and the method calls itself again. A freshly built
        /// sale receipt that already reports IsOpen is cancelled and replaced. If the receipt is
        /// still not open after that, it is opened once the work day is open.
        /// </summary>
        private void OpenReciept<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client)
        {
            if (_curentReceipt == null || _curentReceipt.ReceiptType != Domain.Receipt.ReceiptType.Sale)
            {
                if (_curentReceipt != null && _curentReceipt.ReceiptType != Domain.Receipt.ReceiptType.Sale)
                {
                    if (!_curentReceipt.CancelReceipt(out bool cancelError))
                    {
                        if (cancelError)
                        {
                            _curentReceipt.ResetReceiptError(
                                SendQuestion(message, stream, client, _curentReceipt.LastMessage, "ВОПРОС", false, "Да", "Нет"));
                            OpenReciept(message, stream, client);
                        }
                        else
                        {
                            throw new Exception(_curentReceipt.LastMessage);
                        }
                    }
                }
                // A newly built sale receipt can report IsOpen immediately. The block below
                // cancels such a receipt and builds another, so the sale goes on with a new
                // receipt object.
                _curentReceipt = new SimpleReceipt(SystemType.Sso, _domainCommon, Domain.Receipt.ReceiptType.Sale);
                if (_curentReceipt.IsOpen)
                {
                    if (_curentReceipt.CancelReceipt(out bool cancelError))
                    {
                        _curentReceipt = new SimpleReceipt(SystemType.Sso, _domainCommon, Domain.Receipt.ReceiptType.Sale);
                    }
                    else if (cancelError)
                    {
                        _curentReceipt.ResetReceiptError(
                                SendQuestion(message, stream, client, _curentReceipt.LastMessage, "ВОПРОС", false, "Да", "Нет"));
                        OpenReciept(message, stream, client);
                    }
                    else
                    {
                        throw new Exception(_curentReceipt.LastMessage);
                    }
                }
            }
            // Opening requires an open work day. A failure aborts the add-item request with the
            // domain message.
            if (!_curentReceipt.IsOpen)
            {
                if (!_domainCommon.OpenWorkDay())
                {
                    throw new Exception(_domainCommon.LastMessage);
                }
                _curentReceipt.Open();
            }
            _curentReceipt.IsStartTransaction = false;
            _curentReceipt.ClientBirthdate = null;
        }

        /// <summary>
        /// Отправка информации о чеке
        /// </summary>
        private void SendUpdateReceipt<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client)
        {
            // Sends the full receipt state as an UpdateCheck request and waits for the client's
            // answer. Nothing is sent for a null receipt, or for a receipt type other than sale or
            // refund. Position Ids count down from the number of listed lines to 1, the numbering
            // that EvRemoveItem, EvChangeQuantity and EvReturnSelect map back from the end of
            // their arrays.
            if (_curentReceipt == null)
            {
                return;
            }
            ReqUpdateCheckDto updateCheck = new ReqUpdateCheckDto
            {
                Positions = new List<CheckPositionDto>(),
                Payments = new List<CheckPaymentDto>(),
                Discounts = new List<CheckDiscountDto>(),
                Cards = new List<CheckCardDto>(),
                Coupons = new List<CheckCouponDto>()
            };
            updateCheck.Total = _curentReceipt.ReceiptSum;
            // BonusToSpend is the smaller of the client's bonus balance and what can still be paid
            // by bonus, with null read as 0. Values of 500 and 300 give 300.
            updateCheck.BonusToSpend = _curentReceipt.ClientBonusSumma.GetValueOrDefault() > _curentReceipt.RestBonusPayment.GetValueOrDefault() ? _curentReceipt.RestBonusPayment.GetValueOrDefault() : _curentReceipt.ClientBonusSumma.GetValueOrDefault();
            updateCheck.Discount = _curentReceipt.ReceiptTotalDiscountSum;
            updateCheck.Paid = _curentReceipt.PaymentedSum;
            // SelectedType starts as Last and changes to Position only when the receipt's current
            // item is among the listed lines.
            updateCheck.SelectedType = SelectedType.Last;
            updateCheck.Diff = false;
            if (_curentReceipt.ReceiptType == Domain.Receipt.ReceiptType.RefundReceipt)
            {
                // Доступные способы оплаты
                if (_domainCommon.CurrentCashProfile.Parameters[CashPvg.ReturnAll])
                {
                    // With ReturnAll set, every configured payment type is offered for a refund.
                    // Otherwise only types matching the original receipt's payments are offered,
                    // one entry per PaymentType.
                    updateCheck.PaymentTypes = _paymentTypes;
                }
                else
                {
                    updateCheck.PaymentTypes = new List<PaymentTypeDto>();
                    foreach (PaymentData rPay in _curentReceipt.RefundPayments)
                    {
                        List<PaymentTypeDto> payments = _paymentTypes.FindAll(p => p.CashDeskPaymentType == (int)rPay.PaymentType);
                        if (payments != null)
                        {
                            foreach (PaymentTypeDto payPayment in payments)
                            {
                                if (!updateCheck.PaymentTypes.Exists(p => p.PaymentType == payPayment.PaymentType))
                                {
                                    updateCheck.PaymentTypes.Add(payPayment);
                                }
                            }
                        }
                    }
                }
                // Чек для возврата отображается с начала
                int itemId = _curentReceipt.IsRefundSelected ? _curentReceipt.RefundReceiptSelectedItems.Length : _curentReceipt.RefundReceiptItems.Length;
                // Refund lines come from the selected set once IsRefundSelected is true, and from
                // all lines before that. Ids count down, so three lines get 3, 2 and 1.
                foreach (OfflineReceiptItem item in _curentReceipt.IsRefundSelected ? _curentReceipt.RefundReceiptSelectedItems : _curentReceipt.RefundReceiptItems)
                {
                    // For piece items, Quantity shows the selected count after selection and the
                    // full count before it, while ReturnQuantity shows the selected count in both
                    // cases. Simple-fractionary amounts are divided by 1000, and weighted amounts
                    // travel in Weight and ReturnWeight instead.
                    updateCheck.Positions.Add(new CheckPositionDto
                    {
                        Id = itemId--,
                        Barcode = item.BarCode,
                        Name = item.ArticleName,
                        Price = (long)item.Price.DecimalAmount,
                        Sum = (long)item.TotalCost.DecimalAmount,
                        Discount = (long)item.TotalDiscountSum.DecimalAmount,
                        FuzzyWeight = false,
                        LowWeight = false,
                        Tags = new List<string>(),
                        Unit = item.UnitName,
                        VisualVerify = false,
                        WeightFromScale = false,
                        Quantity = item.Count.Type == Quantity.QuantityTypes.Item ? (_curentReceipt.IsRefundSelected ? item.SelectedCount.Amount : item.Count.Amount) :
                            item.Count.Type == Quantity.QuantityTypes.SimpleFractionary ? item.Count.Amount / 1000 : 0,
                        Weight = item.Count.Type != Quantity.QuantityTypes.Weighted ? 0 : (_curentReceipt.IsRefundSelected ? item.SelectedCount.Amount : item.Count.Amount),
                        Age = item.AgeRestriction,
                        BypassWeightControl = false,
                        Consultant = string.Empty,
                        Diff = CheckDiffType.Add,
                        ReturnQuantity = item.Count.Type == Quantity.QuantityTypes.Item ? item.SelectedCount.Amount :
                            item.Count.Type == Quantity.QuantityTypes.SimpleFractionary ? item.Count.Amount / 1000 : 0,
                        ReturnWeight = item.Count.Type != Quantity.QuantityTypes.Weighted ? 0 : item.SelectedCount.Amount
                    });
                }
            }
            else if (_curentReceipt.ReceiptType == Domain.Receipt.ReceiptType.Sale)
            {
                // Доступные способы оплаты
                if (_curentReceipt.DCardIsPayment)
                {
                    // The bonus payment type is offered on a sale only when DCardIsPayment is
                    // true.
                    updateCheck.PaymentTypes = _paymentTypes;
                }
                else
                {
                    updateCheck.PaymentTypes = _paymentTypes.FindAll(p => p.PaymentType != PaymentType.Bonus);
                }
                // Сквозная нумерация
                List<ReceiptItem> lstRitems = new List<ReceiptItem>();
                lstRitems.AddRange(_curentReceipt.ReceiptItems);
                // Cancelled lines are skipped and take no number, so the Ids have no gaps. For
                // lines A, B (cancelled) and C, A gets Id 2 and C gets Id 1, and EvRemoveItem maps
                // Id 1 back to C through activeItems[2 - 1].
                int itemId = lstRitems.FindAll(i => !i.IsCancel).Count;
                foreach (ReceiptItem item in lstRitems)
                {
                    if (!item.IsCancel)
                    {
                        // The receipt's current item is reported through SelectId with
                        // SelectedType Position.
                        if (_curentReceipt.CurentReceiptItem != null && item.ItemId == _curentReceipt.CurentReceiptItem.ItemId)
                        {
                            updateCheck.SelectedType = SelectedType.Position;
                            updateCheck.SelectId = itemId;
                        }
                        // Sale lines carry the item's weight-control, light-article and anti-theft
                        // flags. Fractional amounts are divided by 1000, as for refunds.
                        updateCheck.Positions.Add(new CheckPositionDto
                        {
                            Id = itemId--,
                            Barcode = item.BarCode,
                            Name = item.ArticleNameForView,
                            Price = (long)item.Price.DecimalAmount,
                            Sum = (long)item.TotalCost.DecimalAmount,
                            Discount = (long)item.TotalDiscountSum.DecimalAmount,
                            FuzzyWeight = item.IsInaccurateControlWeight,
                            LowWeight = item.IsLightArt,
                            Tags = new List<string>(),
                            Unit = item.UnitName,
                            VisualVerify = item.IsAntiShopliftingDevice,
                            WeightFromScale = item.IsWeightFromScale,
                            Quantity = item.Count.Type == Quantity.QuantityTypes.Item ? item.Count.Amount :
                                item.Count.Type == Quantity.QuantityTypes.SimpleFractionary ? item.Count.Amount / 1000 : 0,
                            Weight = item.Count.Type != Quantity.QuantityTypes.Weighted ? 0 : item.Count.Amount,
                            Age = item.AgeRestriction,
                            BypassWeightControl = item.IsNotArtControlScale,
                            Consultant = string.Empty,
                            Diff = CheckDiffType.Add
                        });
                    }
                }
            }
            else
            {
                return;
            }
            // Оплаты
            int paymentId = 1;
            // Payments are numbered from 1 in receipt order. Each CashDeskPaymentType is mapped
            // back to the entry that Init built: Sale to Cash, Card to Bankcard, UserPayment2 to
            // Bonus, and the terminal types by their CashDeskPaymentType. Types not listed in the
            // switch keep PaymentType and Name unset.
            foreach (PaymentData artPayment in _curentReceipt.Payments)
            {
                CheckPaymentDto paymentDto = new CheckPaymentDto
                {
                    Id = paymentId++,
                    Diff = CheckDiffType.Add,
                    Sum = (long)artPayment.Summa.DecimalAmount,
                };
                switch (artPayment.PaymentType)
                {
                    case CashDeskPaymentType.Sale:
                        paymentDto.PaymentType = _paymentTypes.Find(pt => pt.PaymentType == PaymentType.Cash);
                        paymentDto.Name = paymentDto.PaymentType.Name;
                        break;
                    case CashDeskPaymentType.Card:
                        paymentDto.PaymentType = _paymentTypes.Find(pt => pt.PaymentType == PaymentType.Bankcard);
                        paymentDto.Name = paymentDto.PaymentType.Name;
                        break;
                    case CashDeskPaymentType.UserPayment2:
                        paymentDto.PaymentType = _paymentTypes.Find(pt => pt.PaymentType == PaymentType.Bonus);
                        paymentDto.Name = paymentDto.PaymentType.Name;
                        break;
                    case CashDeskPaymentType.TransferPayment:
                        paymentDto.PaymentType = _paymentTypes.Find(pt => pt.CashDeskPaymentType == (int)CashDeskPaymentType.TransferPayment);
                        paymentDto.Name = paymentDto.PaymentType.Name;
                        break;
                    case CashDeskPaymentType.UserPayment4:
                        paymentDto.PaymentType = _paymentTypes.Find(pt => pt.CashDeskPaymentType == (int)CashDeskPaymentType.UserPayment4);
                        paymentDto.Name = paymentDto.PaymentType.Name;
                        break;
                    case CashDeskPaymentType.UserPayment5:
                        paymentDto.PaymentType = _paymentTypes.Find(pt => pt.CashDeskPaymentType == (int)CashDeskPaymentType.UserPayment5);
                        paymentDto.Name = paymentDto.PaymentType.Name;
                        break;
                }
                updateCheck.Payments.Add(paymentDto);
            }
            // Скидки
            if (_curentReceipt.DiscountClientId != null)
            {
                // A single discount line with Id 0 represents the discount client when one is
                // attached.
                updateCheck.Discounts.Add(new CheckDiscountDto()
                {
                    Id = 0,
                    Diff = CheckDiffType.Add,
                    Name = _curentReceipt.DiscountClientName ?? "",
                    Verify = false
                });
            }
            // Отправляем ответ
            string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
            {
                Data = updateCheck,
                Key = message.Key,
                MessageType = SstScoDto.MessageType.Request,
                MethodType = MethodType.UpdateCheck
            });
            WriteData(stream, strResponse);
            // The client's answer is read only to keep the stream in turn.
            string strMessage = ReadData(stream, client);
        }

        /// <summary>
        /// Отмена чека
        /// </summary>
        private bool CancelReceipt<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client)
        {
            // Cancels the current receipt. On a device error the customer decides: the answer goes
            // to ResetReceiptError and is returned, so declining gives false. A failure without a
            // device error resets with true and returns false.
            if (!_curentReceipt.CancelReceipt(out bool cancelError))
            {
                if (cancelError)
                {
                    bool isOk = SendQuestion(message, stream, client, _curentReceipt.LastMessage, "ВОПРОС", false, "Да", "Нет");
                    _curentReceipt.ResetReceiptError(isOk);
                    return isOk;
                }
                else
                {
                    _curentReceipt.ResetReceiptError(true);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Запрос о количестве товара
        /// </summary>
        private int? GetQuantity<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client, string name, string barcode, bool isFractional)
        {
            // Asks the client for a quantity and blocks for the answer, returning null when the
            // client reports no result. The request copies Key from the triggering message, as
            // every helper request does, so the client can relate it to the event being handled.
            ReqGetQuantityDto reqGetQuantity = new ReqGetQuantityDto
            {
                Name = name,
                Barcode = barcode,
                Fractional = isFractional
            };
            // Отправляем запрос на получение количества
            string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
            {
                Data = reqGetQuantity,
                Key = message.Key,
                MessageType = SstScoDto.MessageType.Request,
                MethodType = MethodType.GetQuantity
            });
            WriteData(stream, strResponse);
            string strMessage = ReadData(stream, client);
            MessageDto<RespGetQuantityDto> messageResp = JsonConvert.DeserializeObject<MessageDto<RespGetQuantityDto>>(strMessage);
            if (!messageResp.Data.Result)
            {
                return null;
            }
            return messageResp.Data.Quantity;
        }

        /// <summary>
        /// Запрос о весе
        /// </summary>
        private int? GetWeight<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client, string name)
        {
            // The same exchange as GetQuantity, using GetWeight. The value is returned as sent,
            // and EvAddItem subtracts any tare from it.
            ReqGetWeightDto reqGetWeight = new ReqGetWeightDto
            {
                Name = name
            };
            // Отправляем запрос на получение веса
            string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
            {
                Data = reqGetWeight,
                Key = message.Key,
                MessageType = SstScoDto.MessageType.Request,
                MethodType = MethodType.GetWeight
            });
            WriteData(stream, strResponse);
            string strMessage = ReadData(stream, client);
            MessageDto<RespGetWeightDto> messageResp = JsonConvert.DeserializeObject<MessageDto<RespGetWeightDto>>(strMessage);
            if (!messageResp.Data.Result)
            {
                return null;
            }
            return messageResp.Data.Quantity;
        }

        /// <summary>
        /// Возврат введеных данных
        /// </summary>
        private string GetInputValue<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client, ReqInputDto inputInfo)
        {
            // Sends an input prompt described by inputInfo and waits. It returns null when the
            // client reports no result, which callers treat like an empty entry.
            string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
            {
                Data = inputInfo,
                Key = message.Key,
                MessageType = SstScoDto.MessageType.Request,
                MethodType = MethodType.Input
            });
            WriteData(stream, strResponse);
            string strMessage = ReadData(stream, client);
            MessageDto<RespInputDto> messageResp = JsonConvert.DeserializeObject<MessageDto<RespInputDto>>(strMessage);
            if (!messageResp.Data.Result)
            {
                return null;
            }
            return messageResp.Data.Input;
        }

        /// <summary>
        /// Возврат выбранного элемента
        /// </summary>
        private string GetSelectedItemId<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client, ReqGetSelectedItemDto inputInfo)
        {
            // Returns the Id of the chosen row, as set in the RowDto list, or null when the client
            // reports no result.
            string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
            {
                Data = inputInfo,
                Key = message.Key,
                MessageType = SstScoDto.MessageType.Request,
                MethodType = MethodType.GetSelectedItem
            });
            WriteData(stream, strResponse);
            string strMessage = ReadData(stream, client);
            MessageDto<RespGetSelectedItemDto> messageResp = JsonConvert.DeserializeObject<MessageDto<RespGetSelectedItemDto>>(strMessage);
            if (!messageResp.Data.Result)
            {
                return null;
            }
            return messageResp.Data.Id;
        }

        /// <summary>
        /// Отображение QR-кода
        /// </summary>
        private bool ShowQr<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client, string qrCode, int callId)
        {
            // Asks the client to show qrCode under callId, with a Timeout of 65 and no cancel
            // button. CancelShowQr later uses callId to remove the display. Returns the client's
            // UserCancel flag.
            ReqShowQrDto reqShowQr = new ReqShowQrDto
            {
                CallId = callId,
                Data = qrCode,
                ShowCancel = false,
                Timeout = 65
            };
            // Отправляем запрос на отображение QR-кода
            string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
            {
                Data = reqShowQr,
                Key = message.Key,
                MessageType = SstScoDto.MessageType.Request,
                MethodType = MethodType.ShowQrPayment
            });
            WriteData(stream, strResponse);
            string strMessage = ReadData(stream, client);
            MessageDto<RespShowQrDto> messageResp = JsonConvert.DeserializeObject<MessageDto<RespShowQrDto>>(strMessage);
            return messageResp.Data.UserCancel;
        }

        /// <summary>
        /// Отменить отображение QR-кода
        /// </summary>
        private void CancelShowQr<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client, int callId)
        {
            // Cancels the display call with the given Id, then reads the client's answer to keep
            // the stream in turn.
            ReqCancelCallDto cancelCall = new ReqCancelCallDto
            {
                CallId = callId
            };
            // Отправляем запрос на отмену отображения
            string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
            {
                Data = cancelCall,
                Key = message.Key,
                MessageType = SstScoDto.MessageType.Request,
                MethodType = MethodType.CancelCall
            });
            WriteData(stream, strResponse);
            string strMessage = ReadData(stream, client);
        }

        /// <summary>
        /// Получить QR-код
        /// </summary>
        private string GetQr<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client)
        {
            // Asks the client for a scanned QR code. It returns string.Empty when the client
            // reports no result, which GetQrThread treats as a reason to stop the payment.
            ReqGetQrPaymentDto reqGetQr = new ReqGetQrPaymentDto();
            // Отправляем запрос на получение QR-кода
            string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
            {
                Data = reqGetQr,
                Key = message.Key,
                MessageType = SstScoDto.MessageType.Request,
                MethodType = MethodType.GetQrPayment
            });
            WriteData(stream, strResponse);
            string strMessage = ReadData(stream, client);
            MessageDto<RespGetQrPaymentDto> messageResp = JsonConvert.DeserializeObject<MessageDto<RespGetQrPaymentDto>>(strMessage);
            if (!messageResp.Data.Result)
            {
                return string.Empty;
            }
            return messageResp.Data.InputQr;
        }

        /// <summary>
        /// Clears leftover receipts after the first login. For the sale, Nulabel and refund types,
        /// in that order, a receipt of that type that reports IsOpen is cancelled. A failed cancel
        /// always throws the receipt's message, after asking the customer and resetting when the
        /// failure was a device error. The method ends by making a new sale receipt current.
        /// </summary>
        private void ItitReceipt<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client)
        {
            SimpleReceipt curReceipt = new SimpleReceipt(SystemType.Sso, _domainCommon, Domain.Receipt.ReceiptType.Sale);
            if (curReceipt != null && curReceipt.IsOpen)
            {
                if (!curReceipt.CancelReceipt(out bool cancelErrot))
                {
                    if (cancelErrot)
                    {
                        curReceipt.ResetReceiptError(
                                SendQuestion(message, stream, client, curReceipt.LastMessage, "ВОПРОС", false, "Да", "Нет"));
                    }
                    throw new Exception(curReceipt.LastMessage);
                }
            }
            SimpleReceipt correctionReceipt = new SimpleReceipt(SystemType.Sso, _domainCommon, Domain.Receipt.ReceiptType.Nulabel);
            if (correctionReceipt != null && correctionReceipt.IsOpen)
            {
                if (!correctionReceipt.CancelReceipt(out bool cancelErrot))
                {
                    if (cancelErrot)
                    {
                        correctionReceipt.ResetReceiptError(
                                SendQuestion(message, stream, client, correctionReceipt.LastMessage, "ВОПРОС", false, "Да", "Нет"));
                    }
                    throw new Exception(correctionReceipt.LastMessage);
                }
            }
            SimpleReceipt refundReceipt = new SimpleReceipt(SystemType.Sso, _domainCommon, Domain.Receipt.ReceiptType.RefundReceipt);
            if (refundReceipt != null && refundReceipt.IsOpen)
            {
                if (!refundReceipt.CancelReceipt(out bool cancelErrot))
                {
                    if (cancelErrot)
                    {
                        refundReceipt.ResetReceiptError(
                                SendQuestion(message, stream, client, refundReceipt.LastMessage, "ВОПРОС", false, "Да", "Нет"));
                    }
                    throw new Exception(refundReceipt.LastMessage);
                }
            }
            // The fresh sale receipt becomes current only after all three checks have passed
            // without an exception.
            _curentReceipt = new SimpleReceipt(SystemType.Sso, _domainCommon, Domain.Receipt.ReceiptType.Sale);
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        private void Init()
        {
            // Builds the domain context and, from the cash profile and the attached terminals, the
            // list of payment types offered to the client. The singleton CashDeskDomainService is
            // pointed at the new context. _isInit is set only when everything succeeds; an
            // exception leaves _paymentTypes partly filled and _isInit unchanged.
            try
            {
                // Handlers of the previous context are detached first, so the singleton service
                // stops calling the old object once it is replaced. Failures here are ignored.
                if (_domainCommon != null)
                {
                    CashDeskDomainService.GetUniqueInstance().OnShowMessage -= new CashDeskDomainService.ShowMessageEventHandler(_domainCommon.OnShowMessage);
                    CashDeskDomainService.GetUniqueInstance().OnRunAction -= new CashDeskDomainService.RunActionEventHandler(_domainCommon.OnRunAction);
                }
            }
            catch (Exception)
            {
            }
            DevicesSettingInfo devicesSettingInfo = _settingsMain.DevicesSetting;
            // CashProfileId must have a value; otherwise Value throws and Init fails.
            _domainCommon = new DomainCommon(_settingsMain.SareaId, _settingsMain.SystemId, _settingsMain.CashProfileId.Value, _settingsMain.DataServerAdress, false, devicesSettingInfo);
            _domainCommon.CurrentCashProfile.IsRunLicensePks = true;
            // The IsRunLicensePks flag and the context are applied to the service twice, around
            // the event subscriptions. The handlers attached here are the ones the next Init
            // detaches at its start.
            CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.IsRunLicensePks = true;
            CashDeskDomainService.GetUniqueInstance().SetDomainCommon(_domainCommon, DataHolder.GetUniqueInstance());
            CashDeskDomainService.GetUniqueInstance().OnShowMessage += new CashDeskDomainService.ShowMessageEventHandler(_domainCommon.OnShowMessage);
            CashDeskDomainService.GetUniqueInstance().OnRunAction += new CashDeskDomainService.RunActionEventHandler(_domainCommon.OnRunAction);
            CashDeskDomainService.GetUniqueInstance().SetDomainCommon(_domainCommon, DataHolder.GetUniqueInstance());
            CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.IsRunLicensePks = true;
            // The list is cleared so that a repeated Init replaces the entries rather than
            // duplicating them.
            _paymentTypes.Clear();
            // Оплата наличными
            if (_domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowSalePay])
            {
                _paymentTypes.Add(new PaymentTypeDto
                {
                    Name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameSale),
                    PaymentType = PaymentType.Cash,
                    Code = 0,
                    CashDeskPaymentType = (int)CashDeskPaymentType.Sale
                });
            }
            // Устройство оплаты бонусом
            if (_domainCommon.BonusTerminal != null && _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowBonusPay])
            {
                // Bonus payment is allowed only for a terminal in BonusWithCardNumber mode; any
                // other mode fails the whole Init.
                if (_domainCommon.BonusTerminal.TransactionMode != Devices.BankTerminals.BankTerminalTransactionMode.BonusWithCardNumber)
                {
                    throw new Exception("Указан недопустимый режим работы устройства для оплаты бонусами!");
                }
                _paymentTypes.Add(new PaymentTypeDto
                {
                    Name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameBonus),
                    PaymentType = PaymentType.Bonus,
                    Code = 0,
                    CashDeskPaymentType = (int)CashDeskPaymentType.UserPayment2
                });
            }
            // Оплата с помощью карт
            if (_domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowCardPay])
            {
                _paymentTypes.Add(new PaymentTypeDto
                {
                    Name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameCard),
                    PaymentType = PaymentType.Bankcard,
                    Code = 0,
                    CashDeskPaymentType = (int)CashDeskPaymentType.Card
                });
            }
            // Устройство оплаты по QR на телефоне
            if (_domainCommon.PhoneQrTerminal != null)
            {
                string name = string.Empty;
                // UserPayment is only the initial value. Every case assigns its own type, and the
                // default case throws.
                CashDeskPaymentType cashDeskPaymentType = CashDeskPaymentType.UserPayment;
                bool isPaymentable = false;
                // The same mode mapping is used for all three terminals: QrPhone to
                // TransferPayment, QrCashdesk to UserPayment4 and Cert to UserPayment5, each with
                // its own profile name and allow flag. SendUpdateReceipt maps these
                // CashDeskPaymentType values back to entries.
                switch (_domainCommon.PhoneQrTerminal.TransactionMode)
                {
                    case Devices.BankTerminals.BankTerminalTransactionMode.QrPhone:
                        name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameQrPhone);
                        cashDeskPaymentType = CashDeskPaymentType.TransferPayment;
                        isPaymentable = _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowQrPhonePay];
                        break;
                    case Devices.BankTerminals.BankTerminalTransactionMode.QrCashdesk:
                        name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameQrCashdesk);
                        cashDeskPaymentType = CashDeskPaymentType.UserPayment4;
                        isPaymentable = _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowQrCashdeskPay];
                        break;
                    case Devices.BankTerminals.BankTerminalTransactionMode.Cert:
                        name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameSertificate);
                        cashDeskPaymentType = CashDeskPaymentType.UserPayment5;
                        isPaymentable = _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowSertificatePay];
                        break;
                    default:
                        throw new Exception("Указан неверный режим работы устройства для оплаты с помощью отображения QR на телефоне!");
                }
                if (isPaymentable)
                {
                    // The phone terminal's entry is offered as Qrscan, so PaymentReceipt starts
                    // GetQrThread to collect a scanned code.
                    _paymentTypes.Add(new PaymentTypeDto
                    {
                        Name = name,
                        PaymentType = PaymentType.Qrscan,
                        Code = 0,
                        CashDeskPaymentType = (int)cashDeskPaymentType
                    });
                }
            }

            // Устройство оплаты по QR на кассе
            if (_domainCommon.CashQrTerminal != null)
            {
                string name = string.Empty;
                CashDeskPaymentType cashDeskPaymentType = CashDeskPaymentType.UserPayment;
                bool isPaymentable = false;
                switch (_domainCommon.CashQrTerminal.TransactionMode)
                {
                    case Devices.BankTerminals.BankTerminalTransactionMode.QrPhone:
                        name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameQrPhone);
                        cashDeskPaymentType = CashDeskPaymentType.TransferPayment;
                        isPaymentable = _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowQrPhonePay];
                        break;
                    case Devices.BankTerminals.BankTerminalTransactionMode.QrCashdesk:
                        name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameQrCashdesk);
                        cashDeskPaymentType = CashDeskPaymentType.UserPayment4;
                        isPaymentable = _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowQrCashdeskPay];
                        break;
                    case Devices.BankTerminals.BankTerminalTransactionMode.Cert:
                        name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameSertificate);
                        cashDeskPaymentType = CashDeskPaymentType.UserPayment5;
                        isPaymentable = _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowSertificatePay];
                        break;
                    default:
                        throw new Exception("Указан неверный режим работы устройства для оплаты с помощью отображения QR на кассе!");
                }
                if (isPaymentable)
                {
                    // The cash-desk terminal's entry is offered as Qr, so PaymentReceipt starts
                    // ShowQrMessageThread to display the terminal's code.
                    _paymentTypes.Add(new PaymentTypeDto
                    {
                        Name = name,
                        PaymentType = PaymentType.Qr,
                        Code = 0,
                        CashDeskPaymentType = (int)cashDeskPaymentType
                    });
                }
            }
            // Устройство оплаты по подарочным сертификатам
            if (_domainCommon.CertificateTerminal != null)
            {
                string name = string.Empty;
                CashDeskPaymentType cashDeskPaymentType = CashDeskPaymentType.UserPayment;
                bool isPaymentable = false;
                switch (_domainCommon.CertificateTerminal.TransactionMode)
                { 
                    case Devices.BankTerminals.BankTerminalTransactionMode.QrPhone:
                        name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameQrPhone);
                        cashDeskPaymentType = CashDeskPaymentType.TransferPayment;
                        isPaymentable = _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowQrPhonePay];
                        break;
                    case Devices.BankTerminals.BankTerminalTransactionMode.QrCashdesk:
                        name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameQrCashdesk);
                        cashDeskPaymentType = CashDeskPaymentType.UserPayment4;
                        isPaymentable = _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowQrCashdeskPay];
                        break;
                    case Devices.BankTerminals.BankTerminalTransactionMode.Cert:
                        name = _domainCommon.CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.SsoPayWlocNameSertificate);
                        cashDeskPaymentType = CashDeskPaymentType.UserPayment5;
                        isPaymentable = _domainCommon.CurrentCashProfile.Parameters[CashPvg.SsoPayWlocAllowSertificatePay];
                        break;
                    default:
                        throw new Exception("Указан неверный режим работы устройства для оплаты с помощью подарочных сертификатов!");
                }
                if (isPaymentable)
                {
                    // The certificate terminal's entry is offered as Giftcard, so PaymentReceipt
                    // reads the certificate balance before paying.
                    _paymentTypes.Add(new PaymentTypeDto
                    {
                        Name = name,
                        PaymentType = PaymentType.Giftcard,
                        Code = 0,
                        CashDeskPaymentType = (int)cashDeskPaymentType
                    });
                }
            }
            // Set last, so it is true only after a complete Init. EvAuth clears it after the first
            // Login-type authentication.
            _isInit = true;
        }

        /// <summary>
        /// Отобразить сообщение
        /// </summary>
        private void SendMessage<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client, string text, string title, bool isForCustomer)
        {
            // Shows a message marked for attention and waits for the client's answer, which is not
            // examined. EvInit's retry loop relies on this wait to pace its retries.
            ReqMessageDto reqMessage = new ReqMessageDto
            {
                Text = text,
                Title = title,
                IsAttention = true,
                IsForCustomer = isForCustomer
            };
            // Отправляем запрос на отображение сообщения
            string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
            {
                Data = reqMessage,
                Key = message.Key,
                MessageType = SstScoDto.MessageType.Request,
                MethodType = MethodType.Message
            });
            WriteData(stream, strResponse);
            string strMessage = ReadData(stream, client);
        }

        /// <summary>
        /// Запрос о подтверждении
        /// </summary>
        private bool SendQuestion<TData>(MessageDto<TData> message, NetworkStream stream, TcpClient client, string text, string title, bool isForCustomer, string btnOk, string btnCancel)
        {
            // Asks a two-button question and returns the IsOk flag from the answer. Callers pass
            // it straight to ResetReceiptError, or negate it as EvSubtotal does.
            ReqChoiceDto reqChoice = new ReqChoiceDto
            {
                TxtBtnOk = btnOk,
                TxtBtnCancel = btnCancel,
                Text = text,
                Title = title,
                IsAttention = true,
                IsForCustomer = isForCustomer
            };
            // Отправляем запрос на подтверждение
            string strResponse = JsonConvert.SerializeObject(new MessageDto<object>
            {
                Data = reqChoice,
                Key = message.Key,
                MessageType = SstScoDto.MessageType.Request,
                MethodType = MethodType.Choice
            });
            WriteData(stream, strResponse);
            string strMessage = ReadData(stream, client);
            MessageDto<RespChoiceDto> messageResp = JsonConvert.DeserializeObject<MessageDto<RespChoiceDto>>(strMessage);
            return messageResp.Data.IsOk;
        }

        /// <summary>
        /// Сформировать картинку
        /// </summary>
        public ImageDto ImageToImageDto(byte[] imageBytes, Image image)
        {
            // Returns the image as Base64, preferring the byte array. When the array is null or
            // empty, the Image is saved in its own RawFormat and encoded instead. Any failure
            // leaves Type as None with no Data, so a broken image never fails the catalogue reply.
            ImageDto imageDto = new ImageDto
            {
                Type = ImageType.None
            };
            try
            {
                if (imageBytes == null || imageBytes.Length == 0)
                {
                    if (image != null)
                    {
                        try
                        {
                            // Convert Image to byte[]
                            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                            {
                                image.Save(ms, image.RawFormat);
                                imageDto.Data = Convert.ToBase64String(ms.ToArray());
                                imageDto.Type = ImageType.Base64;
                            }
                        }
                        catch (Exception) { }
                    }
                    return imageDto;
                }
                else
                {
                    imageDto.Data = Convert.ToBase64String(imageBytes);
                    imageDto.Type = ImageType.Base64;
                }
            }
            catch (Exception) { }
            return imageDto;
        }

        /// <summary>
        /// Проверка инициализации кассы
        /// </summary>
        public void CheckInit()
        {
        }

        /// <summary>
        /// Parses amounts typed by the user with the invariant culture after replacing commas with
        /// dots, so "12,5" and "12.5" both give 12.5. Returns null when parsing fails.
        /// NumberStyles.Any also accepts surrounding white space and a sign.
        /// </summary>
        private decimal? CustomParse(string incomingValue)
        {
            if (decimal.TryParse(incomingValue.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal outValue))
            {
                return outValue;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
