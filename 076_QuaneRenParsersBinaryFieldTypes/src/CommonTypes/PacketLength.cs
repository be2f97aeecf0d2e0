using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.CommonTypes 
{
	/// <summary>
	/// Summary description for PacketLength.
	/// </summary>
	public sealed class PacketLength : Field32
	{
		/// <summary>
		/// Length held as a signed 32-bit value; nothing here rejects negative values.
		/// </summary>
		public PacketLength() {}
		public PacketLength(Int32 val) : base(val) {}
	}
}
