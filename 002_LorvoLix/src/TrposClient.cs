/*
 * Sends one request to a TCP host and returns the reply, opening a fresh connection for each call.
 * SendAndReceiveMessage starts a one-shot timer, connects and sends. It then reads until the
 * reply's first TLV object is complete or the host closes the connection, and finally stops the
 * timer and closes the socket. If the timer fires first it closes the socket, which makes the
 * blocked connect or read fail and sends the call into its catch path. The socket and timer fields
 * are replaced by each call, so two concurrent calls on one instance would share them.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Timers;

namespace LorvoLix
{
    internal class TrposClient
    {
        private readonly IPAddress _ipAddress;
        private readonly int _port;
        private IPEndPoint _ipEndPoint;
        private Socket _clientSocket;
        private bool _clientRuning;
        private readonly int _timeOut;
        private Timer _timer;

        public bool ClientRuning
        {
            get
            {
                return _clientRuning;
            }
        }
        
        /// <summary>
        /// The address must be a literal IP; IPAddress.Parse throws on a host name or on malformed
        /// text.
        /// </summary>
        internal TrposClient(string ipAddress, int port, int timeOut)
        {
            if (string.IsNullOrEmpty(ipAddress))
            {
                throw new ArgumentException("IpAddress");
            }

            _ipAddress = IPAddress.Parse(ipAddress);
            _port = port;
            // Timeout in milliseconds that each call passes to its timer.
            _timeOut = timeOut;
        }

        internal byte[] SendAndReceiveMessage(byte[] message)
        {
            try
            {
                TimerInitialize(_timeOut);
                Connect();
                Sender(message);
                var responceMessage = Receiver();
                StopTimer();
                Disconnect();
                return responceMessage;
            }
            catch (Exception ex)
            {
                Disconnect();
                StopTimer();
                // After closing the socket and stopping the timer, throws a new exception that
                // carries only the original message.
                throw new Exception(ex.Message);
            }
        }

        private void Connect()
        {
            _ipEndPoint = new IPEndPoint(_ipAddress, _port);
            _clientSocket = new Socket(_ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            _clientSocket.Connect(_ipEndPoint);
            // True from a successful connect until Disconnect.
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
                // Each Receive reads at most 64 KiB into this buffer.
                var bytes = new byte[65536];
                // The first Receive blocks for the reply; further reads go on until the reply's
                // TLV object is whole (its length is in its header) or the host closes.
                using (var stream = new MemoryStream())
                {
                    int bytesReceived;
                    do
                    {
                        bytesReceived = _clientSocket.Receive(bytes);
                        // Only the bytes just received are copied into the stream, so leftovers
                        // from earlier reads in the buffer are not repeated.
                        stream.Write(ChangeToCorrect(bytes, bytesReceived), 0, bytesReceived);
                    } while (bytesReceived > 0 && !ReplyComplete(stream.ToArray()));
                    return stream.ToArray();
                }
            }
            // Returns an empty reply if the socket is not connected.
            return new byte[0];
        }

        /// <summary>
        /// Whether the bytes hold the whole first TLV object of the reply (tag, length, value),
        /// the padding bytes 0x00 and 0xFF before it skipped.
        /// </summary>
        private static bool ReplyComplete(byte[] data)
        {
            var pos = 0;
            while (pos < data.Length && (data[pos] == 0x00 || data[pos] == 0xFF))
                pos++;
            if (pos >= data.Length)
                return false;
            // A first tag byte whose low five bits are all set starts a multi-byte tag, and the
            // following tag bytes go on while their top bit is set. Example: 9F 02 05 is tag 9F02
            // with length 5, complete once 8 bytes are present.
            if ((data[pos++] & 0x1F) == 0x1F)
                while (pos < data.Length && (data[pos++] & 0x80) != 0) { }
            if (pos >= data.Length)
                return false;
            int length = data[pos++];
            // Above 0x7F, the low seven bits give the number of length bytes that follow,
            // big-endian. Example: 6F 81 90 gives a length of 0x90 = 144, so the object is whole
            // at 3 + 144 = 147 bytes.
            if (length > 0x7F)
            {
                var lengthBytes = length & 0x7F;
                if (pos + lengthBytes > data.Length)
                    return false;
                for (length = 0; lengthBytes > 0; lengthBytes--)
                    length = (length << 8) | data[pos++];
            }
            return pos + length <= data.Length;
        }

        private static byte[] ChangeToCorrect(byte[] message, int length)
        {
            // Copies the first length bytes out of the receive buffer, which is reused on every
            // read.
            var correctBytes = new byte[length];
            for (var i = 0; i < length; i++)
            {
                correctBytes[i] = message[i];
            }
            return correctBytes;
        }

        private void Disconnect()
        {
            _clientRuning = false;
            // Also called from the timer handler on timeout, so a call in progress finds its
            // socket closed.
            _clientSocket.Close();
        }

        private void TimerInitialize(int interval = 180000)
        {
            // AutoReset false makes Elapsed fire at most once per call. The 180000 ms default is 3
            // minutes, but SendAndReceiveMessage always passes _timeOut.
            _timer = new Timer(interval) { AutoReset = false };
            _timer.Elapsed += OnTimedEvent;
            _timer.Start();
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            // Closing the socket here is what ends a blocked Connect or Receive on timeout. The
            // exception below is raised on the timer's thread, not on the thread that called
            // SendAndReceiveMessage.
            Disconnect();
            StopTimer();
            throw new Exception("Истек интервал времени ожидания ответа от ppServer");
        }

        private void StopTimer()
        {
            // Close releases the timer; each call creates a new one in TimerInitialize.
            _timer.Stop();
            _timer.Close();
        }}
}
