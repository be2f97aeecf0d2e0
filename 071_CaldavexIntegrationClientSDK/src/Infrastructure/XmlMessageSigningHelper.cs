/*
 * Signs message text and checks signatures with RSA over a SHA-1 digest of the text's UTF-8 bytes,
 * passing signatures around as Base64 strings. Both sides must use exactly the same text, since
 * any changed character changes the digest.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public static class XmlMessageSigningHelper
    {
        public static string Sign(string xmlMessage, RSACryptoServiceProvider privateKey)
        {
            byte[] data = XmlMessageEncoding.GetBytes(xmlMessage);

            byte[] sign;
            using (SHA1CryptoServiceProvider sha1CryptoServiceProvider = new SHA1CryptoServiceProvider())
            {
                // SignData hashes the bytes and signs the digest with PKCS#1 v1.5 padding.
                sign = privateKey.SignData(data, sha1CryptoServiceProvider);
            }

            string base64Sign = Convert.ToBase64String(sign);

            return base64Sign;
        }

        public static bool VerifySignature(string xmlMessage, string base64Signature, RSACryptoServiceProvider publicKey)
        {
            byte[] data = XmlMessageEncoding.GetBytes(xmlMessage);
            // Text that is not valid Base64 throws FormatException before any check is made.
            byte[] sign = Convert.FromBase64String(base64Signature);

            bool result = publicKey.VerifyData(data, new SHA1CryptoServiceProvider(), sign);

            return result;
        }
    }
}
