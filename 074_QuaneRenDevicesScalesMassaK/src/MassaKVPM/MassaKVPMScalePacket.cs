/*
 * Builds and parses the byte frames exchanged with the scale. An outgoing packet is set up through
 * the first constructor, AddFilesMask and the Add* methods, which append little-endian integers
 * and code page 1251 strings to a payload buffer. Reading PacketData then assembles the frame in
 * this order: header, two-byte length, command-specific system bytes, the payload wrapped with
 * record number and length, and a 16-bit CRC. An incoming frame goes to the byte-array
 * constructor, which checks header, length and CRC before exposing the command and the bytes after
 * it. PacketData rebuilds the frame on every read, so later Add* calls change its result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaneRen.Devices;

namespace QuaneRen.Devices.Scales.MassaK.MassaKVPM
{
    /// <summary>
    /// Command byte placed first in the system data of a frame and read back from the same position
    /// when parsing; a reply byte outside this list is still cast to this type unchanged.
    /// </summary>
    enum MassaKVPMScaleCommand : byte
    {
        NACK = 0xF0,
        GetStatus = 0x80,
        FileStatus = 0x40,
        ResetFiles = 0x81,
        ACKResetFiles = 0x41,
        WriteFile = 0x82,
        ACKWriteFile = 0x42,
        BadWriteFile = 0x43,
        ReadFile = 0x85,
        ACKReadFile = 0x45,
        BadReadFile = 0x46,
        UDPPoll = 0x00
    }

	/// <summary>
	/// File numbers sent as a single byte after a WriteFile or ReadFile command.
	/// </summary>
	enum MassaKVPMScaleFiles : byte
	{
		None = 0,
		Article = 1,
		Format = 2, 
		Barcode = 3,
		Logo = 4,
		Text = 5,
		Keyboard = 6,
		Total = 7,
		AddArticle = 101
	}

	/// <summary>
	/// Bit n-1 stands for file number n of MassaKVPMScaleFiles, e.g. Text (5) is 0x10; ResetFiles
	/// sends the combined mask as four little-endian bytes.
	/// </summary>
	[Flags]
	enum MassaKVPMScaleFilesMask : uint
	{
		Article		= 0x00000001,
		Format		= 0x00000002,
		Barcode		= 0x00000004,
		Logo		= 0x00000008,
		Text		= 0x00000010,
		Keyboard	= 0x00000020,
		Total		= 0x00000040
	}
	
	class MassaKVPMScalePacket
    {
        #region Поля для хранения

        private MassaKVPMScaleCommand command;
        private int recordNumber;
        private MassaKVPMScaleFiles fileType;
        private MassaKVPMScaleFilesMask fileTypeMask;

        /// <summary>
        /// Payload appended by the Add* methods; while it is empty, RecordData contributes nothing
        /// to the frame.
        /// </summary>
        private List<byte> recordData = new List<byte>();
        /// <summary>
        /// Fixed three-byte prefix of every frame; parsing rejects input whose first bytes differ,
        /// and the CRC does not cover it.
        /// </summary>
        private Byte[] packetHeader = { 0xF8, 0x55, 0xCE };
        /// <summary>
        /// Stays empty until a received frame is parsed, so packets built for sending return a
        /// zero-length array.
        /// </summary>
        private byte[] responseData = new byte[0];

        #endregion

        #region Конструкторы

        public MassaKVPMScalePacket(MassaKVPMScaleCommand command, int recordNumber, 
			MassaKVPMScaleFiles fileType)
        {
            this.command = command;
            this.recordNumber = recordNumber;
			this.fileType = fileType;
        }

        /// <summary>
        /// Throws DeviceException if the frame fails any structural or CRC check.
        /// </summary>
        public MassaKVPMScalePacket(byte[] data)
        {
            ParsePacketData(data);
        }

        #endregion

        #region Публичные свойства

        public byte[] ResponseData
        {
            get { return responseData; }
        }

        public MassaKVPMScaleCommand Command
        {
            get { return command; }
        }

        public byte[] PacketData
        {
            get { return CreatePacket(); }
        }

        #endregion

        #region Публичные функции

		public void AddFilesMask(MassaKVPMScaleFilesMask fileTypeMask)
		{
			this.fileTypeMask = fileTypeMask;
		}

        public void AddByte(byte data)
        {
            recordData.Add(data);
        }

        public void AddInt16(Int16 data)
        {
            recordData.AddRange(new List<byte>(Int16ToByteArray(data)));
        }

        public void AddInt32(Int32 data)
        {
            recordData.AddRange(new List<byte>(Int32ToByteArray(data)));
        }

        /// <summary>
        /// Writes a zero byte, the character count as one byte, the code page 1251 bytes and a
        /// trailing 0x0D; "AB" becomes 00 02 41 42 0D. The count byte keeps only the low eight bits
        /// of the length.
        /// </summary>
        public void AddString(string data)
        {
            recordData.Add(0);
            recordData.Add((byte)data.Length);
            recordData.AddRange(new List<byte>(StringToByteArray(data)));
            recordData.Add(0x0D);
        }

		/// <summary>
		/// Appends only the encoded bytes, with no length prefix or terminator.
		/// </summary>
		public void AddFixedString(string data)
		{
			recordData.AddRange(new List<byte>(StringToByteArray(data)));
		}

        /// <summary>
        /// Reads two bytes little-endian: bytes 34 12 at startPos give 0x1234; values of 0x8000 and
        /// above come back negative.
        /// </summary>
        public Int16 ByteArrayToInt16(byte[] source, int startPos)
        {
            int value = 0;

            value |= (source[startPos + 1] << 8);
            value |= source[startPos];

            return (Int16)value;
        }

        /// <summary>
        /// Reads four bytes little-endian, lowest byte first: 78 56 34 12 gives 0x12345678.
        /// </summary>
        public Int32 ByteArrayToInt32(byte[] source, int startPos)
        {
            int value = 0;

            value |= (source[startPos + 3] << 24);
            value |= (source[startPos + 2] << 16);
            value |= (source[startPos + 1] << 8);
            value |= source[startPos];

            return value;
        }

        #endregion

        #region Приватные функции
        
        /// <summary>
        /// Built anew on each access: the command byte, then for WriteFile or ReadFile the file
        /// number, two fields of value 1 and the RecordData length, or for ResetFiles the four-byte
        /// file mask. Any other command yields the command byte alone.
        /// </summary>
        private byte[] SystemData
        {
            get
            {
                List<byte> data = new List<byte>();

                data.Add((byte)command);

                if (command == MassaKVPMScaleCommand.WriteFile 
                    || command == MassaKVPMScaleCommand.ReadFile)
                {
                    data.Add((byte)fileType);
                    data.AddRange(Int16ToByteArray(1));
					data.AddRange(Int16ToByteArray(1));
                    data.AddRange(Int16ToByteArray((short)RecordData.Length));
                }
                else if (command == MassaKVPMScaleCommand.ResetFiles )
                {
                    data.AddRange(Int32ToByteArray((int)fileTypeMask));
                }
                
                return data.ToArray();
            }
        }

        /// <summary>
        /// Wraps the payload as record number (4 bytes), payload length (2 bytes) and payload, all
        /// little-endian; an empty payload yields an empty array, so no record number is sent
        /// either.
        /// </summary>
        private byte[] RecordData
        {
            get
            {
                List<byte> data = new List<byte>();

                if (recordData.Count > 0)
				{
                    data.AddRange(Int32ToByteArray(recordNumber));
                    data.AddRange(Int16ToByteArray((short)(recordData.Count)));
                    data.AddRange(recordData);

                    // For ACKWriteFile on the Article file a checksum byte is added: the low byte
                    // of the sum of every byte above, e.g. bytes summing to 0x1F3 give 0xF3.
                    if (Command == MassaKVPMScaleCommand.ACKWriteFile 
                        && fileType == MassaKVPMScaleFiles.Article)
                    {
                        long controlSum = 0;

                        foreach(byte dataByte in data)
                        {
                            controlSum += dataByte;
                        }

                        data.Add((byte)(controlSum & 0xFF));
                    }
				}
				
                return data.ToArray();
            }
        }

        /// <summary>
        /// For a GetStatus request with no payload the frame is F8 55 CE 01 00 80 followed by two
        /// CRC bytes.
        /// </summary>
        private byte[] CreatePacket()
        {
            List<byte> packetStructData = new List<byte>();

            packetStructData.AddRange(packetHeader);
            packetStructData.AddRange(Int16ToByteArray((short)(this.SystemData.Length + this.RecordData.Length)));
            packetStructData.AddRange(this.SystemData);
            packetStructData.AddRange(this.RecordData);
            // Offset header length + 2 skips the header and the length field, so the CRC covers
            // system and record data only.
            packetStructData.AddRange(Int16ToByteArray(CRC16(packetStructData.ToArray(), packetHeader.Length + 2, packetStructData.Count - (packetHeader.Length + 2))));

            return packetStructData.ToArray();
        }

        /// <summary>
        /// Checks run from cheapest to costliest: minimum size, header match, declared length
        /// against actual size, then CRC; each failure throws the same DeviceException.
        /// </summary>
        private void ParsePacketData(byte[] data)
        {
            // Header, two length bytes and two CRC bytes make the smallest possible frame, seven
            // bytes.
            if (data.Length < packetHeader.Length + 4)
            {
                throw new DeviceException(CultureStrings.CorruptPacket);
            }

            for (int i = 0; i < packetHeader.Length; i++)
            {
                if (data[i] != packetHeader[i])
                {
                    throw new DeviceException(CultureStrings.CorruptPacket);
                }
            }

            Int16 packetLengthControlSum = ByteArrayToInt16(data, packetHeader.Length);

            // The declared length counts only system and record data, so a length of 5 means a
            // 12-byte frame.
            if (data.Length != (packetHeader.Length + 4 + packetLengthControlSum))
            {
                throw new DeviceException(CultureStrings.CorruptPacket);
            }

            Int16 controlSum = ByteArrayToInt16(data, data.Length - 2);

            if (controlSum != CRC16(data, packetHeader.Length + 2, packetLengthControlSum))
            {
                throw new DeviceException(CultureStrings.CorruptPacket);
            }

            // The command byte follows the length field; the bytes after it up to the CRC become
            // ResponseData, one byte shorter than the declared length.
            this.command = (MassaKVPMScaleCommand)data[(packetHeader.Length + 2)];
            
            this.responseData = new byte[packetLengthControlSum - 1];
            Array.Copy(data, (packetHeader.Length + 3), this.responseData, 0, this.responseData.Length);
        }

        /// <summary>
        /// Code page 1251 maps each character to one byte, which keeps AddString's count byte equal
        /// to the encoded length.
        /// </summary>
        private byte[] StringToByteArray(string source)
        {
			return System.Text.Encoding.GetEncoding(1251).GetBytes(source);
        }

        private byte[] Int16ToByteArray(Int16 source)
        {
            byte[] data = new byte[2];

            data[1] = (byte)((source >> 8) & 0xFF);
            data[0] = (byte)(source & 0xFF);

            return data;
        }

        private byte[] Int32ToByteArray(Int32 source)
        {
            byte[] data = new byte[4];

            data[3] = (byte)((source >> 24) & 0xFF);
            data[2] = (byte)((source >> 16) & 0xFF);
            data[1] = (byte)((source >> 8) & 0xFF);
            data[0] = (byte)(source & 0xFF);

            return data;
        }

        /// <summary>
        /// For each byte, derives an eight-step shift/XOR value from the high byte of the running
        /// CRC, then combines it with the CRC shifted left by eight and the data byte. Starting
        /// from 0, the first byte b leaves the CRC equal to b. The loop also stops at the array end
        /// if length runs past it.
        /// </summary>
        private Int16 CRC16(byte[] data, int startPos, int length)
        {
			Int16 CRC = 0; //Это CRC
			Int16 Tmp, Counter, TbL;
			int i, j;
			
			TbL = 0x1021;

			for (i = 0; i < length && startPos + i < data.Length; i++)
			{
					Tmp = 0;
					Counter = (short)(CRC >> 8 << 8); //Вычленяем старшие биты
					for (j = 0; j < 8; j++)
					{
						if (((Counter ^ Tmp) & 0x8000) != 0) 
							Tmp = (short)(((Tmp << 1) ^ TbL) & 0xFFFF);
						else Tmp = (short)((Tmp << 1) & 0xFFFF);
						Counter = (short)((Counter << 1) & 0xFFFF);
					}
					CRC = (short)((Tmp ^ (CRC << 8) ^ (data[startPos + i] & 0xFF)) & 0xFFFF);
			}
			
			return CRC;
        }

        #endregion
    }
}
