/*
 * Drives a fiscal device service over HTTP: each command method builds a request DTO, serializes
 * it to JSON, POSTs it to a path under the base URL made in the constructor, and turns the JSON
 * reply into a model object through Converter or returns nothing. The instance holds a rolling key
 * in _titanKey: each request carries the current key and each reply read with HTTP 200 overwrites
 * it, so all commands share that state and send their requests one at a time under _locker. Init
 * obtains the first key without sending one, Open then sends that key with the cashier id and PIN,
 * and the Cashier setter repeats Open when the cashier changes. Errors take two routes: a reply
 * with a nonzero Status goes through ValidateError, and a WebException goes through
 * ValidateWebError; both end in TitanPosException. CloseShift and FindCheck combine other
 * commands, paying out cash before a shift closes and scanning recent documents for one receipt.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using TitanPOS_V2.Dto.Request;
using TitanPOS_V2.Dto.Response;
using TitanPOS_V2.Model;

namespace TitanPOS_V2
{
    /// <summary>
    /// Each instance talks to one device service at one base URL and keeps its own key, cashier and
    /// PIN; two instances pointing at the same device each hold a separate key and a separate lock.
    /// </summary>
    public class TitanPosService
    {
        #region Fields
        /// <summary>
        /// Url
        /// </summary>
        private readonly string _url;
        /// <summary>
        /// Адрес ПКС
        /// </summary>
        private readonly string _adress;
        /// <summary>
        /// Порт ПКС
        /// </summary>
        private readonly ushort _port;
        /// <summary>
        /// PIN СП
        /// </summary>
        private string _pin;
        /// <summary>
        /// Идентификатор СП
        /// </summary>
        private string _cashier;
        /// <summary>
        /// Уникальный идентификатор прибора
        /// </summary>
        private string _titanKey;
        /// <summary>
        /// Ширина области печати чека
        /// </summary>
        private int _lineLength;
        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        /// <remarks>Не удается выполнить данный метод!</remarks>
        private readonly string _notRunMethodMessage = "Не удается выполнить данный метод!";
        /// <summary>
        /// Объект блокировки
        /// </summary>
        private object _locker = new object();
        #endregion

        /// <summary>
        /// Конструктор класса TitanPosService 
        /// </summary>
        /// <param name="adress">Адрес ПКС</param>
        /// <param name="port">Порт ПКС</param>
        /// <param name="pin">PIN СП</param>
        /// <param name="cashier">Идентификатор СП</param>
        /// <param name="lineLength">Ширина области печати чека</param>
        public TitanPosService(string adress, ushort port, string pin, string cashier, int lineLength)
        {
            _adress = adress;
            _port = port;
            _url = $"http://{_adress}:{_port}/";
            _pin = pin;
            _cashier = cashier;
            _lineLength = lineLength;
            // LineLength is assigned on the Converter type, not on this instance, so every
            // TitanPosService shares the width set by the most recently run constructor.
            Converter.LineLength = lineLength;
        }

        #region Main Commands
        /// <summary>
        /// Регистрация программы в фискальном устройстве
        /// </summary>
        /// <param name="index">Номер попытки регистрации</param>
        internal void Init(int index = 0)
        {
            // The try wraps the lock, so the catch and any retry run after the lock has been
            // released; each retry calls Init again and takes the lock anew, which lets another
            // thread's request run between attempts.
            try
            {
                lock (_locker)
                {
                    // The command name is appended to the base URL, here giving "<base>init";
                    // every command in this class uses its own path segment under the same base.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "init");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // The init request is sent without a TitanKey; the reply supplies the first
                    // key that later commands send.
                    var _ = new InitReqDto();
                    // NullValueHandling.Ignore drops null properties from the JSON, so DTO fields
                    // left unset do not appear in the body at all; every request in this class
                    // uses the same setting.
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    // ContentLength is the UTF-8 byte count, not the string length; a Cyrillic
                    // letter takes two bytes, so a 5-letter word such as "Касса" adds 10 bytes,
                    // and using the string length would cut the body short.
                    request.ContentLength = data.Length;

                    // The body must be fully written and its stream closed before GetResponse is
                    // called; the using block closes it first.
                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    // GetResponse throws WebException for HTTP error statuses such as 4xx and 5xx,
                    // so those never reach the status check below and are handled in the catch
                    // block instead.
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        // Only 200 is read; any other status that GetResponse returns without
                        // throwing skips the body and falls through to the -1 exception at the end
                        // of the method.
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                // The whole body is read as one string and mapped to InitRespDto,
                                // which carries the key and the Status and Error pair checked
                                // below.
                                var answer = JsonConvert.DeserializeObject<InitRespDto>(reader.ReadToEnd());
                                // The key is stored before ValidateError runs, so a reply that
                                // reports an error still replaces the key held by the instance.
                                _titanKey = answer.TitanKey;
                                // ValidateError throws when Status is nonzero, so return is
                                // reached only for Status 0.
                                ValidateError(answer);
                                return;
                            }
                    }
                }
            }
            catch (WebException ex)
            {
                // ValidateWebError throws on every path, either a TitanPosException built from the
                // device's error body or one with code -1, so this inner try exists only to
                // inspect that exception.
                try
                {
                    ValidateWebError(ex);
                }
                catch (TitanPosException tex)
                {
                    // WebExceptionCode is set only when the WebException carried an HTTP reply
                    // with a body, so a retry happens only for a 500 reply; timeouts and refused
                    // connections go straight to the caller.
                    if (tex?.WebExceptionCode == 500)
                    {
                        // Each failed attempt waits three seconds before the counter is checked,
                        // so the last failure also waits before its exception is rethrown.
                        System.Threading.Thread.Sleep(3000);
                        index++;
                        // index counts attempts already made: the first call runs with 0 and the
                        // twentieth with 19; when that one fails index becomes 20 and the
                        // exception is rethrown, giving at most 20 attempts and 20 pauses, about
                        // 60 seconds of waiting.
                        if (index < 20)
                        {
                            // The retry is a recursive call; if it succeeds this frame returns
                            // too, and if it fails its exception leaves this catch block and
                            // reaches the caller unchanged.
                            Init(index);
                            return;
                        }
                        else
                            throw tex;
                    }
                    else
                        throw tex;
                }
                catch
                {
                    // Any exception from ValidateWebError that is not a TitanPosException is
                    // rethrown as it is.
                    throw;
                }
            }
            // Reached only when the try block ends without returning, which here means a reply
            // with a status other than 200 that GetResponse did not turn into an exception.
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Открытие ССД
        /// </summary>
        internal void Open()
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "open");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Open sends the key from Init together with the cashier id and PIN from the
                    // constructor or the Cashier setter; before Init has stored a key, _titanKey
                    // is null and the Ignore setting leaves TitanKey out of the body.
                    var _ = new OpenReqDto
                    {   
                        TitanKey = _titanKey,
                        Cashier = _cashier,
                        Pin = _pin,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<OpenRespDto>(reader.ReadToEnd());
                                // As in every command, the reply's key replaces the stored one, so
                                // the next request sends the key issued here.
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                return;
                            }
                    }
                }
            }
            catch (WebException ex)
            {
                // Unlike Init, Open does not retry; every WebException becomes a TitanPosException
                // in ValidateWebError and reaches the caller.
                ValidateWebError(ex);
            }
            // Init, Open, Close, GetInfo, OpenShift, CloseShift, PrinterReady and CheckCertificate
            // have no status exception of their own, so a non-200 reply that did not throw ends
            // here with code -1.
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Закрытие ССД
        /// </summary>
        internal void Close()
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "close");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Close sends only the key; the cashier and PIN are not repeated.
                    var _ = new CloseReqDto
                    {
                        TitanKey = _titanKey,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<CloseRespDto>(reader.ReadToEnd());
                                // The key returned by close is kept, so a later Open sends this
                                // key rather than the one from Init.
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                return;
                            }
                    }
                }
            }
            catch (WebException ex)
            {
                // Same error route as Open: the WebException is converted and thrown, with no
                // retry.
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Получение информации о ПКС
        /// </summary>
        /// <returns>Информация о ПКС</returns>
        public PksInfo GetInfo()
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "info");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // The info request carries nothing but the key.
                    var _ = new InfoReqDto
                    {
                        TitanKey = _titanKey,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                // InfoRespDto holds the device state that Converter maps to
                                // PksInfo below.
                                var answer = JsonConvert.DeserializeObject<InfoRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // CloseShift reads CashInAll and FindCheck reads DocNumber from
                                // the PksInfo built here.
                                return Converter.Convert(answer);
                            }
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            // Reached for a non-200 reply that GetResponse did not throw on; GetInfo has no
            // explicit status exception.
            throw new TitanPosException(-1, _notRunMethodMessage);
        }
        #endregion

        #region Z-report commands

        /// <summary>
        /// Открытие смены
        /// </summary>
        public void OpenShift()
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "openShift");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Opening a shift needs nothing but the key.
                    var _ = new OpenShiftReqDto
                    {
                        TitanKey = _titanKey,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<OpenShiftRespDto>(reader.ReadToEnd());
                                // The shift-open reply carries no data besides the key and status,
                                // so nothing is returned on success.
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                return;
                            }
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Закрытие смены
        /// </summary>
        /// <returns>Информация о выполнении</returns>
        public ShiftInfo CloseShift()
        {
            // GetInfo runs before the close request and takes the lock on its own; if it throws,
            // the shift close stops before anything is paid out.
            PksInfo pksInfo = GetInfo();

            // A null CashInAll is treated as no cash held and skips the payouts.
            if (pksInfo.CashInAll != null)
            {
                foreach (var cash in pksInfo.CashInAll)
                {
                    // Each entry with a positive Value is paid out with CashOut before the shift
                    // closes, and entries at zero or below are skipped; for entries 1500 and 0,
                    // one CashOut(1500) is sent. A failed CashOut throws and the close request is
                    // never sent.
                    if (cash.Value > 0)
                        CashOut(cash.Value);
                }
            }

            try
            {
                // The close request takes the lock only now; GetInfo and each CashOut above held
                // it separately, so another caller's request can run between them.
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "closeShift");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    var _ = new CloseShiftReqDto
                    {
                        TitanKey = _titanKey,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<CloseShiftRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // CloseShiftRespDto goes to the Converter overload that builds
                                // ShiftInfo; XReport and GetZReport cast their replies to this
                                // type to use the same overload.
                                return Converter.Convert(answer);
                            }
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            // CloseShift has no explicit status exception, so a non-200 reply that did not throw
            // ends here with code -1.
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Х-отчет
        /// </summary>
        /// <param name="isPrint">Печать отчета</param>
        /// <returns>Информация о выполнении</returns>
        public ShiftInfo XReport(bool isPrint)
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "xReport");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // NoPrint is the inverse of isPrint: XReport(true) sends NoPrint false and
                    // XReport(false) sends NoPrint true.
                    var _ = new XReportReqDto
                    {
                        TitanKey = _titanKey,
                        NoPrint = !isPrint,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<XReportRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // The reply is cast to CloseShiftRespDto so the Converter overload
                                // used by CloseShift builds the ShiftInfo.
                                return Converter.Convert((CloseShiftRespDto)answer);
                            }

                        // From here on each command throws with the HTTP status code and its
                        // description for a non-200 reply that did not throw, so that case does
                        // not reach the -1 exception below.
                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        #endregion

        #region Fiscal commands

        /// <summary>
        /// Внесение денег в порядке возмещения
        /// </summary>
        /// <param name="sum">Сумма операции (итог чека)</param>
        public CheckInfo CashIn(decimal sum)
        {
            try
            {
                lock (_locker)
                {
                    // CashIn and CashOut post to the same moneyOrder path and differ only in
                    // IsDeposit.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "moneyOrder");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // The sum is sent as given; a zero or negative value is passed through to the
                    // device without a check here.
                    var _ = new MoneyOrderReqDto
                    {
                        TitanKey = _titanKey,
                        TotalSum = sum,
                        IsDeposit = true,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<MoneyOrderRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // The cast to FiscalOperationRespDto selects the Converter
                                // overload that returns CheckInfo; CashOut, IssuingCash,
                                // CreateSale and CreateMoneyBack use the same cast.
                                return Converter.Convert((FiscalOperationRespDto)answer);
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Выдача денег
        /// </summary>
        /// <param name="sum">Сумма операции (итог чека)</param>
        public CheckInfo CashOut(decimal sum)
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "moneyOrder");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // IsDeposit false makes this a withdrawal; CloseShift calls this once for each
                    // positive cash balance.
                    var _ = new MoneyOrderReqDto
                    {
                        TitanKey = _titanKey,
                        TotalSum = sum,
                        IsDeposit = false,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<MoneyOrderRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // The receipt data for the withdrawal comes back through the same
                                // CheckInfo conversion as CashIn.
                                return Converter.Convert((FiscalOperationRespDto)answer);
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Выдача наличных в порядке получения безнала
        /// </summary>
        /// <param name="sum">Сумма операции</param>
        public CheckInfo IssuingCash(decimal sum)
        {
            try
            {
                lock (_locker)
                {
                    // The issuingCash path takes only a sum and the key; unlike moneyOrder it has
                    // no direction flag.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "issuingCash");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    var _ = new IssuingCashReqDto
                    {
                        TitanKey = _titanKey,
                        TotalSum = sum,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<IssuingCashRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // The reply is converted like the other fiscal operations, through
                                // the FiscalOperationRespDto overload.
                                return Converter.Convert((FiscalOperationRespDto)answer);
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Печать фискального чека
        /// </summary>
        /// <param name="check">Модель фискального чека</param>
        public CheckInfo CreateSale(CheckModel check)
        {
            try
            {
                // checkInfo is declared outside the lock so the drawer step below can run after
                // the lock is released.
                CheckInfo checkInfo = null;
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "check");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Converter builds the check DTO from the model; Refund and TitanKey are set
                    // afterwards, so whatever Converter put in those two fields is replaced.
                    var dto = Converter.Convert(check);
                    // Refund false marks a sale; CreateMoneyBack posts to the same check path with
                    // Refund true.
                    dto.Refund = false;
                    dto.TitanKey = _titanKey;
                    string json = JsonConvert.SerializeObject(dto, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<CheckRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // Stored instead of returned so the drawer step can run before the
                                // method returns.
                                checkInfo = Converter.Convert((FiscalOperationRespDto)answer);
                            }
                        else
                        {
                            // A non-200 reply that did not throw carries its HTTP code and
                            // description out of the method, and the drawer is not opened.
                            throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                        }
                    }
                }

                // The drawer opens only when the model asks for no printed receipt and
                // ElCheckPrintCloudUrl is false; in every other combination the sale returns
                // without touching the drawer.
                if (check.NoPrint && !check.ElCheckPrintCloudUrl)
                {
                    // The sale is already recorded at this point, so a drawer error does not
                    // replace the sale result.
                    try
                    {
                        // OpenBox takes the lock again and sends its own request with the key just
                        // returned by the sale.
                        OpenBox();
                    }
                    catch
                    {
                    }
                }

                // If Converter returned null, the method ends in the -1 exception below instead of
                // returning.
                if (checkInfo != null)
                    return checkInfo;
            }
            catch (WebException ex)
            {
                // A WebException from the sale request ends here; OpenBox errors never reach this
                // catch because they are discarded above.
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Печать чека возврата
        /// </summary>
        /// <param name="check">Модель фискального чека</param>
        public CheckInfo CreateMoneyBack(CheckModel check)
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "check");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Same conversion and path as CreateSale, with Refund set to true; no drawer
                    // step follows a refund.
                    var dto = Converter.Convert(check);
                    dto.Refund = true;
                    dto.TitanKey = _titanKey;
                    string json = JsonConvert.SerializeObject(dto, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<CheckRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // The refund result comes back through the FiscalOperationRespDto
                                // conversion used by sales.
                                return Converter.Convert((FiscalOperationRespDto)answer);
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Печать чека коррекции
        /// </summary>
        public RollbackInfo CreateRollback()
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "rollback");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // The rollback request carries only the key; no document number is sent.
                    var _ = new RollbackReqDto
                    {
                        TitanKey = _titanKey,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<RollbackRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // RollbackRespDto has its own Converter overload returning
                                // RollbackInfo.
                                return Converter.Convert(answer);
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Оформление чека аннулирования (сторнирования) фискального документа
        /// </summary>
        /// <param name="cancellation">Модель чека аннулирования</param>
        public void CreateCancellation(CancellationModel cancellation)
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "cancellation");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Converter builds the cancellation DTO from the model and the key is filled
                    // in afterwards.
                    var dto = Converter.Convert(cancellation);
                    dto.TitanKey = _titanKey;
                    string json = JsonConvert.SerializeObject(dto, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<CancellationRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // Nothing is returned; success shows only as the absence of an
                                // exception.
                                return;
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Повторная печать документа
        /// </summary>
        /// <param name="number">Номер документа</param>
        public void PrintCopy(int number)
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "printCopy");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // The document number goes into ChequeNumber; PrintLast sends no number.
                    var _ = new PrintCopyReqDto
                    {
                        TitanKey = _titanKey,
                        ChequeNumber = number,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<PrintCopyRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                return;
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }
        
        /// <summary>
        /// Повторная печать последнего документа
        /// </summary>
        public void PrintLast()
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "printLast");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Only the key is sent.
                    var _ = new PrintLastReqDto
                    {
                        TitanKey = _titanKey,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<PrintLastRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                return;
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Получить документ по номеру 
        /// </summary>
        /// <param name="number"></param>
        public CheckInfo GetDocument(int number)
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "getDocument");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // GetDocument and FindCheck post the same request; here the reply is read as
                    // GetDocumentRespDto and mapped to CheckInfo by Converter, while FindCheck
                    // reads GetDocumentCheckRespDto to get the header text.
                    var _ = new GetDocumentReqDto
                    {
                        TitanKey = _titanKey,
                        ChequeNumber = number
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<GetDocumentRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // The requested document is returned as CheckInfo; a nonzero
                                // Status throws instead.
                                return Converter.Convert(answer);
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Поиск чека по УНЧ
        /// </summary>
        /// <param name="unc">УНЧ чека</param>
        /// <returns></returns>
        public CheckInfo FindCheck(string unc)
        {
            // The search starts one below the device's DocNumber; a null result from GetInfo gives
            // 0 and then -1, which skips the search. GetInfo is outside any try, so its exceptions
            // reach the caller.
            int number = (GetInfo()?.DocNumber ?? 0) - 1;
            // Only positive start numbers are searched; with DocNumber 1 the start is 0 and null
            // is returned without any getDocument request.
            if (number > 0)
            {
                // The loop covers number down to number - 10 inclusive, eleven documents, newest
                // first: DocNumber 120 gives start 119 and scans 119 through 109. With a start of
                // 5 the loop also requests 0 and -1 to -5.
                for (int i = number; i >= (number - 10); i--)
                {
                    // Each document number has its own try, so a failure on one number moves on to
                    // the next instead of ending the search.
                    try
                    {
                        // The lock is taken per document, not for the whole scan, so other
                        // requests can run between two documents.
                        lock (_locker)
                        {
                            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "getDocument");
                            request.Method = "POST";
                            request.ContentType = "application/json";

                            var _ = new GetDocumentReqDto
                            {
                                TitanKey = _titanKey,
                                ChequeNumber = i
                            };
                            string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                            byte[] data = Encoding.UTF8.GetBytes(json);
                            request.ContentLength = data.Length;

                            using (Stream stream = request.GetRequestStream())
                                stream.Write(data, 0, data.Length);

                            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                            {
                                if (response.StatusCode == HttpStatusCode.OK)
                                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                                    {
                                        // GetDocumentCheckRespDto is used here because its Header
                                        // holds the receipt text searched below.
                                        var answer = JsonConvert.DeserializeObject<GetDocumentCheckRespDto>(reader.ReadToEnd());
                                        _titanKey = answer.TitanKey;
                                        // A nonzero Status throws, the bare catch below discards
                                        // it and the scan moves on.
                                        ValidateError(answer);

                                        // The match is a plain substring search for "УНЧ: "
                                        // followed by unc, with one space after the colon; a null
                                        // Header counts as no match.
                                        if (answer.Header?.Contains("УНЧ: " + unc) ?? false)
                                        {
                                            // The result is built here rather than by Converter
                                            // and carries only Number, Uid and RecTime, the last
                                            // taken from the reply's Position field.
                                            return new CheckInfo()
                                            {
                                                Number = answer.Number,
                                                Uid = answer.Uid,
                                                RecTime = answer.Position
                                            };
                                        }
                                    }
                                else
                                {
                                    // This exception is caught by the bare catch below, so a
                                    // non-200 reply also just moves the scan to the next number.
                                    throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                                }
                            }
                        }
                    }
                    catch (WebException ex)
                    {
                        try
                        {
                            // ValidateWebError throws on every path and the empty catch discards
                            // that exception, though a key carried in an HTTP error body is stored
                            // before the throw.
                            ValidateWebError(ex);
                        }
                        catch
                        {

                        }
                    }
                    catch
                    {
                    }
                }
            }
            // null means no scanned document matched or the start number was zero or less.
            return null;
        }

        #endregion

        #region Report commands

        /// <summary>
        /// Получение информации о Z-отчете
        /// </summary>
        /// <param name="number">Номер Z-отчета</param>
        public ShiftInfo GetZReport(int number)
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "getReport");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Number selects the Z-report; the reply is cast to CloseShiftRespDto like
                    // XReport's.
                    var _ = new GetReportReqDto
                    {
                        TitanKey = _titanKey,
                        Number = number,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<GetReportRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // The stored Z-report comes back as the same ShiftInfo that
                                // CloseShift returns.
                                return Converter.Convert((CloseShiftRespDto)answer);
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Печать Z-отчёта
        /// </summary>
        /// <param name="number"></param>
        public void PrintCopyZReport(int number)
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "printCopyZ");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // The printCopyZ request takes the report number; nothing is returned on
                    // success.
                    var _ = new PrintCopyZReqDto
                    {
                        TitanKey = _titanKey,
                        Number = number,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<PrintCopyZRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                return;
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        #endregion

        #region Other commands

        /// <summary>
        /// Установка заголовков
        /// </summary>
        /// <param name="headers">Информация о регистрационных данных организции</param>
        public void SetHeaders(HeadersModel headers)
        {
            try
            {
                lock (_locker)
                {
                    // The headers go to the setTextHeaders path.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "setTextHeaders");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Converter builds the header DTO from HeadersModel and the key is added
                    // afterwards, replacing any key Converter set.
                    var dto = Converter.Convert(headers);
                    dto.TitanKey = _titanKey;
                    string json = JsonConvert.SerializeObject(dto, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<SetTextHeadersRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                return;
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Печать любого файла
        /// </summary>
        /// <param name="document">Список документов</param>
        public void PrintTextDocument(List<Comment> document)
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "printText");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // The whole Comment list is converted into a single printText request, so all
                    // entries go out in one call.
                    var dto = Converter.Convert(document);
                    dto.TitanKey = _titanKey;
                    string json = JsonConvert.SerializeObject(dto, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<PrintTextRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                return;
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Протяжка ленты
        /// </summary>
        public void ControlTape()
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "controlTape");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Only the key is sent.
                    var _ = new ControlTapeReqDto
                    {
                        TitanKey = _titanKey,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<ControlTapeRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                return;
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Открытие денежного ящика
        /// </summary>
        public void OpenBox()
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "openBox");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Also called by CreateSale after a sale with no printed receipt; there its
                    // exceptions are discarded, while direct callers receive them.
                    var _ = new OpenBoxReqDto
                    {
                        TitanKey = _titanKey,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<OpenBoxRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                return;
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Проверка готовности принтера
        /// </summary>
        public bool PrinterReady()
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "printerReady");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    var _ = new PrinterReadyReqDto
                    {
                        TitanKey = _titanKey,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<PrinterReadyRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // Returns the PrinterReady flag only after ValidateError passes; a
                                // nonzero Status throws instead of returning false.
                                return answer.PrinterReady;
                            }
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            // PrinterReady has no explicit status exception, so a non-200 reply that did not throw
            // ends here with code -1.
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Проверка действительности сертификата
        /// </summary>
        /// <returns>Сертификат действительны ДА-ИСТИНА\НЕТ-ЛОЖЬ</returns>
        public bool CheckCertificate()
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "checkCertificate");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    var _ = new CheckCertificateReqDto
                    {
                        TitanKey = _titanKey,
                    };
                    string json = JsonConvert.SerializeObject(_, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<CheckCertificateRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                // Same rule as PrinterReady: false comes only from
                                // CertificateState, and a device error throws instead.
                                return answer.CertificateState;
                            }
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        /// <summary>
        /// Отправка данных о заказе (для оформления ресторанного чека)
        /// </summary>
        /// <param name="setOrders">Модель данных о заказе</param>
        public void SetOrders(SetOrdersModel setOrders)
        {
            try
            {
                lock (_locker)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url + "setOrders");
                    request.Method = "POST";
                    request.ContentType = "application/json";

                    // Converter builds the order DTO from SetOrdersModel and the key is added
                    // afterwards.
                    var dto = Converter.Convert(setOrders);
                    dto.TitanKey = _titanKey;
                    string json = JsonConvert.SerializeObject(dto, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    request.ContentLength = data.Length;

                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var answer = JsonConvert.DeserializeObject<SetOrdersRespDto>(reader.ReadToEnd());
                                _titanKey = answer.TitanKey;
                                ValidateError(answer);
                                return;
                            }

                        throw new TitanPosException((int)response.StatusCode, response.StatusDescription);
                    }
                }
            }
            catch (WebException ex)
            {
                ValidateWebError(ex);
            }
            throw new TitanPosException(-1, _notRunMethodMessage);
        }

        #endregion

        /// <summary>
        /// Идентификатор СП
        /// </summary>
        public string Cashier
        {
            get => _cashier;
            set
            {
                // Only a different value triggers Open, so assigning the same cashier sends no
                // request; string comparison is by value, and null to null counts as equal.
                if (_cashier != value)
                {
                    // The field changes before Open runs, so if Open throws the new cashier stays
                    // stored and is sent by the next Open.
                    _cashier = value;
                    // Open sends the new cashier with the stored PIN and key and takes the lock
                    // itself.
                    Open();
                }
            }
        }

        /// <summary>
        /// Ширина области печати чека
        /// </summary>
        public int LineLength
        {
            // Read-only: the width is fixed by the constructor, which also passed it to Converter.
            get => _lineLength;
        }

        #region Methods

        /// <summary>
        /// Проверка ответа от фискального устройства на наличие ошибок
        /// </summary>
        /// <param name="response">Ответ от фискального устройства</param>
        private void ValidateError(ResponseDto response)
        {
            // Status 0 is the only value treated as success; any other value, negative or
            // positive, becomes a TitanPosException with the device's Error text.
            if (response.Status != 0)
                throw new TitanPosException(response.Status, response.Error);
        }

        /// <summary>
        /// Валидация исключения веб-запроса
        /// </summary>
        /// <param name="ex">Исключение веб-запроса</param>
        private void ValidateWebError(WebException ex)
        {
            // ex.Response is null when no HTTP reply arrived, such as on a timeout or a refused
            // connection, and the as cast also gives null for a response that is not HTTP.
            HttpWebResponse response = ex.Response as HttpWebResponse;
            if (response != null)
            {
                Stream stream = response.GetResponseStream();
                // Without a response stream there is no body to read, and the -1 exception at the
                // end is thrown instead.
                if (stream != null)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // The error body is read as ErrorRespDto, the device's JSON form with
                        // Status, Error and TitanKey.
                        var answer = JsonConvert.DeserializeObject<ErrorRespDto>(reader.ReadToEnd());
                        // Unlike the success path, the key is replaced only when the error body
                        // carries a non-empty one, so an error without a key leaves the current
                        // key in place.
                        if (!string.IsNullOrEmpty(answer.TitanKey))
                            _titanKey = answer.TitanKey;
                        // WebExceptionCode records the HTTP status, such as 500, which Init checks
                        // before retrying; the device Status and Error become the exception's code
                        // and message.
                        throw new TitanPosException(answer.Status, answer.Error) { WebExceptionCode = (int)response.StatusCode };
                    }
                }
            }
            // Reached when there is no HTTP reply or no body; code -1 and the WebException message
            // describe the failure, so every path of this method throws.
            throw new TitanPosException(-1, ex.Message);
        }

        #endregion
    }
}
