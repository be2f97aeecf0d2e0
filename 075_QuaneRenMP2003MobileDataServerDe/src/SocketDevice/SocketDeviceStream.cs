using System;
using System.IO;
using System.Net.Sockets;

using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;

namespace QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice
{
    /// <summary>
    /// Stream over the socket of a device connection (TCP or IrDA). The timeout overloads read
    /// or write the whole count or throw: a timeout or a connection closed by the other side
    /// ends in SocketDeviceException. Closing the stream closes the socket.
    /// </summary>
    public class SocketDeviceStream : DeviceStream
    {
        private Socket socket;

        public SocketDeviceStream(Socket socket)
        {
            this.socket = socket;
        }

        public override bool CanRead { get { return this.socket != null; } }
        public override bool CanWrite { get { return this.socket != null; } }
        public override bool CanSeek { get { return false; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Flush() { }

        /// <summary>Reads what has come, at least one byte; 0 when the connection is closed.</summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            return GetSocket().Receive(buffer, offset, count, SocketFlags.None);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            Socket s = GetSocket();
            while (count > 0)
            {
                int sent = s.Send(buffer, offset, count, SocketFlags.None);
                offset += sent;
                count -= sent;
            }
        }

        /// <summary>Drops what has come and not been read yet.</summary>
        public override void Reset()
        {
            Socket s = GetSocket();
            byte[] drop = new byte[1024];
            while (s.Available > 0)
            {
                if (s.Receive(drop, 0, Math.Min(drop.Length, s.Available), SocketFlags.None) == 0)
                {
                    break;
                }
            }
        }

        /// <summary>Reads exactly size bytes, waiting at most microSeconds for each part.</summary>
        public override int Read(byte[] buffer, int offset, int size, int microSeconds)
        {
            Socket s = GetSocket();
            int done = 0;
            while (done < size)
            {
                if (!s.Poll(microSeconds, SelectMode.SelectRead))
                {
                    throw new SocketDeviceException(CultureStrings.ReadTimeout);
                }
                int read = s.Receive(buffer, offset + done, size - done, SocketFlags.None);
                if (read == 0)
                {
                    throw new SocketDeviceException(CultureStrings.ConnectionClosed);
                }
                done += read;
            }
            return done;
        }

        /// <summary>Writes size bytes, waiting at most microSeconds for the socket to take each part.</summary>
        public override void Write(byte[] buffer, int offset, int size, int microSeconds)
        {
            Socket s = GetSocket();
            int done = 0;
            while (done < size)
            {
                if (!s.Poll(microSeconds, SelectMode.SelectWrite))
                {
                    throw new SocketDeviceException(CultureStrings.WriteTimeout);
                }
                done += s.Send(buffer, offset + done, size - done, SocketFlags.None);
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this.socket != null)
                {
                    try
                    {
                        this.socket.Shutdown(SocketShutdown.Both);
                    }
                    catch (SocketException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                    this.socket.Close();
                    this.socket = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private Socket GetSocket()
        {
            Socket s = this.socket;
            if (s == null)
            {
                throw new ObjectDisposedException(GetType().ToString());
            }
            return s;
        }
    }
}
