/*
 * A FieldString capped at 128 characters. GetByteSize asks FieldString for the slot width of that
 * same limit.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes 
{
	public sealed class PacketTableName : FieldString
	{
		private const int maxSize = 128;
		public PacketTableName() : base(maxSize) {}
		public PacketTableName(String val) : base (maxSize, val) {}

		public static int GetByteSize()
		{
			return FieldString.GetByteSize(maxSize);
		}
	}
}
