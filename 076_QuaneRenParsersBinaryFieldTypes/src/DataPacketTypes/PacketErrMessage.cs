/*
 * A FieldString limited to 100 characters. GetByteSize reuses that limit to ask FieldString for
 * the byte slot width.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes
{
	public class PacketErrMessage : FieldString
	{
		private const int maxSize = 100;
		public PacketErrMessage() : base(maxSize) {}
		public PacketErrMessage(String val) : base (maxSize, val) {}

		public static int GetByteSize()
		{
			return FieldString.GetByteSize(maxSize);
		}
	}
}
