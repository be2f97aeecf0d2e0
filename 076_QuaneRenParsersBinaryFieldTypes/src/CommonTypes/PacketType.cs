/*
 * Casts the FieldU8 byte to and from PacketTypeEnum. Value hides the base with new, so a FieldU8
 * reference still sees the raw byte.
 */
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.CommonTypes 
{
	/// <summary>
	/// Summary description for PacketType.
	/// </summary>
	public sealed class PacketType : FieldU8
	{
		public PacketType() {}
		public PacketType(PacketTypeEnum val) 
		{
			this.Value = val;
		}

		public new PacketTypeEnum Value 
		{
			get { return (PacketTypeEnum)(base.Value); }
			set { base.Value = (byte)value; }
		}
	}
}
