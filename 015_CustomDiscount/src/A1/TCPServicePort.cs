/*
 * Sends one request per call over a fresh TCP connection and returns the reply. The payload is
 * wrapped between header byte 0x02 and footer byte 0x03. The constructor parses a "host:port"
 * string. SendRequest runs Connect, which retries for about two seconds, then WriteData, which
 * frames and sends the payload, then ReadData. ReadData collects incoming bytes until a footer
 * arrives or five seconds pass, and returns what lies between the first header and the last
 * footer.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace CustomDiscount.A1
{
    /// <summary>
    /// Порт обмена по TCP
    /// </summary>
    public class TCPServicePort
    {
        private string _host;
        private int _port;
        private byte _header = 0x02;
        private byte _footer = 0x03;
        /// <summary>
        /// Порт обмена по TCP
        /// </summary>
        /// <param name="address">адрес подключения</param>
        public TCPServicePort(string address)
        {
            string[] parts = address.Split(':');
            if (parts.Length != 2)
                throw new ArgumentException($"Неверно задан адрес подключения! [{address}]");
            try
            {
                _host = parts[0];
                _port = int.Parse(parts[1]);
            }
            catch (Exception ex)
            {
                // A port that int.Parse rejects is reported with the same ArgumentException
                // message, with the parse error kept as the inner exception.
                throw new ArgumentException($"Неверно задан адрес подключения! [{address}]", ex);
            }
        }
        /// <summary>
        /// Отослать данные
        /// </summary>
        /// <param name="writeData">Данные для записи</param>
        /// <returns>Данные для чтения</returns>
        public byte[] SendRequest(byte[] writeData)
        {
            TcpClient client = Connect();
            byte[] readData = null;
            using (NetworkStream stream = client.GetStream())
            {
                WriteData(stream, writeData);
                readData = ReadData(stream, client);
            }
            return readData;
        }
        /// <summary>
        /// Записать все данные
        /// </summary>
        /// <param name="stream">поток для записи</param>
        /// <param name="data">данные для записи</param>
        private void WriteData(NetworkStream stream, byte[] data)
        {
            stream.WriteTimeout = 5000;

            // The frame is two bytes longer than the payload. For example, payload 41 42 43 is
            // sent as 02 41 42 43 03. The payload is not escaped, so a 0x02 or 0x03 inside it is
            // sent as is.
            byte[] wrireDataFull = new byte[data.Length + 2];
            wrireDataFull[0] = _header;
            data.CopyTo(wrireDataFull, 1);
            wrireDataFull[data.Length + 1] = _footer;

            stream.Write(wrireDataFull, 0, wrireDataFull.Length);
        }

        /// <summary>
        /// Прочитать все данные
        /// </summary>
        /// <param name="stream">поток для чтения</param>
        /// <param name="client">Подключение</param>
        /// <returns>данные</returns>
        private byte[] ReadData(NetworkStream stream, TcpClient client)
        {
            // Each Read blocks for at most 5000 ms. The while condition separately bounds the
            // whole loop to about five seconds.
            stream.ReadTimeout = 5000;
            List<byte> readData = new List<byte>();
            int readBufferSize = 1024;
            byte[] readBuffer = new byte[readBufferSize];

            DateTime startTime = DateTime.Now;
            int readBytes;
            // The 5-second limit is checked between iterations; ReadTimeout bounds each Read call.
            while ((DateTime.Now - startTime).TotalSeconds <= 5)
            {
                // While the socket is not reported as connected, the loop waits 10 ms and polls
                // again until the time limit ends it.
                if (!SockeHelper.IsConnected(client.Client))
                {
                    Thread.Sleep(10);
                    continue;
                }

                readBytes = stream.Read(readBuffer, 0, readBufferSize);

                if (readBytes == 0)
                {
                    Thread.Sleep(10);
                    continue;
                }

                byte[] portion = new byte[readBytes];
                Array.Copy(readBuffer, portion, readBytes);
                readData.AddRange(portion);

                // No footer byte yet means the reply is incomplete, so the loop reads again and
                // keeps appending to readData.
                if (Array.IndexOf(readBuffer, _footer) < 0)
                {
                    Thread.Sleep(10);
                    continue;
                }
                // For example, accumulated bytes 02 41 42 03 give startIndex 0 and endIndex 3, so
                // resultData has 3 - 0 - 1 = 2 bytes: 41 42.
                int startIndex = readData.IndexOf(_header);
                int endIndex = readData.LastIndexOf(_footer);
                if (startIndex < 0 || endIndex < 0)
                    throw new Exception("Не найдены байт начала или конца пакета");

                byte[] resultData = new byte[endIndex - startIndex - 1];
                readData.CopyTo(startIndex + 1, resultData, 0, resultData.Length);

                return resultData;
            }

            // Reached when five seconds pass without a Read that contains a footer.
            throw new Exception("Превышено время чтения");
        }

        /// <summary>
        /// Подключиться к ТСР серверу
        /// </summary>
        /// <returns></returns>
        private TcpClient Connect()
        {
            DateTime startTime = DateTime.Now;
            TcpClient r = new TcpClient();
            // Keep-alive starts probing after 1000 ms idle and then probes every 10 ms.
            SockeHelper.SetKeepAlive(r.Client, 1000, 10);
            while (true)
            {
                try
                {
                    r.Connect(_host, _port);
                    return r;
                }
                catch (SocketException)
                {
                    // Failed attempts are retried every 500 ms while less than two seconds have
                    // passed since the first one; the first failure after that is rethrown to the
                    // caller.
                    if ((DateTime.Now - startTime).TotalSeconds <= 2)
                    {
                        Thread.Sleep(500);
                        continue;
                    }
                    throw;
                }
            }
        }
    }
}
