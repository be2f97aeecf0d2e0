/*
 * Validates a device license: the Base64 value is RSA-decrypted and its UTF-8 text must equal the
 * current key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace ImportMeltaZas.Security
{
    internal class LicenseHelper
    {
        public static bool IsDeviceLicenseValid(string value, string currentKey)
        {
            var rsaCsp = new RSACryptoServiceProvider();

            string privKey = "<RSAKeyValue>RSA_PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";

            rsaCsp.FromXmlString(privKey);

            // Uses PKCS#1 v1.5 padding; bad Base64 or foreign ciphertext throws instead of
            // returning false.
            var decryptedValue = rsaCsp.Decrypt(Convert.FromBase64String(value), false);

            string decriptedValue = Encoding.UTF8.GetString(decryptedValue);

            return decriptedValue.Equals(currentKey);
        }
    }
}
