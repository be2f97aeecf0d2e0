/*
 * Keeps a FieldTypeEnum in a single FieldU8 byte by casting both ways, hiding the base Value.
 * GetValueType and SetValueType translate between that enum and a .NET Type through TypeManager,
 * with SetValueType passing allowNull along.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes 
{
	public sealed class PacketFieldType : FieldU8
	{
		public PacketFieldType() {}
		public PacketFieldType(FieldTypes.BaseTypes.FieldTypeEnum val) 
		{
			this.Value = val;
		}

		public new FieldTypes.BaseTypes.FieldTypeEnum Value 
		{
			get { return (FieldTypes.BaseTypes.FieldTypeEnum)(base.Value); }
			set { base.Value = (byte)value; }
		}
		public Type GetValueType ()
		{
			return TypeManager.ToFieldType(this.Value);
		}
		public void SetValueType(Type type, bool allowNull)
		{
			this.Value = TypeManager.ToFieldTypeEnum(type, allowNull);
		}
	}
}
