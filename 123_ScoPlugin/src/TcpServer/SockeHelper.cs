/*
 * Helper methods for the TCP server's sockets. IsConnected tests whether a peer is still connected
 * by polling the socket for readability. SetKeepAlive turns on socket keep-alive and passes a
 * 12-byte structure to IOControl. That structure holds three 32-bit little-endian values: an
 * on/off flag, the idle time and the probe interval. Both methods turn a SocketException into
 * false instead of throwing.
 */
using System;
using System.Net.Sockets;
using System.Text;

namespace ScoPlugin.TcpServer
{
    public static class SockeHelper
    {
        /// <summary>
        /// Проверка активности сокета
        /// </summary>
        public static bool IsConnected(Socket socket)
        {
            try
            {
                // If the socket polls readable within 1000 microseconds but has zero bytes
                // available, the peer has closed the connection, so the method returns false.
                // Every other result counts as connected.
                return !(socket.Poll(1000, SelectMode.SelectRead) && (socket.Available == 0));
            }
            catch (SocketException)
            {
                return false;
            }
        }


        /// <summary>
        /// Each value is packed into four bytes, so only the low 32 bits of each ulong reach the
        /// socket.
        /// </summary>
        const int BytesPerLong = 4; // 32 / 8
        const int BitsPerByte = 8;

        public static bool SetKeepAlive(Socket socket, ulong time, ulong interval)
        {
            try
            {
                // Array to hold input values
                var input = new[]
                {
                    (time == 0 || interval == 0) ? 0UL : 1UL, //UseKeepAlive
                    time, //TimeTillKeepAlive
                    interval, //IntervalBetweenKeepAlives
                };

                // Pack input into byte struct
                byte[] inValue = new byte[3 * BytesPerLong];
                // Bytes are written lowest first (little-endian). For example, a time of 5000
                // (0x1388) fills offsets 4 to 7 with 0x88, 0x13, 0, 0.
                for (int i = 0; i < input.Length; i++)
                {
                    inValue[i * BytesPerLong + 3] = (byte)((input[i] >> ((BytesPerLong - 1) * BitsPerByte)) & 0xff);
                    inValue[i * BytesPerLong + 2] = (byte)((input[i] >> ((BytesPerLong - 2) * BitsPerByte)) & 0xff);
                    inValue[i * BytesPerLong + 1] = (byte)((input[i] >> ((BytesPerLong - 3) * BitsPerByte)) & 0xff);
                    inValue[i * BytesPerLong + 0] = (byte)((input[i] >> ((BytesPerLong - 4) * BitsPerByte)) & 0xff);
                }

                // Create bytestruct for result (bytes pending on server socket)
                byte[] outValue = BitConverter.GetBytes(0);

                // Write SIO_VALS to Socket IOControl
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                // Sends the packed flag, time and interval. The flag is 0 whenever time or
                // interval is 0.
                socket.IOControl(IOControlCode.KeepAliveValues, inValue, outValue);
            }
            catch (SocketException)
            {
                // Only a SocketException is turned into false.
                return false;
            }

            return true;
        }
    }
}
