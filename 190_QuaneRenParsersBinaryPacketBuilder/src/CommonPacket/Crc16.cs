using System;

namespace QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket
{
	/// <summary>
	/// CRC-16/CCITT (polynomial 0x1021, start value 0xFFFF, no reflection), the checksum of a
	/// packet.
	/// </summary>
	internal sealed class Crc16
	{
		private const UInt16 polynomial = 0x1021;
		private const UInt16 initial = 0xFFFF;

		private Crc16() {}

		public static UInt16 Start()
		{
			return initial;
		}

		public static UInt16 Update(UInt16 crc, byte[] arr, int offset, int count)
		{
			for(int i = offset; i < offset + count; i++)
			{
				crc ^= (UInt16)(arr[i] << 8);
				for(int bit = 0; bit < 8; bit++)
				{
					if((crc & 0x8000) != 0)
					{
						crc = (UInt16)((crc << 1) ^ polynomial);
					}
					else
					{
						crc = (UInt16)(crc << 1);
					}
				}
			}
			return crc;
		}
	}
}
