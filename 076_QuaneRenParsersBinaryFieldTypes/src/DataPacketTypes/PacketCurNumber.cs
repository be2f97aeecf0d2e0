/*
 * A Field32 subtype with no added behavior; the value constructor hands its Int32 to Field32.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes 
{
	/// <summary>
	/// Summary description for PacketCurNumber.
	/// </summary>
	public class PacketCurNumber : Field32
	{
		public PacketCurNumber() {}
		public PacketCurNumber(Int32 val) : base(val) {}
	}
}
