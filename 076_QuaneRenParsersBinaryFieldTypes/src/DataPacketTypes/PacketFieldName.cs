/*
 * A FieldString allowing at most 128 characters. GetByteSize gets the matching slot width from
 * FieldString using the same constant.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes
{
	public sealed class PacketFieldName : FieldString
	{
		private const int maxSize = 128;
		public PacketFieldName() : base(maxSize) {}
		public PacketFieldName(String val) : base (maxSize, val) {}

		public static int GetByteSize()
		{
			return FieldString.GetByteSize(maxSize);
		}
	}
}
