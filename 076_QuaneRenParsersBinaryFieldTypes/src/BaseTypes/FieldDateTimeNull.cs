/*
 * Holds a nullable DateTime as 9 bytes: a null flag at pos, set through Field.SetIsNull, and, when
 * not null, the 8-byte tick count at pos + 1. When the flag is set, save skips the ticks and load
 * leaves them unchanged. Kind is not stored, and the strEncoding overloads ignore the encoding.
 */
namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes {
	using System;
	using System.IO;

	public class FieldDateTimeNull : Field {
		private long val;
		/// <summary>
		/// When true, Value throws ParserException and ObjectValue returns null.
		/// </summary>
		private bool isNull;

		public FieldDateTimeNull() : this(DateTime.Now) {}
		
		public FieldDateTimeNull(DateTime val) {
			Value = val;
		}

		public override object ObjectValue { 
			get { if (isNull) return null; else return Value; }	
			set { 
				// Null and DBNull mark the field null; any other value must be a boxed DateTime,
				// or the unbox throws InvalidCastException.
				if (value == null || value is DBNull) { 
					isNull = true; 
					return; 
				}

				Value = (DateTime)value; 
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
			if (!isNull) val = BitConverter.ToInt64(arr, pos + 1);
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

			byte[] bytesToRead = new byte[8];
			// The tick bytes begin one byte past the flag.
			fileStream.Seek(pos + 1, SeekOrigin.Begin);
			fileStream.Read(bytesToRead, 0, 8);
			val = BitConverter.ToInt64(bytesToRead, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding) {
			LoadVal(fileStream, pos);
		}
		
		public DateTime Value {
			// Rebuilds a DateTime with Unspecified kind from the stored ticks.
			get { if (isNull) throw new ParserException(CultureStrings.RequestedFieldIsNull); else return new DateTime(val); }
			set { val = value.Ticks; isNull = false; }
		}
		
		public override FieldTypeEnum FieldType { get { return FieldTypeEnum.eDateTimeNull; } }

		public bool IsNull {
			get { return isNull; }
			// Any assignment, including false, replaces val with the current time's ticks, so
			// IsNull = false leaves a non-null current local time.
			set { isNull = value; val = DateTime.Now.Ticks; }
		}

		public static int GetByteSize() { return 9; } 
	}
}
