/*
 * Holds a nullable bool as two bytes: a null flag at pos, written through Field.SetIsNull, and,
 * when not null, the BitConverter byte of the value at pos + 1. When the flag is set, both the
 * byte-array and FileStream paths skip the value byte on save and leave val unchanged on load. The
 * strEncoding overloads ignore the encoding.
 */
namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes {
	using System;
	using System.IO;

	public class FieldBoolNull : Field {
		private bool val;
		/// <summary>
		/// When true, Value throws ParserException and ObjectValue returns null.
		/// </summary>
		private bool isNull;

		public FieldBoolNull() : this(false) {}
		
		public FieldBoolNull(bool val) {
			Value = val;
		}

		public override object ObjectValue {
			get { if (isNull) return null; else return Value; }
			set { 
				// Null and DBNull mark the field null without touching val; other input goes
				// through Convert.ToBoolean.
				if (value == null || value is DBNull) { 
					isNull = true; 
					return; 
				}
				Value = Convert.ToBoolean(value); 
			}
		}

		public override bool SupportNull { get { return true; } }

		public override void SaveBytes(byte[] arr, int pos) {
			Field.SetIsNull(arr, pos, isNull);
			if (!isNull) BitConverter.GetBytes(val).CopyTo(arr, pos + 1);
		}

		public override void SaveBytes(byte[] arr, int pos, int strEncoding) {
			SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos) {
			isNull = Field.LoadIsNull(arr, pos);
			// Any non-zero value byte loads as true.
			if (!isNull)  val = BitConverter.ToBoolean(arr, pos + 1);
		}

		public override void LoadVal(byte[] arr, int pos, int strEncoding) {
			LoadVal(arr, pos);
		}

		public override void SaveBytes(FileStream fileStream, int pos) {
			Field.SetIsNull(fileStream, pos, isNull);
			if (isNull) return;

			byte[] bytesToWrite = BitConverter.GetBytes(val);
			fileStream.Seek(pos + 1, SeekOrigin.Begin);
			fileStream.Write(bytesToWrite, 0, bytesToWrite.Length);
		}

		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding) {
			SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos) {
			isNull = Field.LoadIsNull(fileStream, pos);
			if (isNull) return;

			byte[] bytesToRead = new byte[1];
			fileStream.Seek(pos + 1, SeekOrigin.Begin);
			fileStream.Read(bytesToRead, 0, bytesToRead.Length);
			val = BitConverter.ToBoolean(bytesToRead, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding) {
			LoadVal(fileStream, pos);
		}
		
		public bool Value {
			get { if (isNull) throw new ParserException(CultureStrings.RequestedFieldIsNull); else return val;}
			set {  val = value; isNull = false; }
		}

		public override FieldTypeEnum FieldType { get { return FieldTypeEnum.eBooleanNull; } }
		
		public bool IsNull {
			get { return isNull; }
			// Any assignment, true or false, resets val to false, so clearing the flag yields a
			// non-null false.
			set { isNull = value; val = false; }
		}

		public static int GetByteSize() { return 2; } 	
	}
}
