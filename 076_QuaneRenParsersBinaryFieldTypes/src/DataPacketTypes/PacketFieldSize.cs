/*
 * A sealed Field32 carrying an Int32; its constructors pass straight through.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes 
{
	public sealed class PacketFieldSize : Field32
	{
		public PacketFieldSize() {}
		public PacketFieldSize(Int32 val) : base(val) {}
	}
}
