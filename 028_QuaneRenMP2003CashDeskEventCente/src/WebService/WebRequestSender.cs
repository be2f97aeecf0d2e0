/*
 * Serializes one cash-desk event into a compact UTF-8 JSON body and posts it synchronously. The
 * address and port are fixed at construction, and ServiceUri rebuilds the URL on every send.
 * SendRequest converts each parameter value through ToJson, so a value that cannot be serialized
 * goes out as its ToString text instead of stopping the send. The answer body is never read.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaneRen.CashDesk.WebService.Environment;

namespace QuaneRen.CashDesk.WebService.Messaging
{
    /// <summary>
    /// Отправка события кассы сервису удалённого администрирования: POST http://ip:port/CashDeskEvent,
    /// тело - JSON { "Code": код события, "Parameters": { имя параметра: значение } }.
    /// Ошибка связи или ответ не 2xx - WebException.
    /// </summary>
    public class WebRequestSender
    {
        private readonly string serverIP;
        private readonly int serverPort;

        public WebRequestSender(string serverIP, int serverPort)
        {
            this.serverIP = serverIP;
            this.serverPort = serverPort;
        }

        public string ServiceUri
        {
            get { return string.Format("http://{0}:{1}/{2}", serverIP, serverPort, EnvironmentConst.EventPath); }
        }

        public void SendRequest(int code, Hashtable parameters)
        {
            JObject body = new JObject();
            body["Code"] = code;
            JObject jsonParams = new JObject();
            // A null table still sends an empty Parameters object. Keys become property names
            // through ToString, so when two keys give the same text, the one enumerated later
            // overwrites the earlier.
            if (parameters != null)
            {
                foreach (DictionaryEntry entry in parameters)
                {
                    jsonParams[entry.Key.ToString()] = ToJson(entry.Value);
                }
            }
            body["Parameters"] = jsonParams;
            byte[] data = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ServiceUri);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            request.Timeout = EnvironmentConst.RequestTimeout;
            // ContentLength is the byte count after UTF-8 encoding, not the character count, so
            // each Cyrillic letter counts as two bytes.
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                // GetResponse бросает WebException на ответ 4xx/5xx
            }
        }

        /// <summary>
        /// DTO и простые значения - как есть; объект кассы, который не сериализуется, - своей строкой.
        /// </summary>
        private static JToken ToJson(object value)
        {
            if (value == null)
            {
                return JValue.CreateNull();
            }
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                // Reference loops are skipped instead of throwing. Any other serialization failure
                // falls to the catch, which sends the value's ToString text instead.
                serializer.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                serializer.MaxDepth = 4;
                return JToken.FromObject(value, serializer);
            }
            catch (Exception)
            {
                return new JValue(value.ToString());
            }
        }
    }
}
