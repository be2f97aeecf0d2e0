/*
 * A sealed Field32 subtype for an Int32 value stored in four bytes, with pass-through
 * constructors.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes 
{
	/// <summary>
	/// Summary description for PacketRecNumber.
	/// </summary>
	public sealed class PacketRecNumber : Field32
	{
		public PacketRecNumber() {}
		public PacketRecNumber(Int32 val) : base(val) {}
	}
}
