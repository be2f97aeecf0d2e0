/*
 * Static helpers that turn a length, a hex string or a character string into the raw bytes of an
 * outgoing message.
 */
using System.Collections.Generic;
using System.Globalization;

namespace AlnoTec
{
    class HelperOperations
    {
        /// <summary>
        /// The length is written as big-endian hex bytes, one byte up to 255 and two above. For
        /// example, 200 gives "C8" and {0xC8}, and 300 gives "12C", padded to "012C", giving {0x01,
        /// 0x2C}.
        /// </summary>
        internal static byte[] LengthToByteArray(int length)
        {
            if (length > 255)
            {
                return ConvertStringToByteNex(length.ToString("X").PadLeft(4, '0'));
            }
            return ConvertStringToByteNex(length.ToString("X").PadLeft(2, '0'));
        }
        internal static byte[] ConvertStringToByteNex(string message)
        {
            // The string must hold an even number of hex digits. With an odd length, the last
            // Substring asks for two characters where only one remains, and it throws.
            int bytesCount = message.Length / 2;

            byte[] sendingBytes = new byte[bytesCount];

            for (int i = 0; i < message.Length; i += 2)
            {
                sendingBytes[i / 2] = byte.Parse(message.Substring(i, 2), NumberStyles.HexNumber);
            }

            return sendingBytes;
        }

        internal static byte[] StringToByte(string sourceString)
        {
            List<byte> targetByte = new List<byte>();

            for (int i = 0; i < sourceString.Length; i++)
            {
                // The cast keeps only the low 8 bits of each UTF-16 character, so any character
                // above U+00FF loses its high byte.
                targetByte.Add((byte) sourceString[i]);
            }

            return targetByte.ToArray();
        }
    }
}
