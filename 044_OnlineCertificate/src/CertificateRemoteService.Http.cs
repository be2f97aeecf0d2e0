using System.IO;
using System.Net;
using System.Text;

namespace OnlineCertificate
{
    internal partial class CertificateRemoteService
    {
        /// <summary>
        /// Время ожидания ответа сервера, мс.
        /// </summary>
        private const int RequestTimeout = 30000;

        private static bool IsNullOrWhiteSpace(string value)
        {
            return value == null || value.Trim().Length == 0;
        }

        /// <summary>
        /// GET по адресу; ответ сервера (XML) текстом. Ошибка связи или ответ не 2xx - WebException.
        /// </summary>
        private string SendRequest(string uri)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "GET";
            request.Timeout = RequestTimeout;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
