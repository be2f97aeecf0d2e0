/*
 * Central switch tables that tie each FieldTypeEnum value to the CLR type of its values, its Field
 * subclass and its byte size, and map a CLR type back to a field type. The four methods must be
 * kept in step: a field type with a case in one but not another throws ParserException in the one
 * that lacks it. Nullable field types share the CLR type of their plain form, so ToFieldType drops
 * the null flag, which ToFieldTypeEnum takes back from allowNull.
 */
using System;

namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes
{
	/// <summary>
	/// Maps CLR types to field types and back, and makes and sizes the fields of a type.
	/// </summary>
	public sealed class TypeManager
	{
		/// <summary>
		/// The constructor is private and every member is static, so no instance is ever made.
		/// </summary>
		private TypeManager() {}

		/// <summary>
		/// CLR type of the values of a field type; the nullable field types give the same type as
		/// their plain ones.
		/// </summary>
		public static Type ToFieldType(FieldTypeEnum fieldType)
		{
			// Example: eInt32Null and eInt32 both give typeof(Int32); eString, eBin, eByte and
			// eUInt16 have no nullable case here.
			switch(fieldType)
			{
				case FieldTypeEnum.eInt8:
				case FieldTypeEnum.eInt8Null:
					return typeof(SByte);
				case FieldTypeEnum.eInt16:
				case FieldTypeEnum.eInt16Null:
					return typeof(Int16);
				case FieldTypeEnum.eInt32:
				case FieldTypeEnum.eInt32Null:
					return typeof(Int32);
				case FieldTypeEnum.eInt64:
				case FieldTypeEnum.eInt64Null:
					return typeof(Int64);
				case FieldTypeEnum.eBoolean:
				case FieldTypeEnum.eBooleanNull:
					return typeof(Boolean);
				case FieldTypeEnum.eSingle:
				case FieldTypeEnum.eSingleNull:
					return typeof(Single);
				case FieldTypeEnum.eDouble:
				case FieldTypeEnum.eDoubleNull:
					return typeof(Double);
				case FieldTypeEnum.eDecimal:
				case FieldTypeEnum.eDecimalNull:
					return typeof(Decimal);
				case FieldTypeEnum.eDateTime:
				case FieldTypeEnum.eDateTimeNull:
					return typeof(DateTime);
				case FieldTypeEnum.eString:
					return typeof(String);
				case FieldTypeEnum.eBin:
					return typeof(Byte[]);
				case FieldTypeEnum.eByte:
					return typeof(Byte);
				case FieldTypeEnum.eUInt16:
					return typeof(UInt16);
				default:
					// Any enum value with no case ends here, and the message is formatted with
					// that value.
					throw new ParserException(string.Format(CultureStrings.UnsupportedFieldType, fieldType));
			}
		}

		/// <summary>
		/// Field type for values of a CLR type; allowNull picks the nullable field type where
		/// there is one (strings, binaries, bytes and words have none).
		/// </summary>
		public static FieldTypeEnum ToFieldTypeEnum(Type type, bool allowNull)
		{
			// Types are matched by exact equality, so typeof(int?) or a derived type falls through
			// to the exception; e.g. (typeof(Int32), true) gives eInt32Null and (typeof(Int32),
			// false) gives eInt32.
			if(type == typeof(SByte))		return allowNull ? FieldTypeEnum.eInt8Null : FieldTypeEnum.eInt8;
			if(type == typeof(Int16))		return allowNull ? FieldTypeEnum.eInt16Null : FieldTypeEnum.eInt16;
			if(type == typeof(Int32))		return allowNull ? FieldTypeEnum.eInt32Null : FieldTypeEnum.eInt32;
			if(type == typeof(Int64))		return allowNull ? FieldTypeEnum.eInt64Null : FieldTypeEnum.eInt64;
			if(type == typeof(Boolean))		return allowNull ? FieldTypeEnum.eBooleanNull : FieldTypeEnum.eBoolean;
			if(type == typeof(Single))		return allowNull ? FieldTypeEnum.eSingleNull : FieldTypeEnum.eSingle;
			if(type == typeof(Double))		return allowNull ? FieldTypeEnum.eDoubleNull : FieldTypeEnum.eDouble;
			if(type == typeof(Decimal))		return allowNull ? FieldTypeEnum.eDecimalNull : FieldTypeEnum.eDecimal;
			if(type == typeof(DateTime))	return allowNull ? FieldTypeEnum.eDateTimeNull : FieldTypeEnum.eDateTime;
			// For String and Byte[] allowNull is ignored, since these field types have one form
			// whatever the flag; the same holds for Byte and UInt16 below.
			if(type == typeof(String))		return FieldTypeEnum.eString;
			if(type == typeof(Byte[]))		return FieldTypeEnum.eBin;
			if(type == typeof(Byte))		return FieldTypeEnum.eByte;
			if(type == typeof(UInt16))		return FieldTypeEnum.eUInt16;

			throw new ParserException(string.Format(CultureStrings.UnsupportedType, type));
		}

		/// <summary>
		/// A new field of the type; size is the maximum length of strings and binaries.
		/// </summary>
		public static Field CreateField(FieldTypeEnum fieldType, int size)
		{
			// Only eString and eBin use size, so callers may pass any value for the fixed-size
			// types. Each new field starts with its class's default, e.g. FieldU8 and FieldU16
			// start at 0.
			switch(fieldType)
			{
				case FieldTypeEnum.eInt8:			return new Field8();
				case FieldTypeEnum.eInt8Null:		return new Field8Null();
				case FieldTypeEnum.eInt16:			return new Field16();
				case FieldTypeEnum.eInt16Null:		return new Field16Null();
				case FieldTypeEnum.eInt32:			return new Field32();
				case FieldTypeEnum.eInt32Null:		return new Field32Null();
				case FieldTypeEnum.eInt64:			return new Field64();
				case FieldTypeEnum.eInt64Null:		return new Field64Null();
				case FieldTypeEnum.eBoolean:		return new FieldBool();
				case FieldTypeEnum.eBooleanNull:	return new FieldBoolNull();
				case FieldTypeEnum.eSingle:			return new FieldSingle();
				case FieldTypeEnum.eSingleNull:		return new FieldSingleNull();
				case FieldTypeEnum.eDouble:			return new FieldDouble();
				case FieldTypeEnum.eDoubleNull:		return new FieldDoubleNull();
				case FieldTypeEnum.eDecimal:		return new FieldDecimal();
				case FieldTypeEnum.eDecimalNull:	return new FieldDecimalNull();
				case FieldTypeEnum.eDateTime:		return new FieldDateTime();
				case FieldTypeEnum.eDateTimeNull:	return new FieldDateTimeNull();
				case FieldTypeEnum.eString:			return new FieldString(size);
				case FieldTypeEnum.eBin:			return new FieldBin(size);
				case FieldTypeEnum.eByte:			return new FieldU8();
				case FieldTypeEnum.eUInt16:			return new FieldU16();
				default:
					throw new ParserException(string.Format(CultureStrings.UnsupportedFieldType, fieldType));
			}
		}

		/// <summary>
		/// Bytes a field of the type takes; size is the maximum length of strings and binaries,
		/// encoding the code page of strings.
		/// </summary>
		public static int GetByteSize(FieldTypeEnum fieldType, int size, int encoding)
		{
			// Fixed-size types ask their class's static GetByteSize, e.g. eByte gives
			// FieldU8.GetByteSize(), which is 1. eString needs both size and encoding because the
			// bytes a string takes depend on its code page.
			switch(fieldType)
			{
				case FieldTypeEnum.eInt8:			return Field8.GetByteSize();
				case FieldTypeEnum.eInt8Null:		return Field8Null.GetByteSize();
				case FieldTypeEnum.eInt16:			return Field16.GetByteSize();
				case FieldTypeEnum.eInt16Null:		return Field16Null.GetByteSize();
				case FieldTypeEnum.eInt32:			return Field32.GetByteSize();
				case FieldTypeEnum.eInt32Null:		return Field32Null.GetByteSize();
				case FieldTypeEnum.eInt64:			return Field64.GetByteSize();
				case FieldTypeEnum.eInt64Null:		return Field64Null.GetByteSize();
				case FieldTypeEnum.eBoolean:		return FieldBool.GetByteSize();
				case FieldTypeEnum.eBooleanNull:	return FieldBoolNull.GetByteSize();
				case FieldTypeEnum.eSingle:			return FieldSingle.GetByteSize();
				case FieldTypeEnum.eSingleNull:		return FieldSingleNull.GetByteSize();
				case FieldTypeEnum.eDouble:			return FieldDouble.GetByteSize();
				case FieldTypeEnum.eDoubleNull:		return FieldDoubleNull.GetByteSize();
				case FieldTypeEnum.eDecimal:		return FieldDecimal.GetByteSize();
				case FieldTypeEnum.eDecimalNull:	return FieldDecimalNull.GetByteSize();
				case FieldTypeEnum.eDateTime:		return FieldDateTime.GetByteSize();
				case FieldTypeEnum.eDateTimeNull:	return FieldDateTimeNull.GetByteSize();
				case FieldTypeEnum.eString:			return FieldString.GetByteSize(size, encoding);
				// A binary's size depends only on its length; the encoding is not used.
				case FieldTypeEnum.eBin:			return FieldBin.GetByteSize(size);
				case FieldTypeEnum.eByte:			return FieldU8.GetByteSize();
				case FieldTypeEnum.eUInt16:			return FieldU16.GetByteSize();
				default:
					throw new ParserException(string.Format(CultureStrings.UnsupportedFieldType, fieldType));
			}
		}
	}
}
