/*
 * Sends certificate requests to a remote HTTP JSON API and turns the outcome into either a
 * deserialized model or an IxterenServiceException. Each public call first checks the settings,
 * then builds a request through CreateWebRequest with the API key header and timeouts. A 200 body
 * is read as JSON; any other status or failure is routed through CreateResponseException and
 * ToIxterenException. The instance holds only settings fixed in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using DorsaLor.Exceptions;
using DorsaLor.Models;

namespace DorsaLor.Services.Remote
{
    /// <summary>
    /// Сервис для работы с подарочными сертификатами во внешней системе БКС
    /// </summary>
    internal class CertificateRemoteService
    {
        private const string ApiKeyHeader = "X-API-KEY";

        private readonly string _url;
        /// <summary>
        /// Value in milliseconds, applied to both Timeout and ReadWriteTimeout; the default of
        /// 100000 is 100 seconds.
        /// </summary>
        private readonly int _timeout;
        private readonly string _apiKey;
        private readonly JsonSerializerSettings _jsonSettings;

        /// <summary>
        /// Создает экземпляр класса <see cref="CertificateRemoteService"/>
        /// </summary>
        /// <param name="url">Адрес сервиса</param>
        /// <param name="apiKey">API-ключ</param>
        /// <param name="timeout">Таймаут подключения</param>
        public CertificateRemoteService(string url, string apiKey, int timeout = 100000)
        {
            _url = url;
            _apiKey = apiKey;
            _timeout = timeout;

            _jsonSettings = new JsonSerializerSettings();
            // Only request bodies use these settings, so SaleTime is sent with whole seconds and
            // no offset; responses are read with the JsonConvert defaults.
            _jsonSettings.Converters.Add(new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" });
        }

        /// <summary>
        /// Проверяет возможность активации сертификата по указанному коду
        /// </summary>
        /// <param name="certNumber">Код сертификата</param>
        /// <returns>Информация о сертификате</returns>
        /// <exception cref="IxterenRemoteServiceException">Вызвано исключение при выполнении операции</exception>
        /// <exception cref="IxterenServiceException">Сервис недоступен</exception>
        public ValidForActivationResponse ValidateCertificateForActivation(string certNumber)
        {
            try
            {
                // Called inside the try, before any network use, so its IxterenServiceException
                // reaches the caller unchanged through ToIxterenException.
                ValidateParameters();

                // With _url "U" and certNumber "123", the request goes to
                // "U/api/v1/certificates/123/valid-for-activation".
                using (var webResponse = Get($"{certNumber}/valid-for-activation"))
                {
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (var reader = new StreamReader(webResponse.GetResponseStream()))
                        {
                            return JsonConvert.DeserializeObject<ValidForActivationResponse>(reader.ReadToEnd());
                        }
                    }

                    // Reached only for non-OK statuses that GetResponse does not throw on;
                    // statuses of 400 and above arrive as a WebException instead.
                    throw CreateResponseException(webResponse);
                }
            }
            catch (Exception e)
            {
                // Every failure, including a null body from deserialization, leaves this method as
                // a IxterenServiceException.
                throw ToIxterenException(e);
            }
        }

        /// <summary>
        /// Выполняет холдирование указанной суммы для действия сертификата по указанному коду
        /// </summary>
        /// <param name="holdRequest">Информация по холдированию</param>
        /// <returns>Информация по холдированию</returns>
        /// <exception cref="IxterenRemoteServiceException">Вызвано исключение при выполнении операции</exception>
        /// <exception cref="IxterenServiceException">Сервис недоступен</exception>
        public HoldCertificateResponse HoldCertificate(HoldCertificateRequest holdRequest)
        {
            try
            {
                ValidateParameters();

                using (var webResponse = Post("hold", holdRequest))
                {
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (var reader = new StreamReader(webResponse.GetResponseStream()))
                        {
                            return JsonConvert.DeserializeObject<HoldCertificateResponse>(reader.ReadToEnd());
                        }
                    }

                    throw CreateResponseException(webResponse);
                }
            }
            catch (Exception e)
            {
                // Hold failures are converted exactly as in the validation call.
                throw ToIxterenException(e);
            }
        }

        /// <summary>
        /// Синхронизация транзакций по активации/списанию
        /// </summary>
        /// <param name="transactions">Список транзакций</param>
        /// <returns>Результат</returns>
        public SyncTransactionsResponse SynchronizeCertificateTransactions(IList<CertificateTransaction> transactions)
        {
            try
            {
                ValidateParameters();

                // The whole list is sent as one JSON array in a single POST, so a transport
                // failure leaves every item unsent.
                using (var webResponse = Post("transactions", transactions))
                {
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (var reader = new StreamReader(webResponse.GetResponseStream()))
                        {
                            return JsonConvert.DeserializeObject<SyncTransactionsResponse>(reader.ReadToEnd());
                        }
                    }

                    throw CreateResponseException(webResponse);
                }
            }
            catch (Exception e)
            {
                throw ToIxterenException(e);
            }
        }

        #region Экземплярные вспомогательные методы

        /// <summary>
        /// Проверяет заполненность обязательных параметров перед работой с сервисом
        /// </summary>
        /// <exception cref="IxterenServiceException">Не задан адрес сервиса или API-ключ</exception>
        private void ValidateParameters()
        {
            // Null or empty settings fail here, before any request is built.
            if (string.IsNullOrEmpty(_url))
                throw new IxterenServiceException("Не задан адрес сервиса БКС");

            if (string.IsNullOrEmpty(_apiKey))
                throw new IxterenServiceException("Не задан API-ключ сервиса БКС");
        }

        private HttpWebResponse Get(string methodPath)
        {
            var request = CreateWebRequest("GET", methodPath);

            // GetResponse throws WebException for error statuses, which the callers' catch blocks
            // pass to ToIxterenException.
            return (HttpWebResponse)request.GetResponse();
        }

        private HttpWebResponse Post(string methodPath, object data)
        {
            var request = CreateWebRequest("POST", methodPath);
            // The body must be fully written, and the stream closed by disposing the writer,
            // before GetResponse sends the request; StreamWriter writes UTF-8 without a byte order
            // mark.
            using (var writer = new StreamWriter(request.GetRequestStream()))
            {
                string json = JsonConvert.SerializeObject(data, _jsonSettings);
                writer.Write(json);
            }

            return (HttpWebResponse)request.GetResponse();
        }

        private HttpWebRequest CreateWebRequest(string methodType, string methodPath)
        {
            // The path is appended after a slash, so a _url that ends in '/' yields a double
            // slash.
            var request = (HttpWebRequest)WebRequest.Create($"{_url}/api/v1/certificates/{methodPath}");
            request.Method = methodType;
            request.ContentType = "application/json";
            request.Accept = "application/json";
            request.Headers.Add(ApiKeyHeader, _apiKey);
            request.Timeout = _timeout;
            // Timeout bounds GetResponse and GetRequestStream; ReadWriteTimeout bounds reads and
            // writes on the streams.
            request.ReadWriteTimeout = _timeout;

            return request;
        }

        private static IxterenServiceException CreateDefaultException(Exception innerException)
        {
            return new IxterenServiceException("Не удалось получить результат", innerException);
        }

        /// <summary>
        /// Builds a remote exception from an error body such as {"errorCode":"X","message":"Y"},
        /// which gives code X and message Y. An empty body deserializes to null, so reading Code
        /// throws and the catch returns the generic exception with that error inside. Unparseable
        /// JSON ends the same way.
        /// </summary>
        private IxterenServiceException CreateResponseException(HttpWebResponse response)
        {
            try
            {
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    var errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(reader.ReadToEnd());

                    return new IxterenRemoteServiceException(errorResponse.Code, errorResponse.Message);
                }
            }
            catch (Exception e)
            {
                return CreateDefaultException(e);
            }
        }

        /// <summary>
        /// Конвертирует исключение в <see cref="IxterenServiceException"/>
        /// </summary>
        /// <param name="ex">Исходное исключение</param>
        /// <returns>Исключение</returns>
        private IxterenServiceException ToIxterenException(Exception ex)
        {
            // Exceptions that are already converted, from ValidateParameters or
            // CreateResponseException, pass through so that their message and error code survive.
            var ixterenEx = ex as IxterenServiceException;
            if (ixterenEx != null)
                return ixterenEx;

            var webEx = ex as WebException;
            if (webEx != null)
            {
                switch (webEx.Status)
                {
                    // Transport-level failures map to an unavailability message with no inner
                    // exception.
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.ReceiveFailure:
                    case WebExceptionStatus.ConnectionClosed:
                    case WebExceptionStatus.ServerProtocolViolation:
                    case WebExceptionStatus.Timeout:
                    case WebExceptionStatus.MessageLengthLimitExceeded:
                        return new IxterenServiceException("Сервис недоступен");
                    case WebExceptionStatus.ProtocolError:
                        // ProtocolError means the server answered with an error status, so its
                        // body is parsed for the code and message.
                        return CreateResponseException((HttpWebResponse)webEx.Response);
                }
            }

            // Any other status, such as NameResolutionFailure, and any non-web exception, such as
            // a JSON error, keep the original as the inner exception.
            return new IxterenServiceException("Не удалось получить результат", ex);
        }

        #endregion
    }
}
