/*
 * Bundles a field's name, type and size as three field objects made by the field initializers.
 * Those initializers run before any constructor body, so the constructors assign straight into
 * them. The copy constructor copies values, not instances, and the getters return the live
 * instances for in-place edits.
 */
using System;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes
{
	public sealed class PacketFieldProp
	{
		public PacketFieldProp() {}
		public PacketFieldProp (String fieldName, FieldTypes.BaseTypes.FieldTypeEnum fieldType, Int32 fieldSize)
		{
			this.fieldName.Value = fieldName;
			this.fieldType.Value = fieldType;
			this.fieldSize.Value = fieldSize;
		}
		public PacketFieldProp (PacketFieldProp prop)
		{
			this.fieldName.Value = prop.fieldName.Value;
			this.fieldType.Value = prop.fieldType.Value;
			this.fieldSize.Value = prop.fieldSize.Value;
		}

		private PacketFieldName fieldName = new PacketFieldName();
		private PacketFieldType fieldType = new PacketFieldType();
		private PacketFieldSize fieldSize = new PacketFieldSize();

		public PacketFieldName FieldName {
			get {return fieldName;}
		}
		public PacketFieldType FieldType {
			get {return fieldType;}
		}
		public PacketFieldSize FieldSize {
			get {return fieldSize;}
		}
	}
}
