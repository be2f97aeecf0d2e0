/*
 * Wraps the payment service's HTTP API for the cash desk: each public method calls one endpoint
 * and deserializes the JSON answer into a DTO or a list. All traffic goes through Send, which adds
 * the headers, writes a body for non-GET methods, logs both directions when IsLoging is set, and
 * turns error answers into exceptions. SendWithToken adds token handling on top of Send. The base
 * address, the timeout and the registration number are fixed in the constructor and shared by
 * every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using OplatiBank.Dto;
using QuaneRen.Globals;

namespace OplatiBank
{
    /// <summary>
    /// Client of the payment service's REST API. Every request carries the cash desk's registration
    /// number (header regNum); the calls that take a token send it (header token) and return the
    /// renewed token the service answers with (header token), or the same one when none comes back.
    /// A refused token (401) is replaced by a new one from GetToken and the call is made once more.
    /// An error answer carries ErrorMessageDto; its Russian user message becomes the exception text.
    /// </summary>
    public class OplatiApiManager
    {
        private readonly string _baseUrl;
        private readonly int _timeout;

        public OplatiApiManager(string url, int pollingInterval, string regNum, int timeout, bool isSetTls)
        {
            // The setting holds the address without a scheme: TLS decides it.
            var address = (url ?? string.Empty).Trim();
            if (address.IndexOf("://", StringComparison.Ordinal) < 0)
            {
                address = (isSetTls ? "https://" : "http://") + address;
            }
            if (!address.EndsWith("/"))
            {
                address += "/";
            }
            _baseUrl = address;
            RegNum = regNum ?? string.Empty;
            // timeout is given in seconds, and 0 or less falls back to 10 s. For example, 30 gives
            // 30000 ms for HttpWebRequest.Timeout.
            _timeout = timeout > 0 ? timeout * 1000 : 10000;
            if (isSetTls)
            {
                // The flag is OR-ed into the process-wide setting, so TLS 1.2 is added for every
                // HttpWebRequest in the process and protocols already enabled stay on.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
        }

        /// <summary>Писать запросы и ответы в журнал</summary>
        public bool IsLoging { get; set; }

        /// <summary>Регистрационный номер кассы в сервисе</summary>
        public string RegNum { get; private set; }

        /// <summary>Новый токен кассы</summary>
        public string GetToken()
        {
            string newToken;
            // No token is sent with this call, so a 401 here becomes a plain Exception and is not
            // retried.
            var body = Send("POST", "pos/token", null, null, out newToken);
            // Only the token property of the answer is read. A missing or empty token ends in the
            // exception below.
            var token = JsonConvert.DeserializeAnonymousType(body, new { token = "" }).token;
            if (string.IsNullOrEmpty(token))
            {
                throw new Exception("Сервис не выдал токен.");
            }
            return token;
        }

        /// <summary>Запрос оплаты по коду на кассе (PIN для статического QR, динамический QR)</summary>
        public DemandPaymentResponseDto DemandPayment(string token, DemandPaymentRequestDto request, out string newToken)
        {
            return JsonConvert.DeserializeObject<DemandPaymentResponseDto>(SendWithToken("POST", "pos/demandPayment", token, request, out newToken));
        }

        /// <summary>Готов ли покупатель (отсканировал код кассы)</summary>
        public ConsumerStatusDto GetConsumerStatus()
        {
            string newToken;
            // Sent with the registration number only, and any token header in the answer is
            // dropped.
            return JsonConvert.DeserializeObject<ConsumerStatusDto>(Send("GET", "pos/consumerStatus", null, null, out newToken));
        }

        /// <summary>Карты лояльности покупателя по коду с его телефона</summary>
        public List<LoyaltyCardDto> GetLoyaltyCards(string authCode)
        {
            string newToken;
            var body = Send("GET", "pos/loyaltyCards?authCode=" + Uri.EscapeDataString(authCode ?? string.Empty), null, null, out newToken);
            // A JSON null body deserializes to null, which is replaced here by an empty list.
            return JsonConvert.DeserializeObject<List<LoyaltyCardDto>>(body) ?? new List<LoyaltyCardDto>();
        }

        /// <summary>Создать платеж</summary>
        public PaymentDataDto Payment(string token, PaymentRequestDto request, out string newToken)
        {
            return JsonConvert.DeserializeObject<PaymentDataDto>(SendWithToken("POST", "pos/payments", token, request, out newToken));
        }

        /// <summary>Состояние платежа</summary>
        public PaymentDataDto GetPaymentStatus(long paymentId)
        {
            string newToken;
            // The "0" format writes the id as plain digits without group separators.
            return JsonConvert.DeserializeObject<PaymentDataDto>(Send("GET", "pos/payments/" + paymentId.ToString("0"), null, null, out newToken));
        }

        /// <summary>Возврат платежа</summary>
        public PaymentDataDto ReturnPayment(string token, long paymentId, ReversalRequestDto request, out string newToken)
        {
            // The registration number is written into the caller's request object before sending,
            // overwriting whatever it held.
            request.RegNum = RegNum;
            return JsonConvert.DeserializeObject<PaymentDataDto>(SendWithToken("POST", "pos/payments/" + paymentId.ToString("0") + "/reversals", token, request, out newToken));
        }

        /// <summary>Платежи смены</summary>
        public List<PaymentDataDto> GetPaymentReports(string token, string shift, out string newToken)
        {
            var body = SendWithToken("GET", "pos/reports?shift=" + Uri.EscapeDataString(shift ?? string.Empty), token, null, out newToken);
            return JsonConvert.DeserializeObject<List<PaymentDataDto>>(body) ?? new List<PaymentDataDto>();
        }

        private string SendWithToken(string method, string path, string token, object request, out string newToken)
        {
            // Example: DemandPayment(null, …) first calls GetToken and sends with that token. If
            // that send gets a 401, a second token is fetched and the send is made once more. A
            // second 401 leaves as TokenRefusedException.
            if (string.IsNullOrEmpty(token))
            {
                token = GetToken();
            }
            try
            {
                return Send(method, path, token, request, out newToken);
            }
            catch (TokenRefusedException)
            {
                // newToken comes from the retried Send, so the caller gets either the token that
                // worked or the service's renewed one.
                token = GetToken();
                return Send(method, path, token, request, out newToken);
            }
        }

        private string Send(string method, string path, string token, object request, out string newToken)
        {
            newToken = token;
            var httpRequest = (HttpWebRequest)WebRequest.Create(_baseUrl + path);
            httpRequest.Method = method;
            httpRequest.Timeout = _timeout;
            httpRequest.Accept = "application/json";
            httpRequest.Headers.Add("regNum", RegNum);
            if (!string.IsNullOrEmpty(token))
            {
                httpRequest.Headers.Add("token", token);
            }

            string json = null;
            // GET carries no body. Every other method sends JSON, "{}" when request is null, with
            // ContentLength counted in UTF-8 bytes.
            if (method != "GET")
            {
                json = request == null ? "{}" : JsonConvert.SerializeObject(request);
                var bytes = Encoding.UTF8.GetBytes(json);
                httpRequest.ContentType = "application/json; charset=utf-8";
                httpRequest.ContentLength = bytes.Length;
                using (var stream = httpRequest.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            // Headers, including the token, never reach the log; only the method, path and body
            // are logged.
            WriteLog(method + " " + path + (json == null ? string.Empty : " " + json));

            try
            {
                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var reader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8))
                {
                    var answer = reader.ReadToEnd();
                    var renewed = httpResponse.Headers["token"];
                    if (!string.IsNullOrEmpty(renewed))
                    {
                        newToken = renewed;
                    }
                    WriteLog("-> " + (int)httpResponse.StatusCode + " " + answer);
                    return answer;
                }
            }
            catch (WebException ex)
            {
                // No HttpWebResponse means no answer came back at all, for example after a timeout
                // or a refused connection, so it is reported as lost connection.
                var response = ex.Response as HttpWebResponse;
                if (response == null)
                {
                    WriteLog("-> " + ex.Message);
                    throw new Exception("Нет связи с сервисом оплаты: " + ex.Message, ex);
                }
                string answer;
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    answer = reader.ReadToEnd();
                }
                WriteLog("-> " + (int)response.StatusCode + " " + answer);

                ErrorMessageDto error = null;
                try
                {
                    error = JsonConvert.DeserializeObject<ErrorMessageDto>(answer);
                }
                catch (Exception)
                {
                }
                // The message is chosen in order: the Russian user message, then the developer
                // message, then the status code and description. For example, a body that is not
                // valid ErrorMessageDto JSON gives "500 Internal Server Error".
                var message = error?.UserMessage?.LangRu ?? error?.DevMessage ?? ((int)response.StatusCode + " " + response.StatusDescription);
                // Only a 401 for a request that carried a token is retried by SendWithToken. A 401
                // without a token is an ordinary error.
                if (response.StatusCode == HttpStatusCode.Unauthorized && !string.IsNullOrEmpty(token))
                {
                    throw new TokenRefusedException(message);
                }
                throw new Exception(message);
            }
        }

        private void WriteLog(string text)
        {
            if (IsLoging)
            {
                Log.Write(Log.MessageType.Info, "Oplati " + text);
            }
        }

        /// <summary>The service refused the token sent.</summary>
        private class TokenRefusedException : Exception
        {
            public TokenRefusedException(string message)
                : base(message)
            {
            }
        }
    }
}
