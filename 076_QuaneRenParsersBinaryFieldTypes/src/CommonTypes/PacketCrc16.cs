/*
 * A FieldU16 subtype adding no behavior; both constructors simply defer to the base.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.CommonTypes
{
	public sealed class PacketCrc16 : FieldU16
	{
		public PacketCrc16() {}
		public PacketCrc16(UInt16 val) : base(val) {}
	}
}
