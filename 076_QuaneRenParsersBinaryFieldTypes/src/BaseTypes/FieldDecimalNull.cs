/*
 * Holds a nullable decimal as 17 bytes. A null flag sits at pos, set through Field.SetIsNull. When
 * not null, the four Decimal.GetBits ints follow as 4-byte chunks from pos + 1. Both the
 * byte-array and FileStream paths return right after the flag when the field is null, writing no
 * value bytes on save and leaving val unchanged on load. The strEncoding overloads ignore the
 * encoding.
 */
namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes {
	using System;
	using System.IO;

	public class FieldDecimalNull : Field {
		private decimal val;
		/// <summary>
		/// When true, Value throws ParserException and ObjectValue returns null.
		/// </summary>
		private bool isNull;

		public FieldDecimalNull() : this(Decimal.Zero) {}
		
		public FieldDecimalNull(decimal val) {
			Value = val;
		}

		public override object ObjectValue { 
			get { if (isNull) return null; else return Value; }
			set { 
				// Null and DBNull set the flag without changing val; anything else goes through
				// Convert.ToDecimal.
				if (value == null || value is DBNull) { 
					isNull = true; 
					return; 
				}

				Value = Convert.ToDecimal(value); 
			}
		}		

		public override bool SupportNull { get { return true; } }
	
		public override void SaveBytes(byte[] arr, int pos) {
			Field.SetIsNull(arr, pos, isNull);
			if (isNull) return;

			int [] tmpArr = Decimal.GetBits(val);
			if (tmpArr.Length != 4) throw new FormatException("decimal format mismatch");
			// Moves past the flag byte, so the four chunks occupy pos + 1 through pos + 16.
			pos++;

			foreach (int cur in tmpArr) {
				BitConverter.GetBytes(cur).CopyTo(arr, pos);
				pos += 4;
			}
		}

		public override void SaveBytes(byte[] arr, int pos, int strEncoding) {
			SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos) {
			isNull = Field.LoadIsNull(arr, pos);
			if (isNull) return;
			
			int[] tmpArr = new int[4];
			// Skips the flag byte so the reads match the offsets SaveBytes used.
			pos++;
			for (int i = 0; i < 4; i++) {
				tmpArr[i] = BitConverter.ToInt32(arr, pos);
				pos += 4;
			}
			// Throws ArgumentException if the fourth int is not a valid sign-and-scale word.
			val = new Decimal(tmpArr);
		}

		public override void LoadVal(byte[] arr, int pos, int strEncoding) {
			LoadVal(arr, pos);
		}
	
		public override void SaveBytes(FileStream fileStream, int pos) {
			Field.SetIsNull(fileStream, pos, isNull);
			if (isNull) return;

			int [] tmpArr = Decimal.GetBits(val);
			if (tmpArr.Length != 4) throw new FormatException("decimal format mismatch");
			pos++;

			byte[] bytesToWrite;			   
			foreach (int cur in tmpArr) {
				bytesToWrite = BitConverter.GetBytes(cur);
				fileStream.Seek(pos, SeekOrigin.Begin);
				fileStream.Write(bytesToWrite, 0, bytesToWrite.Length);
				pos += 4;
			}
		}

		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding) {
			SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos) {
			isNull = Field.LoadIsNull(fileStream, pos);
			if (isNull) return;

			int[] tmpArr = new int[4];
			byte[] bytesToRead = new byte[16];
			
			// The whole 16-byte value is read after the flag, then split at offsets 0, 4, 8 and
			// 12.
			fileStream.Seek(pos + 1, SeekOrigin.Begin);
			fileStream.Read(bytesToRead, 0, 16);

			for (int i = 0; i < 4; i++) {
				tmpArr[i] = BitConverter.ToInt32(bytesToRead, 4 * i);
			}

			val = new Decimal(tmpArr);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding) {
			LoadVal(fileStream, pos);
		}
		
		public decimal Value {
			get { if (isNull) throw new ParserException(CultureStrings.RequestedFieldIsNull); else return val; }
			set { val = value; isNull = false; }
		}
		
		public override FieldTypeEnum FieldType { get { return FieldTypeEnum.eDecimalNull; } }

		public bool IsNull {
			get { return isNull; }
			// Any assignment zeroes val, so IsNull = false yields a non-null 0.
			set { isNull = value; val = default(decimal); }
		}

		public static int GetByteSize() { return 17; } 	
	}
}
