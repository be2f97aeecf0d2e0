/*
 * Adds nothing to Field32: it is a four-byte Int32 field whose constructors just call the base
 * ones.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes 
{
	/// <summary>
	/// Summary description for PacketFieldNumber.
	/// </summary>
	public sealed class PacketFieldNumber : Field32
	{
		public PacketFieldNumber() {}
		public PacketFieldNumber(Int32 val) : base(val) {}
	}
}
