namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes
{
	/// <summary>
	/// Type of a field, as a table packet names it (one byte on the wire, see PacketFieldType).
	/// The numbers are this protocol's own: do not reorder.
	/// </summary>
	public enum FieldTypeEnum
	{
		eInt8 = 1,
		eInt8Null = 2,
		eInt16 = 3,
		eInt16Null = 4,
		eInt32 = 5,
		eInt32Null = 6,
		eInt64 = 7,
		eInt64Null = 8,
		eBoolean = 9,
		eBooleanNull = 10,
		eSingle = 11,
		eSingleNull = 12,
		eDouble = 13,
		eDoubleNull = 14,
		eDecimal = 15,
		eDecimalNull = 16,
		eDateTime = 17,
		eDateTimeNull = 18,
		eString = 19,
		eBin = 20,
		eByte = 21,
		eUInt16 = 22
	}
}
