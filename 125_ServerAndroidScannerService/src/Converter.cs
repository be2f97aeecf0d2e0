/*
 * Converts images to and from bytes and frames TCP commands: PackCommand puts the command byte
 * before the UTF-8 data, and Pack prefixes a buffer with its 4-byte big-endian length.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using ServerAndroidScannerService.Commands;

namespace ServerAndroidScannerService
{
    /// <summary>
    /// Converter class
    /// </summary>
    public static class Converter
    {
        public static byte[] ImageToByteArray(Image imageIn)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Saves in the image's own format; any failure returns null, so callers must
                    // check for it.
                    imageIn.Save(ms, imageIn.RawFormat);
                    return ms.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Image ByteArrayToImage(byte[] byteArrayIn)
        {
            return Image.FromStream(new MemoryStream(byteArrayIn));
        }

        public static byte[] PackCommand(TcpCommand command)
        {
            var bytes = Encoding.UTF8.GetBytes(command.Data);
            var cmdBuffer = new byte[bytes.Length + 1];

            // The command code is cast to one byte; data "ab" gives the buffer [cmd, 0x61, 0x62].
            cmdBuffer[0] = (byte) command.MsgCmd;
            for (var i = 0; i < bytes.Length; i++)
                cmdBuffer[i + 1] = bytes[i];

            return Pack(cmdBuffer);
        }

        public static byte[] Pack(byte[] resultBuffer)
        {
            //4 first bytes is a command data length
            var dataLen = BitConverter.GetBytes(resultBuffer.Length);

            // Reversing on little-endian hosts makes the prefix big-endian, so a 3-byte buffer
            // gets 00 00 00 03.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(dataLen);

            var data = new byte[dataLen.Length + resultBuffer.Length];

            Buffer.BlockCopy(dataLen, 0, data, 0, dataLen.Length);
            Buffer.BlockCopy(resultBuffer, 0, data, dataLen.Length, resultBuffer.Length);
            return data;
        }
    }
}
