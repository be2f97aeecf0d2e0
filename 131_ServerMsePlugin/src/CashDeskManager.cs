/*
 * Runs an HTTP endpoint that takes gzip-compressed XML requests from an MSE server and applies
 * them to receipts of one self-service cash desk. Start checks the settings, starts the
 * HttpListener and makes sure a workday and session are open. Only then does it begin accepting
 * requests. OnAcceptMseHost decompresses each body, picks a handler by the name of the root
 * element, and sends that handler's serialized XML answer back gzip-compressed. Handlers share
 * _sessionsDictionary, which maps the request's session id to a SimpleReceipt and is only touched
 * under _sync; workday lookups run under the workday manager's own Guard lock. Each sale line's
 * request sequence number is kept in a map in the receipt environment, which is how a later void
 * finds the matching receipt item.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;
using System.Text;
using System.Net;

using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using ServerMsePlugin.Messages.Mse;
using ServerMsePlugin.Messages.Mse.Request;
using ServerMsePlugin.Messages.Mse.Response;

using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.Service;

using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals;

using QuaneRen.MP2003.Wrappers;


using ServerMsePlugin.Settings;

namespace ServerMsePlugin
{
    /// <summary>
    /// Менеджер состояния кассы
    /// </summary>
    public class CashDeskManager
    {
        #region Variables

        /// <summary>
        /// Блокировщик
        /// </summary>
        private readonly Object _sync = new Object();

        /// <summary>
        /// Ендпоинт WebHosta для сервера MSE
        /// </summary>
        private readonly string _mseHostEndpoit = @"http://{0}:{1}/IntegratorHost/WebService/service.do/msehost/";

        /// <summary>
        /// WEB сервер
        /// </summary>
        private HttpListener _mseHost;

        /// <summary>
        /// Настройки 
        /// </summary>
        private SettingsMain _settings;

        /// <summary>
        /// Менеджер рабочих дней
        /// </summary>
        private IWorkdayManager _workdayManager;

        /// <summary>
        /// Работает ли проект
        /// </summary>
        private bool _doContinue;

        /// <summary>
        /// Коллекция чеков на данной кассе
        /// </summary>
        private Dictionary<string, SimpleReceipt> _sessionsDictionary = new Dictionary<string, SimpleReceipt>();

        // Id для записи и получения транзакции из чека
        private Guid _transactionInfo = new Guid(0xE622BF4D,0xD187,0x4BA4,0x9A, 0x55, 0xCC, 0xA4, 0x0D, 0x06, 0x32, 0x98);
        /// <summary>
        /// Receipt environment key under which EndShopping stores the MSE session id of a receipt
        /// that has live lines.
        /// </summary>
        private Guid _sessionInfo = new Guid(0x1AC55E1A,0x1661,0x4060,0x9E, 0x8A, 0x81, 0x04, 0x97, 0xE9, 0xE1, 0xF3);
        /// <summary>
        /// Receipt environment key for the Dictionary&lt;int, int&gt; that maps a request sequence
        /// number to a receipt ItemID; AddRefItem writes it and GetItemId reads it.
        /// </summary>
        private Guid _salesItemRef = new Guid(0x1AC55E1A,0x1661,0x4060,0x9E, 0x8A, 0x81, 0x04, 0x97, 0xE9, 0xE1, 0xF2);
        
        #endregion
        
        #region Public methods

        /// <summary>
        /// Запуск
        /// </summary>
        public void Start(SettingsMain settings)
        {
            // The whole setup runs under _sync, so a concurrent Stop cannot interleave with
            // half-assigned fields.
            lock (_sync)
            {
                _settings = settings;

                // Checked up front because every SimpleReceipt built in this class reads
                // CashProfileId.Value, which throws when the nullable has no value.
                if (!_settings.CashProfileId.HasValue)
                    throw new MPException("Профиль кассы не задан!");

                // Создаем WEB сервер для MSE
                _mseHost = new HttpListener();
                // The prefix template ends with a slash, as HttpListener prefixes require; address
                // and port come from the settings.
                _mseHost.Prefixes.Add(String.Format(_mseHostEndpoit, settings.ServerAddress, settings.ServerPort));
                _mseHost.Start();
                // Set only after the listener has started; OnAcceptMseHost returns at once while
                // this flag is false.
                _doContinue = true;

                // Each Start creates a new manager, and its Guard object is the lock that
                // OnAcceptMseHost also takes for workday checks.
                _workdayManager = new WorkdayManager();

                lock (_workdayManager.Guard)
                {
                    int workDayId, sessionId;
                    // Either opens a fresh workday and session or reuses the last opened one; here
                    // the result of FindLastOpenedWorkDay is not checked, unlike in
                    // OnAcceptMseHost.
                    if (_workdayManager.NeedReopenWorkdayOrSess(_settings.SareaId, _settings.SystemId))
                        _workdayManager.OpenWorkDay(_settings.SareaId, _settings.SystemId, _settings.CashierId, out workDayId, out sessionId);
                    else
                        _workdayManager.FindLastOpenedWorkDay(_settings.SareaId, _settings.SystemId, out workDayId, out sessionId);

                    // получаем тестовый чек
                    var rec = new SimpleReceipt(sessionId, _settings.SareaId, _settings.SystemId, _settings.CashierId, "", workDayId, SystemType.SelfService, _settings.CashProfileId.Value);
                    rec.Open();
                    rec.AddReceiptItemNotDiscount("aaaa");
                }
            }
            

            // последним, чтобы не начинали работу раньше завершения инициализации
            _mseHost.BeginGetContext(OnAcceptMseHost, _mseHost);
        }

        /// <summary>
        /// Остановка
        /// </summary>
        public void Stop()
        {
            // Stop takes _sync, so it waits until any handler that currently holds the lock has
            // finished its receipt work.
            lock (_sync)
            {
                // Cleared first so that any accept callback that still runs afterwards returns
                // without re-arming the listener.
                _doContinue = false;
                if (_mseHost != null)
                {
                    // The field is set to null after stopping; the callback does not read this
                    // field, because it gets the listener from AsyncState.
                    _mseHost.Stop();
                    _mseHost = null;
                }

                // Only the session-to-receipt mappings are dropped; after a restart, requests
                // carrying those session ids no longer find an in-memory receipt.
                _sessionsDictionary.Clear();
            }
        }

        #endregion

        #region MSE Interface

        /// <summary>
        /// Обработка запроса от сервера MSE
        /// </summary>
        private void OnAcceptMseHost(IAsyncResult result)
        {
            // Declared outside the try so the catch block can still answer with status 500 once a
            // context exists.
            HttpListenerContext context = null;
            try
            {
                // After Stop, the callback ends here without calling BeginGetContext again, which
                // ends the accept loop.
                if (!_doContinue)
                    return;

                HttpListener listener = (HttpListener)result.AsyncState;
                if (listener == null)
                    return;

                // The next accept is armed before this request is processed, so several requests
                // can be handled at once; this is why shared state is guarded by locks.
                listener.BeginGetContext(OnAcceptMseHost, listener);
                context = listener.EndGetContext(result);
                HttpListenerRequest request = context.Request;

                // A request without a body is turned into an exception, so it ends as an HTTP 500
                // rather than an XML answer.
                if (!request.HasEntityBody)
                    throw new MPException("Ошибка запроса!");

                // The body must be gzip-compressed; an uncompressed body fails inside GZipStream
                // and is also answered with 500.
                var body = Decode(request.InputStream);
                Log.Write(body ?? "", Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.ipSERVER01));

                // The root element name selects the handler; a body with no element yields null,
                // which matches no case below.
                var type = DetermineType(body);
                
                // An empty string means a workday is available; every handler checks it with
                // IsNullOrEmpty before it touches a receipt.
                string error = string.Empty;

                int workDayId, sessionId;
                // The check runs on every request, so a workday or session that needs reopening is
                // reopened before any receipt work; the lock is the same Guard that Start takes.
                lock (_workdayManager.Guard)
                {
                    // If no reopen is needed and no opened workday is found, error is set and
                    // every handler answers Failed without using workDayId or sessionId.
                    if (_workdayManager.NeedReopenWorkdayOrSess(_settings.SareaId, _settings.SystemId))
                        _workdayManager.OpenWorkDay(_settings.SareaId, _settings.SystemId, _settings.CashierId, out workDayId, out sessionId);
                    else
                        if (!_workdayManager.FindLastOpenedWorkDay(_settings.SareaId, _settings.SystemId, out workDayId, out sessionId))
                            error = "Открытый рабочий день не найден!";
                }
                // Stays empty for an unrecognised request type, so an empty string is compressed
                // and sent back.
                var responseString = String.Empty;

                switch (type)
                {
                    // Only StartShopping and AddRescanItemRequest get workday and session ids,
                    // because only they construct new receipts.
                    case "HostStartShoppingTripRequest":
                        responseString = StartShopping(body, workDayId, sessionId, error);
                        break;
                    case "HostEndShoppingTripRequest":
                        responseString = EndShopping(body, error);
                        break;
                    case "HostCancelShoppingTripRequest":
                        responseString = CancelShopping(body, error);
                        break;
                    case "HostGetItemInformationRequest":
                        responseString = GetItemInformation(body, error);
                        break;
                    case "HostGetTransactionTotalsRequest":
                        responseString = GetTransactionTotalsRequest(body, error);
                        break;
                    case "HostAddSaleItemRequest":
                        responseString = AddSaleItemRequest(body, error);
                        break;
                    case "HostVoidTransactionLineRequest":
                        responseString = VoidTransactionLineRequest(body, error);
                        break;
                    case "HostAddRescanItemRequest":
                        responseString = AddRescanItemRequest(body, workDayId, sessionId, error);
                        break;
                }
                HttpListenerResponse response = context.Response;

                // Logs the outgoing XML with the output event code, as the pair of the input log
                // line written after decoding.
                Log.Write(responseString ?? "", Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.opSERVER01));
                SendMessage(response, responseString);
            }
            catch (Exception exc)
            {
                // Reached by a missing body, a gzip or XML parse failure, and request
                // deserialization errors, because every handler deserializes outside its own try
                // block.
                Log.Write(exc, this);
                if (context != null)
                {
                    try
                    {
                        // Tries to finish the exchange with status 500; if that throws, Abort
                        // drops the connection instead.
                        context.Response.StatusCode = 500;
                        context.Response.Close();
                    }
                    catch
                    {
                        context.Response.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Распаковка тела зопроса
        /// </summary>
        private string Decode(Stream body)
        {
            // Copies the whole decompressed stream into memory in 4096-byte chunks; for a
            // 10000-byte payload the reads return 4096, 4096 and 1808, and then 0 ends the loop.
            using (MemoryStream ms = new MemoryStream())
            using (GZipStream gz = new GZipStream(body, CompressionMode.Decompress))
            {
                Byte[] bytes = new Byte[4096];
                int numRead = 0;
                do
                {
                    numRead = gz.Read(bytes, 0, 4096);
                    if(numRead > 0)
                        ms.Write(bytes, 0, numRead);
                } while (numRead > 0);

                // The decompressed bytes are decoded as UTF-8 into the string that is logged and
                // parsed.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Отправка ответа
        /// </summary>
        private void SendMessage(HttpListenerResponse response, string message)
        {
            // The header is added before anything is written to OutputStream, because headers go
            // out with the first body bytes.
            response.AddHeader("Content-Encoding", "gzip");

            // The message is encoded as UTF-8 and read back through a 4096-byte buffer; numWrote
            // sums the bytes actually read.
            using (var enc = new MemoryStream(Encoding.UTF8.GetBytes(message)))
            using (GZipStream gz = new GZipStream(response.OutputStream, CompressionMode.Compress, false))
            {
                List<byte> bytes = new List<byte>();

                Byte[] buf = new Byte[4096];
                int numWrote = 0;
                int numRead = 0;
                do
                {
                    numRead = enc.Read(buf, 0, 4096);
                    if (numRead > 0)
                    {
                        bytes.AddRange(buf);
                        numWrote += numRead;
                    }
                } while (numRead > 0);
                // Writes numWrote bytes, taken from the start of the collected list, through the
                // compressor.
                gz.Write(bytes.ToArray(), 0, numWrote);
                // Closing the gzip stream flushes its final block and footer into the response.
                gz.Close();
            }
        }
        
        #endregion
        
        #region MSE commands
        
        #region Start Shopping

        /// <summary>
        /// Старт покупки
        /// </summary>
        public string StartShopping(string request, int workDayId, int sessionId, string error)
        {
            // Deserialization sits outside the try, so malformed request XML reaches
            // OnAcceptMseHost and is answered with 500 rather than a Failed response.
            var serializer = new XmlSerializer(typeof(HostStartShoppingTripRequest));
            HostStartShoppingTripRequest req;
            using (TextReader reader = new StringReader(request))
            {
                req = serializer.Deserialize(reader) as HostStartShoppingTripRequest;
                reader.Close();
            }
            
            // TransactionTotals is always created, so the serialized answer carries that element
            // even when the status is Failed.
            var response = new HostStartShoppingTripResponse { TransactionTotals = new TransactionTotals() };

            // A workday error short-circuits to Failed and leaves the session dictionary
            // untouched.
            if (String.IsNullOrEmpty(error))
            {
                try
                {
                    lock (_sync)
                    {
                        // Starting a session id that is already known cancels its old receipt and
                        // replaces it, so each session id maps to at most one receipt.
                        if (_sessionsDictionary.ContainsKey(req.SessionId))
                        {
                            _sessionsDictionary[req.SessionId].CancelReceipt();
                            _sessionsDictionary.Remove(req.SessionId);
                        }
                        // The receipt takes the workday and session ids resolved for this request;
                        // the MSE session id is only the dictionary key.
                        var rec = new SimpleReceipt(sessionId, _settings.SareaId, _settings.SystemId, _settings.CashierId, "", workDayId, SystemType.SelfService, _settings.CashProfileId.Value);
                        rec.Open();
                        // Registers an empty sequence-number map at once; AddRefItem and GetItemId
                        // would also create one if it were missing.
                        rec.AddReceiptEnvironment(_salesItemRef, new Dictionary<int, int>());
                        _sessionsDictionary.Add(req.SessionId, rec);

                        // Success is set only after the receipt is stored, so an exception from
                        // Open or AddReceiptEnvironment leaves the session unregistered.
                        response.StatusCodeEnum = StatusCode.Successfully;
                    }
                }
                catch(Exception exc)
                {
                    // Exceptions from receipt work become a Failed status inside a normal XML
                    // answer and are logged.
                    response.StatusCodeEnum = StatusCode.Failed;
                    Log.Write(exc, this);
                }
            }
            else
                response.StatusCodeEnum = StatusCode.Failed;

            // Every handler ends like this: serialize with the fixed prefixes from GetNamespaces,
            // then let CheckXml turn the schemaLocation declaration into an xsi attribute.
            var serializerResp = new XmlSerializer(typeof(HostStartShoppingTripResponse));
            string xml;
            using (StringWriter writer = new Utf8StringWriter())
            {
                serializerResp.Serialize(writer, response, GetNamespaces());
                xml = CheckXml(writer.ToString());
                writer.Close();
            }
            return xml;
        }

        #endregion

        #region End Shopping

        /// <summary>
        /// Конец покупки
        /// </summary>
        public string EndShopping(string request, string error)
        {
            var serializer = new XmlSerializer(typeof(HostEndShoppingTripRequest));
            HostEndShoppingTripRequest req;
            using (TextReader reader = new StringReader(request))
            {
                req = serializer.Deserialize(reader) as HostEndShoppingTripRequest;
                reader.Close();
            }

            var response = new HostEndShoppingTripResponse { TransactionTotals = new TransactionTotals() };

            if (String.IsNullOrEmpty(error))
            {
                try
                {
                    lock (_sync)
                    {
                        // An unknown session id is still answered Successfully, because there is
                        // nothing to finish.
                        if (_sessionsDictionary.ContainsKey(req.SessionId))
                        {
                            var rec = _sessionsDictionary[req.SessionId];
                            // The transaction and session ids are attached only to an open receipt
                            // with at least one non-cancelled line; an empty receipt gets neither.
                            if (rec.IsOpen && rec.ItemsCountNotCancel > 0)
                            {
                                // Any null step in Transaction, TransactionContext or
                                // TransactionId yields the string "0".
                                rec.AddReceiptEnvironment(_transactionInfo, (req.Transaction?.TransactionContext?.TransactionId ?? 0).ToString());
                                rec.AddReceiptEnvironment(_sessionInfo, req.SessionId);
                            }
                            // The entry is removed in every case, so later requests with this
                            // session id no longer reach this receipt through the dictionary.
                            _sessionsDictionary.Remove(req.SessionId);
                        }
                        response.StatusCodeEnum = StatusCode.Successfully;
                    }
                }
                catch (Exception exc)
                {
                    response.StatusCodeEnum = StatusCode.Failed;
                    Log.Write(exc, this);
                }
            }
            else
                response.StatusCodeEnum = StatusCode.Failed;

            var serializerResp = new XmlSerializer(typeof(HostEndShoppingTripResponse));
            string xml;
            using (StringWriter writer = new Utf8StringWriter())
            {
                serializerResp.Serialize(writer, response, GetNamespaces());
                xml = CheckXml(writer.ToString());
                writer.Close();
            }
            return xml;
        }

        #endregion

        #region Cancel Shopping

        /// <summary>
        /// Отмена покупки
        /// </summary>
        public string CancelShopping(string request, string error)
        {
            var serializer = new XmlSerializer(typeof(HostCancelShoppingTripRequest));
            HostCancelShoppingTripRequest req;
            using (TextReader reader = new StringReader(request))
            {
                req = serializer.Deserialize(reader) as HostCancelShoppingTripRequest;
                reader.Close();
            }

            var response = new HostCancelShoppingTripResponse() { TransactionTotals = new TransactionTotals() };

            if (String.IsNullOrEmpty(error))
            {
                try
                {
                    lock (_sync)
                    {
                        if (_sessionsDictionary.ContainsKey(req.SessionId))
                        {
                            var rec = _sessionsDictionary[req.SessionId];
                            // Totals are read before CancelReceipt, so the answer reports what the
                            // cancelled receipt held.
                            if (rec.IsOpen)
                            {
                                // Amounts are divided by 100 and the discount is negated; a
                                // TotalDiscount DecimalAmount of 250 is sent as -2.50.
                                response.TransactionTotals.DiscountDisplayAmount = -(rec.TotalDiscount.DecimalAmount / 100);
                                response.TransactionTotals.TotalDisplayAmount = (rec.ReceiptSum.DecimalAmount / 100);
                                response.TransactionTotals.NumberOfItems = rec.ItemsCountNotCancel;

                                rec.CancelReceipt();
                            }
                            // The mapping is dropped even when the receipt was already closed.
                            _sessionsDictionary.Remove(req.SessionId);
                        }
                        // Cancelling an unknown session is still reported as Successful.
                        response.StatusCodeEnum = StatusCode.Successfully;
                    }
                }
                catch (Exception exc)
                {
                    response.StatusCodeEnum = StatusCode.Failed;
                    Log.Write(exc, this);
                }
            }
            else
                response.StatusCodeEnum = StatusCode.Failed;

            var serializerResp = new XmlSerializer(typeof(HostCancelShoppingTripResponse));
            string xml;
            using (StringWriter writer = new Utf8StringWriter())
            {
                serializerResp.Serialize(writer, response, GetNamespaces());
                xml = CheckXml(writer.ToString());
                writer.Close();
            }
            return xml;
        }

        #endregion

        #region Get Transaction Totals

        /// <summary>
        /// Позучение информации о покупке
        /// </summary>
        public string GetTransactionTotalsRequest(string request, string error)
        {
            var serializer = new XmlSerializer(typeof(HostGetTransactionTotalsRequest));
            HostGetTransactionTotalsRequest req;
            using (TextReader reader = new StringReader(request))
            {
                req = serializer.Deserialize(reader) as HostGetTransactionTotalsRequest;
                reader.Close();
            }

            var response = new HostGetTransactionTotalsResponse() { TransactionTotals = new TransactionTotals() };

            if (String.IsNullOrEmpty(error))
            {
                try
                {
                    lock (_sync)
                    {
                        // An unknown session or a closed receipt still gives Successful, with the
                        // totals left as freshly constructed; unlike the item handlers, this one
                        // does not reopen the receipt.
                        if (_sessionsDictionary.ContainsKey(req.SessionId))
                        {
                            var rec = _sessionsDictionary[req.SessionId];
                            if (rec.IsOpen)
                            {
                                response.TransactionTotals.DiscountDisplayAmount = -(rec.TotalDiscount.DecimalAmount / 100);
                                response.TransactionTotals.TotalDisplayAmount = (rec.ReceiptSum.DecimalAmount / 100);
                                response.TransactionTotals.NumberOfItems = rec.ItemsCountNotCancel;
                            }
                        }
                        response.StatusCodeEnum = StatusCode.Successfully;
                    }
                }
                catch (Exception exc)
                {
                    response.StatusCodeEnum = StatusCode.Failed;
                    Log.Write(exc, this);
                }
            }
            else
                response.StatusCodeEnum = StatusCode.Failed;

            var serializerResp = new XmlSerializer(typeof(HostGetTransactionTotalsResponse));
            string xml;
            using (StringWriter writer = new Utf8StringWriter())
            {
                serializerResp.Serialize(writer, response, GetNamespaces());
                xml = CheckXml(writer.ToString());
                writer.Close();
            }
            return xml;
        }

        #endregion

        #region Get Item Information

        /// <summary>
        /// Получение данных о товаре
        /// </summary>
        public string GetItemInformation(string request, string error)
        {
            var serializer = new XmlSerializer(typeof(HostGetItemInformationRequest));
            HostGetItemInformationRequest req;
            using (TextReader reader = new StringReader(request))
            {
                req = serializer.Deserialize(reader) as HostGetItemInformationRequest;
                reader.Close();
            }

            var response = new HostGetItemInformationResponse() { TransactionTotals = new TransactionTotals(), Item = new Item() };

            if (String.IsNullOrEmpty(error))
            {
                try
                {
                    lock (_sync)
                    {
                        if (_sessionsDictionary.ContainsKey(req.SessionId))
                        {
                            var rec = _sessionsDictionary[req.SessionId];
                            // A closed receipt is reopened before the lookup; the item handlers
                            // below do the same.
                            if (!rec.IsOpen)
                                rec.Open();

                            // If Open did not leave the receipt open, no status is set at all.
                            if (rec.IsOpen)
                            {
                                response.TransactionTotals.DiscountDisplayAmount = -(rec.TotalDiscount.DecimalAmount / 100);
                                response.TransactionTotals.TotalDisplayAmount = (rec.ReceiptSum.DecimalAmount / 100);
                                response.TransactionTotals.NumberOfItems = rec.ItemsCountNotCancel;

                                // Only looks the article up by raw barcode; nothing is added to
                                // the receipt, so its totals stay as reported above.
                                var item = rec.GetArtInfo(req.RawBarcode);

                                if (item != null)
                                {
                                    // The reference is fixed at 1 because the item has no receipt
                                    // line yet.
                                    response.Item.ItemReference = 1;
                                    response.Item.RawBarcode = req.RawBarcode;
                                    // Barcode carries the pack name of the found article, while
                                    // RawBarcode echoes the request.
                                    response.Item.Barcode = item.PackName;
                                    response.Item.BarcodeType = BarcodeType.Normal;
                                    response.Item.Count = 1;
                                    response.Item.Quantity = 1M;
                                    response.Item.QuantityType = QuantityType.Unit;
                                    response.Item.Description = item.ArticleName;
                                    // Unit, normal and item amounts all equal the single price
                                    // because count and quantity are both 1; a price DecimalAmount
                                    // of 1999 is sent as 19.99.
                                    response.Item.UnitAmount = item.Price.DecimalAmount / 100;
                                    response.Item.NormalUnitAmount = item.Price.DecimalAmount / 100;
                                    response.Item.ItemAmount = item.Price.DecimalAmount / 100;
                                    response.Item.LinkAmount = 0M;
                                    response.Item.PromotionAllowed = true;
                                    response.Item.DiscountAmount = 0M;
                                    // The age limit comes from the pack's Age number property and
                                    // falls back to 0 when there is no pack or the property is
                                    // null.
                                    response.Item.AgeRestriction = (int)(item.Pack?.GetNumberProperty(SyncConst.NumProperty.PropertyKey.Age) ?? 0);
                                    response.Item.ConsumerContent = 0;
                                    response.Item.ConsumerunitName = "";
                                    response.Item.ConsumerunitOfMeasureId = "";
                                    response.Item.ConsumerunitOfMeasureName = "";
                                    response.Item.CategoryReference = "";
                                    response.Item.BrandName = "";
                                    response.Item.BrandDescription = "";
                                    response.Item.IsRepeatAllowed = true;
                                    response.Item.IsReceiptCombiningAllowed = true;
                                    response.Item.ItemType = ItemType.Normal;
                                    response.Item.DisplayLines.Add(new DisplayLine
                                    {
                                        LineType = LineType.MainItemLine,
                                        LineNumber = 1,
                                        AlignmentType = AlignmentType.Left,
                                        Description = item.ArticleName,
                                        Count = 1,
                                        Quantity = 1,
                                        DisplayAmount = item.Price.DecimalAmount / 100,
                                        DisplayDiscount = 0M
                                    });
                                    response.Item.IsPromotionItem = false;

                                    response.ItemStatus = ItemStatus.Valid;
                                }
                                else
                                    response.ItemStatus = ItemStatus.UnknownItem;

                                response.StatusCodeEnum = StatusCode.Successfully;
                            }
                        }
                        else
                            response.StatusCodeEnum = StatusCode.Failed;
                    }
                }
                catch (Exception exc)
                {
                    response.StatusCodeEnum = StatusCode.Failed;
                    Log.Write(exc, this);
                }
            }
            else
                response.StatusCodeEnum = StatusCode.Failed;

            var serializerResp = new XmlSerializer(typeof(HostGetItemInformationResponse));
            string xml;
            using (StringWriter writer = new Utf8StringWriter())
            {
                serializerResp.Serialize(writer, response, GetNamespaces());
                xml = CheckXml(writer.ToString());
                writer.Close();
            }
            return xml;
        }

    #endregion

    #region Add Sale Item

        /// <summary>
        /// Добавление товара
        /// </summary>
        public string AddSaleItemRequest(string request, string error)
        {
            var serializer = new XmlSerializer(typeof(HostAddSaleItemRequest));
            HostAddSaleItemRequest req;
            using (TextReader reader = new StringReader(request))
            {
                req = serializer.Deserialize(reader) as HostAddSaleItemRequest;
                reader.Close();
            }

            var response = new HostAddSaleItemResponse() { TransactionTotals = new TransactionTotals(), Item = new Item() };

            if (String.IsNullOrEmpty(error))
            {
                try
                {
                    lock (_sync)
                    {
                        if (_sessionsDictionary.ContainsKey(req.SessionId))
                        {
                            var rec = _sessionsDictionary[req.SessionId];
                            if (!rec.IsOpen)
                                rec.Open();

                            if (rec.IsOpen)
                            {
                                // Adds the line by raw barcode; false means the barcode was not
                                // accepted and leads to UnknownItem with a Successful status.
                                if (rec.AddReceiptItemNotDiscount(req.RawBarcode))
                                {
                                    var newItem = rec.CurrentReceiptItem;
                                    // Maps the request's sequence number to the new ItemID before
                                    // any quantity change, so a later void that names this
                                    // sequence number finds the line.
                                    AddRefItem(rec, newItem.ItemID, req.SequenceNumber);
                                    // While the receipt reports info mode, the barcode type
                                    // depends on whether the new line already has a quantity.
                                    if (rec.IsReceiptItemInfoMode)
                                    {
                                        if (newItem.Quantity.IsEmpty)
                                        {
                                            // With no quantity and a type other than plain count,
                                            // info mode is ended and the quantity is set to 1000
                                            // of the line's type; with the /1000 scaling below
                                            // this is reported as 1.
                                            if (newItem.Quantity.Type != Quantity.QuantityTypes.Quantity)
                                            {
                                                rec.EndReceiptItemInfoMode(true);
                                                rec.SetReceiptItemCount(new Quantity(1000, newItem.Quantity.Type, newItem.Quantity.PartialType));
                                                // Re-read after every change, so the answer uses the
                                                // receipt's updated line rather than the stale copy.
                                                newItem = rec.CurrentReceiptItem;
                                            }
                                            response.Item.BarcodeType = BarcodeType.Normal;
                                        }
                                        else if (newItem.Quantity.Type == Quantity.QuantityTypes.Weight)
                                            response.Item.BarcodeType = BarcodeType.WeightRegion;
                                        else
                                            response.Item.BarcodeType = BarcodeType.Normal;
                                    }
                                    else if (newItem.Quantity.Type == Quantity.QuantityTypes.Weight)
                                        response.Item.BarcodeType = BarcodeType.WeightRegion;
                                    else
                                        response.Item.BarcodeType = BarcodeType.Normal;

                                    // A Count above 1 adds Count - 1 units to non-weight lines
                                    // only; a line of quantity 1 with Count 3 becomes 3, while
                                    // weight lines ignore Count.
                                    if (req.Count > 1)
                                    {
                                        if (newItem.Quantity.Type != Quantity.QuantityTypes.Weight)
                                        {
                                            newItem.Quantity += new Quantity(req.Count - 1, Quantity.QuantityTypes.Quantity);
                                            rec.SetReceiptItemCount(newItem.Quantity);
                                            newItem = rec.CurrentReceiptItem;
                                        }
                                    }

                                    // References are the ItemID plus one, so ItemID 0 is reported
                                    // as reference 1.
                                    response.Item.ItemReference = newItem.ItemID + 1;
                                    response.Item.RawBarcode = req.RawBarcode;
                                    // Barcode is the PackID plus a suffix for the quantity type:
                                    // ":U" for count, ":P" for partial, ":W" or ":WE" for weight.
                                    response.Item.Barcode = newItem.PackID.ToString();

                                    if (newItem.Quantity.Type == Quantity.QuantityTypes.Quantity)
                                    {
                                        response.Item.Count = newItem.Quantity.Amount;
                                        response.Item.Quantity = 1M;
                                        response.Item.QuantityType = QuantityType.Unit;
                                        response.Item.Barcode += ":U";
                                    }
                                    else if (newItem.Quantity.Type == Quantity.QuantityTypes.Partial)
                                    {
                                        // Partial quantities are kept in thousandths; an Amount of
                                        // 2000 is reported as Count 2.
                                        response.Item.Count = newItem.Quantity.Amount / 1000;
                                        response.Item.Quantity = 1M;
                                        response.Item.QuantityType = QuantityType.Unit;
                                        response.Item.Barcode += ":P";
                                    }
                                    else if (newItem.Quantity.Type == Quantity.QuantityTypes.Weight)
                                    {
                                        response.Item.Count = 1;
                                        // The cast to decimal comes before the division, so the
                                        // fraction survives: 1250 becomes 1.25 with the Weight
                                        // quantity type.
                                        response.Item.Quantity = (decimal) newItem.Quantity.Amount/1000;
                                        response.Item.QuantityType = QuantityType.Weight;
                                        // ":WE" marks a weight line whose barcode type stayed
                                        // Normal, which happens when info mode filled in the 1000
                                        // default above.
                                        response.Item.Barcode += (response.Item.BarcodeType == BarcodeType.WeightRegion ? ":W" : ":WE");
                                    }
                                    response.Item.Description = newItem.ArticleName;
                                    response.Item.UnitAmount = newItem.Price.DecimalAmount / 100;
                                    response.Item.NormalUnitAmount = newItem.Price.DecimalAmount / 100;
                                    // ItemAmount is the line's total cost, while UnitAmount and
                                    // NormalUnitAmount carry the unit price.
                                    response.Item.ItemAmount = newItem.TotalCost.DecimalAmount/ 100;
                                    response.Item.LinkAmount = 0M;
                                    response.Item.PromotionAllowed = true;
                                    // Discounts are sent as negative amounts, both here and in the
                                    // display line.
                                    response.Item.DiscountAmount = -newItem.TotalDiscountSum.DecimalAmount/ 100;
                                    response.Item.AgeRestriction = newItem.AgeRestriction;
                                    response.Item.ConsumerContent = 0;
                                    response.Item.ConsumerunitName = "";
                                    response.Item.ConsumerunitOfMeasureId = "";
                                    response.Item.ConsumerunitOfMeasureName = "";
                                    response.Item.CategoryReference = "";
                                    response.Item.BrandName = "";
                                    response.Item.BrandDescription = "";
                                    response.Item.IsRepeatAllowed = true;
                                    response.Item.IsReceiptCombiningAllowed = true;
                                    response.Item.ItemType = ItemType.Normal;
                                    response.Item.DisplayLines.Add(new DisplayLine
                                    {
                                        LineType = LineType.MainItemLine,
                                        LineNumber = 1,
                                        AlignmentType = AlignmentType.Left,
                                        Description = newItem.ArticleName,
                                        Count = response.Item.Count,
                                        Quantity = response.Item.Quantity,
                                        DisplayAmount = newItem.TotalCost.DecimalAmount / 100,
                                        DisplayDiscount = -newItem.TotalDiscountSum.DecimalAmount / 100
                                    });
                                    response.Item.IsPromotionItem = false;

                                    response.ItemStatus = ItemStatus.Valid;
                                }
                                else
                                    response.ItemStatus = ItemStatus.UnknownItem;

                                response.StatusCodeEnum = StatusCode.Successfully;

                                // Totals are filled whether or not the barcode was accepted, so
                                // the client always gets the current receipt sums.
                                response.TransactionTotals.DiscountDisplayAmount = -(rec.TotalDiscount.DecimalAmount / 100);
                                response.TransactionTotals.TotalDisplayAmount = (rec.ReceiptSum.DecimalAmount / 100);
                                response.TransactionTotals.NumberOfItems = rec.ItemsCountNotCancel;
                            }
                        }
                        else
                            response.StatusCodeEnum = StatusCode.Failed;
                    }
                }
                catch (Exception exc)
                {
                    response.StatusCodeEnum = StatusCode.Failed;
                    Log.Write(exc, this);
                }
            }
            else
                response.StatusCodeEnum = StatusCode.Failed;

            var serializerResp = new XmlSerializer(typeof(HostAddSaleItemResponse));
            string xml;
            using (StringWriter writer = new Utf8StringWriter())
            {
                serializerResp.Serialize(writer, response, GetNamespaces());
                xml = CheckXml(writer.ToString());
                writer.Close();
            }
            return xml;
        }

    #endregion

    #region Void Transaction Line

        /// <summary>
        /// Аннулирование товара на покупке
        /// </summary>
        public string VoidTransactionLineRequest(string request, string error)
        {
            var serializer = new XmlSerializer(typeof(HostVoidTransactionLineRequest));
            HostVoidTransactionLineRequest req;
            using (TextReader reader = new StringReader(request))
            {
                req = serializer.Deserialize(reader) as HostVoidTransactionLineRequest;
                reader.Close();
            }

            var response = new HostVoidTransactionLineResponse() { TransactionTotals = new TransactionTotals(), VoidedItem = new Item() };

            if (String.IsNullOrEmpty(error))
            {
                try
                {
                    lock (_sync)
                    {
                        if (_sessionsDictionary.ContainsKey(req.SessionId))
                        {
                            var rec = _sessionsDictionary[req.SessionId];
                            if (!rec.IsOpen)
                                rec.Open();

                            // Without OriginalSaleLine nothing is done and no status is set.
                            if (rec.IsOpen && req.OriginalSaleLine != null)
                            {
                                // The sequence number of the original sale request is turned back
                                // into a receipt ItemID through the map that AddRefItem filled; an
                                // unmapped number gives Failed with UnknownItem.
                                var itemId = GetItemId(rec, req.OriginalSaleLine.SequenceNumber);
                                if(itemId.HasValue)
                                {
                                    var item = rec.GetReceiptItem(itemId.Value);
                                    // && binds tighter than ||, so the whole line is cancelled
                                    // when a count line's quantity equals VoidCount, or for any
                                    // weight or partial line whatever VoidCount is; a count line
                                    // of 3 voided with 3 is cancelled.
                                    if (item.Quantity.Type == Quantity.QuantityTypes.Quantity && item.Quantity == new Quantity(req.VoidCount, Quantity.QuantityTypes.Quantity) ||
                                        item.Quantity.Type != Quantity.QuantityTypes.Quantity)
                                    {
                                        // A refused cancellation gives Failed with InvalidItem,
                                        // and the totals are left unfilled.
                                        if (rec.CancelReceiptItem(item.ItemID))
                                        {
                                            response.VoidedItem.ItemReference = item.ItemID + 1;
                                            response.VoidedItem.RawBarcode = item.BarCode;
                                            response.VoidedItem.Barcode = item.BarCode;
                                            response.VoidedItem.BarcodeType = BarcodeType.Normal;
                                            // Count lines report their units in Count with
                                            // Quantity 1; other lines report Count 1 and the
                                            // amount in thousandths as Quantity, so 1500 becomes
                                            // 1.5.
                                            response.VoidedItem.Count = item.Quantity.Type == Quantity.QuantityTypes.Quantity ? item.Quantity.Amount : 1;
                                            response.VoidedItem.Quantity = item.Quantity.Type == Quantity.QuantityTypes.Quantity ? 1M : (decimal)item.Quantity.Amount / 1000;
                                            response.VoidedItem.QuantityType = QuantityType.Unit;
                                            response.VoidedItem.Description = item.ArticleName;
                                            response.VoidedItem.UnitAmount = item.Price.DecimalAmount / 100;
                                            response.VoidedItem.NormalUnitAmount = item.Price.DecimalAmount / 100;
                                            response.VoidedItem.ItemAmount = item.TotalCost.DecimalAmount / 100;
                                            response.VoidedItem.LinkAmount = 0M;
                                            response.VoidedItem.PromotionAllowed = true;
                                            response.VoidedItem.DiscountAmount = -item.TotalDiscountSum.DecimalAmount / 100;
                                            response.VoidedItem.AgeRestriction = item.AgeRestriction;
                                            response.VoidedItem.ConsumerContent = 0;
                                            response.VoidedItem.ConsumerunitName = "";
                                            response.VoidedItem.ConsumerunitOfMeasureId = "";
                                            response.VoidedItem.ConsumerunitOfMeasureName = "";
                                            response.VoidedItem.CategoryReference = "";
                                            response.VoidedItem.BrandName = "";
                                            response.VoidedItem.BrandDescription = "";
                                            response.VoidedItem.IsRepeatAllowed = true;
                                            response.VoidedItem.IsReceiptCombiningAllowed = true;
                                            response.VoidedItem.ItemType = ItemType.Normal;
                                            response.VoidedItem.DisplayLines.Add(new DisplayLine
                                            {
                                                LineType = LineType.MainItemLine,
                                                LineNumber = 1,
                                                AlignmentType = AlignmentType.Left,
                                                Description = item.ArticleName,
                                                Count = item.Quantity.Type == Quantity.QuantityTypes.Quantity ? item.Quantity.Amount : 1,
                                                Quantity = item.Quantity.Type == Quantity.QuantityTypes.Quantity ? 1M : (decimal)item.Quantity.Amount / 1000,
                                                DisplayAmount = item.TotalCost.DecimalAmount / 100,
                                                DisplayDiscount = -item.TotalDiscountSum.DecimalAmount / 100
                                            });
                                            response.VoidedItem.IsPromotionItem = false;

                                            response.ItemStatus = ItemStatus.Valid;

                                            response.StatusCodeEnum = StatusCode.Successfully;

                                            response.TransactionTotals.DiscountDisplayAmount = -(rec.TotalDiscount.DecimalAmount / 100);
                                            response.TransactionTotals.TotalDisplayAmount = (rec.ReceiptSum.DecimalAmount / 100);
                                            response.TransactionTotals.NumberOfItems = rec.ItemsCountNotCancel;

                                        }
                                        else
                                        {
                                            response.StatusCodeEnum = StatusCode.Failed;
                                            response.ItemStatus = ItemStatus.InvalidItem;
                                        }
                                    }
                                    else if (item.Quantity.Type == Quantity.QuantityTypes.Quantity && item.Quantity >= new Quantity(req.VoidCount, Quantity.QuantityTypes.Quantity) &&
                                        rec.SetItemQuantity(item.ItemID, item.Quantity - new Quantity(req.VoidCount, Quantity.QuantityTypes.Quantity)))
                                    {
                                        response.Item = new Item();

                                        // Cost and discount before the change are kept so the
                                        // voided share can be derived as a difference once the
                                        // line has been re-read.
                                        var totalPrice = item.TotalCost.DecimalAmount/100;
                                        var totalDiscount = item.TotalDiscountSum.DecimalAmount/100;
                                        // Re-read so the item reflects the reduced quantity.
                                        item = rec.GetReceiptItem(item.ItemID);
                                        
                                        // response.Item describes the remaining line, while
                                        // VoidedItem below describes the removed part.
                                        response.Item.ItemReference = item.ItemID + 1;
                                        response.Item.RawBarcode = item.BarCode;
                                        response.Item.Barcode = item.BarCode;
                                        response.Item.BarcodeType = BarcodeType.Normal;
                                        response.Item.Count = item.Quantity.Type == Quantity.QuantityTypes.Quantity ? item.Quantity.Amount : 1;
                                        response.Item.Quantity = item.Quantity.Type == Quantity.QuantityTypes.Quantity ? 1M : (decimal)item.Quantity.Amount / 1000;
                                        response.Item.QuantityType = QuantityType.Unit;
                                        response.Item.Description = item.ArticleName;
                                        response.Item.UnitAmount = item.Price.DecimalAmount / 100;
                                        response.Item.NormalUnitAmount = item.Price.DecimalAmount / 100;
                                        response.Item.ItemAmount = item.TotalCost.DecimalAmount / 100;
                                        response.Item.LinkAmount = 0M;
                                        response.Item.PromotionAllowed = true;
                                        response.Item.DiscountAmount = -item.TotalDiscountSum.DecimalAmount / 100;
                                        response.Item.AgeRestriction = item.AgeRestriction;
                                        response.Item.ConsumerContent = 0;
                                        response.Item.ConsumerunitName = "";
                                        response.Item.ConsumerunitOfMeasureId = "";
                                        response.Item.ConsumerunitOfMeasureName = "";
                                        response.Item.CategoryReference = "";
                                        response.Item.BrandName = "";
                                        response.Item.BrandDescription = "";
                                        response.Item.IsRepeatAllowed = true;
                                        response.Item.IsReceiptCombiningAllowed = true;
                                        response.Item.ItemType = ItemType.Normal;
                                        response.Item.DisplayLines.Add(new DisplayLine
                                        {
                                            LineType = LineType.MainItemLine,
                                            LineNumber = 1,
                                            AlignmentType = AlignmentType.Left,
                                            Description = item.ArticleName,
                                            Count = item.Quantity.Type == Quantity.QuantityTypes.Quantity ? item.Quantity.Amount : 1,
                                            Quantity = 1M,
                                            DisplayAmount = item.TotalCost.DecimalAmount / 100,
                                            DisplayDiscount = -item.TotalDiscountSum.DecimalAmount / 100
                                        });
                                        response.Item.IsPromotionItem = false;

                                        response.VoidedItem.ItemReference = item.ItemID + 1;
                                        response.VoidedItem.RawBarcode = item.BarCode;
                                        response.VoidedItem.Barcode = item.BarCode;
                                        response.VoidedItem.BarcodeType = BarcodeType.Normal;
                                        // The voided count is the requested VoidCount, not what
                                        // remains on the line.
                                        response.VoidedItem.Count = req.VoidCount;
                                        response.VoidedItem.Quantity = item.Quantity.Type == Quantity.QuantityTypes.Quantity ? 1M : (decimal)item.Quantity.Amount / 1000;
                                        response.VoidedItem.QuantityType = QuantityType.Unit;
                                        response.VoidedItem.Description = item.ArticleName;
                                        response.VoidedItem.UnitAmount = item.Price.DecimalAmount / 100;
                                        response.VoidedItem.NormalUnitAmount = item.Price.DecimalAmount / 100;
                                        // The voided amount is the cost before minus the cost
                                        // after; 50.00 before and 30.00 after gives 20.00.
                                        response.VoidedItem.ItemAmount = totalPrice - item.TotalCost.DecimalAmount / 100;
                                        response.VoidedItem.LinkAmount = 0M;
                                        response.VoidedItem.PromotionAllowed = true;
                                        // The same difference is taken for the discount and
                                        // negated; 5.00 before and 3.00 after is sent as -2.00.
                                        response.VoidedItem.DiscountAmount = -(totalDiscount - item.TotalDiscountSum.DecimalAmount / 100);
                                        response.VoidedItem.AgeRestriction = item.AgeRestriction;
                                        response.VoidedItem.ConsumerContent = 0;
                                        response.VoidedItem.ConsumerunitName = "";
                                        response.VoidedItem.ConsumerunitOfMeasureId = "";
                                        response.VoidedItem.ConsumerunitOfMeasureName = "";
                                        response.VoidedItem.CategoryReference = "";
                                        response.VoidedItem.BrandName = "";
                                        response.VoidedItem.BrandDescription = "";
                                        response.VoidedItem.IsRepeatAllowed = true;
                                        response.VoidedItem.IsReceiptCombiningAllowed = true;
                                        response.VoidedItem.ItemType = ItemType.Normal;
                                        response.VoidedItem.DisplayLines.Add(new DisplayLine
                                        {
                                            LineType = LineType.MainItemLine,
                                            LineNumber = 1,
                                            AlignmentType = AlignmentType.Left,
                                            Description = item.ArticleName,
                                            Count = req.VoidCount,
                                            Quantity = 1M ,
                                            DisplayAmount = totalPrice - (item.TotalCost.DecimalAmount / 100),
                                            DisplayDiscount = -(totalDiscount - (item.TotalDiscountSum.DecimalAmount / 100))
                                        });
                                        response.VoidedItem.IsPromotionItem = false;

                                        response.ItemStatus = ItemStatus.Valid;

                                        response.StatusCodeEnum = StatusCode.Successfully;

                                        response.TransactionTotals.DiscountDisplayAmount = -(rec.TotalDiscount.DecimalAmount / 100);
                                        response.TransactionTotals.TotalDisplayAmount = (rec.ReceiptSum.DecimalAmount / 100);
                                        response.TransactionTotals.NumberOfItems = rec.ItemsCountNotCancel;
                                    }
                                    else
                                    {
                                        // Reached when VoidCount exceeds a count line's quantity
                                        // or SetItemQuantity refuses the change.
                                        response.StatusCodeEnum = StatusCode.Failed;
                                        response.ItemStatus = ItemStatus.InvalidCount;
                                    }
                                }
                                else
                                {
                                    response.StatusCodeEnum = StatusCode.Failed;
                                    response.ItemStatus = ItemStatus.UnknownItem;
                                }
                            }
                        }
                        else
                            response.StatusCodeEnum = StatusCode.Failed;
                    }
                }
                catch (Exception exc)
                {
                    response.StatusCodeEnum = StatusCode.Failed;
                    Log.Write(exc, this);
                }
            }
            else
                response.StatusCodeEnum = StatusCode.Failed;

            var serializerResp = new XmlSerializer(typeof(HostVoidTransactionLineResponse));
            string xml;
            using (StringWriter writer = new Utf8StringWriter())
            {
                serializerResp.Serialize(writer, response, GetNamespaces());
                xml = CheckXml(writer.ToString());
                writer.Close();
            }
            return xml;
        }

        #endregion

        #region AddRescanItemRequest

        /// <summary>
        /// Пересканирование товара
        /// </summary>
        public string AddRescanItemRequest(string request, int workDayId, int sessionId, string error)
        {
            var serializer = new XmlSerializer(typeof(HostAddRescanItemRequest));
            HostAddRescanItemRequest req;
            using (TextReader reader = new StringReader(request))
            {
                req = serializer.Deserialize(reader) as HostAddRescanItemRequest;
                reader.Close();
            }

            var response = new HostAddRescanItemResponse() { TransactionTotals = new TransactionTotals(), Item = new Item() };

            if (String.IsNullOrEmpty(error))
            {
                try
                {
                    lock (_sync)
                    {
                        // A new receipt is built first so it can serve as the target for
                        // LoadPostponedRec when the session id is not in memory.
                        var rec = new SimpleReceipt(sessionId, _settings.SareaId, _settings.SystemId, _settings.CashierId, "", workDayId, SystemType.SelfService, _settings.CashProfileId.Value);
                        if (_sessionsDictionary.ContainsKey(req.SessionId))
                        {
                            // A session that is still known uses its in-memory receipt, reopened
                            // if it was closed.
                            rec = _sessionsDictionary[req.SessionId];
                            if (!rec.IsOpen)
                                rec.Open();
                        }
                        else
                            if (!rec.LoadPostponedRec(_settings.DataServerAdress, req.SessionId))
                                rec = null;

                        if (rec != null)
                        {
                            // This second open check covers a receipt that came from
                            // LoadPostponedRec.
                            if (!rec.IsOpen)
                                rec.Open();

                            if (rec.IsOpen)
                            {
                                var items = rec.GetReceiptItems();
                                var isFind = false;
                                
                                // Only the first non-cancelled line whose barcode matches exactly
                                // is reported; later matching lines are ignored.
                                foreach (var item in items)
                                {
                                    if (item.BarCode == req.RawBarcode && !item.IsCanceled)
                                    {
                                        response.Item.ItemReference = item.ItemID + 1;
                                        response.Item.RawBarcode = req.RawBarcode;
                                        response.Item.Barcode = item.BarCode;
                                        response.Item.BarcodeType = BarcodeType.Normal;
                                        // The same count-versus-quantity split as in the void
                                        // handler: count lines report units in Count, and other
                                        // lines report thousandths as Quantity.
                                        response.Item.Count = item.Quantity.Type == Quantity.QuantityTypes.Quantity ? item.Quantity.Amount : 1;
                                        response.Item.Quantity = item.Quantity.Type == Quantity.QuantityTypes.Quantity ? 1M : (decimal)item.Quantity.Amount / 1000;
                                        response.Item.QuantityType = QuantityType.Unit;
                                        response.Item.Description = item.ArticleName;
                                        response.Item.UnitAmount = item.Price.DecimalAmount / 100;
                                        response.Item.NormalUnitAmount = item.Price.DecimalAmount / 100;
                                        response.Item.ItemAmount = item.TotalCost.DecimalAmount / 100;
                                        response.Item.LinkAmount = 0M;
                                        response.Item.PromotionAllowed = true;
                                        response.Item.DiscountAmount = -item.TotalDiscountSum.DecimalAmount / 100;
                                        response.Item.AgeRestriction = item.AgeRestriction;
                                        response.Item.ConsumerContent = 0;
                                        response.Item.ConsumerunitName = "";
                                        response.Item.ConsumerunitOfMeasureId = "";
                                        response.Item.ConsumerunitOfMeasureName = "";
                                        response.Item.CategoryReference = "";
                                        response.Item.BrandName = "";
                                        response.Item.BrandDescription = "";
                                        response.Item.IsRepeatAllowed = true;
                                        response.Item.IsReceiptCombiningAllowed = true;
                                        response.Item.ItemType = ItemType.Normal;
                                        response.Item.DisplayLines.Add(new DisplayLine
                                        {
                                            LineType = LineType.MainItemLine,
                                            LineNumber = 1,
                                            AlignmentType = AlignmentType.Left,
                                            Description = item.ArticleName,
                                            Count = 1,
                                            Quantity = 1M,
                                            DisplayAmount = item.TotalCost.DecimalAmount / 100,
                                            DisplayDiscount = -item.TotalDiscountSum.DecimalAmount / 100
                                        });
                                        response.Item.IsPromotionItem = false;

                                        response.ItemStatus = ItemStatus.Valid;

                                        isFind = true;
                                        break;
                                    }
                                }

                                // No matching line still gives a Successful status, with
                                // ItemStatus UnknownItem and the current totals.
                                if (!isFind)
                                    response.ItemStatus = ItemStatus.UnknownItem;

                                response.StatusCodeEnum = StatusCode.Successfully;

                                response.TransactionTotals.DiscountDisplayAmount = -(rec.TotalDiscount.DecimalAmount / 100);
                                response.TransactionTotals.TotalDisplayAmount = (rec.ReceiptSum.DecimalAmount / 100);
                                response.TransactionTotals.NumberOfItems = rec.ItemsCountNotCancel;
                            }
                        }
                        else
                            response.StatusCodeEnum = StatusCode.Failed;
                    }
                }
                catch (Exception exc)
                {
                    response.StatusCodeEnum = StatusCode.Failed;
                    Log.Write(exc, this);
                }
            }
            else
                response.StatusCodeEnum = StatusCode.Failed;

            var serializerResp = new XmlSerializer(typeof(HostAddRescanItemResponse));
            string xml;
            using (StringWriter writer = new Utf8StringWriter())
            {
                serializerResp.Serialize(writer, response, GetNamespaces());
                xml = CheckXml(writer.ToString());
                writer.Close();
            }
            return xml;
        }

        #endregion

        #endregion

        #region Utils

        /// <summary>
        /// Добавление ссылки между нами чеком и PLU
        /// </summary>
        private void AddRefItem(SimpleReceipt rec, int itemId, int secNumber)
        {
            // The map lives in the receipt environment under _salesItemRef; if it is missing or of
            // another type, a new one is created and registered.
            var items = rec.GetReceiptEnvironment(_salesItemRef) as Dictionary<int, int>;
            if (items == null)
            {
                items = new Dictionary<int, int>();
                rec.AddReceiptEnvironment(_salesItemRef, items);
            }
            // A repeated sequence number overwrites the earlier mapping; sequence 7 mapped to
            // ItemID 2 and then to 5 ends up as 5.
            if (items.ContainsKey(secNumber))
                items[secNumber] = itemId;
            else
                items.Add(secNumber, itemId);
        }

        /// <summary>
        /// Получение PLU по строке в чеке
        /// </summary>
        private int? GetItemId(SimpleReceipt rec, int secNumber)
        {
            // A missing map is created here too, so a lookup on a receipt that never had one
            // returns null instead of failing.
            var items = rec.GetReceiptEnvironment(_salesItemRef) as Dictionary<int, int>;
            if (items == null)
            {
                items = new Dictionary<int, int>();
                rec.AddReceiptEnvironment(_salesItemRef, items);
            }

            // null makes VoidTransactionLineRequest answer UnknownItem.
            return items.ContainsKey(secNumber) ? items[secNumber] : (int?) null;
        }

        /// <summary>
        /// Определение типа
        /// </summary>
        private string DetermineType(string xml)
        {
            // The whole body is parsed; with XmlResolver set to null, external resources are not
            // fetched. Malformed XML throws from LoadXml and is answered with 500.
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            // The document's child nodes can include the XML declaration and comments, so the
            // first Element node is the root, whose name selects the handler.
            foreach (XmlNode node in doc.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                    return node.Name;
            }
            return null;
        }

        /// <summary>
        /// Возвратить настройки неймспейсов
        /// </summary>
        private XmlSerializerNamespaces GetNamespaces()
        {
            // These prefixes are declared on the root element of every response.
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            // schemaLocation is registered as a namespace prefix, so the serializer writes it as
            // xmlns:schemaLocation; CheckXml then renames it.
            namespaces.Add("schemaLocation", "http://www.toshiba-eu.com/2013/service/mse MSEServiceSchema_v10.xsd");
            namespaces.Add("web", "http://www.toshiba-eu.com/2013/service/web");
            return namespaces;
        }

        /// <summary>
        /// Проверка xml на корректность
        /// </summary>
        private string CheckXml(string xml)
        {
            // A plain text replacement over the whole XML string, which turns the declaration into
            // the xsi:schemaLocation attribute; the same text anywhere else in the string would be
            // rewritten too.
            return xml.Replace("xmlns:schemaLocation", "xsi:schemaLocation");
        }                                
        #endregion
    }
}
