/*
 * Holds a non-nullable decimal and moves it to and from 16 bytes in a byte array or FileStream at
 * a given offset. Decimal.GetBits splits the value into four ints, which are written in order as
 * 4-byte BitConverter chunks. On load, the same four ints are passed back to the Decimal
 * constructor. The strEncoding overloads ignore the encoding.
 */
namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes {
	using System;
	using System.IO;

	public class FieldDecimal : Field {
		private decimal val;

		public FieldDecimal() : this(Decimal.Zero) {}
		
		public FieldDecimal(decimal val) {
			Value = val;
		}

		public override object ObjectValue { 
			get { return Value; }
			set { 
				if (value == null) throw new ArgumentException(CultureStrings.NullNotSupported);
				Value = Convert.ToDecimal(value); 
			}
		}		

		public override bool SupportNull { get { return false; } }
	
		public override void SaveBytes(byte[] arr, int pos) {
			// GetBits gives the low, middle and high 32 bits of the 96-bit integer, then the
			// sign-and-scale flags; for 1.5m that is 15, 0, 0 and 65536 (scale 1 in bits 16 to
			// 23).
			int [] tmpArr = Decimal.GetBits(val);
			if (tmpArr.Length != 4) throw new FormatException("decimal format mismatch");
			
			// Each int takes 4 bytes, so the chunks land at pos, pos + 4, pos + 8 and pos + 12.
			foreach (int cur in tmpArr) {
				BitConverter.GetBytes(cur).CopyTo(arr, pos);
				pos += 4;
			}
		}

		public override void SaveBytes(byte[] arr, int pos, int strEncoding) {
			SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos) {
			int[] tmpArr = new int[4];
			for (int i = 0; i < 4; i++) {
				tmpArr[i] = BitConverter.ToInt32(arr, pos);
				pos += 4;
			}

			// The Decimal constructor throws ArgumentException if the fourth int is not a valid
			// flags word.
			val = new Decimal(tmpArr);
		}

		public override void LoadVal(byte[] arr, int pos, int strEncoding) {
			LoadVal(arr, pos);
		}
	
		public override void SaveBytes(FileStream fileStream, int pos) {
			int [] tmpArr = Decimal.GetBits(val);
			if (tmpArr.Length != 4) throw new FormatException("decimal format mismatch");
			
			byte[] bytesToWrite;			   
			foreach (int cur in tmpArr) {
				bytesToWrite = BitConverter.GetBytes(cur);
				// Seeking before each chunk puts it at its own absolute offset, whatever position
				// the previous write left.
				fileStream.Seek(pos, SeekOrigin.Begin);
				fileStream.Write(bytesToWrite, 0, bytesToWrite.Length);
				pos += 4;
			}
		}

		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding) {
			SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos) {
			int[] tmpArr = new int[4];
			byte[] bytesToRead = new byte[16];
			
			fileStream.Seek(pos, SeekOrigin.Begin);
			// All 16 bytes are read at once, then split at offsets 0, 4, 8 and 12 in the order
			// they were saved.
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
			get { return val; }
			set { val = value; }
		}
		
		public override FieldTypeEnum FieldType { get { return FieldTypeEnum.eDecimal; } }

		public static int GetByteSize() { return 16; } 
	}
}
