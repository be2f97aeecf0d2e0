using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.CommonTypes 
{
	/// <summary>
	/// Summary description for PacketID.
	/// </summary>
	public sealed class PacketID : Field32
	{
		/// <summary>
		/// Sealed 32-bit identifier, four bytes, default 0.
		/// </summary>
		public PacketID() {}
		public PacketID(Int32 val) : base(val) {}
	}
}
