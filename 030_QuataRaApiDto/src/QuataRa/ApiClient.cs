/*
 * Talks to a card-payment service over HTTP with JSON bodies. Login posts Basic credentials to
 * /login and keeps the returned session id, and every other request posts a DTO to /cardOperation
 * or /logSend with that id in a sessionId header. Each operation parses the reply and passes it to
 * CheckError, which throws for server errors and non-zero statuses and otherwise returns an
 * ErrorInfo whose flags decide what happens next. A 401 makes CheckError log in again, after which
 * the operation calls itself from the start. Shift close and the card operations pass isRepeat
 * true, so a "998" status or a 5xx counts as a repeat: shift close and reversals resend under a
 * counter, while purchase and refund are cancelled by a technical reversal carrying their ReqId.
 * The constructor logs in first, and the session id and close-retry depth are the only state that
 * changes between calls.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using QuaneRen.Globals;
using ApiDto = QuataRa.ApiDto;


namespace QuataRa
{
    /// <summary>
    /// Each public operation builds its own HttpWebRequest. Only the session id, the print
    /// settings, the timeout and the close-retry depth live on the instance between calls, and all
    /// calls made on one instance share them.
    /// </summary>
    public class ApiClient
    {
        /// <summary>
        /// Base address. Each method appends its path by plain string concatenation, so a base of X
        /// gives requests to X + "/login" or X + "/cardOperation".
        /// </summary>
        private readonly string _url;
        /// <summary>
        /// Read only by Login, which builds the Basic Authorization header from it. It is kept for
        /// the instance's lifetime so that a later 401 can log in again without the caller.
        /// </summary>
        private readonly string _login;
        /// <summary>
        /// Paired with _login as "login:password" in the Basic header. It is needed again each time
        /// a 401 makes CheckError call Login.
        /// </summary>
        private readonly string _password;
        /// <summary>
        /// Session token from the last successful Login, read by every operation request. A 401
        /// replaces it through CheckError → Login. While it is null, the header is sent with an
        /// empty value because of the ?? in each request.
        /// </summary>
        private string _sessionId;

        /// <summary>
        /// Holds the constructor's isNoPrint argument. When it is true every request sends
        /// PrintFlag "NO_PRINT", and when it is false every request sends "PRINT".
        /// </summary>
        private bool _isPrint;

        /// <summary>
        /// Receipt line width, sent in every operation request as PrintFormat "TXT_" followed by
        /// the number. For example, 32 gives "TXT_32" and 40 gives "TXT_40".
        /// </summary>
        private int _lineLenght;

        /// <summary>
        /// Request timeout in milliseconds for all operations except Login: 90000 is 90 seconds.
        /// When it expires, GetResponse throws a WebException with Status Timeout and no Response,
        /// which the card operations treat as an unknown outcome.
        /// </summary>
        private int _timeout = 90000;

        /// <summary>
        /// Number of nested repeats of the shift close currently in progress.
        /// </summary>
        private int _closeWorkDayRetries;

        /// <summary>
        /// Stores the settings and then logs in at once. If the login fails, its WebException, or
        /// the Exception built by CheckError, leaves the constructor and no instance is created.
        /// </summary>
        public ApiClient(
            string url,
            string login,
            string password,
            bool isNoPrint,
            int lineLenght)
        {
            _url = url;
            _login = login;
            _password = password;

            // The flag keeps the value of isNoPrint as passed, so true here means every request
            // asks for NO_PRINT.
            _isPrint = isNoPrint;

            _lineLenght = lineLenght;
            // This must come after the fields above are set, since Login reads _url, _login and
            // _password. Once it succeeds, the first operation already carries a session id.
            Login();
        }

        /// <summary>
        /// Вызывается при открытии смены                                            <br/> 
        /// URL: /cardOperation                                                      <br/> 
        /// Пример:                                                                  <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "Init",              – Код операции                     <br/> 
        ///     "PrintFlag": "NO_PRINT",          – Признак печати                   <br/> 
        ///     "PrintFormat": "JSON"             – Формат квитанций                 <br/> 
        /// }                                                                        <br/> 
        /// Поля ответа                                                              <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "Init",              – Код операции                     <br/> 
        ///     "OperationDate": "28.02.2016 00:47:41", – Дата и время проведения операции<br/> 
        ///     "TransactionId": "376",           – Номер транзакции                 <br/> 
        ///     "StatusCode": "0",                – Код статуса выполнения           <br/> 
        ///     "StatusDescription": "Approved",  – Краткое описание                  <br/> 
        /// }                                                                        <br/> 
        /// </summary>
        /// <returns>Результат выполнения операции</returns>
        public ResultOperation OpenWorkDay()
        {
            // Sends the Init operation. A 401 has CheckError log in again, and the method then
            // starts over from scratch with the new session id.
            try
            {
                // A new request object is built on each attempt, because an HttpWebRequest cannot
                // be sent twice; that is why every retry here calls the whole method again.
                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(_url + "/cardOperation");
                httpRequest.Method = "POST";
                // The ?? gives an empty header value if no session id has been stored yet.
                httpRequest.Headers.Add("sessionId", _sessionId ?? "");
                httpRequest.ContentType = "application/json";
                
                httpRequest.Timeout = _timeout;
                // Disposing the writer flushes the JSON and closes the request stream, which must
                // happen before GetResponse is called below.
                using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    // Example body with _isPrint false and a width of 32: Operation "Init",
                    // PrintFlag "PRINT", PrintFormat "TXT_32".
                    string json = JsonConvert.SerializeObject(new ApiDto.InitRequestDto()
                    {
                        Operation = "Init",
                        PrintFlag = _isPrint ? "NO_PRINT":"PRINT",
                        PrintFormat = $"TXT_{_lineLenght}"
                    });

                    streamWriter.Write(json);
                }

                // GetResponse throws a WebException for non-success HTTP statuses, for network
                // failures and for a timeout, so those cases arrive in the catch below rather than
                // here.
                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var response = streamReader.ReadToEnd();
                    // The body is parsed into the Init response DTO and checked with isRepeat
                    // false, so any non-zero status, including "998", becomes an exception instead
                    // of a retry.
                    var responseDto = JsonConvert.DeserializeObject<ApiDto.InitResponseDto>(response);

                    CheckError(responseDto, false);

                    // Only the status code and description are passed to the caller. Other fields
                    // of the reply, such as the transaction number, are dropped.
                    return new ResultOperation()
                    {
                        StatusCode = responseDto.StatusCode,
                        StatusDescription = responseDto.StatusDescription
                    };
                }
            }
            catch (WebException ex)
            {
                // With isRepeat false, a 5xx is not marked for repeat; its body is parsed instead,
                // so a server Error object turns into an exception inside CheckError.
                var info = CheckError(ex, false);
                // A 401 has already triggered Login inside CheckError, so the recursive call sends
                // Init again with the fresh session id.
                if (info.IsUnauthorized)
                    return OpenWorkDay();
                // This is reached when CheckError did not throw its own exception, for example on
                // a timeout or a connection failure with no HTTP response. The original
                // WebException is then rethrown.
                throw ex;
            }
        }

        /// <summary>
        /// Вызывается для отправки журнала операций                                 <br/> 
        /// URL: /logSend                                                            <br/> 
        /// Метод POST                                                               <br/> 
        /// Пример:                                                                  <br/> 
        /// {}                                                                       <br/> 
        /// Поля пустые                                                              <br/> 
        /// {}                                                                       <br/> 
        /// </summary>
        public void SendLog()
        {
            // Posts an empty SendLogRequestDto to /logSend. There is no result: success means
            // returning without an exception.
            try
            {
                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(_url + "/logSend");
                httpRequest.Method = "POST";
                httpRequest.Headers.Add("sessionId", _sessionId ?? "");
                httpRequest.ContentType = "application/json";
                
                httpRequest.Timeout = _timeout;
                using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    // The request DTO has no fields set, so the body is whatever an empty instance
                    // serializes to.
                    string json = JsonConvert.SerializeObject(new ApiDto.SendLogRequestDto());

                    streamWriter.Write(json);
                }

                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var response = streamReader.ReadToEnd();
                    var responseDto = JsonConvert.DeserializeObject<ApiDto.SendLogResponseDto>(response);

                    // This call is made only for its exceptions. An Error object, or a non-zero
                    // card status if this DTO carries one, throws; otherwise nothing is returned.
                    CheckError(responseDto, false);
                }
            }
            catch (WebException ex)
            {
                var info = CheckError(ex, false);
                if (info.IsUnauthorized)
                {
                    // The session was refreshed inside CheckError, so the send is repeated. The
                    // return keeps the original WebException from being rethrown after the retry
                    // succeeds.
                    SendLog();
                    return;
                }
                // Any other failure, timeout included, goes back to the caller unchanged.
                throw ex;
            }
        }

        /// <summary>
        /// Вызывается для тестирования связи с эквайрингом                          <br/> 
        /// URL: /cardOperation                                                      <br/> 
        /// Пример:                                                                  <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "EchoTest",          – Код операции                     <br/> 
        ///     "PrintFlag": "PRINT",             – Признак печати                   <br/> 
        ///     "PrintFormat": "2LINE"            – Формат квитанций                 <br/> 
        /// }                                                                        <br/> 
        /// Поля ответа                                                              <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "EchoTest",          – Код операции                     <br/> 
        ///     "OperationDate": "28.02.2016 00:51:58", – Дата и время проведения операции<br/> 
        ///     "TransactionId": "380",           – Номер транзакции                 <br/> 
        ///     "StatusCode": "0",                – Код статуса выполнения           <br/> 
        ///     "StatusDescription": "Approved",  – Краткое описание                  <br/> 
        ///     "BankName": "BNB"                 – Имя банка                        <br/> 
        /// }                                                                        <br/> 
        /// </summary>
        /// <returns>Результат выполнения операции</returns>
        public ResultOperation TestBank()
        {
            // EchoTest checks the link through to the card side. It differs from Init only in the
            // operation code and in copying BankName into the result.
            try
            {
                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(_url + "/cardOperation");
                httpRequest.Method = "POST";
                httpRequest.Headers.Add("sessionId", _sessionId ?? "");
                httpRequest.ContentType = "application/json";
                
                httpRequest.Timeout = _timeout;
                using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    // It uses the same PrintFlag and PrintFormat rules as every other card
                    // operation, e.g. "TXT_32" for a width of 32.
                    string json = JsonConvert.SerializeObject(new ApiDto.EchoTestRequestDto()
                    {
                        Operation = "EchoTest",
                        PrintFlag = _isPrint ? "NO_PRINT":"PRINT",
                        PrintFormat = $"TXT_{_lineLenght}"
                    });

                    streamWriter.Write(json);
                }

                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var response = streamReader.ReadToEnd();
                    var responseDto = JsonConvert.DeserializeObject<ApiDto.EchoTestResponseDto>(response);

                    // With isRepeat false, a "998" status or any other non-zero status throws
                    // here, so the method returns only for status "0".
                    CheckError(responseDto, false);
                    // BankName comes straight from the EchoTest reply, and no other bank lookup is
                    // done.
                    return new ResultOperation()
                    {
                        BankName = responseDto.BankName,
                        StatusCode = responseDto.StatusCode,
                        StatusDescription = responseDto.StatusDescription
                    };
                }
            }
            catch (WebException ex)
            {
                // Only a 401 leads to another attempt; 5xx responses are checked for an Error body
                // and otherwise rethrown.
                var info = CheckError(ex, false);
                if (info.IsUnauthorized)
                    return TestBank();
                throw ex;
            }
        }

        /// <summary>
        /// Вызывается для печати отчета по закрытой смене                           <br/> 
        /// URL: /cardOperation                                                      <br/> 
        /// Пример:                                                                  <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "BatchInq",          – Код операции                     <br/> 
        ///     "PrintFlag": "PRINT",             – Признак печати                   <br/> 
        ///     "PrintFormat": "2LINE"            – Формат квитанций                 <br/> 
        /// }                                                                        <br/> 
        /// Поля ответа                                                              <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "BatchInq",          – Код операции                     <br/> 
        ///     "OperationDate": "28.02.2016 00:51:58", – Дата и время проведения операции<br/> 
        ///     "TransactionId": "379",           – Номер транзакции                 <br/> 
        ///     "StatusCode": "0",                – Код статуса выполнения           <br/> 
        ///     "StatusDescription": "Approved",  – Краткое описание                  <br/> 
        ///     "Receipt": "bla-bla...",          - данные чека                      <br/> 
        ///     "BatchNo": "41",                  – Номер пакета транзакций          <br/> 
        ///     "Summ": "15",                     – Сумма по пакету транзакций       <br/> 
        ///     "CreditQnty": "2",                – Количество возвратов             <br/> 
        ///     "CreditSumm": "575.11",           – Сумма по возвратам               <br/> 
        ///     "CashAdvQnty": "0",               – Количество выдач денег на руки   <br/> 
        ///     "CashAdvSumm": "0",               – Сумма по выдачам денег на руки    <br/> 
        ///     "TotalQnty": "1",                 – Общее количество транзакций       <br/> 
        ///     "TotalSumm": "15",                – Общая сумма транзакций            <br/> 
        /// }                                                                        <br/> 
        /// </summary>
        /// <returns>Результат выполнения операции</returns>
        public ResultOperation PrintReport()
        {
            // BatchInq requests the report for the closed shift. Of the batch figures in the
            // reply, only the receipt text goes back to the caller, alongside the status.
            try
            {
                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(_url + "/cardOperation");
                httpRequest.Method = "POST";
                httpRequest.Headers.Add("sessionId", _sessionId ?? "");
                httpRequest.ContentType = "application/json";
                
                httpRequest.Timeout = _timeout;
                using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    // The request shape is the same as for Init and EchoTest; only the operation
                    // code differs.
                    string json = JsonConvert.SerializeObject(new ApiDto.BatchInqRequestDto()
                    {
                        Operation = "BatchInq",
                        PrintFlag = _isPrint ? "NO_PRINT":"PRINT",
                        PrintFormat = $"TXT_{_lineLenght}"
                    });

                    streamWriter.Write(json);
                }

                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var response = streamReader.ReadToEnd();
                    var responseDto = JsonConvert.DeserializeObject<ApiDto.BatchInqResponseDto>(response);

                    // With isRepeat false, any non-zero status throws, so Receipt is returned only
                    // together with status "0".
                    CheckError(responseDto, false);
                    // The batch number, counts and sums in the response DTO are not copied into
                    // the result.
                    return new ResultOperation()
                    {
                        Receipt = responseDto.Receipt,
                        StatusDescription = responseDto.StatusDescription,
                        StatusCode = responseDto.StatusCode
                    };
                }
            }
            catch (WebException ex)
            {
                // As in the other shift-level calls, only a 401 is retried here.
                var info = CheckError(ex, false);
                if (info.IsUnauthorized)
                    return PrintReport();
                throw ex;
            }
        }

        /// <summary>
        /// Вызывается для закрытия смены                                            <br/> 
        /// URL: /cardOperation                                                      <br/> 
        /// Пример:                                                                  <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "BatchClose",        – Код операции                     <br/> 
        ///     "PrintFlag": "PRINT",             – Признак печати                   <br/> 
        ///     "PrintFormat": "2LINE"            – Формат квитанций                 <br/> 
        /// }                                                                        <br/> 
        /// Поля ответа                                                              <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "BatchClose",        – Код операции                     <br/> 
        ///     "OperationDate": "28.02.2016 00:51:58", – Дата и время проведения операции<br/> 
        ///     "TransactionId": "379",           – Номер транзакции                 <br/> 
        ///     "StatusCode": "0",                – Код статуса выполнения           <br/> 
        ///     "StatusDescription": "Approved",  – Краткое описание                  <br/> 
        ///     "Receipt": "bla-bla...",          - данные чека                      <br/> 
        ///     "BatchNo": "41",                  – Номер пакета транзакций          <br/> 
        ///     "Summ": "15",                     – Сумма по пакету транзакций       <br/> 
        ///     "CreditQnty": "2",                – Количество возвратов             <br/> 
        ///     "CreditSumm": "575.11",           – Сумма по возвратам               <br/> 
        ///     "CashAdvQnty": "0",               – Количество выдач денег на руки   <br/> 
        ///     "CashAdvSumm": "0",               – Сумма по выдачам денег на руки    <br/> 
        ///     "TotalQnty": "1",                 – Общее количество транзакций       <br/> 
        ///     "TotalSumm": "15",                – Общая сумма транзакций            <br/> 
        /// }                                                                        <br/> 
        /// </summary>
        /// <returns>Результат выполнения операции</returns>
        public ResultOperation CloseWorkDay()
        {
            // BatchClose is the only shift-level operation checked with isRepeat true. A "998"
            // status, a 5xx, a 401 or a timeout all lead to another close through
            // RetryCloseWorkDay instead of an exception.
            try
            {
                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(_url + "/cardOperation");
                httpRequest.Method = "POST";
                httpRequest.Headers.Add("sessionId", _sessionId ?? "");
                httpRequest.ContentType = "application/json";
                
                httpRequest.Timeout = _timeout;
                using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    // Same request shape as BatchInq, with the operation code "BatchClose".
                    string json = JsonConvert.SerializeObject(new ApiDto.BatchCloseRequestDto()
                    {
                        Operation = "BatchClose",
                        PrintFlag = _isPrint ? "NO_PRINT":"PRINT",
                        PrintFormat = $"TXT_{_lineLenght}"
                    });

                    streamWriter.Write(json);
                }

                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var response = streamReader.ReadToEnd();
                    var responseDto = JsonConvert.DeserializeObject<ApiDto.BatchCloseResponseDto>(response);

                    // With isRepeat true, "998" comes back as IsRepeat instead of being thrown.
                    // Other non-zero statuses, including ZZ and ZX, still throw from CheckError.
                    var info = CheckError(responseDto, true);
                    // The close is sent again immediately, with no pause between attempts, and the
                    // nested attempt's result is returned as this call's result.
                    if (info.IsRepeat)
                        return RetryCloseWorkDay();
                    // Receipt is returned together with the status; the batch totals in the reply
                    // are not copied.
                    return new ResultOperation()
                    {
                        StatusCode = responseDto.StatusCode,
                        StatusDescription = responseDto.StatusDescription,
                        Receipt = responseDto.Receipt
                    };
                }
            }
            catch (WebException ex)
            {
                // Closing retries on 401, 5xx, "998" or a timeout. As with the reversals, a counter
                // limits the repeats to 20 before giving up.
                var info = CheckError(ex, true);
                if (info.IsUnauthorized || info.IsRepeat || ex.Status == WebExceptionStatus.Timeout)
                    return RetryCloseWorkDay();
                // Other failures, for example a 4xx whose body carries no Error, leave the method
                // as the original WebException.
                throw ex;
            }

        }

        /// <summary>
        /// Keeps the mutual recursion CloseWorkDay → RetryCloseWorkDay → CloseWorkDay within
        /// bounds. Trace: the first retry sees 0, raises it to 1 and sends the second close; the
        /// retry that sees 19 sends the twenty-first close; the next one sees 20 and throws. So a
        /// close is sent at most 21 times in one chain.
        /// </summary>
        private ResultOperation RetryCloseWorkDay()
        {
            // The check comes before the increment, so the throw happens with the counter still at
            // 20. Each finally below then unwinds it as the exception passes up through the nested
            // frames.
            if (_closeWorkDayRetries >= 20)
                throw new Exception("Не удается выполнить закрытие смены!");
            // The counter is raised only for the duration of the nested call. It therefore
            // measures the current nesting depth, not the total number of calls made on this
            // instance.
            _closeWorkDayRetries++;
            try
            {
                return CloseWorkDay();
            }
            finally
            {
                // Runs whether the nested close returned or threw, so the counter is back at zero
                // once the outermost CloseWorkDay finishes and the next shift close starts fresh.
                _closeWorkDayRetries--;
            }
        }

        #region операции по картам
        /// <summary>
        /// Вызывается для совершения покупки                                        <br/> 
        /// URL: /cardOperation                                                      <br/> 
        /// Пример:                                                                  <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "MerchandisePurchase", – Код операции                   <br/> 
        ///     "Amount": "15",                   – Сумма платежа                    <br/> 
        ///     "ReqId": "1267",                  – Код запроса                      <br/> 
        ///     "PrintFlag": "NO_PRINT",          – Признак печати                   <br/> 
        ///     "PrintFormat": "JSON"             – Формат квитанции                 <br/> 
        /// }                                                                        <br/> 
        /// Поля ответа                                                              <br/> 
        /// {                                           <br/> 
        ///     "Operation": "MerchandisePurchase", – Код операции                   <br/> 
        ///     "OperationDate": "28.02.2016 01:02:36", – Дата и время проведения операции<br/> 
        ///     "TransactionId": "396",           – Номер транзакции                 <br/> 
        ///     "StatusCode": "0",                – Код статуса проведения операции  <br/> 
        ///     "StatusDescription": "Approved",  – Краткое описание                  <br/> 
        ///     "Amount": "15",                    – Сумма платежа                    <br/> 
        ///     "Pan": "517432******4016",        – Маскированный номер карты        <br/> 
        ///     "AuthCode": "754162",            – Код авторизации                   <br/> 
        ///     "Cati": "CPD1803238",             – ID терминала в Карточной Системе  <br/> 
        ///     "Rrn": "000000751160",            – Ссылочный номер транзакции       <br/> 
        /// }                                                                        <br/> 
        /// Банк: ПриватБанк
        /// </summary>
        /// <returns>Результат выполнения операции</returns>
        public ResultOperation Payment(decimal sum)
        {
            // ReqId is the current tick count written as a decimal string. The same value is kept
            // for this attempt so that a technical reversal can name exactly this purchase
            // request.
            string id = DateTime.Now.Ticks.ToString();
            try
            {
                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(_url + "/cardOperation");
                httpRequest.Method = "POST";
                httpRequest.Headers.Add("sessionId", _sessionId ?? "");
                httpRequest.ContentType = "application/json";
                
                httpRequest.Timeout = _timeout;
                using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    // The request carries the amount and the ReqId generated above, along with the
                    // usual print settings.
                    string json = JsonConvert.SerializeObject(new ApiDto.MerchandisePurchaseRequestDto()
                    {
                        Operation = "MerchandisePurchase",
                        Amount = sum,
                        ReqId = id,
                        PrintFlag = _isPrint ? "NO_PRINT":"PRINT",
                        PrintFormat = $"TXT_{_lineLenght}"
                    });

                    streamWriter.Write(json);
                }

                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    // Starts empty so that the error log line below shows "[]" when the failure
                    // happened before any body was read.
                    string result = string.Empty;
                    // Every exception raised from here on ends in the catch below, which reverses
                    // the purchase. That includes a read error, JSON that does not parse, and a
                    // non-zero status, ZZ or ZX thrown by CheckError.
                    try
                    {
                        result = streamReader.ReadToEnd();
                        var responseDto = JsonConvert.DeserializeObject<ApiDto.MerchandisePurchaseResponseDto>(result);
                        // With isRepeat true, "998" is reported instead of thrown. The purchase is
                        // then cancelled by its ReqId rather than sent again.
                        var info = CheckError(responseDto, true);
                        if (info.IsRepeat)
                        {
                            // TechReversal receives the ReqId of this purchase. Its own retries
                            // and its exception at the retry limit decide what the caller sees.
                            var resultOp = TechReversal(id);
                            // The flag tells the caller that StatusCode, Rrn and Receipt in this
                            // result come from the reversal response, not from a completed
                            // purchase.
                            resultOp.IsTechReversal = true;
                            return resultOp;
                        }

                        // The purchase succeeded with status "0". The response's Bank field is
                        // mapped to BankName, and its Amount is not copied.
                        return new ResultOperation()
                        {
                            StatusCode = responseDto.StatusCode,
                            StatusDescription = responseDto.StatusDescription,                            
                            AuthCode = responseDto.AuthCode,
                            BankName = responseDto.Bank,
                            Cati = responseDto.Cati,
                            Pan = responseDto.Pan,
                            Receipt = responseDto.Receipt,
                            Rrn = responseDto.Rrn
                        };
                    }
                    catch (Exception ex)
                    {
                        // Logs the exception and then the raw body, so an unparseable answer can
                        // still be inspected afterwards.
                        Log.Write(ex, this);
                        Log.Write(Log.MessageType.Error, "PaymentResultStr: [" + result + "]");
                        // A purchase the server declined also gets here, because CheckError throws
                        // for a non-zero status inside the try above. Such a purchase is therefore
                        // followed by a technical reversal too.
                        var resultOp = TechReversal(id);
                        resultOp.IsTechReversal = true;
                        return resultOp;
                    }
                }
            }
            catch (WebException ex)
            {
                // isRepeat true makes a 5xx answer count as IsRepeat instead of being parsed for
                // an Error.
                var info = CheckError(ex, true);
                // A 401 starts Payment over. The new call takes a fresh tick count, so it sends a
                // different ReqId from the one that failed.
                if (info.IsUnauthorized)
                    return Payment(sum);
                // A 5xx or a timeout leaves the purchase outcome unknown, so it is cancelled by
                // ReqId. A timeout has no HTTP response to classify, which is why ex.Status is
                // checked separately.
                if (info.IsRepeat || ex.Status == WebExceptionStatus.Timeout)
                {
                    Log.Write(ex, this);
                    var resultOp = TechReversal(id);
                    resultOp.IsTechReversal = true;
                    return resultOp;
                }
                // Reached for failures without a repeat or timeout, such as a connection error, or
                // a 4xx whose body holds no Error.
                throw ex;
            }

        }

        /// <summary>
        /// Вызывается для возврата покупки                                          <br/> 
        /// URL: /cardOperation                                                      <br/> 
        /// Пример:                                                                  <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "Return",            – Код операции                     <br/> 
        ///     "Amount": "15",                    – Сумма платежа                   <br/> 
        ///     "ReqId": "13c4",                  – Код запроса                      <br/> 
        ///     "Rrn": "000000751160",            – Ссылочный номер транзакции       <br/> 
        ///     "PrintFlag": "NO_PRINT",          – Признак печати                   <br/> 
        ///     "PrintFormat": "JSON"             – Формат квитанции                 <br/> 
        /// }                                                                        <br/> 
        /// Поля ответа                                                              <br/> 
        /// {                                           <br/> 
        ///     "Operation": "Return",            – Код операции                     <br/> 
        ///     "OperationDate": "28.02.2016 01:06:15", – Дата и время проведения операции<br/> 
        ///     "TransactionId": "398",           – Номер транзакции                 <br/> 
        ///     "StatusCode": "0",                – Код статуса проведения операции  <br/> 
        ///     "StatusDescription": "Approved",  – Краткое описание                  <br/> 
        ///     "Amount": "15",                     – Сумма платежа                    <br/> 
        ///     "AuthCode": "754162",            – Код авторизации                   <br/> 
        ///     "Cati": "CPD1803238",             – ID терминала в Карточной Системе  <br/> 
        ///     "Pan": "517432******4016",        – Маскированный номер карты        <br/> 
        ///     "Rrn": "000000751160"             – Ссылочный номер транзакции       <br/> 
        /// }
        /// Банк: ПриватБанк
        /// </summary>
        /// <returns>Результат выполнения операции</returns>
        public ResultOperation Return(decimal sum, string rrn, string cati)
        {
            // Refunds an earlier purchase identified by rrn and cati. Its failure handling mirrors
            // Payment: a 401 resends with a new ReqId, while a "998", a 5xx, a timeout or any
            // exception after the response arrives turns into a technical reversal of this ReqId.
            string id = DateTime.Now.Ticks.ToString();
            try
            {
                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(_url + "/cardOperation");
                httpRequest.Method = "POST";
                httpRequest.Headers.Add("sessionId", _sessionId ?? "");
                httpRequest.ContentType = "application/json";
                
                httpRequest.Timeout = _timeout;
                using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    // Rrn and Cati link the refund to the original purchase, and ReqId identifies
                    // the refund request itself for a possible technical reversal.
                    string json = JsonConvert.SerializeObject(new ApiDto.ReturnRequestDto()
                    {
                        Operation = "Return",
                        Amount = sum,
                        ReqId = id,
                        Rrn = rrn,
                        Cati = cati,
                        PrintFlag = _isPrint ? "NO_PRINT":"PRINT",
                        PrintFormat = $"TXT_{_lineLenght}"
                    });

                    streamWriter.Write(json);
                }

                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = string.Empty;
                    try
                    {
                        result = streamReader.ReadToEnd();
                        var responseDto = JsonConvert.DeserializeObject<ApiDto.ReturnResponseDto>(result);
                        
                        // A "998" here cancels the refund request by ReqId instead of resending
                        // the refund.
                        var info = CheckError(responseDto, true);
                        if (info.IsRepeat)
                        {
                            var resultOp = TechReversal(id);
                            resultOp.IsTechReversal = true;
                            return resultOp;
                        }
                        // Same mapping as for a purchase, with Bank copied into BankName.
                        return new ResultOperation()
                        {
                            StatusCode = responseDto.StatusCode,
                            StatusDescription = responseDto.StatusDescription,                            
                            AuthCode = responseDto.AuthCode,
                            BankName = responseDto.Bank,
                            Cati = responseDto.Cati,
                            Pan = responseDto.Pan,
                            Receipt = responseDto.Receipt,
                            Rrn = responseDto.Rrn
                        };
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex, this);
                        Log.Write(Log.MessageType.Error, "ReturnResultStr: [" + result + "]");
                        // As in Payment, a refund with a non-zero status thrown by CheckError is
                        // also followed by a technical reversal of its ReqId.
                        var resultOp = TechReversal(id);
                        resultOp.IsTechReversal = true;
                        return resultOp;
                    }
                }

            }
            catch (WebException ex)
            {
                // A 401 restarts Return with the same sum, rrn and cati but a new tick-based
                // ReqId.
                var info = CheckError(ex, true);
                if (info.IsUnauthorized)
                    return Return(sum, rrn, cati);
                // An unknown outcome (a 5xx or a timeout) cancels the refund request. In this
                // branch the exception is not written to the log before reversing.
                if (info.IsRepeat || ex.Status == WebExceptionStatus.Timeout)
                {
                    var resultOp = TechReversal(id);
                    resultOp.IsTechReversal = true;
                    return resultOp;
                }
                throw ex;
            }
        }

        /// <summary>
        /// Вызывается для операции отмены по инициативе клиента                     <br/> 
        /// URL: /cardOperation                                                      <br/> 
        /// Пример:                                                                  <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "CustomerReversal",  – Код операции                     <br/> 
        ///     "Amount": "15",                    – Сумма платежа                    <br/> 
        ///     "Rrn": "000000751160",            – Ссылочный номер транзакции       <br/> 
        ///     "Cati": "CPD1803238",             – ID терминала                     <br/> 
        ///     "PrintFlag": "NO_PRINT",          – Признак печати                   <br/> 
        ///     "PrintFormat": "JSON"             – Формат квитанции                 <br/> 
        /// }                                                                        <br/> 
        /// Поля ответа                                                              <br/> 
        /// {                                                                        <br/> 
        ///     "Operation": "CustomerReversal",  – Код операции                     <br/> 
        ///     "OperationDate": "28.02.2016 01:11:21", – Дата и время проведения операции<br/> 
        ///     "TransactionId": "401",           – Номер транзакции                 <br/> 
        ///     "StatusCode": "0",                – Код статуса проведения операции  <br/> 
        ///     "StatusDescription": "Approved",  – Краткое описание                  <br/> 
        ///     "Amount": "15",                    – Сумма платежа                   <br/> 
        ///     "AuthCode": "754162",            – Код авторизации                   <br/> 
        ///     "Pan": "517432******4016",        – Маскированный номер карты        <br/> 
        ///     "Rrn": "000000751360",            – Ссылочный номер транзакции       <br/> 
        /// }                                           <br/> 
        /// Банк: ПриватБанк
        /// </summary>
        /// <returns>Результат выполнения операции</returns>
        public ResultOperation CustomerReversal(decimal sum, string rrn, string cati, int count = 0)
        {
            // Cancels an earlier operation by rrn and cati and keeps resending until an attempt
            // ends with status "0" or fails without being classed as repeatable. count is the
            // number of earlier attempts in the current chain, 0 when called from outside.
            try
            {
                // Only retries pause for 500 ms before sending; the first attempt goes out at
                // once.
                if (count > 0)
                {
                    Thread.Sleep(500);
                    // A call with count 20 still sleeps first and then throws instead of sending
                    // the request.
                    if (count >= 20)
                    {
                        throw new Exception("Не удается выполнить операцию отмены!");
                    }
                }

                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(_url + "/cardOperation");
                httpRequest.Method = "POST";
                httpRequest.Headers.Add("sessionId", _sessionId ?? "");
                httpRequest.ContentType = "application/json";
                
                httpRequest.Timeout = _timeout;
                using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    // No ReqId is sent: this reversal refers to the original operation only
                    // through Rrn and Cati.
                    string json = JsonConvert.SerializeObject(new ApiDto.CustomerReversalRequestDto()
                    {
                        Operation = "CustomerReversal",
                        Amount = sum,
                        Rrn = rrn,
                        Cati = cati,
                        PrintFlag = _isPrint ? "NO_PRINT":"PRINT",
                        PrintFormat = $"TXT_{_lineLenght}"
                    });

                    streamWriter.Write(json);
                }

                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = string.Empty;
                    try
                    {
                        result = streamReader.ReadToEnd();
                        var responseDto = JsonConvert.DeserializeObject<ApiDto.CustomerReversalResponseDto>(result);

                        // With isRepeat true, "998" comes back as IsRepeat. Other non-zero
                        // statuses throw and are handled by the catch below.
                        var info = CheckError(responseDto, true);
                        if (info.IsRepeat)
                        {
                            // The reversal is resent with count one higher, so it waits 500 ms and
                            // moves toward the limit of 20.
                            return CustomerReversal(sum, rrn, cati, ++count);
                        }

                        // Bank is mapped to BankName. Rrn in the result is the one from the
                        // reversal reply.
                        return new ResultOperation()
                        {
                            StatusCode = responseDto.StatusCode,
                            StatusDescription = responseDto.StatusDescription,
                            AuthCode = responseDto.AuthCode,
                            BankName = responseDto.Bank,
                            Cati = responseDto.Cati,
                            Pan = responseDto.Pan,
                            Receipt = responseDto.Receipt,
                            Rrn = responseDto.Rrn
                        };
                    }
                    catch (Exception ex)
                    {
                        // Any exception here is logged with the raw body and the reversal is sent
                        // again with the next count. That covers a non-zero status thrown by
                        // CheckError, and also an exception thrown out of the nested call made for
                        // "998".
                        Log.Write(ex, this);
                        Log.Write(Log.MessageType.Error, "CustomerReversalResultStr: [" + result + "]");
                        return CustomerReversal(sum, rrn, cati, ++count);
                    }
                }
            }
            catch (WebException ex)
            {
                var info = CheckError(ex, true);
                // A 401, a 5xx, a "998" in the body or a timeout all resend the reversal. Unlike
                // Payment, a 401 here stays in the same count chain, so repeated logins also count
                // toward the limit.
                if (info.IsUnauthorized || info.IsRepeat || ex.Status == WebExceptionStatus.Timeout)
                    return CustomerReversal(sum, rrn, cati, ++count);
                // Other WebExceptions, for example a 4xx without an Error body, are rethrown
                // without further attempts.
                throw ex;
            }
        }

        /***************************************************************//**  
         * \brief Вызывается для операции технической отмены                        
         * 
         * URL: /cardOperation                                                      
         * Пример:
         * {                                                                        
         *     "Operation": "TechReversal",      – Код операции                     
         *     "ReqId": "14a8",                  – Код запроса                      
         *     "PrintFlag": "NO_PRINT",          – Признак печати                   
         *     "PrintFormat": "JSON"             – Формат квитанции                 
         * }                                                                        
         * Поля ответа                                                              
         * {
         *     "Operation": "MerchandisePurchase", – Код операции                   
         *     "OperationDate": "28.02.2016 01:02:36", – Дата и время проведения операции
         *     "TransactionId": "396",           – Номер транзакции                 
         *     "StatusCode": "0",                – Код статуса проведения операции  
         *     "StatusDescription": "Approved",  – Краткое описание
         *     "Rrn": "000000751160",            – Ссылочный номер транзакции
         *     "Cati": "CPD1803238",             – ID терминала в Карточной Системе
         *     "ReqId": "14a8",                  – Код запроса
         * }                                                                        
         * 
         * \return Результат выполнения операции
         ******************************************************************/
        private ResultOperation TechReversal(string id, int count = 0)
        {
            // Cancels the request that was sent with ReqId id, and is called by Payment and Return
            // when their outcome is unknown. Its retry rules match CustomerReversal: each retry
            // waits 500 ms, and a call with count 20 throws instead of sending.
            try
            {
                if (count > 0)
                {
                    Thread.Sleep(500);
                    if (count >= 20)
                    {
                        throw new Exception("Не удается выполнить технической отмены!");
                    }
                }
                // The request is rebuilt on each attempt, with the same ReqId every time, so all
                // attempts refer to the same original request.
                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(_url + "/cardOperation");
                httpRequest.Method = "POST";
                httpRequest.Headers.Add("sessionId", _sessionId ?? "");
                httpRequest.ContentType = "application/json";
                
                httpRequest.Timeout = _timeout;
                using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    // The body carries only the operation code, the ReqId and the print settings;
                    // there is no amount, Rrn or Cati.
                    string json = JsonConvert.SerializeObject(new ApiDto.TechReversalRequestDto()
                    {
                        Operation = "TechReversal",
                        ReqId = id,
                        PrintFlag = _isPrint ? "NO_PRINT":"PRINT",
                        PrintFormat = $"TXT_{_lineLenght}"
                    });

                    streamWriter.Write(json);
                }

                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = string.Empty;
                    try
                    {
                        result = streamReader.ReadToEnd();
                        var responseDto = JsonConvert.DeserializeObject<ApiDto.TechReversalResponseDto>(result);
                        // isRepeat true turns "998" into another attempt. Other non-zero statuses
                        // throw and end in the catch below.
                        var info = CheckError(responseDto, true);
                        if (info.IsRepeat)
                        {
                            // The ReqId stays the same and only count grows, so every resend
                            // targets the same original request.
                            return TechReversal(id, ++count);
                        }

                        // The result's Rrn, Cati, Bank and Receipt come from the reversal reply.
                        // The caller then sets IsTechReversal on it.
                        return new ResultOperation()
                        {
                            StatusCode = responseDto.StatusCode,
                            StatusDescription = responseDto.StatusDescription,
                            Cati = responseDto.Cati,
                            Receipt = responseDto.Receipt,
                            Rrn = responseDto.Rrn,
                            BankName = responseDto.Bank
                        };
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex, this);
                        Log.Write(Log.MessageType.Error, "TechReversalResultStr: [" + result + "]");
                        // Any exception, including a status thrown by CheckError or one thrown
                        // from the nested call above, is logged and leads to another attempt with
                        // the next count.
                        return TechReversal(id, ++count);
                    }
                }
            }
            catch (WebException ex)
            {
                var info = CheckError(ex, true);
                // A 401, a 5xx, a "998" or a timeout resends the reversal under the same ReqId.
                // Because a new login has already happened for a 401, the next attempt uses the
                // fresh session.
                if (info.IsUnauthorized || info.IsRepeat || ex.Status == WebExceptionStatus.Timeout)
                    return TechReversal(id, ++count);
                // Other failures leave here, and Payment or Return let them pass on to their
                // callers.
                throw ex;
            }

        }

        #endregion

        /// <summary>
        /// Obtains a new session with HTTP Basic credentials. It is called from the constructor and
        /// from the WebException overload of CheckError after a 401, so a re-login happens before
        /// the failed operation retries.
        /// </summary>
        private void Login()
        {
            try
            {
                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(_url + "/login");
                httpRequest.Method = "POST";
                // The header is "Basic " plus the Base64 of the UTF-8 bytes of login, colon and
                // password. For example, login "a" and password "b" give "a:b", which is sent as
                // "Basic YTpi".
                httpRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_login + ":" + _password)));
                httpRequest.ContentType = "application/json";
                
                // 30 seconds, a shorter limit than the 90 seconds used for operations.
                httpRequest.Timeout = 30000;

                using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
                {
                    // The body is an empty LoginRequestDto; the credentials travel only in the
                    // header.
                    string json = JsonConvert.SerializeObject(new ApiDto.LoginRequestDto());

                    streamWriter.Write(json);
                }

                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var response = streamReader.ReadToEnd();
                    var responseDto = JsonConvert.DeserializeObject<ApiDto.LoginResponseDto>(response);
                    // The check runs before the session id is stored, so a reply with an Error
                    // throws and the previous _sessionId is kept.
                    CheckError(responseDto, false);
                    // From here on every operation sends this value in its sessionId header.
                    _sessionId = responseDto.SessionId;
                }

            }
            catch (WebException ex)
            {
                // Called only to turn an error body into a readable exception. A 401 is rethrown
                // as is, since CheckError would call Login again.
                if ((ex.Response as HttpWebResponse)?.StatusCode != HttpStatusCode.Unauthorized)
                    CheckError(ex, false);
                // Rethrown when CheckError did not already throw a more specific exception built
                // from the response body.
                throw ex;
            }
        }

        /// <summary>
        /// Turns a parsed response into either an exception or an ErrorInfo. A server Error object
        /// is checked first; after that, for card-operation responses only, any StatusCode other
        /// than "0" is examined. A null response, or one with status "0", returns an ErrorInfo with
        /// both flags false.
        /// </summary>
        private ErrorInfo CheckError(ApiDto.BaseResponseDto response, bool isRepeat)
        {
            var errorInfo = new ErrorInfo();

            if (response?.Error != null)
            {
                // The exception message is the Code and the Message joined by a dash; for example,
                // Code 7 with Message "x" gives "7-x".
                throw new Exception(response.Error.Code + "-" + response.Error.Message);
            }
            else if (response is ApiDto.BaseCardOperationResponseDto r && r.StatusCode != "0")
            {
                // "998" becomes a repeat only when the caller allows repeats. Otherwise it falls
                // through to the generic exception below as "998-" followed by the description.
                if (isRepeat && r.StatusCode == "998")
                {
                    errorInfo.IsRepeat = true;
                    return errorInfo;
                }
                else if (r.StatusCode == "ZZ")
                {
                    // For ZZ and ZX the message tells the operator to settle the situation with
                    // the bank, followed by a new line and then the code and description.
                    throw new Exception("Невозможно отменить операцию! Выполните урегилирование ситуации с банком!" + Environment.NewLine + r.StatusCode + "-" +
                                    r.StatusDescription);
                }
                else if (r.StatusCode == "ZX")
                {
                    throw new Exception("Невозможно выполнить операцию! Выполните урегилирование ситуации с банком!" + Environment.NewLine + r.StatusCode + "-" +
                                    r.StatusDescription);
                }
                else
                {
                    // Any other non-zero status throws code and description joined by a dash; for
                    // example, StatusCode "12" with description "E" gives "12-E".
                    throw new Exception(r.StatusCode + "-" + r.StatusDescription);
                }
            }
            // Reached when there was no Error and either the status was "0" or the response was
            // not a card-operation DTO.
            return errorInfo;
        }

        /// <summary>
        /// Classifies a failed HTTP call. A 401 logs in again and sets IsUnauthorized; with
        /// isRepeat, a 5xx sets IsRepeat; any other status has its body parsed, so a server Error
        /// object surfaces as an exception. With no HTTP response at all, both flags stay false and
        /// the caller decides.
        /// </summary>
        private ErrorInfo CheckError(WebException ex, bool isRepeat)
        {
            var errorInfo = new ErrorInfo();

            // This is null when no HTTP answer arrived, for example on a timeout or when the
            // connection failed.
            var response = ex.Response as HttpWebResponse;

            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Login runs here, before the caller retries, so the retry already carries the
                    // new session id. If Login itself fails, its exception leaves through the
                    // caller's catch block.
                    Login();
                    errorInfo.IsUnauthorized = true;
                    return errorInfo;
                }
                else if (isRepeat && ((int)response.StatusCode >= 500))
                {
                    errorInfo.IsRepeat = true;
                    return errorInfo;
                }
                else
                {
                    // The error body is the only place a server Error object can be found after a
                    // non-success status.
                    var stream = response.GetResponseStream();
                    // When the stream is missing, a 404 throws a "server not found" exception.
                    // Other statuses without a stream fall through with both flags false.
                    if (stream != null)
                    {
                        using (var streamReader = new StreamReader(stream))
                        {
                            // The error body is read as the base response DTO and checked by the
                            // overload above, which throws when the body holds an Error.
                            var responseDto = JsonConvert.DeserializeObject<ApiDto.BaseResponseDto>(streamReader.ReadToEnd());

                            // The isRepeat argument is passed on, so a repeat can only be reported
                            // here when the caller allowed it.
                            if (CheckError(responseDto, isRepeat).IsRepeat)
                            {
                                errorInfo.IsRepeat = true;
                                return errorInfo;
                            }
                        }
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                        throw new Exception("Сервер не найден!");
                }
            }
            // Reached when the body held no Error, or when there was no HTTP response. The caller
            // then rethrows, or retries or reverses on a timeout.
            return errorInfo;
        }
    }

    /// <summary>
    /// The result of CheckError; callers read it to choose between another attempt, a reversal and
    /// a rethrow. Both flags start false.
    /// </summary>
    public class ErrorInfo
    {
        /// <summary>
        /// Set only by the WebException overload, after a new login has already taken place.
        /// </summary>
        public bool IsUnauthorized { get; set; }
        /// <summary>
        /// Set for a "998" status or a 5xx response, and only when the caller passed isRepeat true.
        /// </summary>
        public bool IsRepeat { get; set; }
    }
}
