/*
 * Holds a message command code and its string payload, and gives derived commands a helper that
 * frames a JSON string for sending as a four-byte big-endian length prefix followed by its UTF-8
 * bytes.
 */
using ServerAndroidScannerService.Dtos;
using ServerAndroidScannerService.Enums;
using System;
using System.Text;

namespace ServerAndroidScannerService.Commands
{
    public class TcpCommand
    {
        public MsgCmd MsgCmd;
        public string Data;

        public TcpCommand(MsgCmd cmd, string data)
        {
            MsgCmd = cmd;
            Data = data;
        }

        protected byte[] JsonToBytes(string json)
        {
            byte[] data = Encoding.UTF8.GetBytes(json);

            // GetBytes on an int gives four bytes in machine order, so on little-endian hosts they
            // are reversed to big-endian; a 5-byte payload gets the prefix 00 00 00 05.
            byte[] dataLen = BitConverter.GetBytes(data.Length);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(dataLen);

            byte[] buffer = new byte[dataLen.Length + data.Length];
            Buffer.BlockCopy(dataLen, 0, buffer, 0, dataLen.Length);
            Buffer.BlockCopy(data, 0, buffer, dataLen.Length, data.Length);

            return buffer;
        }
    }
}
