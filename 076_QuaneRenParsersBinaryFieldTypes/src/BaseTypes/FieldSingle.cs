/*
 * Holds a non-nullable float and moves it to and from its 4 BitConverter bytes in a byte array or
 * FileStream at a given offset. Value is exposed as double: assignments are narrowed to float, and
 * reads widen it back. The strEncoding overloads ignore the encoding.
 */
namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes {
	using System;
	using System.IO;

	public class FieldSingle : Field {
		private float val;
		
		public FieldSingle() : this(0) {}
		
		public FieldSingle(float val) {
			Value = val;
		}

		public override object ObjectValue { 
			get { return Value; }
			set { 
				if (value == null) throw new ArgumentException(CultureStrings.NullNotSupported);
				// Null is rejected first. Other input goes through Convert.ToSingle, which rounds
				// to float precision; DBNull throws InvalidCastException inside that conversion.
				Value = Convert.ToSingle(value); 
			}
		}	

		public override bool SupportNull { get { return false; } }

		public override void SaveBytes(byte[] arr, int pos) {
			BitConverter.GetBytes(val).CopyTo(arr, pos);
		}

		public override void SaveBytes(byte[] arr, int pos, int strEncoding) {
			SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos) {
			val = BitConverter.ToSingle(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos, int strEncoding) {
			LoadVal(arr, pos);
		}

		public override void SaveBytes(FileStream fileStream, int pos) {
			byte[] bytesToWrite = BitConverter.GetBytes(val);
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Write(bytesToWrite, 0, bytesToWrite.Length);
		}

		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding) {
			SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos) {
			byte[] bytesToRead = new byte[4];
			
			fileStream.Seek(pos, SeekOrigin.Begin);
			// Reads exactly the 4 bytes that GetByteSize reports.
			fileStream.Read(bytesToRead, 0, 4);
			val = BitConverter.ToSingle(bytesToRead, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding) {
			LoadVal(fileStream, pos);
		}
		
		public double Value {
			get { return val; }
			// Narrowing loses precision: assigning 0.1 and reading it back gives about
			// 0.100000001490116.
			set {  val = (float)value; }
		}
		
		public override FieldTypeEnum FieldType { get { return FieldTypeEnum.eSingle; } }

		public static int GetByteSize() { return 4; } 
	}
}
