/*
 * Holds a nullable signed 8-bit value and moves it to and from a byte array or a FileStream at a
 * given offset. Each layout starts with a null flag at pos, written through Field.SetIsNull. When
 * the field is not null, the value follows at pos + 1, widened to a 16-bit short in BitConverter's
 * machine byte order, which is why GetByteSize reports 3. The strEncoding overloads ignore the
 * encoding and forward to the plain ones.
 */
namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes {
	using System;
	using System.IO;

	public class Field8Null : Field {
		private sbyte val;
		/// <summary>
		/// True means the field holds null: the value bytes are not written on save, and Value
		/// throws.
		/// </summary>
		private bool isNull;

		public Field8Null() : this(0) {}
		
		public Field8Null(sbyte val) {
			Value = val;
		}

		public override object ObjectValue {
			get { if (isNull) return null; else return Value; }
			set { 
				// Null and DBNull both mark the field null but leave val as it was; anything else
				// goes through Convert.ToSByte, which throws OverflowException for out-of-range
				// input such as 200.
				if (value == null || value is DBNull) { 
					isNull = true; 
					return; 
				}

				Value = Convert.ToSByte(value); 
			}
		}

		public override bool SupportNull { get { return true; } }

		public override void SaveBytes(byte[] arr, int pos) {
			Field.SetIsNull(arr, pos, isNull);
			if (!isNull) BitConverter.GetBytes(((short)val)).CopyTo(arr, pos + 1);
		}

		public override void SaveBytes(byte[] arr, int pos, int strEncoding) {
			SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos) {
			isNull = Field.LoadIsNull(arr, pos);
			// Only the low byte of the stored short survives the cast to sbyte; a set null flag
			// skips the read, so val keeps its previous content.
			if (!isNull) val = (sbyte)BitConverter.ToInt16(arr, pos + 1);
		}

		public override void LoadVal(byte[] arr, int pos, int strEncoding) {
			LoadVal(arr, pos);
		}

		public override void SaveBytes(FileStream fileStream, int pos) {
			Field.SetIsNull(fileStream, pos, isNull);
			if (isNull) return;

			byte[] bytesToWrite = BitConverter.GetBytes(((short)val));
			fileStream.Seek(pos + 1, SeekOrigin.Begin);
			fileStream.Write(bytesToWrite, 0, bytesToWrite.Length);
		}

		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding) {
			SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos) {
			isNull = Field.LoadIsNull(fileStream, pos);
			if (isNull) return;

			byte[] bytesToRead = new byte[2];
			// The two value bytes sit right after the flag byte.
			fileStream.Seek(pos + 1, SeekOrigin.Begin);
			fileStream.Read(bytesToRead, 0, 2);
			val = (sbyte)BitConverter.ToInt16(bytesToRead, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding) {
			LoadVal(fileStream, pos);
		}
		
		public sbyte Value {
			get { if (isNull) throw new ParserException(CultureStrings.RequestedFieldIsNull); else return val; }
			set { val = value; isNull = false; }
		}

		public override FieldTypeEnum FieldType { get { return FieldTypeEnum.eInt8Null; } }

		public bool IsNull {
			get { return isNull; }
			// Any assignment, true or false, clears val to 0, so IsNull = false yields a non-null
			// 0.
			set { isNull = value; val = 0; }
		}

		public static int GetByteSize() { return 3; } 
	}

}
