/*
 * Byte helpers for building messages: length prefixes derived from hex digits, hex text to bytes,
 * and text to one byte per character.
 */
using System;
using System.Collections.Generic;

namespace LorvoLix
{
    internal class HelperOperations
    {
        /// <summary>
        /// Encodes a length as one byte up to 255 and as two big-endian bytes above that. Example:
        /// 200 gives C8 and {0xC8}; 300 gives 12C, padded to 012C, and {0x01, 0x2C}.
        /// </summary>
        internal static byte[] LengthToByteArray(int length)
        {
            if (length > Byte.MaxValue)
            {
                return ConvertStringToByteNex(length.ToString("X").PadLeft(4, '0'));
            }
            return ConvertStringToByteNex(length.ToString("X").PadLeft(2, '0'));
        }

        /// <summary>
        /// Конвертация строки из шестнадцатеричных символов в массив байт
        /// </summary>
        internal static byte[] ConvertStringToByteNex( string message )
        {
            // Each pair of hex digits becomes one byte, e.g. 1A2B gives {0x1A, 0x2B}. With an
            // odd-length string, the last Substring call throws.
            var arrayBytes = new byte[message.Length / 2];
            for (var i = 0; i < message.Length; i += 2)
            {
                arrayBytes[i / 2] = Byte.Parse(message.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
            }

            return arrayBytes;
        }

        /// <summary>
        /// Перевод строки в массив байт
        /// </summary>
        internal static byte[] StringToByte(string sourceString)
        {
            var arrayBytes = new List<byte>();
            for (var i = 0; i < sourceString.Length; i++)
            {
                // Each char is cast to a byte, so only its low 8 bits are kept, e.g. 'A' gives
                // 0x41.
                arrayBytes.Add((byte)sourceString[i]);
            }
            return arrayBytes.ToArray();
        }
    }
}
