/*
 * Sends one request over a fresh TCP connection and returns the reply. Each call starts a one-shot
 * timer, then connects, sends, reads until the first BER-TLV object in the reply is complete,
 * stops the timer and closes the socket. The socket and timer live in fields that each call
 * replaces, so calls must not overlap. When the timer fires first, it closes the socket, which
 * makes the blocked read fail and sends the call through its catch block.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Timers;

namespace AlnoTec
{
    class TrposClient
    {
        private bool _clientRuning;
        private Socket _clientSocket;

        private readonly IPAddress _ipAddress;
        private IPEndPoint _ipEndPoint;
        private readonly int _port;
        private readonly int _timeOut;

        private Timer _timer;

        public bool ClientRuning
        {
            get { return _clientRuning; }
        }

        /// <summary>
        /// Null or empty addresses are rejected here. Anything else must parse as an IP literal,
        /// because host names are not resolved.
        /// </summary>
        internal TrposClient(string ipAddress, int port, int timeOut)
        {

            if (string.IsNullOrEmpty(ipAddress))
            {
                throw new ArgumentException("IpAddress");
            }

            _ipAddress = IPAddress.Parse(ipAddress);
            _port = port;
            _timeOut = timeOut;
        }

        internal byte[] SendAndReceiveMessage(byte[] message)
        {
            try
            {
                // The timer starts before Connect, so the timeout covers connecting, sending and
                // receiving together.
                TimerInitialize(_timeOut);
                Connect();
                Sender(message);
                byte[] receiverByteMessages = Receiver();
                StopTimer();
                Disconnect();
                return receiverByteMessages;
            }
            catch (Exception e)
            {
                // Any failure closes the socket and the timer and is thrown again as a plain
                // Exception that keeps only the message.
                Disconnect();
                StopTimer();
                throw new Exception(e.Message);
            }
        }

        private void Connect()
        {
            _ipEndPoint = new IPEndPoint(_ipAddress, _port);
            _clientSocket = new Socket(_ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            _clientSocket.Connect(_ipEndPoint);
            _clientRuning = true;
        }

        private void Sender(byte[] message)
        {
            _clientSocket.Send(message);
        }

        private byte[] Receiver()
        {
            if (_clientSocket.Connected)
            {
                // Each read fills at most 64 KiB, and the loop joins the pieces in the memory
                // stream.
                byte[] receiveBytes = new byte[65536];
                // The first Receive blocks for the reply; further reads go on until the reply's
                // TLV object is whole (its length is in its header) or the host closes.
                using (var stream = new MemoryStream())
                {
                    int bytesRec;
                    do
                    {
                        // A return of 0 means the host closed the connection, which ends the loop
                        // with whatever has arrived so far.
                        bytesRec = _clientSocket.Receive(receiveBytes);
                        stream.Write(ChangeToCorrect(receiveBytes, bytesRec), 0, bytesRec);
                    } while (bytesRec > 0 && !ReplyComplete(stream.ToArray()));
                    return stream.ToArray();
                }
            }
            return new byte[0];
        }

        /// <summary>
        /// Whether the bytes hold the whole first TLV object of the reply (tag, length, value),
        /// the padding bytes 0x00 and 0xFF before it skipped.
        /// </summary>
        private static bool ReplyComplete(byte[] data)
        {
            int pos = 0;
            while (pos < data.Length && (data[pos] == 0x00 || data[pos] == 0xFF))
                pos++;
            if (pos >= data.Length)
                return false;
            // If the low five bits of the first tag byte are all set, the tag continues in further
            // bytes for as long as bit 7 is set.
            if ((data[pos++] & 0x1F) == 0x1F)
                while (pos < data.Length && (data[pos++] & 0x80) != 0) { }
            if (pos >= data.Length)
                return false;
            int length = data[pos++];
            // Long form: the low seven bits give how many big-endian length bytes follow. For
            // example, 0x82 0x01 0x2C means a length of 300.
            if (length > 0x7F)
            {
                int lengthBytes = length & 0x7F;
                if (pos + lengthBytes > data.Length)
                    return false;
                for (length = 0; lengthBytes > 0; lengthBytes--)
                    length = (length << 8) | data[pos++];
            }
            // Bytes after the object are allowed, so a reply with trailing data still counts as
            // complete.
            return pos + length <= data.Length;
        }

        /// <summary>
        /// Copies only the bytes actually received in this read out of the shared buffer.
        /// </summary>
        private static byte[] ChangeToCorrect(byte[] message, int length)
        {
            byte[] newMessage = new byte[length];

            for (int i = 0; i < length; i++)
                newMessage[i] = message[i];

            return newMessage;
        }

        private void Disconnect()
        {
            _clientRuning = false;
            _clientSocket.Close();
        }


        private void TimerInitialize(int interval = 180000)
        {
            // AutoReset false makes the timer fire at most once per call.
            _timer = new Timer(interval) {AutoReset = false};
            _timer.Elapsed += OnTimedEvent;
            _timer.Start();
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            // Runs on a timer thread. Closing the socket here is what ends a Receive that is still
            // waiting.
            Disconnect();
            StopTimer();
            throw new Exception("Истек интервал времени ожидания ответа от ppServer");
        }

        private void StopTimer()
        {
            // Stopping before Close prevents a later Elapsed event. The catch path can call this a
            // second time after the timer has fired.
            _timer.Stop();
            _timer.Close();
        }
    }
}
