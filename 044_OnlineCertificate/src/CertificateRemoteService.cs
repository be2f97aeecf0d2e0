/*
 * Asks a remote certificate server to validate, sell or cancel the sale of a certificate and
 * reduces each answer to an integer. Every public call checks its arguments, builds a URL from the
 * server path and operation name, passes it to the one-argument SendRequest, and reads the integer
 * in the response's first Result element.
 */
using System;
using System.Xml;

namespace OnlineCertificate
{
    internal partial class CertificateRemoteService
    {
        private const string SqlPluginsId = "18BC649B-5C23-4cac-BF2A-096F1AAAE206";

        private const int True = 1;
        private const int False = 0;

        private readonly string _serverPath;

        public CertificateRemoteService(string serverPath)
        {
            _serverPath = serverPath;
        }

        public bool ValidateCertificate(string certificateKey, out int price)
        {
            price = SendRequest("ValidateCertificate", certificateKey, "//Result");

            // Any nonzero result counts as valid and is handed back as the price; for example, a
            // Result of 500 gives price 500 and true, while a missing or non-integer Result gives
            // 0 and false.
            return price != False;
        }

        public bool SaleCertificate(string certificateKey)
        {
            // Only a result of exactly 1 counts as success.
            return SendRequest("SaleCertificate", certificateKey, "//Result") == True;
        }

        public bool CancelSaleCertificate(string certificateKey)
        {
            return SendRequest("CancelSaleCertificate", certificateKey, "//Result") == True;
        }

        private void ValidateArguments(string certificateKey)
        {
            if (IsNullOrWhiteSpace(_serverPath))
            {
                throw new ArgumentException("Некорректный адрес сервера (в формате 'address:port')");
            }

            if (IsNullOrWhiteSpace(certificateKey))
            {
                throw new ArgumentException("Некорректный номер сертификата");
            }
        }

        private int SendRequest(string methodName, string certificateKey, string resultNode)
        {
            // Runs before the URL is built, so an empty server path or key fails before any
            // request is sent.
            ValidateArguments(certificateKey);

            var uri = CreateUri(methodName, certificateKey);

            var doc = SendRequest(uri);

            var xmlDoc = new XmlDocument();
            // With no resolver, the parser resolves no external resources while loading the
            // response.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(doc);

            var documentNode = xmlDoc.SelectSingleNode(resultNode);
            if (documentNode != null)
            {
                int result;
                if (int.TryParse(documentNode.InnerText, out result))
                {
                    return result;
                }
            }

            // A missing node or unparsable text gives the same 0 as a failed operation.
            return False;
        }

        private string CreateUri(string methodName, string certificateKey)
        {
            return "http://" + _serverPath + "/" + SqlPluginsId 
                + "/" + methodName + "?cert_key=" + certificateKey;
        }
    }
}
