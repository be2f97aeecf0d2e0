using System;
using System.Net.Sockets;

namespace CustomDiscount.A1
{
    /// <summary>
    /// Помошник сокетов
    /// </summary>
    public static class SockeHelper
    {
        /// <summary>
        /// Four bytes despite the name, because each field of the Windows tcp_keepalive structure
        /// is a 32-bit u_long.
        /// </summary>
        private const int BytesPerLong = 4; // 32 / 8
        private const int BitsPerByte = 8;
        /// <summary>
        /// Проверка на наличие TCP, UDP соединения
        /// </summary>
        /// <param name="socket">Сокет</param>
        /// <returns>True - соединение наличествует</returns>
        public static bool IsConnected(Socket socket)
        {
            try
            {
                // Poll waits 1000 microseconds (1 ms). A readable socket with no bytes available
                // means the peer closed the connection, so that case counts as disconnected.
                return !(socket.Poll(1000, SelectMode.SelectRead) && (socket.Available == 0));
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Установка опций проверки наличия TCP соединения
        /// </summary>
        /// <param name="socket">Сокет</param>
        /// <param name="time">Время ожидания в миллисекундах (0-игнорировать)</param>
        /// <param name="interval">Интервал проверки в миллисекундах (0-игнорировать)</param>
        /// <returns>true-параметры установлены</returns>
        public static bool SetKeepAlive(Socket socket, ulong time, ulong interval)
        {
            try
            {
                // Resulting structure
                ulong[] inOptionValues = new ulong[] {
                    (time == 0 || interval == 0) ? (ulong)0 : (ulong)1, // вкл -> 1 or 0
                    time,           // Время ожидания в миллисекундах
                    interval        // Интервал проверки в миллисекундах
                };

                // Create bytestring to hold the values
                byte[] inValue = new byte[BytesPerLong * 3];

                // Each value is written little-endian, and only its low 32 bits are kept. For
                // example, time 1000 (0x3E8) becomes E8 03 00 00.
                for (int i = 0; i < inOptionValues.Length; i++)
                {
                    inValue[(i * BytesPerLong) + 3] = (byte)((inOptionValues[i] >> ((BytesPerLong - 1) * BitsPerByte)) & 0xff);
                    inValue[(i * BytesPerLong) + 2] = (byte)((inOptionValues[i] >> ((BytesPerLong - 2) * BitsPerByte)) & 0xff);
                    inValue[(i * BytesPerLong) + 1] = (byte)((inOptionValues[i] >> ((BytesPerLong - 3) * BitsPerByte)) & 0xff);
                    inValue[(i * BytesPerLong) + 0] = (byte)((inOptionValues[i] >> ((BytesPerLong - 4) * BitsPerByte)) & 0xff);
                }
                // Create bytestring to hold the values
                byte[] outValue = BitConverter.GetBytes((int)0);

                // Set Keep-Alive
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);

                // Write SIO_VALS to Socket IOControl
                socket.IOControl(IOControlCode.KeepAliveValues, inValue, outValue);
            }
            catch (SocketException)
            {
                // Only SocketException is turned into false. Other exceptions propagate to the
                // caller.
                return false;
            }

            return true;
        }

    }
}
