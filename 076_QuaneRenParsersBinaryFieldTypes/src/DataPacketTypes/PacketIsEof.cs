using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes 
{
	/// <summary>
	/// Summary description for PacketIsEof.
	/// </summary>
	public class PacketIsEof : FieldBool
	{
		/// <summary>
		/// Flag field stored through FieldBool; default is false.
		/// </summary>
		public PacketIsEof() {}
		public PacketIsEof(Boolean val) : base(val) {}
	}
}
