using System;
using System.Collections.Generic;

namespace QuaneRen.Devices.U3
{
    /// <summary>
    /// Packets of a U3 device (a COM to TCP/IP converter that connects to the U3 server).
    /// Every packet, either way, is one frame:
    ///   0xAA, operation, length (high byte, low byte), data (length bytes), check byte,
    /// where the check byte is the XOR of the operation, both length bytes and the data.
    /// From the device: DeviceID (data: the device number, high byte first), Ping (no data),
    /// RXD (bytes the device took from its serial port). To the device: TXD (bytes to write to its
    /// serial port), DTR (1 - on, 0 - off), Bus8 (one byte for its 8-bit bus), PingTimeout (how
    /// often, in seconds, the device pings).
    /// Add takes the stream byte by byte and raises PacketReceived for each whole frame; bytes
    /// before a start byte and frames with a wrong check byte are dropped.
    /// </summary>
    public class U3Parser
    {
        public const byte StartByte = 0xAA;

        #region operations
        public const byte OpDeviceID = (byte)OPType.DeviceID;
        public const byte OpPing = (byte)OPType.OP_Ping;
        public const byte OpRXD = 2;
        public const byte OpTXD = 3;
        public const byte OpDTR = 4;
        public const byte OpBus8 = 5;
        public const byte OpPingTimeout = 6;
        #endregion

        private enum State { Start, Operation, LengthHigh, LengthLow, Data, Check }

        private State state = State.Start;
        private byte operation;
        private int length;
        private byte check;
        private readonly List<byte> data = new List<byte>();

        public event EventHandler<U3ParserEventArgs> PacketReceived;

        /// <summary>
        /// Takes the next byte of the stream.
        /// </summary>
        public void Add(byte b)
        {
            switch (state)
            {
                case State.Start:
                    if (b == StartByte)
                        state = State.Operation;
                    break;
                case State.Operation:
                    operation = b;
                    check = b;
                    state = State.LengthHigh;
                    break;
                case State.LengthHigh:
                    length = b << 8;
                    check ^= b;
                    state = State.LengthLow;
                    break;
                case State.LengthLow:
                    length |= b;
                    check ^= b;
                    data.Clear();
                    state = length > 0 ? State.Data : State.Check;
                    break;
                case State.Data:
                    data.Add(b);
                    check ^= b;
                    if (data.Count == length)
                        state = State.Check;
                    break;
                case State.Check:
                    state = State.Start;
                    if (b == check)
                        OnPacketReceived(new U3ParserEventArgs((OPType)operation, data.ToArray()));
                    break;
            }
        }

        /// <summary>
        /// Drops a frame begun and not finished.
        /// </summary>
        public void Reset()
        {
            state = State.Start;
            data.Clear();
        }

        private void OnPacketReceived(U3ParserEventArgs args)
        {
            EventHandler<U3ParserEventArgs> temp = PacketReceived;
            if (temp != null)
                temp(this, args);
        }

        #region packets
        /// <summary>
        /// One frame of the operation with the data.
        /// </summary>
        public static byte[] Packet(byte operation, byte[] data, int offset, int count)
        {
            if (count > ushort.MaxValue)
                throw new U3Exception("U3 packet data longer than " + ushort.MaxValue.ToString());
            byte[] packet = new byte[count + 5];
            packet[0] = StartByte;
            packet[1] = operation;
            packet[2] = NumHelper.HiByte(count);
            packet[3] = NumHelper.LoByte(count);
            byte crc = (byte)(packet[1] ^ packet[2] ^ packet[3]);
            for (int i = 0; i < count; i++)
            {
                packet[4 + i] = data[offset + i];
                crc ^= data[offset + i];
            }
            packet[count + 4] = crc;
            return packet;
        }

        public static byte[] DTRPacket(bool setDTR)
        {
            return Packet(OpDTR, new byte[] { setDTR ? (byte)1 : (byte)0 }, 0, 1);
        }

        public static byte[] Bus8Packet(byte data)
        {
            return Packet(OpBus8, new byte[] { data }, 0, 1);
        }

        public static byte[] PingTimeout(byte pingTime)
        {
            return Packet(OpPingTimeout, new byte[] { pingTime }, 0, 1);
        }

        public static byte[] TXDPacket(byte[] data)
        {
            return TXDPacket(data, data.Length);
        }

        /// <summary>
        /// The first count bytes of data (all of them if there are fewer), in as many frames as
        /// the 16-bit length needs.
        /// </summary>
        public static byte[] TXDPacket(byte[] data, int count)
        {
            if (count > data.Length)
                count = data.Length;
            List<byte> result = new List<byte>();
            int offset = 0;
            do
            {
                int part = Math.Min(count - offset, ushort.MaxValue);
                result.AddRange(Packet(OpTXD, data, offset, part));
                offset += part;
            } while (offset < count);
            return result.ToArray();
        }
        #endregion
    }
}
