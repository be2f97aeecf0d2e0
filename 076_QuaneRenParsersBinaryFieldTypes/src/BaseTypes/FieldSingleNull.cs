/*
 * Holds a nullable float as 5 bytes: a null flag at pos, set through Field.SetIsNull, and, when
 * not null, the 4-byte BitConverter value at pos + 1. When the flag is set, both paths skip the
 * value bytes, and load leaves val unchanged. Value is exposed as double and narrowed to float on
 * assignment. The strEncoding overloads ignore the encoding.
 */
namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes {
	using System;
	using System.IO;

	public class FieldSingleNull : Field {
		private float val;
		/// <summary>
		/// When true, Value throws ParserException and ObjectValue returns null.
		/// </summary>
		private bool isNull;

		public FieldSingleNull() : this(0) {}
		
		public FieldSingleNull(float val) {
			Value = val;
		}

		public override object ObjectValue { 
			get { if (isNull) return null; else return Value; }
			set { 
				// Null and DBNull set the flag without changing val; other input goes through
				// Convert.ToSingle.
				if (value == null || value is DBNull) { 
					isNull = true; 
					return; 
				}

				Value = Convert.ToSingle(value); 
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
			if (!isNull) val = BitConverter.ToSingle(arr, pos + 1);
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

			byte[] bytesToRead = new byte[4];
			
			// Reads the four value bytes right after the flag byte.
			fileStream.Seek(pos + 1, SeekOrigin.Begin);
			fileStream.Read(bytesToRead, 0, 4);
			val = BitConverter.ToSingle(bytesToRead, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding) {
			LoadVal(fileStream, pos);
		}
		
		public double Value {
			get { if (isNull) throw new ParserException(CultureStrings.RequestedFieldIsNull); else return val; }
			// The cast to float rounds, so 0.1 reads back as about 0.100000001490116; the setter
			// also clears the null flag.
			set { val = (float)value; isNull = false; }
		}
		
		public override FieldTypeEnum FieldType { get { return FieldTypeEnum.eSingleNull; } }

		public bool IsNull {
			get { return isNull; }
			// Any assignment zeroes val, so IsNull = false yields a non-null 0.
			set { isNull = value; val = 0; }
		}

		public static int GetByteSize() { return 5; } 
	}
}
