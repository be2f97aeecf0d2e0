/*
 * Sends an XML request to the server as an HTTP POST and turns the reply into a response object.
 * SendRequest serializes the request, and SendRequestWithAttemptCount retries on timeout while
 * rotating through the configured URLs. SendSingleRequest formats and signs the XML, posts it with
 * Basic authorization, reads the body, checks its signature and deserializes it. Serializer keeps
 * one XmlSerializer per message type for both sending and logging. RequestTiming collects
 * elapsed-time lines across these steps and writes them as one log entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using Caldavex.Integration.ClientSDK.Configuration;
using Caldavex.Integration.ClientSDK.Infrastructure;
using System.Security.Cryptography;
using Caldavex.Integration.ClientSDK.Logger;
using Caldavex.Integration.ClientSDK.Helpers;
using System.Diagnostics;

namespace Caldavex.Integration.ClientSDK
{
    internal class Serializer<TRequest, TResponse>
    {
        private readonly System.Xml.Serialization.XmlSerializer requestSerializer;
        private readonly System.Xml.Serialization.XmlSerializer responseSerializer;

        public Serializer()
        {
            this.requestSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TRequest));
            this.responseSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TResponse));
        }

        /// <summary>
        /// T is only the static type of the argument; serialization always uses the serializer
        /// built for TRequest.
        /// </summary>
        public string SerializeRequest<T>(T request, bool xmlDeclaration = false, bool newLinesIndentNeeded = false)
        {
            return XmlMessageSerializationHelper.Serialize(this.requestSerializer, request, xmlDeclaration, newLinesIndentNeeded);
        }

        public string SerializeResponse<T>(T request, bool xmlDeclaration = false, bool newLinesIndentNeeded = false)
        {
            return XmlMessageSerializationHelper.Serialize(this.responseSerializer, request, xmlDeclaration, newLinesIndentNeeded);
        }

        /// <summary>
        /// The cast throws if T is not the type the response serializer was built for.
        /// </summary>
        public T DeserializeResponse<T>(string response)
        {
            return (T)XmlMessageSerializationHelper.Deserialize(this.responseSerializer, response);
        }
    }

    internal class RequestSender<TRequest, TResponse>
    {
        private readonly Serializer<TRequest, TResponse> serializer;

        private readonly Logger.Logger logger;

        private readonly ClientConfiguration config;

        public RequestSender(ClientConfiguration config, Logger.Logger logger, Serializer<TRequest, TResponse> serializer)
        {
            this.config = config;
            this.logger = logger;
            this.serializer = serializer;
            // Every new sender overwrites the process-wide ServicePointManager.SecurityProtocol.
            this.ChangeServicePointManagerSettings();
        }

        public TResponse SendRequest<TRequest, TResponse>(string login, string password, TRequest request, RequestTiming timing, bool firstOffer = true)
        {
            // Serializes with an XML declaration and without indentation, then hands the string to
            // the retrying path.
            var requestString = this.serializer.SerializeRequest(request, true, false);
            timing?.AddTimestamp("serialized");

            return this.SendRequest<TResponse>(login, password, requestString, timing);
        }

        public T SendRequest<T>(string login, string password, string request, RequestTiming timing)
        {
            // The attempt count comes from config, so a configured value below 1 makes every send
            // throw ArgumentException.
            return this.SendRequestWithAttemptCount<T>(login, password, request, timing, this.config.AttemptCount);
        }

        /// <summary>
        /// Retries only on timeouts. With attemptCount 3, the first timeout leaves 2 and retries,
        /// the second leaves 1 and retries, and a third leaves 0 and is rethrown. Other
        /// WebExceptions are rethrown immediately, and non-web exceptions pass straight through.
        /// </summary>
        public T SendRequestWithAttemptCount<T>(string login, string password, string request, RequestTiming timing, int attemptCount = 1)
        {
            if (attemptCount < 1)
            {
                throw new ArgumentException("attemptCount must be >=1");
            }

            try
            {
                return this.SendSingleRequest<T>(login, password, request, this.config.UrlHolder.Current(), timing, this.config.ProxySettings);
            }
            catch (WebException e)
            {
                attemptCount--;
                if (e.Status == WebExceptionStatus.Timeout && attemptCount > 0)
                {
                    this.logger.LogEvent(
                        "XMLProcessor-Com-To-Processing",
                        EventType.Info,
                        $"XML Request - timeout",
                        $"attemptCount = {attemptCount}");

                    // With several URLs, a timeout moves the shared UrlHolder forward, and that
                    // choice persists for later requests because the holder lives in config.
                    if (this.config.UrlHolder.GetUrlsCount() > 1)
                    {
                        this.config.UrlHolder.GoToNext();
                    }

                    return this.SendRequestWithAttemptCount<T>(login, password, request, timing, attemptCount);
                }

                throw;
            }
        }

        public T SendSingleRequest<T>(string login, string password, string request, string baseUrl, RequestTiming timing, ProxySettings proxySettings)
        {
            // Build url with login
            var url = this.BuildUrl(baseUrl, login);

            // Format request
            string formattedRequest = XmlFormatHelper.FormatXml(request);
            // Signing runs on the formatted text, so the signatures cover exactly the XML that is
            // sent.
            timing?.AddTimestamp("formatted");
                
            // Add digital sign
            string newRequest = SignatureHelper.AddSign(this.config, formattedRequest, timing, this.logger);

            // Request process
            this.logger.LogEvent("XMLProcessor-Com-To-Processing", EventType.Info, "XML Request"
                + Environment.NewLine
                + "Url: "
                + url, newRequest);

            // Prepare request content
            byte[] requestContent = XmlMessageEncoding.GetBytes(newRequest);
            // Joined as login:password, then UTF-8 and Base64 encoded into the Basic Authorization
            // header below.
            string authString = $"{login}:{password}";

            timing?.AddTimestamp("content prepared");

            HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);

            // A proxy is set only when its URL is non-empty, and proxy credentials only when both
            // login and password are non-empty.
            if (proxySettings != null && !string.IsNullOrEmpty(proxySettings.Url))
            {
                webrequest.Proxy = new WebProxy(proxySettings.Url);

                if (!string.IsNullOrEmpty(proxySettings.Login) && !string.IsNullOrEmpty(proxySettings.Password))
                {
                    webrequest.Proxy.Credentials = new NetworkCredential(proxySettings.Login, proxySettings.Password);
                }
            }

            webrequest.Headers["ClientSDKVersion"] = VersionHelper.Current;

            timing?.AddTimestamp($"httpRequest created, keepalive={this.config.KeepAlive}");
            webrequest.KeepAlive = this.config.KeepAlive;
            webrequest.Method = "POST";
            webrequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authString)));
            // Timeout covers obtaining the request stream and the response; ReadWriteTimeout
            // covers stream reads and writes. Both are in milliseconds.
            webrequest.Timeout = config.Timeout;
            webrequest.ReadWriteTimeout = config.ReadWriteTimeout;
            webrequest.ContentType = "application/x-www-form-urlencoded";
            // Must be set before the body is written and must equal the number of bytes written.
            webrequest.ContentLength = requestContent.Length;
            using (var s = webrequest.GetRequestStream())
            {
                s.Write(requestContent, 0, requestContent.Length);
            }

            timing?.AddTimestamp("httpRequest stream created");
            
            byte[] responseContent = null;

            T responseObject = default(T);
            // Throws WebException on timeouts and non-success statuses, which drives both the
            // retry loop and DeviceApiClient's offline fallback.
            using (var webResponse = webrequest.GetResponse())
            {
                timing?.AddTimestamp("httpResponse recieved");
                responseContent = ReadResponseContent(webResponse);
                timing?.AddTimestamp("httpResponse content read");
            }

            // An empty body skips signature checking and deserialization, and default(T) is
            // returned.
            if (responseContent != null && responseContent.Length > 0)
            {
                var responseString = XmlMessageEncoding.GetString(responseContent);
                // formattedRequest is reused here to hold the formatted response, which serves
                // only for the log entry.
                formattedRequest = XmlFormatHelper.FormatXml(responseString);
                this.logger.LogEvent("XMLProcessor-Com-To-Processing", EventType.Info, "XML Response", formattedRequest);

                // Check sign
                SignatureHelper.Check(responseString, this.config, this.logger);

                // Runs after SignatureHelper.Check, so a failed check throws before any response
                // object exists.
                responseObject = this.serializer.DeserializeResponse<T>(responseString);
                timing?.AddTimestamp("response deserialized");
            }

            return responseObject;
        }

        private void ChangeServicePointManagerSettings()
        {
            // config.Security must name a member of ExtendedSecurityProtocolType, otherwise
            // Enum.Parse throws and the sender cannot be constructed.
            var securityProtocol = (int)Enum.Parse(typeof(ExtendedSecurityProtocolType), this.config.Security);
            ServicePointManager.SecurityProtocol = (SecurityProtocolType)securityProtocol;
        }

        private string BuildUrl(string configUrl, string login)
        {
            // Example: base "srv/api" and login "shop1" give "srv/api/shop1/"; a base that already
            // ends in "/" gets no second slash.
            if (!configUrl.EndsWith("/"))
            {
                configUrl += "/";
            }

            return configUrl + login + "/";
        }

        /// <summary>
        /// Reads byte by byte into a 2048-byte buffer and moves the buffer into the list each time
        /// it is full. A 5000-byte body is flushed twice (4096 bytes), and the last 904 bytes are
        /// copied from the buffer at the end. A null stream yields an empty array.
        /// </summary>
        private byte[] ReadResponseContent(WebResponse res)
        {
            var stream = res.GetResponseStream();

            if (stream == null)
            {
                return new byte[0];
            }

            List<byte> result = new List<byte>();
            byte[] buffer = new byte[2048];
            int tail = 0;
            int b;

            while ((b = stream.ReadByte()) > -1)
            {
                // A full buffer is flushed only when another byte arrives, so a body of exactly
                // 2048 bytes is returned through the final partial copy.
                if (tail == buffer.Length)
                {
                    result.AddRange(buffer);
                    tail = 0;
                }

                buffer[tail] = (byte)b;
                tail++;
            }

            var last = new byte[tail];
            Buffer.BlockCopy(buffer, 0, last, 0, tail);

            result.AddRange(last);

            return result.ToArray();
        }
    }

    /// <summary>
    /// Start creates both the stopwatch and the line buffer, so it must come before AddTimestamp.
    /// Flush writes all lines as one log entry and clears them, so the instance must be started
    /// again before reuse.
    /// </summary>
    internal class RequestTiming
    {
        private readonly Logger.Logger logger;

        private Stopwatch stopwatch;

        private StringBuilder lines;

        public RequestTiming(Logger.Logger logger)
        {
            this.logger = logger;            
        }

        public void Start()
        {
            this.stopwatch = Stopwatch.StartNew();
            this.lines = new StringBuilder();
            this.lines.AppendLine("[0 ms] Begin request");
        }

        public void AddTimestamp(string message)
        {
            this.lines.AppendLine($"[{this.stopwatch.ElapsedMilliseconds} ms] {message}");
        }

        public void Flush(int requestId)
        {
            this.logger.LogEvent("RequestTiming", EventType.Info, "Request #" + requestId, this.lines.ToString());
            this.stopwatch = null;
            this.lines = null;
        }
    }
}
