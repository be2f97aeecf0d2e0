/*
 * Signs outgoing request XML and verifies the signatures on responses, working on the raw text
 * with regular expressions. When a private key path is configured, AddSign numbers the listed
 * request elements with fresh ElementIDs and signs every element that carries an ElementID using
 * the key from the PFX file. It then inserts a Signatures block right after the closing Version
 * tag. Check pairs each Signature element in a response with the element having the same ElementID
 * and verifies it with the configured public key, throwing on any failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Caldavex.Integration.ClientSDK.Configuration;
using Caldavex.Integration.ClientSDK.Infrastructure;
using Caldavex.Integration.ClientSDK.Logger;
using System.Security.Cryptography;

namespace Caldavex.Integration.ClientSDK
{
    internal static class SignatureHelper
    {
        /// <summary>
        /// Group 1 captures the ElementID and group 2 the signature value. It matches only
        /// self-closing Signature elements with the attributes in exactly this order and spacing.
        /// </summary>
        private static readonly Regex GetSignatureRegex = new Regex("<Signature ElementID=\\\"([^\\\"]+)\\\" Signature=\\\"([^\\\"]+)\\\" \\/>", RegexOptions.Multiline);

        /// <summary>
        /// Matches any non-Signature element that carries an ElementID: group 1 is the tag name and
        /// group 2 the id. The match runs lazily to the next occurrence of the same name, or ends
        /// at a self-closing tag. The full matched text is what gets signed and verified.
        /// </summary>
        private static readonly Regex GetMessageRegex = new Regex("<(?!Signature)(\\w+)[^<>]*ElementID=\"([^\"]+)\"([\\d\\D]+?\\1|[^>]+\\/)>", RegexOptions.Multiline);

        /// <summary>
        /// Each name is matched with the suffix Request appended, so Payment targets PaymentRequest
        /// tags.
        /// </summary>
        private static readonly List<string> PosibleElements = new List<string>
            {
                "AvailableAmount",
                "Balance",
                "Calculate",
                "CancelPurchase",
                "CardReplace",
                "ConfirmPurchase",
                "Deposit",
                "Discount",
                "Payment",
                "Refund"
            };

        public static string AddSign(ClientConfiguration config, string requestAny,
            RequestTiming requestTiming, Logger.Logger logger)
        {
            // The replacement text begins with the same closing tag, so the tag is kept and the
            // Signatures block follows it.
            var closeVersionTag = "<\\/Version>";
            var newRequestSb = new StringBuilder("</Version>\r\n<Signatures>\r\n");
            // Signatures already in the input are stripped first, so signing the same request
            // again does not duplicate them.
            var request = GetSignatureRegex.Replace(requestAny, string.Empty);
            var privateKey = config.PfxPrivateKeyPath;
            var privateKeyPassword = config.PfxPrivateKeyPassword;

            if (!string.IsNullOrEmpty(privateKey))
            {
                //Удаляем мусорный ElementID для необходимых тегов, если он есть
                var i = 0;
                foreach (var element in PosibleElements)
                {
                    // Clears an ElementID already present in each opening tag of this element, so
                    // the numbering below starts clean.
                    request = Regex.Replace(request,
                        "(<" + element + "Request[^>]*)ElementID=\"[^\"]*\"([^>]*>)",
                        "$1$2",
                        RegexOptions.Multiline);

                    // Matches an opening tag of this element that has no ElementID. Because each
                    // replace is limited to one tag, the loop numbers one tag per pass until the
                    // text stops changing.
                    var regex = new Regex("(<" + element + "Request)" + "((((?!ElementID)[^>])*)>)");

                    while (true)
                    {
                        // i is shared across all element names, so ids are unique within the
                        // request. Two PaymentRequest tags followed by one RefundRequest get 0, 1
                        // and 2.
                        var newRequest = regex.Replace(request, $"$1 ElementID=\"{i++}\"$2", 1);

                        if (newRequest == request)
                        {
                            break;
                        }

                        request = newRequest;
                    }
                }

                var matches = GetMessageRegex.Matches(request);

                // With no element carrying an ElementID, no certificate is loaded. The request is
                // returned with old signatures removed and ids renumbered, but unsigned.
                if (matches.Count > 0)
                {
                    // The PFX file is read on every signed request, and the password is passed
                    // only when one is configured.
                    var rowRootCertificate = File.ReadAllBytes(privateKey);
                    var rootCertificate = !string.IsNullOrEmpty(privateKeyPassword)
                        ? new X509Certificate2(rowRootCertificate, privateKeyPassword)
                        : new X509Certificate2(rowRootCertificate);

                    // The cast requires the certificate's private key to be an
                    // RSACryptoServiceProvider; any other key type makes it throw.
                    using (var rsa = (RSACryptoServiceProvider)rootCertificate.PrivateKey)
                    {
                        foreach (Match match in matches)
                        {
                            var id = match.Groups[2].Value;
                            var signature = XmlMessageSigningHelper.Sign(match.Value, rsa);
                            newRequestSb.Append("<Signature ElementID=\"" + id + "\" Signature=\"" + signature + "\" />\r\n");

                            logger.LogEvent("XMLProcessor-Com-To-Processing", EventType.Debug, "Sign adding", signature);

                            requestTiming?.AddTimestamp("signed");
                        }
                    }

                    newRequestSb.Append("</Signatures>");
                    var closeVersionRegex = new Regex(closeVersionTag);

                    // A Signatures block is inserted after every closing Version tag; if the
                    // request has none, the signatures are computed but never inserted.
                    return closeVersionRegex.Replace(request, newRequestSb.ToString());
                }
                              
                logger.LogEvent("XMLProcessor-Com-To-Processing", EventType.Debug, "Add sign", "нет сообщений для добавлении подписи");
            }

            return request;
        }

        /// <summary>
        /// A response with signatures must have every ElementID element verified against the public
        /// key. A response without signatures passes only when no key path is set or it has no
        /// ElementID elements.
        /// </summary>
        public static void Check(string responseString, ClientConfiguration config, Logger.Logger logger)
        {
            var sigCollection = GetSignatureRegex.Matches(responseString);

            if (sigCollection.Count > 0)
            {
                Dictionary<string, string> md = new Dictionary<string, string>();
                
                foreach (Match sigElement in sigCollection)
                {
                    // Group 1 is the id and group 2 the signature, so md maps id to signature; a
                    // repeated id keeps the last signature.
                    var sigText = sigElement.Groups[1].Value;
                    var sigNum = sigElement.Groups[2].Value;
                    if (!string.IsNullOrEmpty(sigText) && !string.IsNullOrEmpty(sigNum))
                    {
                        md[sigText] = sigNum;
                    }
                    else
                    {
                        logger.LogEvent("XMLProcessor-Com-To-Processing", EventType.Debug, "Sign error", "SendRequest32: не найдено сообщений, соответствующих сигнатуре");
                        throw new Exception("SendRequest32: не найдено сообщений, соответствующих сигнатуре");
                    }
                }

                // Each ElementID element needs an entry in md; an element whose id has no
                // signature makes the lookup throw KeyNotFoundException.
                var matches  = GetMessageRegex.Matches(responseString);
                foreach (Match m in matches)
                {
                    if (!string.IsNullOrEmpty(config.CaldavexPemPublicKeyPath))
                    {
                        // The key file is read and parsed again for each element verified. Its
                        // text is passed as UTF-8 bytes to X509Certificate2, so the file must hold
                        // a certificate.
                        var publicKeyStr = File.ReadAllText(config.CaldavexPemPublicKeyPath, Encoding.UTF8);
                        var publicKey = Encoding.UTF8.GetBytes(publicKeyStr);
                        var x509PublicKey = new X509Certificate2(publicKey);
                        var rsaPublicKey = (RSACryptoServiceProvider)x509PublicKey.PublicKey.Key;
                        bool Result = XmlMessageSigningHelper.VerifySignature(m.Value, md[m.Groups[2].Value], rsaPublicKey);

                        if (Result == false)
                        {
                            logger.LogEvent("XMLProcessor-Com-To-Processing", EventType.Debug, "Sign error", "ЭЦП: подлинность не подтверждена");
                            throw new Exception("ЭЦП: подлинность не подтверждена");
                        }
                    }
                    else
                    {
                        logger.LogEvent("XMLProcessor-Com-To-Processing", EventType.Debug, "Sign error", "Публичный ключ для проверки ЭЦП не найден, проверьте настройки");
                        throw new Exception("Публичный ключ для проверки ЭЦП не найден, проверьте настройки");
                    }                    
                }

                logger.LogEvent("XMLProcessor-Com-To-Processing", EventType.Debug, "Sign", "ЭЦП: подлинность подтвержденa");
            }
            else
            {
                logger.LogEvent("XMLProcessor-Com-To-Processing", EventType.Debug, "Sign", "SendRequest32: в ответе отсутсвует ЭЦП");
                // A missing signature is tolerated only when no public key path is set or the
                // response contains no ElementID elements.
                if (!string.IsNullOrEmpty(config.CaldavexPemPublicKeyPath) && GetMessageRegex.Matches(responseString).Count > 0)
                {
                    throw new Exception("SendRequest32: в ответе отсутсвует ЭЦП");
                }
            }
        }        
    }
}
